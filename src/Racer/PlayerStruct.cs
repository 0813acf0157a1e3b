/*
 * Holds one player's saved state: cars, upgrades, cash, career progress, rival standings, road and
 * saved-track data, and settings. It also holds the save file that groups three such profiles. The
 * PlayerStruct constructor builds a new profile. It fills each array with starting values, orders
 * the competitors into standings, and shuffles the two theme columns from a time-based seed. After
 * data is loaded, Validate clamps every numeric field into its legal range. SaveStruct.Validate
 * calls PlayerStruct.Validate on each profile, and that in turn calls Validate on the nested
 * tracks, roads and competitors.
 */
using System;
using System.Collections.Generic;

namespace GameEngine.Racer
{
	/// <summary>
	/// Extra per-profile settings. Validate pulls loaded values back into range.
	/// </summary>
	[Serializable]
	public class Data
	{
		public Data()
		{
		}

		public void Validate()
		{
			m_tutorialState = SaveGame.ClampValue(m_tutorialState, 0, (int)SaveGame.TutorialState.TS_FINISHED);
			// The lower bound is -1, the same as the field's default, so a profile with no
			// selected saved track stays valid.
			m_selectedSavedTrackId = SaveGame.ClampValue(m_selectedSavedTrackId, -1, SaveGame.NUMBER_OF_SAVED_TRACKS - 1);
		}

		public int m_tutorialState = 0;
		public int m_selectedSavedTrackId = -1;
	};

	[Serializable]
	public class PlayerStruct
	{
		public int m_saveVersion = 10;
		public int m_avatarID;
		public int m_selectedCar;
		public string m_playerName = new string("".ToCharArray());

		public float m_volumeSfx = 1.0f;
		public float m_volumeMusic = 1.0f;
		public int m_lastPlayedMusic;

		public int m_cash = 3000;
		/// <summary>
		/// Each per-car array has seven slots, indexed by CarType value. Validate clamps only the
		/// indices below ECT_LAST_CAR.
		/// </summary>
		public int[] m_carColor = new int[7];
		public bool[] m_carPurchased = new bool[7];
		public float[] m_carDamage = new float[7];
		public float[] m_carFuel = new float[7];
		public float[] m_carNitro = new float[7];
		public float[] m_carRadar = new float[7];
		public int[] m_carEngine = new int[7];
		public int[] m_carHandling = new int[7];
		public int[] m_carSteering = new int[7];
		public int[] m_carGearBox = new int[7];

		/// <summary>
		/// The size works out to 24 flags. The constructor sets every one to false.
		/// </summary>
		public bool[] m_missionFired = new bool[0xA * 0x2 + 0x4];
		/// <summary>
		/// These career arrays each hold 40 entries. Validate keeps every entry of m_career and
		/// m_careerRoadPoints between 0 and 3.
		/// </summary>
		public int[] m_career = new int[10 * 4];
		public int[] m_careerSeed = new int[10 * 4];
		public int[] m_careerRoadPoints = new int[10 * 4];

		public bool m_isMPH;

		public int[] m_firstColumn = new int[4];
		public int[] m_secondColumn = new int[4];

		public bool m_wasLastAnim;
		public bool m_wasLastScreen;

		/// <summary>
		/// The rival drivers taken from EnemyDefaultConfigs tables and the player (no name id, zero
		/// points), kept in standings order.
		/// </summary>
		public EnemyStruct[] m_competitors = new EnemyStruct[SaveGame.NUMBER_OF_COMPETITORS];
		public RoadStruct[] m_road = new RoadStruct[SaveGame.NUMBER_OF_ROADS];
		public TrackStruct[] m_savedTracks = new TrackStruct[SaveGame.NUMBER_OF_SAVED_TRACKS];
		public int m_cameraDirection = -1;

		public int m_timeSeed = 1234;

		public Data m_additionalData;

		//control
		public CarControlLayout m_controlScheme = CarControlLayout.ECCL_KEY_WSAD;

		public PlayerStruct()
		{
			m_cameraDirection = -1;
			// This loop stops one short of the last competitor slot, which is filled separately as
			// the player. It also indexes m_road and m_savedTracks, so those arrays need at least
			// that many entries. The saved tracks set here are replaced again further down.
			for (int i = 0; i < m_competitors.Length - 1; ++i) {
				m_competitors[i] = new EnemyStruct();
				m_road[i] = new RoadStruct(i);
				m_savedTracks[i] = new TrackStruct(-1);
			}
			m_competitors[20] = new EnemyStruct();

			m_playerName = new string("".ToCharArray());

			for (int i = 0; i < 7; ++i) {
				m_carColor[i] = 0;
				m_carPurchased[i] = false;
			}

			m_firstColumn[0] = (int)GamePlayState.EnumSegmentScheme.ESS_SEASIDE;
			m_avatarID = 0;
			m_selectedCar = 0;
			m_cash = Defines.CASH_ON_START;

			for (int i = 0; i < 7; ++i) {
				m_carEngine[i] = CarDefaultConfigs.s_accelerationStepsMin[i];
				m_carHandling[i] = CarDefaultConfigs.s_breakingForceStepsMin[i];
				m_carSteering[i] = CarDefaultConfigs.s_steeringDelayStepsMin[i];
				m_carGearBox[i] = 1;
				m_carDamage[i] = 0.0f;
				m_carColor[i] = 0;
				m_carPurchased[i] = false;
				m_carFuel[i] = 1.0f;
				m_carNitro[i] = 0.0f;
				m_carRadar[i] = 0.0f;
			}
			// Only this car starts out owned, and it is the only one that begins with a full nitro
			// value.
			m_carPurchased[(int)CarType.ECT_PENETRATOR_8080] = true;
			m_carNitro[(int)CarType.ECT_PENETRATOR_8080] = 1.0f;

			for (int i = 0; i < m_missionFired.Length; ++i) {
				m_missionFired[i] = false;
			}

			for (int i = 0; i < m_career.Length; ++i) {
				m_career[i] = 0;
				m_careerRoadPoints[i] = 0;
			}
			// The first two career entries start at 1 and all the others at 0.
			m_career[0] = 1;
			m_career[1] = 1;

			for (int i = 0; i < m_competitors.Length - 1; ++i) {
				m_competitors[i].m_points = EnemyDefaultConfigs.s_startPoints[i];
				m_competitors[i].m_carID = (ushort)EnemyDefaultConfigs.s_carID[i];
				m_competitors[i].m_playerNameID = (int)EnemyDefaultConfigs.s_name[i];
				m_competitors[i].m_avatarID = (ushort)i;
				m_competitors[i].m_active = true;
				m_competitors[i].Validate();
			}
			// Rival 19 starts out inactive. Slot 20 is the player, with name id -1, zero points
			// and car 0.
			m_competitors[19].m_active = false;
			m_competitors[20].m_carID = 0;
			m_competitors[20].m_playerNameID = -1;
			m_competitors[20].m_points = 0;
			m_competitors[20].m_avatarID = 0;
			m_competitors[20].m_active = true;
			m_competitors[20].Validate();
			// In standings order, as SaveGame.SortCompetitors keeps it: the rivals by points, the
			// player, then the inactive rival 19 last (where UpdateSaveVersion places it).
			Array.Reverse(m_competitors, 0, 19);
			(m_competitors[19], m_competitors[20]) = (m_competitors[20], m_competitors[19]);

			m_volumeMusic = 1.0f;
			m_volumeSfx = 1.0f;
			m_isMPH = true;

			m_lastPlayedMusic = 0;

			for (int i = 0; i < 20; i++) {
				m_road[i].ClearData(i, true);
			}
			for (int i = 0; i < m_savedTracks.Length; ++i) {
				m_savedTracks[i] = new TrackStruct(-1);
			}

			m_controlScheme = CarControlLayout.ECCL_KEY_WSAD;
			m_additionalData = new Data();

			// DateTime.Now.Millisecond is only 0–999, so the column shuffle below can come out in
			// at most 1000 ways.
			m_timeSeed = DateTime.Now.Millisecond;

			// Slot 0 of the first column is always the seaside theme. Candidates are the indices
			// 0–7 other than seaside.
			List<int> availableNumbers = new List<int>();
			for (int i = 0; i < 8; ++i) {
				if (i != (int)GamePlayState.EnumSegmentScheme.ESS_SEASIDE) {
					availableNumbers.Add(i);
				}
			}
			m_firstColumn[0] = (int)GamePlayState.EnumSegmentScheme.ESS_SEASIDE;

			Random r = new Random(m_timeSeed);
			for (int i = 1; i < 4; ++i) {
				// Each draw removes its pick from the list. No index can then appear twice across
				// the three remaining first-column slots and the four second-column slots.
				int ind = r.Next() % availableNumbers.Count;
				m_firstColumn[i] = availableNumbers[ind];
				availableNumbers.RemoveAt(ind);
			}
			for (int i = 0; i < 4; ++i) {
				int ind = r.Next() % availableNumbers.Count;
				m_secondColumn[i] = availableNumbers[ind];
				availableNumbers.RemoveAt(ind);
			}
		}

		/// <summary>
		/// Call this after loading. It clamps each field into range, so that out-of-range values
		/// from a damaged or older save cannot index past tables or arrays.
		/// </summary>
		public void Validate()
		{
			for(int i = 0; i < m_savedTracks.Length; ++i) {
				m_savedTracks[i].Validate();
			}

			for (int i = 0; i < m_road.Length; ++i) {
				m_road[i].Validate();
			}

			for (int i = 0; i < m_road.Length; ++i) {
				m_competitors[i].Validate();
			}

			for (int i = 0; i < m_firstColumn.Length; ++i) {
				m_firstColumn[i] = SaveGame.ClampValue(m_firstColumn[i], 0, (int)GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY);
				m_secondColumn[i] = SaveGame.ClampValue(m_secondColumn[i], 0, (int)GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY);
			}

			for(int i = 0; i < m_career.Length; ++i) {
				m_career[i] = SaveGame.ClampValue(m_career[i], 0, 3);
				m_careerRoadPoints[i] = SaveGame.ClampValue(m_careerRoadPoints[i], 0, 3);
			}

			for (int i = 0; i < (int)CarType.ECT_LAST_CAR; ++i) {
				m_carDamage[i] = SaveGame.ClampValue(m_carDamage[i], 0.0f, 1.0f);
				m_carFuel[i] = SaveGame.ClampValue(m_carFuel[i], 0.0f, 1.0f);
				m_carNitro[i] = SaveGame.ClampValue(m_carNitro[i], 0.0f, 1.0f);
				m_carRadar[i] = SaveGame.ClampValue(m_carRadar[i], 0.0f, 1.0f);

				m_carEngine[i] = SaveGame.ClampValue(m_carEngine[i], 0, CarDefaultConfigs.s_accelerationStepsMax[i]);
				m_carSteering[i] = SaveGame.ClampValue(m_carSteering[i], 0, CarDefaultConfigs.s_steeringDelayStepsMax[i]);
				m_carHandling[i] = SaveGame.ClampValue(m_carHandling[i], 0, CarDefaultConfigs.s_breakingForceStepsMax[i]);
				// The gearbox value may go up to SaveGame.GEARBOX_AUTO itself.
				m_carGearBox[i] = SaveGame.ClampValue(m_carGearBox[i], 0, SaveGame.GEARBOX_AUTO);

				m_carColor[i] = SaveGame.ClampValue(m_carColor[i], 0, SaveGame.NUMBER_OF_CAR_COLORS - 1);
			}

			m_lastPlayedMusic = SaveGame.ClampValue(m_lastPlayedMusic, 0, SaveGame.NUMBER_OF_MUSIC_TRACKS - 1);
			m_cash = SaveGame.ClampValue(m_cash, 0, SaveGame.MAX_CASH);
			m_selectedCar = SaveGame.ClampValue(m_selectedCar, 0, (int)CarType.ECT_LAST_CAR - 1);
			// The avatar id is clamped to 0–21.
			m_avatarID = SaveGame.ClampValue(m_avatarID, 0, 21);

			m_volumeMusic = SaveGame.ClampValue(m_volumeMusic, 0.0f, 1.0f);
			m_volumeSfx = SaveGame.ClampValue(m_volumeSfx, 0.0f, 1.0f);
		}
	};

	/// <summary>
	/// The whole save: three player profiles and the index of the selected one.
	/// </summary>
	[Serializable]
	public class SaveStruct
	{
		public int m_selectedID;
		public PlayerStruct[] m_players = new PlayerStruct[3];

		public SaveStruct()
		{
			m_players[0] = new PlayerStruct();
			m_players[1] = new PlayerStruct();
			m_players[2] = new PlayerStruct();
		}

		/// <summary>
		/// Replaces the profile with a freshly built one. This also picks a new time seed and new
		/// theme columns. playerId must be 0–2.
		/// </summary>
		public void ClearProfile(int playerId)
		{
			m_players[playerId] = null;
			m_players[playerId] = new PlayerStruct();
		}

		/// <summary>
		/// Each of the three profiles must be non-null here; the constructor and ClearProfile keep
		/// it that way.
		/// </summary>
		public void Validate()
		{
			for (int i = 0; i < m_players.Length; ++i) {
				m_players[i].Validate();
			}
		}
	};
}
