/*
 * Keeps the race heads-up display in step with the player's car by sending value, visibility and
 * blink events through the global event manager to HUD targets. The constructor that takes a car
 * sends each widget's starting value, builds timers for the slower readouts, and registers for
 * button events so the finish line can freeze some of them. Each frame, OnUpdate sends engine,
 * damage and fuel values only when the car params or engine flag them as changed, then clears the
 * flag. Position, progress, radar and police-catch readouts are sampled by interval timers.
 * Game-mode checks decide which widgets appear at all.
 */
using GameEngine.Engine;
using GameEngine.Engine.audio;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Racer.Missions;
using GameEngine.Racer.Timers;
using Microsoft.Xna.Framework;
using TargetConstantsId = GameEngine.Racer.Constants.TargetConstantsId;

namespace GameEngine.Racer
{
	internal class Hud
	{
		/// <summary>
		/// Fixed at construction; most Prepare and On methods branch on it, and career mode gets
		/// the most widgets.
		/// </summary>
		private GamePlayState.EnumGameMode m_gameMode;

		private StartLights m_lights;

		/// <summary>
		/// Set later through SetBeacons; OnRender casts it to BeaconComponent, so only that subtype
		/// may be stored here.
		/// </summary>
		private CarComponent m_beacons;

		/// <summary>
		/// Null when only the mode constructor ran; OnUpdate and the Prepare methods read it
		/// without a check, so they need the car constructor.
		/// </summary>
		private Car m_car;

		/// <summary>
		/// Created only when the selected car has max radar and police are active; OnRadarUpdate
		/// skips it while null.
		/// </summary>
		private IntervalTimer m_radarManager;

		private IntervalTimer m_hiDamagePopupManager;

		private IntervalTimer m_catchPopupManager;

		/// <summary>
		/// Career only. After the finish line it is forced once in HandleEvent and then no longer
		/// updated, so the shown position stays frozen.
		/// </summary>
		private IntervalTimer m_missionPositionTimer;

		private IntervalTimer m_raceProgressManager;

		/// <summary>
		/// Created together with m_catchPopupManager, so a non-null popup manager means this timer
		/// exists too.
		/// </summary>
		private ProgressTimer m_catchProgressTimer;

		private bool m_fuelBlinkStarted;

		/// <summary>
		/// Tracks whether the high-damage popup is on, so the event is sent only when the state
		/// flips and not on every tick.
		/// </summary>
		private bool m_hiDamageShown;

		private bool m_nitroBlinkStarted;

		private bool m_finishLineReached;

		private bool m_isTimeLeftBlinking;

		private Sfx m_noFuel;

		public Hud(GamePlayState.EnumGameMode gameMode)
		{
			m_gameMode = gameMode;
			m_lights = new StartLights();
		}

		/// <summary>
		/// Chains to the mode constructor so m_lights exists. m_car must be assigned before the
		/// Prepare calls, because several of them read its params.
		/// </summary>
		public Hud(GamePlayState.EnumGameMode gameMode, Car car, int numberOfOpponent = 0)
			: this(gameMode)
		{
			m_car = car;

			// Paired with Clean, which removes this handler; without that call the event manager
			// keeps calling HandleEvent.
			Globals.s_eventManager.RegisterButtonHandler(HandleEvent, true);

			PrepareEngineHud();
			PrepareFuelHud();
			PrepareDamageHud();
			PrepareProgressHud();
			PrepareNitroHud();
			PreparePositionHud(numberOfOpponent);
			PreparePoliceHud();
			PrepareRadarHud();
			PrepareTimersHud();
			PrepareForksHud();
			PrepareScoreHud();
			PrepareOtherHud();

			m_finishLineReached = false;

			m_noFuel = Globals.s_soundManager.LoadSfx("snd/sfx/fuel_tank_empty");
		}

		/// <summary>
		/// Any of the three finish actions marks the finish. Every event returns true whether or
		/// not it is handled here.
		/// </summary>
		public bool HandleEvent(ButtonEvent btnEvent)
		{
			if (btnEvent.PressAction == EInkPressAction.EIPA_RACE_FINISH_LINE ||
					btnEvent.PressAction == EInkPressAction.EIPA_TIMEATTACK_FINISH ||
					btnEvent.PressAction == EInkPressAction.EIPA_TIMEATTACK_FINISH_LAST_SEGMENT)
			{
				m_finishLineReached = true;
				if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER && m_missionPositionTimer != null)
				{
					// Pushes the latest position at the moment of finishing, because
					// OnPositionUpdate stops ticking the timer once m_finishLineReached is set.
					m_missionPositionTimer.ForceUpdate();
				}
			}

			return true;
		}

		public void Clean()
		{
			Globals.s_eventManager.UnregisterButtonHandler(HandleEvent, true);
		}

		public void SetBeacons(CarComponent beacons)
		{
			m_beacons = beacons;
		}

		private void PrepareEngineHud()
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_SPEED,
					new ValueUpdateEvent(0, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_3));

			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_GEAR,
					new ValueUpdateEvent("N", ValueUpdateEvent.ValueUpdateType.VUT_STRING));

			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_RPM,
					new ValueUpdateEvent(0.0f, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
		}

		private void OnEngineUpdate(float dt)
		{
			// Each value is re-sent only when its require-update flag is set, and the flag is
			// reset right after, so an unchanged value costs no event.
			if (m_car.GetCarParams().IsGearRequireUpdate())
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_GEAR,
						new ValueUpdateEvent(m_car.GetCarParams().GetGear(), ValueUpdateEvent.ValueUpdateType.VUT_INT));
				m_car.GetCarParams().ResetGearRequireUpdate();
			}

			if (m_car.GetCarParams().IsSpeedRequireUpdate())
			{
				// Scales the internal speed into display units. A speed at half of SPEED_MAX shows
				// as half of CAR_TOP_SPEED_MAX; the cast truncates the fraction.
				int speed = (int)(m_car.GetCarParams().GetCurrentSpeed() / Defines.SPEED_MAX * Defines.CAR_TOP_SPEED_MAX);
				if (Globals.s_saveGame.IsMPH())
				{
					// Converts km/h to mph on the already truncated int. For example, 150 becomes
					// (int)93.21 = 93.
					speed = (int)(speed * 0.6214f);
				}
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_SPEED,
						new ValueUpdateEvent(speed, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_3));
				m_car.GetCarParams().ResetSpeedRequireUpdate();
			}

			if (m_car.GetCarEngine().IsRPMRequireUpdate())
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_RPM,
						new ValueUpdateEvent(m_car.GetRpm(), ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
				m_car.GetCarEngine().ResetRPMRequireUpdate();
			}
		}

		private void PrepareDamageHud()
		{
			// GetDamage(true) is negated before display, and the same negation is used in every
			// damage comparison in this class.
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_DAMAGE_SCALE,
					new ValueUpdateEvent(-m_car.GetCarParams().GetDamage(true), ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));

			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
			{
				CreateHiDamagePopupManager();

				// Starts the popup in the right state if the car begins the race already above
				// CAR_HI_DAMGE. Note that this check uses a strict > while the timer uses >=.
				m_hiDamageShown = -m_car.GetCarParams().GetDamage(true) > Defines.CAR_HI_DAMGE;
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_POPUP_HIGH_DAMAGE,
						new ValueUpdateEvent(m_hiDamageShown, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
			}
			else
			{
				m_hiDamageShown = false;
			}
		}

		private void OnDamageUpdate(float dt)
		{
			if (m_car.GetCarParams().IsDamageRequireUpdate())
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_DAMAGE_SCALE,
						new ValueUpdateEvent(-m_car.GetCarParams().GetDamage(true), ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));
				m_car.GetCarParams().ResetDamageRequireUpdate();
			}

			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
			{
				// Checks for the high-damage popup every 0.5 s rather than every frame; the timer
				// exists only in career, which matches this guard.
				m_hiDamagePopupManager.Update(dt);
			}
		}

		private void PrepareNitroHud()
		{
			// Career shows the nitro widget with the fill forced hidden and not blinking. The int
			// sent afterwards is 2 when the selected car has max nitro and 0 otherwise.
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_NITRO_FILL,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE));
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_NITRO,
						new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_NITRO_FILL,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));

				if (Globals.s_saveGame.IsSelectedCarNitroMax())
				{
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_NITRO,
							new ValueUpdateEvent(2, ValueUpdateEvent.ValueUpdateType.VUT_INT));
				}
				else
				{
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_NITRO,
							new ValueUpdateEvent(0, ValueUpdateEvent.ValueUpdateType.VUT_INT));
				}
			}
			else
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_NITRO,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_NITRO_FILL,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));
			}
		}

		private void OnNitroUpdate(float dt)
		{
			// Acts only while the car is in the ECNS_NITRO state. The flag makes blink on and
			// blink off each fire once per change of IsNitroEnabled.
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER && m_car.GetNitroState() == CarNitroState.ECNS_NITRO)
			{
				if (!m_nitroBlinkStarted && m_car.IsNitroEnabled())
				{
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_NITRO_FILL,
							new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));
					m_nitroBlinkStarted = true;
				}
				else if (m_nitroBlinkStarted && !m_car.IsNitroEnabled())
				{
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_NITRO_FILL,
							new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));
					m_nitroBlinkStarted = false;
				}
			}
		}

		private void PrepareProgressHud()
		{
			CreateRaceProgressManager();
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_RACE_PROGRESS,
					new ValueUpdateEvent(0.0f, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));
		}

		private void OnProgressUpdate(float dt)
		{
			m_raceProgressManager.Update(dt);
		}

		private void PrepareFuelHud()
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_FUEL_FILL,
						new ValueUpdateEvent(Globals.s_saveGame.GetSelectedCarFuel(), ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));
				// Sets the starting blink state from the saved fuel so that OnFuelUpdate does not
				// play the empty-tank sound for a level that was already low.
				if (Globals.s_saveGame.GetSelectedCarFuel() < Defines.CAR_LOW_FUEL)
				{
					m_fuelBlinkStarted = true;
				}
				else
				{
					m_fuelBlinkStarted = false;
				}
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_FUEL_FILL,
						new ValueUpdateEvent(m_fuelBlinkStarted, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));
			}
		}

		private void OnFuelUpdate(float dt)
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER && m_car.GetCarParams().IsFuelRequireUpdate())
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_FUEL_FILL,
						new ValueUpdateEvent(m_car.GetCarParams().GetFuelLeft(), ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));
				m_car.GetCarParams().ResetFuelRequireUpdate();
				// Crossing below CAR_LOW_FUEL plays the sound once and starts the blink; rising
				// above it stops the blink. A level exactly equal to CAR_LOW_FUEL changes neither
				// state.
				if (!m_fuelBlinkStarted && m_car.GetCarParams().GetFuelLeft() < Defines.CAR_LOW_FUEL)
				{
					if (!m_fuelBlinkStarted)
					{
						m_noFuel.Play();
					}
					m_fuelBlinkStarted = true;
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_FUEL_FILL,
							new ValueUpdateEvent(m_fuelBlinkStarted, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));
				}
				else if (m_fuelBlinkStarted && m_car.GetCarParams().GetFuelLeft() > Defines.CAR_LOW_FUEL)
				{
					m_fuelBlinkStarted = false;
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_FUEL_FILL,
							new ValueUpdateEvent(m_fuelBlinkStarted, ValueUpdateEvent.ValueUpdateType.VUT_BLINK));
				}
			}
		}

		private void PreparePositionHud(int numberOfOpponent)
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
			{
				// The mission panel is shown only while the mission controller holds a mission.
				bool missionIsSet = Globals.s_missionController.GetMission() != null;
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_MISSION,
						new ValueUpdateEvent(missionIsSet, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));

				CreateMissionPositionTimer();
				// Shows position 0 until the timer's first tick replaces it with the real value
				// plus one.
				UpdatePlayerPosition(0);

				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_MAX_POSITION,
						new ValueUpdateEvent(numberOfOpponent, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2));
			}
		}

		private void OnPositionUpdate(float dt)
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER && m_missionPositionTimer != null && !m_finishLineReached)
			{
				// The timer is not advanced after the finish line, which keeps the value that
				// HandleEvent forced at the finish.
				m_missionPositionTimer.Update(dt);
			}
		}

		private void PreparePoliceHud()
		{
			// Police widgets exist in career, or in track-gen when the saved track's police state
			// is Standard. PrepareRadarHud uses the same test.
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER ||
				(m_gameMode == GamePlayState.EnumGameMode.EGM_TRACK_GEN && Globals.s_saveGame.GetTrackStruct().GetPoliceState() == MapData.PoliceStateType.Standard))
			{
				CreateCatchProgressTimer();
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_POLICE_CATCH_PROGRESS,
						new ValueUpdateEvent(0.0f, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
				CreateCatchPopupManager();
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
			}
		}

		private void OnPoliceUpdate(float dt)
		{
			// Null outside the police modes; in that case both timers are skipped together.
			if (m_catchPopupManager != null)
			{
				m_catchPopupManager.Update(dt);
				m_catchProgressTimer.Update(dt);
			}
		}

		private void PrepareRadarHud()
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER ||
				(m_gameMode == GamePlayState.EnumGameMode.EGM_TRACK_GEN && Globals.s_saveGame.GetTrackStruct().GetPoliceState() == MapData.PoliceStateType.Standard))
			{
				// The radar needs both the max radar upgrade and active police; otherwise it is
				// only hidden.
				if (Globals.s_saveGame.IsSelectedCarRadarMax() && GamePlayState.GetInstance().IsPoliceActive())
				{
					CreateRadarManager();
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_HUD_RADAR,
							new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_HUD_RADAR,
							new ValueUpdateEvent(Defines.POLICE_RADAR_RANGE_MAX * 2, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_POLICE_RADAR_TEXT,
							new ValueUpdateEvent("", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
				}
				else
				{
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_HUD_RADAR,
							new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
				}
			}
		}

		private void OnRadarUpdate(float dt)
		{
			if (m_radarManager != null)
			{
				m_radarManager.Update(dt);
			}
		}

		private void PrepareTimersHud()
		{
			// Time-attack shows time left, starting from TIMEATTACK_START_TIME, in the normal
			// colour, with elapsed time at zero. Track-gen shows elapsed time only.
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_TIME_ATTACK)
			{
				UpdateTimeLeft(GamePlayState.TIMEATTACK_START_TIME);
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_TIME_LEFT,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
				UpdateTime(0.0f);
			}
			else if (m_gameMode == GamePlayState.EnumGameMode.EGM_TRACK_GEN)
			{
				UpdateTime(0.0f);
			}
		}

		private void PrepareForksHud()
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_TIME_ATTACK)
			{
				UpdateForks(0);
			}
		}

		private void PrepareScoreHud()
		{
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_TIME_ATTACK)
			{
				UpdateScore(0);
			}
		}

		private void PrepareOtherHud()
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_MUSIC_TRACK,
					new ValueUpdateEvent(Globals.s_saveGame.GetProfileCurrentTrack() + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT));
		}

		/// <summary>
		/// Runs once per frame. Each sub-update checks its own mode or null guard, and all of them
		/// need the car constructor.
		/// </summary>
		public void OnUpdate(float dt)
		{
			OnEngineUpdate(dt);
			OnDamageUpdate(dt);
			OnNitroUpdate(dt);
			OnProgressUpdate(dt);
			OnFuelUpdate(dt);
			OnPositionUpdate(dt);
			OnPoliceUpdate(dt);
			OnRadarUpdate(dt);
		}

		public void UpdateTimeLeft(int timeLeft)
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_TIME_LEFT,
					new ValueUpdateEvent(timeLeft, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_3));
		}

		/// <summary>
		/// Guarded by m_isTimeLeftBlinking, so repeated calls send the colour switch only once;
		/// StopTimeLeftBlink mirrors this.
		/// </summary>
		public void StartTimeLeftBlink()
		{
			if (!m_isTimeLeftBlinking)
			{
				m_isTimeLeftBlinking = true;

				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_TIME_LEFT,
						new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
			}
		}

		public void StopTimeLeftBlink()
		{
			if (m_isTimeLeftBlinking)
			{
				m_isTimeLeftBlinking = false;

				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_TIME_LEFT,
						new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR));
			}
		}

		/// <summary>
		/// Sends a colour-update tick only while blinking. The caller must call it repeatedly for
		/// the blink to animate.
		/// </summary>
		public void UpdateTimeLeftBlink()
		{
			if (m_isTimeLeftBlinking)
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_TIME_LEFT,
						new ValueUpdateEvent(
								ValueUpdateEvent.ValueUpdateType.VUT_TEXT_SPECIAL_COLOR_UPDATE));
			}
		}

		public bool IsTimeLeftBlinking()
		{
			return m_isTimeLeftBlinking;
		}

		public void UpdateTime(float time)
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_TIME,
					new ValueUpdateEvent(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME));
		}

		public void UpdateForks(int forkNum)
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_FORKS,
					new ValueUpdateEvent(forkNum, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2));
		}

		public void UpdateScore(int score)
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_SCORE,
					new ValueUpdateEvent(score, ValueUpdateEvent.ValueUpdateType.VUT_INT_SCORE));
		}

		private void UpdatePlayerPosition(int position)
		{
			// Ignored outside career mode, even when called from the mission timer.
			if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
			{
				Globals.s_eventManager.DispatchEvent(
						TargetConstantsId.TCI_HUD_CURRENT_POSITION,
						new ValueUpdateEvent(position, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2));
			}
		}

		public void SetStartLigthsStep(int step)
		{
			m_lights.SetStartLigthsStep(step);
		}

		public void OnRender()
		{
			// Draws the start lights centred horizontally at a quarter of the default screen
			// height.
			m_lights.OnRender((int)(Globals.s_screenDefaultResolutionWidth / 2.0f), (int)(Globals.s_screenDefaultResolutionHeight / 4.0f));

			if (m_beacons != null)
			{
				// The beacon's x-offset from the player, as a fraction of the screen width, shifts
				// it from x 960. A diff of 0.25 draws it at 960 + 240 = 1200.
				float diff = (((BeaconComponent)m_beacons).GetCar().m_position.X - GamePlayState.GetCurrentPlayer().m_position.X)
										/ Globals.s_screenDefaultResolutionWidth;
				((BeaconComponent)m_beacons).OnRender(960.0f + 960.0f * diff, 1090.0f);
			}
		}

		private void CreateRadarManager()
		{
			// The second argument is the radar-max predicate, where the other IntervalTimers pass
			// null. The callback runs every POLICE_RADAR_UPDATE_TIME.
			m_radarManager = new IntervalTimer(Defines.POLICE_RADAR_UPDATE_TIME,
				() => { return Globals.s_saveGame.IsSelectedCarRadarMax(); }, (dt) =>
				{
					Car police = GamePlayState.GetInstance().FindClosestPoliceCar();
					// Starts at the maximum range, so with no police car found the "-" branch
					// below is taken.
					int distanceToPlayer = (int)Defines.POLICE_RADAR_RANGE_MAX;

					if (police != null)
					{
						distanceToPlayer = police.GetAi().GetDistanceToPlayer();
					}

					if (distanceToPlayer < 0)
					{
						// A negative distance becomes positive, so police behind the player read
						// the same as police ahead: -120 shows as 120.
						distanceToPlayer *= -1;
					}

					// Only distances strictly below the range show as a number; anything at or
					// beyond it shows "-".
					if (distanceToPlayer < Defines.POLICE_RADAR_RANGE_MAX)
					{
						Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_POLICE_RADAR_TEXT,
							new ValueUpdateEvent(distanceToPlayer, ValueUpdateEvent.ValueUpdateType.VUT_INT_DISTANCE));
					}
					else
					{
						Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_POLICE_RADAR_TEXT,
							new ValueUpdateEvent("-", ValueUpdateEvent.ValueUpdateType.VUT_STRING));
					}
				});
		}

		private void CreateHiDamagePopupManager()
		{
			m_hiDamagePopupManager = new IntervalTimer(0.5f, null,
				(dt) =>
				{
					// Reads damage from the current player rather than m_car and compares with >=,
					// so reaching CAR_HI_DAMGE exactly shows the popup.
					if (!m_hiDamageShown && -GamePlayState.GetCurrentPlayer().GetCarParams().GetDamage(true) >= Defines.CAR_HI_DAMGE)
					{
						m_hiDamageShown = true;
						Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_HUD_POPUP_HIGH_DAMAGE,
							new ValueUpdateEvent(m_hiDamageShown, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
					}
					else if (m_hiDamageShown && -GamePlayState.GetCurrentPlayer().GetCarParams().GetDamage(true) < Defines.CAR_HI_DAMGE)
					{
						m_hiDamageShown = false;
						Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_HUD_POPUP_HIGH_DAMAGE,
							new ValueUpdateEvent(m_hiDamageShown, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
					}
				});
		}

		private void CreateMissionPositionTimer()
		{
			// Samples positions every 0.2 s. Raw positions get +1 for display, so a raw 0 shows as
			// first place.
			m_missionPositionTimer = new IntervalTimer(0.2f, null,
				(dt) =>
				{
					int playerPosition = GamePlayState.GetInstance().GetPlayerPosition();
					Mission mission = Globals.s_missionController.GetMission();

					if (mission != null)
					{
						MissionType missionType = mission.GetMissionType();

						if (missionType == MissionType.MT_BETTER_POSITION)
						{
							int opponentPosition = GamePlayState.GetInstance().GetOpponentPosition(mission.GetOppponentName());
							// The flag is true when the player's raw position is lower than the
							// opponent's; the opponent's position also gets +1 like the player's.
							mission.UpdateOpponentPosition(1 + opponentPosition, (playerPosition < opponentPosition), false);
						}
						else if (missionType == MissionType.MT_SPECIFIC_POSITION)
						{
							mission.UpdatePlayerPosition(playerPosition + 1, false);
						}
					}

					UpdatePlayerPosition(playerPosition + 1);
				});
		}

		private void CreateCatchPopupManager()
		{
			m_catchPopupManager = new IntervalTimer(0.2f, null,
				(dt) =>
				{
					// Both null checks leave the popup and the catch timer as they were for this
					// tick.
					Car policeCarActive = GamePlayState.GetInstance().FindClosestPoliceCar();

					if (policeCarActive == null)
					{
						return;
					}

					Car playerCarToStop = ((CarPoliceAI)policeCarActive.GetAi()).GetCarToStop();

					if (playerCarToStop == null)
					{
						return;
					}

					bool policeCarBeaconsTurnedOn = policeCarActive.IsBeaconsTurnedOn();
					bool playerIsTargeted = playerCarToStop == GamePlayState.GetCurrentPlayer();
					bool policeSpeedBelowHalfMaxSpeed =
						policeCarActive.GetCarParams().GetCurrentSpeed() < policeCarActive.GetCarParams().GetMaxSpeed() / 2;
					bool allowShowPolicePopup = ((CarPoliceAI)policeCarActive.GetAi()).AllowShowPolicePopup();
					bool catchProgressActive = Globals.s_dataController.IsPoliceCatchProgressActive();
					bool playerMoreThanHalfMaxSpeed =
						GamePlayState.GetCurrentPlayer().GetCarParams().GetCurrentSpeed() > GamePlayState.GetCurrentPlayer().GetCarParams().GetMaxSpeed() * 0.5f;

					// A catch still running after the finish is cancelled. Because
					// catchProgressActive is true here, the start branch below cannot restart it
					// on the same tick.
					if (catchProgressActive && m_finishLineReached)
					{
						Globals.s_eventManager.DispatchEvent(
								TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
								new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
						m_catchProgressTimer.StopTimer();
					}

					// The catch starts only when all six conditions hold: the police has beacons
					// on and targets this player, is below half its max speed, allows the popup,
					// the player is at or below half speed, and no catch is already running.
					if (
							!catchProgressActive &
							policeCarBeaconsTurnedOn &
							playerIsTargeted &
							allowShowPolicePopup &
							policeSpeedBelowHalfMaxSpeed &
							!playerMoreThanHalfMaxSpeed)
					{
						Globals.s_eventManager.DispatchEvent(
								TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
								new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
						m_catchProgressTimer.StartTimer();
					}
					else if (catchProgressActive && playerIsTargeted && (!allowShowPolicePopup || playerMoreThanHalfMaxSpeed))
					{
						Globals.s_eventManager.DispatchEvent(
								TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
								new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
						m_catchProgressTimer.StopTimer();
					}
				});
		}

		private void CreateCatchProgressTimer()
		{
			// The callback receives the progress value and mirrors it on the catch bar.
			m_catchProgressTimer = new ProgressTimer(5.0f,
				(progress) =>
				{
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_POLICE_CATCH_PROGRESS,
							new ValueUpdateEvent(progress, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT));

					if (!m_finishLineReached)
					{
						// Progress above 0.99 counts as caught. It hides the popup, interrupts the
						// race with a ticket action for career or track-gen, and stops the timer
						// so the interrupt is not raised again.
						if (progress > 0.99f)
						{
							Globals.s_eventManager.DispatchEvent(
									TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
									new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
							if (m_gameMode == GamePlayState.EnumGameMode.EGM_CAREER)
							{
								GamePlayState.GetInstance().OnRaceInterrupted(EInkPressAction.EIPA_RACE_TICKET_PAY);
							}
							else if (m_gameMode == GamePlayState.EnumGameMode.EGM_TRACK_GEN)
							{
								GamePlayState.GetInstance().OnRaceInterrupted(EInkPressAction.EIPA_RACE_TICKET_EDITOR);
							}

							m_catchProgressTimer.StopTimer();
						}
					}
					else
					{
						// Once the finish line is reached, any further progress callback only
						// hides the popup and stops the timer, so no ticket is issued.
						Globals.s_eventManager.DispatchEvent(
								TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
								new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
						m_catchProgressTimer.StopTimer();
					}
				});
		}

		private void CreateRaceProgressManager()
		{
			m_raceProgressManager = new IntervalTimer(0.5f, null,
				(dt) =>
				{
					// Multiplying by 1.0f makes the division floating-point. For example, 1500 /
					// 2000 gives 0.75; the clamp keeps overshoot past the road end at 1.
					float progress = (GamePlayState.GetInstance().GetPlayerPositionOnRoad() * 1.0f / GamePlayState.GetInstance().GetRoadLength());
					progress = Tools.Clamp(progress, 0.0f, 1.0f);
					Globals.s_eventManager.DispatchEvent(
							TargetConstantsId.TCI_HUD_RACE_PROGRESS,
							new ValueUpdateEvent(progress, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT));
				});
		}

		/// <summary>
		/// Hides the popup and stops the catch timer directly. m_catchProgressTimer exists only
		/// after PreparePoliceHud created it.
		/// </summary>
		public void ForceStopCatchProgress()
		{
			Globals.s_eventManager.DispatchEvent(
					TargetConstantsId.TCI_HUD_POPUP_POLICE_CATCH,
					new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_BOOL));
			m_catchProgressTimer.StopTimer();
		}
	}
}
