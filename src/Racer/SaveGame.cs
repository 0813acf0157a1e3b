/*
 * Keeps every player profile in one SaveStruct and moves it to and from the file "data.sav" as
 * XML, through XmlSerializer and the PCSave helper. Loading has two steps. LoadData starts the
 * read, and OnLoadEnd later takes the bytes PCSave holds, parses them, validates them, and
 * upgrades each profile one version at a time until it reaches CURRENT_SAVE_VERSION. Nearly every
 * getter and setter works on the selected profile through GetProfile, which returns the stored
 * PlayerStruct itself, so writes through it change the data SaveData will write. Menus edit two
 * scratch copies, m_tmpPlayer and m_tmpTrackStruct. Their changes reach the profile only through
 * CopyTmpPlayerData and SaveTmpTrackStruct.
 */
using System;
using GameEngine.Engine.save.PC;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using GameEngine.Racer.Level;
using GameEngine.Racer.Events;
using GameEngine.Racer.Constants;

namespace GameEngine.Racer
{
    /// <summary>
    /// Owns the only live copy of the save data. It is both the store and the rule keeper: most
    /// setters clamp their input, so values stay inside the ranges that the getters and the cost
    /// formulas expect.
    /// </summary>
    class SaveGame
    {
		/// <summary>
		/// Status of the last load or save. LoadData resets it to ESGS_NO_ERROR, and the
		/// initializer is the only other place in this class that sets it.
		/// </summary>
		EnumSaveGameStatus m_saveStatus = EnumSaveGameStatus.ESGS_NO_ERROR;

		/// <summary>
		/// Root object holding all profiles and the selected index. OnLoadEnd replaces it; empty
		/// load data leaves the current object in place.
		/// </summary>
		SaveStruct        m_playerData = null;
		/// <summary>
		/// Scratch copy of name, avatar, volumes and units, edited by the Tmp setters. The profile
		/// changes only when CopyTmpPlayerData runs.
		/// </summary>
		PlayerStruct	  m_tmpPlayer = null;

        /// <summary>
        /// Track being edited. It stays detached from the profile until SaveTmpTrackStruct copies
        /// it into slot m_tmpTrackStructSavePosition.
        /// </summary>
        TrackStruct       m_tmpTrackStruct = null;
        /// <summary>
        /// Saved-track slot the temp track belongs to. -1 means no slot is bound, and
        /// SaveTmpTrackStruct then does nothing.
        /// </summary>
        int               m_tmpTrackStructSavePosition = -1;

        /// <summary>
        /// Set from outside through SetProfileSelected. While it is true, the volume and units
        /// setters also raise m_wasProfileDataChanged.
        /// </summary>
        bool              m_wasProfileSelected;
        /// <summary>
        /// Raised only by SetProfileVolumeMusic, SetProfileVolumeSFX and SetProfileMPH, and cleared
        /// by SaveData or ResetProfileDataChangedFlag.
        /// </summary>
        bool              m_wasProfileDataChanged;

        /// <summary>
        /// Sentinel the cost getters return instead of a price when there is nothing to pay for:
        /// the stat is at its maximum, the tank is full, or the car has no damage.
        /// </summary>
        public const int SPECIAL_COST = -2;

        /// <summary>
        /// Its length is 14, the same as DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH, which in turn
        /// equals TrackStructFieldTypesForSwitch.Num.
        /// </summary>
        public const string DEFAULT_SAVED_TRACK               = "HH5LAHHRHH555H";
        /// <summary>
        /// Equals TrackStructFieldTypesForSwitch.Num: 13 + 1 = 14 field positions.
        /// </summary>
        public const int    DEFAULT_SAVED_TRACK_LENGTH_FOR_SWITCH = 14;
        /// <summary>
        /// Equals TrackStructFieldTypesFor3DS.Num: 16 + 1 = 17 field positions.
        /// </summary>
        public const int    DEFAULT_SAVED_TRACK_LENGTH_FOR_3DS     = 17;

        public const int NUMBER_OF_AVATARS       = 23;
        /// <summary>
        /// Besides sizing the competitor array, this is the upper bound used when clamping avatar
        /// IDs, so an avatar ID of 30 is stored as 21.
        /// </summary>
        public const int NUMBER_OF_COMPETITORS   = 21;
        public const int NUMBER_OF_ROADS         = 20;
        public const int NUMBER_OF_SAVED_TRACKS  = 20;
        /// <summary>
        /// Bounds SetCarColor to 0..4. These are the five indices TranslateInToColor turns into a
        /// colour name.
        /// </summary>
        public const int NUMBER_OF_CAR_COLORS    = 5;
        /// <summary>
        /// VerifyProfileTrack clamps the music index to 0..17 with this value.
        /// </summary>
        public const int NUMBER_OF_MUSIC_TRACKS  = 18;

        /// <summary>
        /// Cap that AddProfileCash and SpentProfileCash clamp cash to.
        /// </summary>
        public const int MAX_CASH                  = 100000000;
        /// <summary>
        /// Career point total at which the TEXT_BOBO competitor is switched on, both by the version
        /// 1 upgrade and by AddBobg.
        /// </summary>
        public const int BEFORE_FINAL_RACE_POINTS  = 108;
        public const int AFTER_FINAL_RACE_POINTS   = 111;
        /// <summary>
        /// Index of the final race in m_career and m_careerRoadPoints. Three points there enable
        /// the ultimate car, and VerifyRacesState never unlocks this race.
        /// </summary>
        public const int FINAL_RACE_ID             = 36;

        /// <summary>
        /// OnLoadEnd calls UpdateSaveVersion until each profile reaches this number. A new upgrade
        /// step therefore needs both a new case there and a higher value here.
        /// </summary>
        public const int CURRENT_SAVE_VERSION = 10;

        /// <summary>
        /// The version 5 upgrade clears columns 20 up to, but not including, this count in every
        /// road record.
        /// </summary>
        public const int TIME_ATTACK_COLUMNS_NUM   = 30;
        public const int TIME_RECORDS_PER_DISK_NUM = 10;

        /// <summary>
        /// Values stored in m_carGearBox. IsCarGearboxAuto tests only for GEARBOX_AUTO, so any
        /// other stored value counts as manual.
        /// </summary>
        public const int GEARBOX_AUTO   = 1;
        private const int GEARBOX_MANUAL = 0;

        #region TrackStruct convert fields

        /// <summary>
        /// Allowed range for each field of a track in the TrackStructFieldTypesForSwitch layout.
        /// There is one entry for each field from Theme to PoliceState, and Unknown and Num have
        /// none.
        /// </summary>
        static public readonly Dictionary<TrackStructFieldTypesForSwitch, TrackStructFieldMinMaxValue> SWITCH_TRACK_STRUCT_FIELD_MIN_MAX_VALUES = new Dictionary<TrackStructFieldTypesForSwitch, TrackStructFieldMinMaxValue>() 
        {                                                                   //---------------------------------------
                                                                            // Min   Max
                                                                            //---------------------------------------
            { TrackStructFieldTypesForSwitch.Theme,            new TrackStructFieldMinMaxValue() { Min =  0, Max = 7 }},
            { TrackStructFieldTypesForSwitch.CurvesAmount,     new TrackStructFieldMinMaxValue() { Min =  0, Max = 10 }},
            { TrackStructFieldTypesForSwitch.CurvesSharpness,  new TrackStructFieldMinMaxValue() { Min =  1, Max = 4 }},
            { TrackStructFieldTypesForSwitch.LanesMax,         new TrackStructFieldMinMaxValue() { Min =  3, Max = 7 }},
            { TrackStructFieldTypesForSwitch.LanesMin,         new TrackStructFieldMinMaxValue() { Min =  3, Max = 7 }},
            { TrackStructFieldTypesForSwitch.LanesRandomness,  new TrackStructFieldMinMaxValue() { Min =  0, Max = 10 }},
            { TrackStructFieldTypesForSwitch.HillsAmount,      new TrackStructFieldMinMaxValue() { Min =  0, Max = 10 }},
            { TrackStructFieldTypesForSwitch.Length,           new TrackStructFieldMinMaxValue() { Min =  2, Max = 6 }},
            { TrackStructFieldTypesForSwitch.HillsWaves,       new TrackStructFieldMinMaxValue() { Min =  0, Max = 4 }},
            { TrackStructFieldTypesForSwitch.TrafficAmount,    new TrackStructFieldMinMaxValue() { Min =  0, Max = 4 }},
            { TrackStructFieldTypesForSwitch.StraightsAmount,  new TrackStructFieldMinMaxValue() { Min =  1, Max = 4 }},
            { TrackStructFieldTypesForSwitch.CurvesExtent,     new TrackStructFieldMinMaxValue() { Min =  1, Max = 4 }},
            { TrackStructFieldTypesForSwitch.HillsSteepness,   new TrackStructFieldMinMaxValue() { Min =  1, Max = 4 }},
            { TrackStructFieldTypesForSwitch.PoliceState,      new TrackStructFieldMinMaxValue() { Min =  0, Max = 1 }}                                         
        };

        /// <summary>
        /// Inclusive lower and upper bound of one track field.
        /// </summary>
        public struct TrackStructFieldMinMaxValue 
        {
            public int Min;
            public int Max;
        }

        /// <summary>
        /// Field positions of the track code in the 17-position layout. CurvesAmount,
        /// LanesRandomness and HillsAmount each take two positions, tens and units, so this layout
        /// is three positions longer than the 14-position TrackStructFieldTypesForSwitch layout.
        /// </summary>
        public enum TrackStructFieldTypesFor3DS
        {
            Unknown                 = -1,
            Theme                   =  0,
            CurvesAmountTens        =  1,
            CurvesAmountUnits       =  2,
            CurvesSharpness         =  3,
            LanesMax                =  4,
            LanesMin                =  5,
            LanesRandomnessTens     =  6,
            LanesRandomnessUnits    =  7,
            HillsAmountTens         =  8,
            HillsAmountUnits        =  9,
            Length                  = 10,
            HillsWaves              = 11,
            TrafficAmount           = 12,
            StraightsAmount         = 13,
            CurvesExtent            = 14,
            HillsSteepness          = 15,
            PoliceState             = 16,

            /// <summary>
            /// Count of real positions, used as a length. It must stay one past the last field.
            /// </summary>
            Num                     = PoliceState + 1,
        }

        /// <summary>
        /// Field positions of the 14-position layout. Each field takes one position, and the range
        /// table allows values up to 10, which TRACK_INT_TO_CHAR can encode as one symbol.
        /// </summary>
        public enum TrackStructFieldTypesForSwitch
        {
            Unknown                 = -1,
            Theme                   =  0,
            CurvesAmount            =  1,
            CurvesSharpness         =  2,
            LanesMax                =  3,
            LanesMin                =  4,
            LanesRandomness         =  5,
            HillsAmount             =  6,
            Length                  =  7,
            HillsWaves              =  8,
            TrafficAmount           =  9,
            StraightsAmount         = 10,
            CurvesExtent            = 11,
            HillsSteepness          = 12,
            PoliceState             = 13,

            /// <summary>
            /// Count of real positions, 14. It must stay one past the last field.
            /// </summary>
            Num                     = PoliceState + 1,

        }

        /// <summary>
        /// Encodes one field value, 0 to 10, as one symbol of a track code. It must remain the
        /// exact inverse of TRACK_CHAR_TO_INT.
        /// </summary>
        public static readonly Dictionary<int, char> TRACK_INT_TO_CHAR = new Dictionary<int, char>() 
        {
            { 0,  'H' },  { 1,  '5' },  { 2,  'R' },  { 3,  'A' },  { 4, 'E' },  { 5,  '7' },  { 6,  '0' },  { 7,  'L' },  { 8,  'N' },  { 9,  'X' },  { 10,  '3' }
        };

        /// <summary>
        /// Decodes one track-code symbol back to its value. Any symbol not listed here has no
        /// value, so the two tables must be edited together.
        /// </summary>
        public static readonly Dictionary<char, int> TRACK_CHAR_TO_INT = new Dictionary<char, int>() 
        {
            {'H' , 0  }, {'5', 1 },  {'R' , 2 },  {'A' , 3 },  {'E' , 4 },  {'7' , 5 },  {'0' , 6 },  {'L' , 7 },  {'N' , 8 },  {'X' , 9 },  {'3' , 10 }
        };

        #endregion

        #region Enumerations 

        /// <summary>
        /// The order is part of the save format. m_tutorialState holds these as ints,
        /// WasAnyCarPurchased compares with &gt;=, and TutorialNextStep moves forward one step at a
        /// time up to TS_FINISHED.
        /// </summary>
        public enum TutorialState
        {
            TS_START,
            TS_CAR_PURCHASED,
            TS_FINISHED
        };

        #endregion

        /// <summary>
        /// Builds empty defaults so that getters work before any load, and so that an empty or
        /// missing file leaves usable data. The temp track gets colour argument -1 and no bound
        /// slot.
        /// </summary>
        public SaveGame()
        {
            m_playerData = new SaveStruct();
            m_tmpPlayer = new PlayerStruct();
            m_tmpTrackStruct = new TrackStruct(-1);
            m_tmpTrackStructSavePosition = -1;

            m_wasProfileSelected = false;
            m_wasProfileDataChanged = false;
        }

		public EnumSaveGameStatus GetLastOperationStatus()
		{
			return m_saveStatus;
		}

		/// <summary>
		/// The returned stream is positioned at its end after Serialize, so a reader must rewind it
		/// first, as SaveData does.
		/// </summary>
		System.IO.MemoryStream SerializeToXML(SaveStruct saveStruct)
		{
			var serializer = new XmlSerializer(typeof(SaveStruct));
			var stream = new MemoryStream();
			serializer.Serialize(stream, saveStruct);

			return stream;
		}

		/// <summary>
		/// XmlSerializer throws InvalidOperationException on input it cannot parse. Nothing here
		/// catches it, so it passes to the caller of OnLoadEnd.
		/// </summary>
		SaveStruct DeSerializeToXML(byte[] data)
		{
			var serializer = new XmlSerializer(typeof(SaveStruct));
			MemoryStream ms = new MemoryStream(data);

			return (SaveStruct)serializer.Deserialize(ms);
		}

		/// <summary>
		/// Starts the read of "data.sav" through PCSave and passes loadResult to it. The bytes are
		/// parsed only in OnLoadEnd, which must run after PCSave holds the loaded data.
		/// </summary>
		public void LoadData(int version, System.Action loadResult)
		{
			m_saveStatus = EnumSaveGameStatus.ESGS_NO_ERROR;
			PCSave loadTask = new PCSave();
			loadTask.LoadData("data.sav", loadResult);
		}

		/// <summary>
		/// Parses the bytes PCSave loaded, upgrades every profile to the current version, and fixes
		/// the selected index. It then seeds the scratch player with that profile's avatar and
		/// name.
		/// </summary>
		public void OnLoadEnd()
		{
			byte[] data = null;
			data = PCSave.GetLoadedData();
			// With null or zero-length data the current m_playerData stays, which is the
			// constructor's defaults on a first load.
			if (data != null && data.Length > 0)
			{
				m_playerData = null;

				m_playerData = DeSerializeToXML(data);
				if (m_playerData == null)
				{
					m_playerData = new SaveStruct();
				}
				else
				{
					// Validate runs before the upgrade steps, so each step can rely on validated
					// arrays.
					m_playerData.Validate();

					for (int i = 0; i < m_playerData.m_players.Length; i++)
					{
						// Runs one step per version. For example, a profile saved at version 7
						// goes through cases 7, 8 and 9, and stops at 10. Each case expects
						// m_saveVersion to equal its own number, so the increment must follow the
						// call.
						while (m_playerData.m_players[i].m_saveVersion < CURRENT_SAVE_VERSION)
						{
							UpdateSaveVersion(ref m_playerData.m_players[i]);

							m_playerData.m_players[i].m_saveVersion++;
						}
					}
				}
			}


			if (m_playerData != null)
			{
				int selectedId = m_playerData.m_selectedID;
				// An out-of-range index is reset to 0 and written back to the save data, so later
				// getters index a real profile.
				if (selectedId < 0 || selectedId >= m_playerData.m_players.Length)
				{
					selectedId = m_playerData.m_selectedID = 0;
				}

				if (m_playerData.m_players[selectedId] != null)
				{
					// The avatar is clamped to 0..NUMBER_OF_COMPETITORS on its way into the
					// scratch player.
					m_tmpPlayer.m_avatarID = ClampValue(m_playerData.m_players[m_playerData.m_selectedID].m_avatarID, 0, NUMBER_OF_COMPETITORS);
					m_tmpPlayer.m_playerName = m_playerData.m_players[m_playerData.m_selectedID].m_playerName;
				}
			}
		}

		/// <summary>
		/// Pushes the loaded settings of the selected profile to listeners. Volumes go from 0..1 to
		/// a 0..10 integer by multiplying by 10 and truncating, so 0.75 becomes 7. The units slider
		/// gets 0 for MPH and 1 otherwise.
		/// </summary>
		public void OnDataLoadEnd()
		{
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_AMOUNT, new ValueUpdateEvent((int)(m_playerData.m_players[m_playerData.m_selectedID].m_volumeMusic * 10), ValueUpdateEvent.ValueUpdateType.VUT_INT));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_SFX_AMOUNT, new ValueUpdateEvent((int)(m_playerData.m_players[m_playerData.m_selectedID].m_volumeSfx * 10), ValueUpdateEvent.ValueUpdateType.VUT_INT));

			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_UNITS_SLIDER, new ValueUpdateEvent(m_playerData.m_players[m_playerData.m_selectedID].m_isMPH? 0 : 1, ValueUpdateEvent.ValueUpdateType.VUT_INT));

			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_PLAYER_POINTS, new ValueUpdateEvent(GetPlayerCareerRoadPoints(), ValueUpdateEvent.ValueUpdateType.VUT_INT));

		}

		/// <summary>
		/// Brings one profile from version m_saveVersion to the next version. It does nothing for
		/// versions without a case, and OnLoadEnd still bumps the number.
		/// </summary>
		private void UpdateSaveVersion(ref PlayerStruct player)
		{
			switch(player.m_saveVersion)
			{
				case 1:
					// Profiles with fewer than NUMBER_OF_COMPETITORS entries grow to that size.
					// Only the new last slot, index 20, gets a fresh EnemyStruct here.
					if (player.m_competitors.Length < NUMBER_OF_COMPETITORS)
					{
						Array.Resize<EnemyStruct>(ref player.m_competitors, NUMBER_OF_COMPETITORS);

						player.m_competitors[NUMBER_OF_COMPETITORS - 1] = new EnemyStruct();

						{ // Place Bobg
							// Starts from the name IDs of the first 20 default enemies; the
							// capacity is exactly NUMBER_OF_COMPETITORS - 1. Each name already
							// used by a competitor is overwritten with -1, so the first entry left
							// unmarked is a default enemy nobody has yet.
							List<int> usedIds = new List<int>(NUMBER_OF_COMPETITORS - 1);

							for (int i = 0; i < usedIds.Capacity; i++)
							{
								usedIds.Add((int)EnemyDefaultConfigs.s_name[i]);
							}

							foreach (EnemyStruct enemy in player.m_competitors)
							{
								int index = usedIds.FindIndex((value) => { return value == enemy.m_playerNameID; });
								if (index >= 0)
								{
									usedIds[index] = -1;
								}
							}
							// freeId is used both as the index into the default tables and as the
							// avatar ID of the new competitor.
							int freeId = usedIds.FindIndex((value) => { return value != -1; });
							if (freeId >= 0)
							{
								player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_points      = EnemyDefaultConfigs.s_startPoints[freeId];
								player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_carID       = (ushort)((int)EnemyDefaultConfigs.s_carID[freeId]);
								player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_playerNameID = (int)EnemyDefaultConfigs.s_name[freeId];
								player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_avatarID     = (ushort)freeId;
								player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_active       = true;

								player.m_competitors[NUMBER_OF_COMPETITORS - 1].Validate();
							}
						}

						// Turn on/off Bobg if has enouth points
						if (player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_playerNameID == (int)TextLabels.TEXT_BOBO)
						{
							// The new slot is active only if it holds TEXT_BOBO and the career
							// points reach BEFORE_FINAL_RACE_POINTS. GetPlayerCareerRoadPoints
							// reads the selected profile.
							player.m_competitors[NUMBER_OF_COMPETITORS - 1].m_active = GetPlayerCareerRoadPoints() >= BEFORE_FINAL_RACE_POINTS;
						}
					}
					else
					{
						// Arrays that are already full size only have the TEXT_BOBO entry
						// re-checked against the same points threshold.
						for (int i = 0; i < player.m_competitors.Length; i++)
						{
							if (player.m_competitors[i].m_playerNameID == (int)TextLabels.TEXT_BOBO)
							{
								// Turn on/off Bobg if has enouth points
								player.m_competitors[i].m_active = GetPlayerCareerRoadPoints() >= BEFORE_FINAL_RACE_POINTS;
							}
						}
					}
					break;
				case 2:
					// Cut stats to the current maximum steps
					for (int i = 0; i < 7; i++)
					{
						// Lowers the stats of cars 0 to 6 to the per-car maximum in the default
						// tables. Handling is bounded by s_breakingForceStepsMax, the same table
						// IncreaseCarBumperStats uses.
						player.m_carHandling[i] = Math.Min(player.m_carHandling[i], CarDefaultConfigs.s_breakingForceStepsMax[i]);
						player.m_carSteering[i] = Math.Min(player.m_carSteering[i], CarDefaultConfigs.s_steeringDelayStepsMax[i]);
						player.m_carEngine[i]   = Math.Min(player.m_carEngine[i],   CarDefaultConfigs.s_accelerationStepsMax[i]);
					}
					break;
				case 3:
					// A profile with all three points on the final race gets the ultimate car at
					// full stats.
					if (player.m_careerRoadPoints[FINAL_RACE_ID] == 3)
					{
						UpgradeUltimateCar(ref player);
					}
					break;
				case 4:
					// Renumbers every road record so that m_id equals its array position, then
					// validates it. Version 6 repeats the same step.
					for (int i = 0; i < player.m_road.Length; i++)
					{
						player.m_road[i].m_id = i;
						player.m_road[i].Validate();
					}
					break;
				case 5:
					for (int i = 0; i < player.m_road.Length; i++)
					{
						// Sets the turns of columns 20 to 29 to -1 in every road record.
						for (int x = 20; x < TIME_ATTACK_COLUMNS_NUM; x++)
						{
							player.m_road[i].SetTurn(x, -1);
						}
					}
					break;
				case 6:
					for (int i = 0; i < player.m_road.Length; i++)
					{
						player.m_road[i].m_id = i;
						player.m_road[i].Validate();
					}
					break;
				case 7:
					for (int i = 0; i < player.m_savedTracks.Length; i++)
					{
						// Each saved track converts itself, given the version it is being
						// converted from, 7 here.
						player.m_savedTracks[i].ConvertTrackStruct(player.m_saveVersion);
					}
					break;
				case 8:
					// Moves filled slots to the front first, so the colours below follow the
					// display order. Slot i gets colour i % 3; slot 4, for example, gets 1. Empty
					// slots get -1.
					SortSavedTracks(ref player);
					for (int i = 0; i < player.m_savedTracks.Length; i++)
					{
						if (player.m_savedTracks[i].m_code.Length != 0)
						{
							player.m_savedTracks[i].m_color = i % 3;
						}
						else
						{
							player.m_savedTracks[i].m_color = -1;
						}
					}
					break;
				case 9:
					for (int i = 0; i < player.m_savedTracks.Length; i++)
					{
						// Every saved track is marked as not created by code.
						player.m_savedTracks[i].m_createdByCode = false;
					}
					
					break;
			}
		}

		/// <summary>
		/// Serializes all profiles, copies the bytes into PCSave's shared buffer, and starts the
		/// write to "data.sav". The changed flag is cleared right away, before result is called.
		/// </summary>
		public void SaveData(System.Action result)
		{
			var saveStream = SerializeToXML(m_playerData);
			byte[] saveData = new byte[saveStream.Length];
			// Rewinds the stream because Serialize left it at the end. Without this, Read would
			// copy nothing.
			saveStream.Position = 0;
			saveStream.Read(saveData, 0, (int)saveStream.Length);
			PCSave.SetSaveData(saveData);

			PCSave saveTask = new PCSave();
			saveTask.SaveData(1, "data.sav", result);

			ResetProfileDataChangedFlag();
		}

        /// <summary>
        /// Clears the three profile slots 0, 1 and 2, then selects slot 0.
        /// </summary>
        public void ClearData()
        {
            ClearProfile(0);
            ClearProfile(1);
            ClearProfile(2);

            m_playerData.m_selectedID = 0;
        }

        public void ClearProfile(int profileId)
        {
            m_playerData.ClearProfile(profileId);
        }

        public bool WasProfileSelected()
        {
            return m_wasProfileSelected;
        }

        public void SetProfileSelected(bool selected = false)
        {
            m_wasProfileSelected = selected;
        }

        public bool WasProfileDataChanged()
        {
            return m_wasProfileDataChanged;
        }

        public void ResetProfileDataChangedFlag()
        {
            m_wasProfileDataChanged = false;
        }

		/// <summary>
		/// Rebuilds the scratch player. For an empty profile only the volumes, clamped to 0..1, and
		/// the units setting survive from the previous scratch copy. Otherwise every scratch field
		/// is reloaded from the selected profile.
		/// </summary>
		public void ClearTmpPlayer()
		{
			if (IsProfileEmpty())
			{
				PlayerStruct buffer = new PlayerStruct();
				buffer.m_volumeMusic = ClampValue(m_tmpPlayer.m_volumeMusic, 0.0f, 1.0f);
				buffer.m_volumeSfx = ClampValue(m_tmpPlayer.m_volumeSfx, 0.0f, 1.0f);
				buffer.m_isMPH = m_tmpPlayer.m_isMPH;

				m_tmpPlayer = null;
				m_tmpPlayer = buffer;
			} 
			else
			{
				m_tmpPlayer = null;
				m_tmpPlayer = new PlayerStruct();

				m_tmpPlayer.m_avatarID = ClampValue(m_playerData.m_players[m_playerData.m_selectedID].m_avatarID, 0, NUMBER_OF_COMPETITORS);
				m_tmpPlayer.m_playerName = m_playerData.m_players[m_playerData.m_selectedID].m_playerName;

				m_tmpPlayer.m_volumeMusic = ClampValue(m_playerData.m_players[m_playerData.m_selectedID].m_volumeMusic, 0.0f, 1.0f);
				m_tmpPlayer.m_volumeSfx = ClampValue(m_playerData.m_players[m_playerData.m_selectedID].m_volumeSfx, 0.0f, 1.0f);
				m_tmpPlayer.m_isMPH = m_playerData.m_players[m_playerData.m_selectedID].m_isMPH;
			}
		}

		/// <summary>
		/// Writes the scratch player back into the selected profile, clamping avatar and volumes
		/// again. It does not raise m_wasProfileDataChanged.
		/// </summary>
		public void CopyTmpPlayerData()
		{
			m_playerData.m_players[m_playerData.m_selectedID].m_avatarID = ClampValue(m_tmpPlayer.m_avatarID, 0, NUMBER_OF_COMPETITORS);
			m_playerData.m_players[m_playerData.m_selectedID].m_playerName = m_tmpPlayer.m_playerName;

			m_playerData.m_players[m_playerData.m_selectedID].m_volumeMusic = ClampValue(m_tmpPlayer.m_volumeMusic, 0.0f, 1.0f);
			m_playerData.m_players[m_playerData.m_selectedID].m_volumeSfx = ClampValue(m_tmpPlayer.m_volumeSfx, 0.0f, 1.0f);

			m_playerData.m_players[m_playerData.m_selectedID].m_isMPH = m_tmpPlayer.m_isMPH;
		}


        public void LoadTmpTrackStruct()
        {
            // Uses the selected slot from m_additionalData.
            LoadTmpTrackStruct(GetSelectedSavedTrackId());
        }

        /// <summary>
        /// Binds the temp track to trackId. An empty slot yields a new track with the next colour
        /// in the 0, 1, 2 cycle and a basic code. A filled slot yields a clone, so edits do not
        /// touch the stored track.
        /// </summary>
        public void LoadTmpTrackStruct(int trackId)
        {
            m_tmpTrackStructSavePosition = trackId;

            if (IsSavedTrackEmpty(trackId))
            {
                m_tmpTrackStruct = new TrackStruct(GetNewColorForSavedTrack());
                m_tmpTrackStruct.CreateBasicTrackCode();
            } 
            else
            {
                m_tmpTrackStruct = GetProfile().m_savedTracks[trackId].Clone(-1);
            }
        }

        /// <summary>
        /// Copies the temp track into its bound slot through Update, which leaves the stored object
        /// in place. With clear true the temp track is dropped and the slot unbound, so a second
        /// call does nothing.
        /// </summary>
        public void SaveTmpTrackStruct(bool clear = false)
        {
            if (m_tmpTrackStructSavePosition != -1 && m_tmpTrackStruct != null)
            {
                GetProfile().m_savedTracks[m_tmpTrackStructSavePosition].Update(m_tmpTrackStruct);

                if (clear)
                {
                    m_tmpTrackStruct = null;
                    m_tmpTrackStructSavePosition = -1;
                }
            }
        }

        #region General Getters

        public int GetSelectedProfileId() 
        {
            return m_playerData.m_selectedID;
        }

        /// <summary>
        /// Reads a cell from the selected profile's two four-entry columns. Even columns read
        /// m_secondColumn and odd columns read m_firstColumn, at (row + column / 2) % 4. For
        /// example, column 3, row 2 gives m_firstColumn[3].
        /// </summary>
        public int GetNextLeft(int column, int row)
        {
            if (column % 2 == 0)
            {
                return m_playerData.m_players[m_playerData.m_selectedID].m_secondColumn[(row + (column / 2)) % 4];
            }
            else
            {
                return m_playerData.m_players[m_playerData.m_selectedID].m_firstColumn[(row + (column / 2)) % 4];
            }
        }

        /// <summary>
        /// Same as GetNextLeft but one index further. Column 3, row 2 gives m_firstColumn[(2 + 1 +
        /// 1) % 4], which is m_firstColumn[0].
        /// </summary>
        public int GetNextRight(int column, int row)
        {
            if (column % 2 == 0)
            {
                return m_playerData.m_players[m_playerData.m_selectedID].m_secondColumn[(row + (column / 2) + 1) % 4];
            }
            else
            {
                return m_playerData.m_players[m_playerData.m_selectedID].m_firstColumn[(row + (column / 2) + 1) % 4];
            }
        }

        /// <summary>
        /// Uses the opposite array from GetNextLeft. Column 4, row 1 gives m_firstColumn[(1 + 2 -
        /// 1) % 4], which is m_firstColumn[2]. Column 3, row 2 gives m_secondColumn[3].
        /// </summary>
        public int GetSegmentScheme(int column, int row)
        {
            if (column % 2 == 0)
            {
                return m_playerData.m_players[m_playerData.m_selectedID].m_firstColumn[((row + (column / 2) - 1) % 4)];
            }
            else
            {
                return m_playerData.m_players[m_playerData.m_selectedID].m_secondColumn[((row + (column / 2)) % 4)];
            }
        }

        #endregion

        #region Player Getters

        /// <summary>
        /// A profile counts as empty if either its name is empty or its avatar is -1.
        /// </summary>
        public bool IsProfileEmpty(int profileId)
        {
            return m_playerData.m_players[profileId].m_playerName.Length == 0 || m_playerData.m_players[profileId].m_avatarID == -1;
        }

        public bool IsProfileEmpty()
        {
            return IsProfileEmpty(GetSelectedProfileId());
        }

        /// <summary>
        /// Returns true only when the scratch name is non-empty, its first character is above '\0',
        /// and the avatar is 0 or more.
        /// </summary>
        public bool IsTmpProfileEmpty()
        {
            return m_tmpPlayer.m_playerName.Length > 0 && m_tmpPlayer.m_playerName[0] > '\0' && m_tmpPlayer.m_avatarID >= 0;
        }

        /// <summary>
        /// Returns the stored PlayerStruct. It is a reference type, since it is set to null
        /// elsewhere, so every write through it changes the save data.
        /// </summary>
        private PlayerStruct GetProfile(int profileId) 
        {
            return m_playerData.m_players[profileId];
        }

        PlayerStruct GetProfile()
        {
            return GetProfile(GetSelectedProfileId());
        }

        public string GetProfileName(int profileId) 
        {
            return m_playerData.m_players[profileId].m_playerName;
        }

        public string GetProfileName()
        {
            return GetProfileName(GetSelectedProfileId());
        }

        public int GetProfileAvatar(int profileId)
        {
            return m_playerData.m_players[profileId].m_avatarID;
        }

        public int GetProfileAvatar()
        {
            return GetProfileAvatar(GetSelectedProfileId());
        }

        public int GetCurrentSelectedCar()
        {
            return GetProfile().m_selectedCar;
        }

        #endregion
        #region  Upgrade Ultimate car
        /// <summary>
        /// Enabled only when the final race holds exactly 3 points.
        /// </summary>
        public bool IsUltimateCarEnabled()
        {
            return GetRacePoints(FINAL_RACE_ID) == 3;
        }

        /// <summary>
        /// The local variable refers to the same stored profile, so the upgrade lands in the save
        /// data.
        /// </summary>
        public void UpgradeUltimateCar()
        {
            PlayerStruct profile = GetProfile();
            UpgradeUltimateCar(ref profile);
        }

        /// <summary>
        /// Sets handling, steering and engine of ECT_PENETRATOR_8080 to their per-car maxima.
        /// </summary>
        private void UpgradeUltimateCar(ref PlayerStruct player)
        {
            int ultimateCarId = (int)CarType.ECT_PENETRATOR_8080;

            player.m_carHandling[ultimateCarId] = CarDefaultConfigs.s_breakingForceStepsMax[ultimateCarId];
            player.m_carSteering[ultimateCarId] = CarDefaultConfigs.s_steeringDelayStepsMax[ultimateCarId];
            player.m_carEngine[ultimateCarId] = CarDefaultConfigs.s_accelerationStepsMax[ultimateCarId];
        }

		#endregion ultimatecar
        /// <summary>
        /// Orders the selected profile's competitors and writes a new array back. Active entries
        /// come before inactive ones. The entry with name ID -1 is ranked by the player's total
        /// career points, while the others use their own m_points.
        /// </summary>
        public void SortCompetitors()
        {
            PlayerStruct player       = GetProfile();
            int          playerPoints = GetPlayerCareerRoadPoints();

            List<EnemyStruct> competitors = new List<EnemyStruct>(player.m_competitors);
            competitors.Sort((left, right) =>
                {
                    // Both active. The rules below decide the order between two real competitors,
                    // or between a competitor and the player entry.
                    if (left.m_active && right.m_active)
                    {
                        if (left.m_playerNameID == -1 || right.m_playerNameID == -1)
						{
							// Player entry on the left. With player points 50, a competitor on 60
							// goes first and one on 40 goes after. On a tie the player goes first.
							if (left.m_playerNameID == -1 && right.m_playerNameID != -1)
							{
								if(right.m_points != playerPoints)
								{
									if(right.m_points > playerPoints)
									{
										return 1;
									}

									return -1;
								}
								return -1;
							}
							else if (left.m_playerNameID != -1 && right.m_playerNameID == -1)
							{
								if (playerPoints != left.m_points)
								{
									if (playerPoints > left.m_points)
									{
										return 1;
									}
									return -1;
								}
								return 1;
							}
							return 0;
						}
                        else if (left.m_points == right.m_points)
                        {
                            if (left.m_playerNameID < right.m_playerNameID)
                            {
                                return 1;
                            }
                            return -1;
                        }
                        else if (left.m_points < right.m_points)
                        {
                            return 1;
                        }
                        return -1;
                    } 
                    else if (!left.m_active)
                    {
                        return 1;
                    }
                    return -1;
                });

            player.m_competitors = competitors.ToArray();
        }

        /// <summary>
        /// Orders road records best first: more points, then a higher last segment, then a higher
        /// current time, and finally a lower m_id.
        /// </summary>
        public void SortHighscores()
        {
            PlayerStruct player = GetProfile();

            List<RoadStruct> roadStruct = new List<RoadStruct>(player.m_road);
            roadStruct.Sort((left, right) =>
                {
                    if (left.m_points == right.m_points)
                    {
                        if (left.m_lastSegment == right.m_lastSegment)
                        {
                            if (left.m_currentTime == right.m_currentTime)
                            {
                                if (left.m_id > right.m_id)
                                {
                                    return 1;
                                }
                                return -1;
                            }
                            if (left.m_currentTime < right.m_currentTime)
                            {
                                return 1;
                            }
                            return -1;
                        }
                        if (left.m_lastSegment < right.m_lastSegment)
                        {
                            return 1;
                        }
                        return -1;
                    }
                    if (left.m_points < right.m_points)
                    {
                        return 1;
                    }
                    return -1;
                }
            );

            player.m_road = roadStruct.ToArray();
        }

        /// <summary>
        /// Records one finished career race. The player's points are kept only if they beat the
        /// stored value, capped at 3. Each named competitor then gains points, but only while below
        /// its end points for the career.
        /// </summary>
        public void MakeCareerProgress(int playerPoints, int raceId, int npc0Points, int npc1Points, int npc2Points, int npc3Points, int[] raceNPCs)
        {
            bool isOpponent = false;

            PlayerStruct player = GetProfile();

            // The byte cast keeps only the low 8 bits, so 256 would become 0.
            SetRacePoints(raceId, (byte)playerPoints);

            int counter = 0;
            // EnemyStruct can be returned as null, so it is a reference type. AddPoints on the
            // loop variable therefore changes the stored competitor.
            foreach(EnemyStruct enemy in player.m_competitors)
            {
                isOpponent = false;
                if(enemy.m_playerNameID != -1)
                {
                    counter = 0;
                    // Looks up the competitor in raceNPCs. The search stops at the first negative
                    // entry or at the end of the array, and counter is left at the matching index.
                    while (counter < raceNPCs.Length && raceNPCs[counter] > -1)
                    {
                        if (enemy.m_playerNameID == raceNPCs[counter])
                        {
                            isOpponent = true;
                            break;
                        }
                        counter++;
                    }

                    if (isOpponent == true)
                    {
                        int id = EnemyDefaultConfigs.FindIDByNameTextLabel((TextLabels)enemy.m_playerNameID);
                        if (enemy.m_points < EnemyDefaultConfigs.s_endPoints[id])
                        {
                            int points = 0;
                            // Index 0 to 3 in raceNPCs picks the matching npc points argument. A
                            // match at index 4 or later adds 0.
                            switch (counter)
                            {
                                case 0:
                                    points = npc0Points;
                                    break;
                                case 1:
                                    points = npc1Points;
                                    break;
                                case 2:
                                    points = npc2Points;
                                    break;
                                case 3:
                                    points = npc3Points;
                                    break;
                            }
                            enemy.AddPoints(points);
                        }
                    }
                    else
                    {
                        int id = EnemyDefaultConfigs.FindIDByNameTextLabel((TextLabels)enemy.m_playerNameID);
                        if (enemy.m_points < EnemyDefaultConfigs.s_endPoints[id])
                        {
                            // Competitors who were not in the race have a 50% chance of gaining 0
                            // to 3 points, since Next(4) never returns 4.
                            if (Globals.s_rnd.NextDouble() < 0.5)
                            {
                                enemy.AddPoints(Globals.s_rnd.Next(4));
                            }
                        }
                    }
                }
            }

            SortCompetitors();
            // Sorting already happened on the line above, so AddBobg skips its own sort.
            // InjectBobg still sorts again if it turns the competitor on.
            AddBobg(false);
        }

        /// <summary>
        /// Turns on the TEXT_BOBO competitor once career points reach BEFORE_FINAL_RACE_POINTS.
        /// Nothing changes when that competitor is already active or below the threshold.
        /// </summary>
        public void AddBobg(bool sort = true)
        {
            if(sort)
            {
                SortCompetitors();
            }

            if(GetPlayerCareerRoadPoints() >= BEFORE_FINAL_RACE_POINTS) 
            {
                if(!IsBobgOnAList())
                {
                    InjectBobg();
                }
            }
        }

        /// <summary>
        /// <returns>true if bobg is on a list and is rendered</returns>
        /// </summary>
        private bool IsBobgOnAList()
        {
            // The first entry with that name decides the result. If there is no entry, the answer
            // is false.
            foreach(EnemyStruct enemy in GetProfile().m_competitors)
            {
                if(enemy.m_playerNameID == (int)TextLabels.TEXT_BOBO)
                {
                    return enemy.m_active;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Inject bobg and sorts collection again
        /// </summary>
        private void InjectBobg()
        {
            // Turns on every entry that has the TEXT_BOBO name ID, then sorts again so the newly
            // active entry moves into the ranked part.
            PlayerStruct player = GetProfile();
            for(int i = 0; i < player.m_competitors.Length; i++)
            {
                if(player.m_competitors[i].m_playerNameID == (int)TextLabels.TEXT_BOBO)
                {
                    player.m_competitors[i].m_active = true;
                }
            }

            SortCompetitors();
        }

        /// <summary>
        /// Zero-based index of the first competitor with that name ID, or -1 when there is none.
        /// </summary>
        public int GetOpponentPositionByNameID(int nameId)
        {
            int position = 0;
            foreach(EnemyStruct enemy in GetProfile().m_competitors)
            {
                if(enemy.m_playerNameID == nameId)
                {
                    return position;
                }
                position++;
            }
            return -1;
        }

        public List<EnemyStruct> GetAllCompetitorsList()
        {
            PlayerStruct player = GetProfile();
            // A new list over the same competitor objects. Reordering the list leaves the profile
            // untouched, but changes to its entries reach the profile.
            List<EnemyStruct> competitorsList = new List<EnemyStruct>(player.m_competitors);

            return competitorsList;
        }

        public EnemyStruct GetEnemyByNameId(int id, out int position)
        {
            PlayerStruct player = GetProfile();
            for(int i = 0; i < player.m_competitors.Length; i++)
            {
                if(player.m_competitors[i].m_playerNameID == id)
                {
                    position = i;
                    return player.m_competitors[i];
                }
            }
            position = -1;
            return null;
        }

        /// <summary>
        /// Formats the player's rank as "position/opponents". The position is one-based, from the
        /// last entry with name ID -1, and the count leaves out that entry. With 22 entries and the
        /// player at index 4 the result is "5/21". With no player entry the position is the full
        /// length.
        /// </summary>
        public string GetPlayerPosition()
        {
            PlayerStruct player = GetProfile();
            int position = player.m_competitors.Length;
            for (int i = 0; i < player.m_competitors.Length; i++)
            {
                if (player.m_competitors[i].m_playerNameID == -1)
                {
                    position = i + 1;
                }
            }
            return string.Format("{0}/{1}", position, player.m_competitors.Length - 1);
        }

        public int GetCameraDirection()
        {
            return GetProfile().m_cameraDirection;
        }

        public int GetPlayerCash()
        {
            return GetProfile().m_cash;
        }

        /// <summary>
        /// Sums the points of all career races. SetRacePoints caps each race at 3, but
        /// ForceSetRacePoints and AddPointToRace do not.
        /// </summary>
        public int GetPlayerCareerRoadPoints()
        {
            PlayerStruct player = GetProfile();
            int points = 0;
            foreach(int p in player.m_careerRoadPoints)
            {
                points += p;
            }
            return points;
        }

        #region Settings Getters

        public float GetVolumeMusicFloat(int profileId)
        {
            return m_playerData.m_players[profileId].m_volumeMusic;
        }

        public float GetVolumeMusicFloat()
        {
            return GetVolumeMusicFloat(GetSelectedProfileId());
        }

        public float GetTmpVolumeMusicFloat()
        {
            return m_tmpPlayer.m_volumeMusic;
        }

        public int GetVolumeMusic(int profileId)
        {
            // Converts the 0..1 volume to a 0..10 step by truncation, so 0.99 becomes 9.
            return (int)((m_playerData.m_players[profileId].m_volumeMusic) * 10);
        }

        public int GetVolumeMusic()
        {
            return GetVolumeMusic(GetSelectedProfileId());
        }

        public int GetTmpVolumeMusic()
        {
            return (int)((m_tmpPlayer.m_volumeMusic) * 10);
        }

        public int GetVolumeSFX(int profileId)
        {
            return (int)((m_playerData.m_players[profileId].m_volumeSfx) * 10);
        }

        public int GetVolumeSFX()
        {
            return GetVolumeSFX(GetSelectedProfileId());
        }

        public int GetTmpVolumeSFX()
        {
            return (int)((m_tmpPlayer.m_volumeSfx) * 10);
        }

        public int GetProfileCurrentTrack(int profileId)
        {
            return m_playerData.m_players[profileId].m_lastPlayedMusic;
        }

        public int GetProfileCurrentTrack()
        {
            return GetProfileCurrentTrack(GetSelectedProfileId());
        }

        public float GetVolumeSFXFloat(int profileId)
        {
            return m_playerData.m_players[profileId].m_volumeSfx;
        }

        public float GetVolumeSFXFloat()
        {
            return GetVolumeSFXFloat(GetSelectedProfileId());
        }

        public float GetTmpVolumeSFXFloat()
        {
            return m_tmpPlayer.m_volumeSfx;
        }

        public bool IsMPH(int profileId)
        {
            return m_playerData.m_players[profileId].m_isMPH;
        }

        public bool IsMPH()
        {
            return IsMPH(GetSelectedProfileId());
        }

        public bool IsTmpMPH()
        {
            return m_tmpPlayer.m_isMPH;
        }

        #endregion

        #region Additional Data Getters

        /// <summary>
        /// Casts the stored int straight to the enum with no range check.
        /// </summary>
        public TutorialState GetTurialState()
        {
            return (TutorialState)(GetProfile().m_additionalData.m_tutorialState);
        }

        public bool WasAnyCarPurchased()
        {
            // Relies on the enum order: TS_CAR_PURCHASED and TS_FINISHED both count as a purchase.
            return GetProfile().m_additionalData.m_tutorialState >= (int)TutorialState.TS_CAR_PURCHASED;
        }

        public bool IsTutorialFinished()
        {
            return !IsTutorialInProgress();
        }

        public bool IsTutorialInProgress()
        {
            // Any state other than TS_FINISHED counts as in progress.
            return !(GetProfile().m_additionalData.m_tutorialState == (int)TutorialState.TS_FINISHED);
        }

        #endregion

        #region Car Getters

        /// <summary>
        /// Builds the selected car's physics parameters. Ranged values use MIN + (MAX - MIN) / 10 *
        /// step, so engine step 5 gives the midpoint. Bumper and steering become a ratio of the
        /// current step to that car's maximum. The last argument is true for a manual gearbox.
        /// </summary>
        public CarParameters GetPlayersCarParams()
        {
            return new CarParameters((CarType)GetCurrentSelectedCar(),
                                TranslateInToColor(GetSelectedCarColor()),
                                Defines.BREAKING_FORCE_MIN + ((Defines.BREAKING_FORCE_MAX - Defines.BREAKING_FORCE_MIN)/10) * GetSelectedCarEngineStats(),
                                Defines.ACCELERATION_MIN + ((Defines.ACCELERATION_MAX - Defines.ACCELERATION_MIN) / 10) * GetSelectedCarEngineStats(),
                                0f,
                                0f,
                                0f,
                                Defines.SPEED_MIN + ((Defines.SPEED_MAX - Defines.SPEED_MIN) / 10) * GetSelectedCarEngineStats(),
                                GetSelectedCarFuel(),
                                0f,
                                (float)GetSelectedCarBumperStats() / (float)CarDefaultConfigs.s_handlingForceStepsMax[GetCurrentSelectedCar()],
                                (float)GetSelectedCarSteeringStats() / (float)CarDefaultConfigs.s_steeringDelayStepsMax[GetCurrentSelectedCar()],
                                GetSelectedCarDamage(),
                                GetProfile().m_controlScheme,
                                0f,
                                GetSelectedCarEngineStats(),
                                !IsSelectedCarGearboxAuto());
        }

		public TextLabels GetSelectedCarName()
        {
            return GetCarName(GetCurrentSelectedCar());
        }

        public TextLabels GetCarName(int carId)
        {
            return CarDefaultConfigs.s_carNames[carId];
        }

        public CarType GetSelectedCarType()
        {
            return GetCarType(GetCurrentSelectedCar());
        }

        public CarType GetCarType(int carId)
        {
            return (CarType)carId;
        }

        public int GetSelectedCarColor()
        {
            return GetCarColor(GetCurrentSelectedCar());
        }

        public int GetCarColor(int carId)
        {
            return GetProfile().m_carColor[carId];
        }

        public int GetSelectedCarPrice()
        {
            return GetCarPrice(GetCurrentSelectedCar());
        }

        public int GetCarPrice(int carId)
        {
            return CarDefaultConfigs.s_carPrice[carId];
        }

        public int CalSelectedCarValue()
        {
            return CalSelectedCarValue(GetCurrentSelectedCar());
        }

        public int CalSelectedCarValue(int carId)
        {
            // The car's value do not include radar & nitro & booster
            return CalcCarValue(carId);
        }

        /// <summary>
        /// Adds up the price of every step already bought. Engine step 3, for example, adds
        /// s_engineCosts[0] + [1] + [2]. Steering and handling are added the same way.
        /// </summary>
        public int CalcCarValue(int carId)
        {
            int value = 0;

            for (int i = 0; i < GetCarEngineStats(carId); i++)
            {
                value += CarDefaultConfigs.s_engineCosts[i];
            }

            for (int i = 0; i < GetCarSteeringStats(carId); i++)
            {
                value += CarDefaultConfigs.s_steeringCosts[i];
            }

            for (int i = 0; i < GetCarBumperStats(carId); i++)
            {
                value += CarDefaultConfigs.s_handlingCosts[i];
            }

            return value;
        }

        public bool IsSelectedCarGearboxAuto()
        {
            return IsCarGearboxAuto(GetCurrentSelectedCar());
        }

        public bool IsCarGearboxAuto(int carId)
        {
            return GetProfile().m_carGearBox[carId] == GEARBOX_AUTO;
        }

        public bool IsSelectedCarPurchased()
        {
            return IsCarPurchased(GetCurrentSelectedCar());
        }

        public bool IsCarPurchased(int carId)
        {
            return GetProfile().m_carPurchased[carId];
        }

        public int GetSelectedCarBumperStats()
        {
            return GetCarBumperStats(GetCurrentSelectedCar());
        }

        public int GetCarBumperStats(int carId)
        {
            return GetProfile().m_carHandling[carId];
        }

        public bool IsSelectedCarBumperStatsMax()
        {
            return IsCarBumperStatsMax(GetCurrentSelectedCar());
        }

        public bool IsCarBumperStatsMax(int carId)
        {
            // A stat counts as maxed only when it exactly equals the per-car table value.
            return GetCarBumperStats(carId) == CarDefaultConfigs.s_handlingForceStepsMax[carId];
        }

        public int GetSelectedCarBumperUpgradeCost()
        {
            return GetCarBumperUpgradeCost(GetCurrentSelectedCar());
        }

        /// <summary>
        /// The next step is priced at the index of the current step, so step n costs
        /// s_handlingCosts[n]. This matches the sum in CalcCarValue.
        /// </summary>
        public int GetCarBumperUpgradeCost(int carId)
        {
            if (IsCarBumperStatsMax(carId))
            {
                return SPECIAL_COST;
            }

            return CarDefaultConfigs.s_handlingCosts[GetCarBumperStats(carId)];
        }

        public int GetSelectedCarEngineStats()
        {
            return GetCarEngineStats(GetCurrentSelectedCar());
        }

        public int GetCarEngineStats(int carId)
        {
            return GetProfile().m_carEngine[carId];
        }

        public bool IsSelectedCarEngineStatsMax()
        {
            return IsCarEngineStatsMax(GetCurrentSelectedCar());
        }

        public bool IsCarEngineStatsMax(int carId)
        {
            return GetCarEngineStats(carId) == CarDefaultConfigs.s_accelerationStepsMax[carId];
        }

        public int GetSelectedCarEngineUpgradeCost()
        {
            return GetCarEngineUpgradeCost(GetCurrentSelectedCar());
        }

        public int GetCarEngineUpgradeCost(int carId)
        {
            if (IsCarEngineStatsMax(carId))
            {
                return SPECIAL_COST;
            }

            // Next engine step price, indexed by the current step, as for handling.
            return CarDefaultConfigs.s_engineCosts[GetCarEngineStats(carId)];
        }

        public int GetSelectedCarSteeringStats()
        {
            return GetCarSteeringStats(GetCurrentSelectedCar());
        }

        public int GetCarSteeringStats(int carId)
        {
            return GetProfile().m_carSteering[carId];
        }

        public bool IsSelectedCarSteeringStatsMax()
        {
            return IsCarSteeringStatsMax(GetCurrentSelectedCar());
        }

        public bool IsCarSteeringStatsMax(int carId)
        {
            return GetCarSteeringStats(carId) == CarDefaultConfigs.s_steeringDelayStepsMax[carId];
        }

        public int GetSelectedCarSteeringUpgradeCost()
        {
            return GetCarSteeringUpgradeCost(GetCurrentSelectedCar());
        }

        public int GetCarSteeringUpgradeCost(int carId)
        {
            if (IsCarSteeringStatsMax(carId))
            {
                return SPECIAL_COST;
            }

            // Next steering step price, indexed by the current step.
            return CarDefaultConfigs.s_steeringCosts[GetCarSteeringStats(carId)];
        }

        public bool IsSelectedCarRadarMax()
        {
            return IsCarRadarMax(GetCurrentSelectedCar());
        }

        public bool IsCarRadarMax(int carId)
        {
            // Radar is stored as a float. SetCarRadar writes 1.0, and anything above 0.1 counts as
            // installed.
            return GetProfile().m_carRadar[carId] > 0.1f;
        }

        public int GetSelectedCarRadarUpgradeCost()
        {
            return GetCarRadarUpgradeCost(GetCurrentSelectedCar());
        }

        public int GetCarRadarUpgradeCost(int carId)
        {
            if (IsCarRadarMax(carId))
            {
                return SPECIAL_COST;
            }

            // Radar has one purchase price, the first table entry.
            return CarDefaultConfigs.s_radarCosts[0];
        }

        public bool IsSelectedCarNitroMax()
        {
            return IsCarNitroMax(GetCurrentSelectedCar());
        }

        public bool IsCarNitroMax(int carId)
        {
            // Same float flag scheme as radar.
            return GetProfile().m_carNitro[carId] > 0.1f;
        }

        public int GetSelectedCarNitroUpgradeCost()
        {
            return GetCarNitroUpgradeCost(GetCurrentSelectedCar());
        }

        public int GetCarNitroUpgradeCost(int carId)
        {
            if (IsCarNitroMax(carId))
            {
                return SPECIAL_COST;
            }

            return CarDefaultConfigs.s_nitroCosts[0];
        }

        public int GetSelectedCarRepairCost()
        {
            return GetCarRepairCost(GetCurrentSelectedCar());
        }

        /// <summary>
        /// Charges for damage only when the rounded damage is above zero. Otherwise it returns
        /// SPECIAL_COST.
        /// </summary>
        public int GetCarRepairCost(int carId)
        {
            if (IsCarDamaged(carId))
            {
                return GetCarRepairCost(GetCarDamage(carId), carId);
            }

            return SPECIAL_COST;
        }

        /// <summary>
        /// Repair price = car value / 2.5 × damage capped at 1 × bumper modifier. The modifier
        /// drops 0.1 per bumper step and reaches 0 at step 10, so full bumpers repair free. For
        /// example, value 10000, damage 0.5 and bumper step 5 give 4000 × 0.5 × 0.5 = 1000. A carId
        /// of -1 means the selected car.
        /// </summary>
        public int GetCarRepairCost(float damage, int carId = -1)
        {
            if (carId == -1)
            {
                carId = GetCurrentSelectedCar();
            }

            if (damage > 0.0f)
            {
                float handlingForceCostModifier = 1.0f;

                // Bumper steps outside 0..10 keep the modifier at 1.0.
                switch (GetCarBumperStats(carId))
                {
                    case 0:  handlingForceCostModifier = 1.0f; break;
                    case 1:  handlingForceCostModifier = 0.9f; break;
                    case 2:  handlingForceCostModifier = 0.8f; break;
                    case 3:  handlingForceCostModifier = 0.7f; break;
                    case 4:  handlingForceCostModifier = 0.6f; break;
                    case 5:  handlingForceCostModifier = 0.5f; break;
                    case 6:  handlingForceCostModifier = 0.4f; break;
                    case 7:  handlingForceCostModifier = 0.3f; break;
                    case 8:  handlingForceCostModifier = 0.2f; break;
                    case 9:  handlingForceCostModifier = 0.1f; break;
                    case 10: handlingForceCostModifier = 0.0f; break;
                }

                return (int)((CalSelectedCarValue(carId) / 2.5f) * Math.Min(1.0f, damage) * handlingForceCostModifier);
            }
            return SPECIAL_COST;
        }

        public bool IsSelectedCarDamaged()
        {
            return IsCarDamaged(GetCurrentSelectedCar());
        }

        public bool IsCarDamaged(int carId)
        {
            return GetCarDamage(carId) > 0.0f;
        }

        public float GetSelectedCarDamage()
        {
            return GetCarDamage(GetCurrentSelectedCar());
        }

        /// <summary>
        /// Rounds the stored damage to two decimals: 0.456 gives floor(45.6 + 0.5) / 100 = 0.46.
        /// Anything below 0.005 rounds to 0, so IsCarDamaged reports such a car as undamaged.
        /// </summary>
        public float GetCarDamage(int carId)
        {
            return (float)(Math.Floor(((GetProfile().m_carDamage[carId] * 100) + 0.5f)) / 100);
        }


        public int GetSelectedCarRefuelCost()
        {
            return GetCarRefuelCost(GetCurrentSelectedCar());
        }

        public int GetCarRefuelCost(int carId)
        {
            if (IsCarTankFull(carId))
            {
                return SPECIAL_COST;
            }
            return GetCarRefuelCost(GetCarFuel(carId));
        }

        /// <summary>
        /// Prices only the missing part of the tank. If s_fuelCosts[0] were 400, fuel 0.25 would
        /// cost 400 × 0.75 = 300. A fuel level of 1 or more yields SPECIAL_COST.
        /// </summary>
        public int GetCarRefuelCost(float fuelLeft)
        {
            if (fuelLeft < 1.0f)
            {
                return (int)(CarDefaultConfigs.s_fuelCosts[0] * (1.0f - fuelLeft));
            }

            return SPECIAL_COST;
        }

        public bool IsSelectedCarTankFull()
        {
            return IsCarTankFull(GetCurrentSelectedCar());
        }

        public bool IsCarTankFull(int carId)
        {
            // Uses the rounded fuel, so 0.996 already counts as full.
            return GetCarFuel(carId) >= 1.0f;
        }

        public float GetSelectedCarFuel()
        {
            return GetCarFuel(GetCurrentSelectedCar());
        }

        public float GetCarFuel(int carId)
        {
            return (float)(Math.Floor(((GetProfile().m_carFuel[carId] * 100) + 0.5f)) / 100);
        }

        public float GetSelectedCarRequiredFuel()
        {
            return GetCarRequiredFuel(GetCurrentSelectedCar());
        }

        public float GetCarRequiredFuel(int carId)
        {
            // Uses the raw stored fuel, not the rounded value of GetCarFuel.
            return 1.0f - GetProfile().m_carFuel[carId];
        }

        #endregion

        /// <summary>
        /// Finds the one-based standing of up to four opponents. A slot stays 0 when its ID is not
        /// found. oppIds needs at least four entries, and a competitor fills only the first slot
        /// whose ID it matches.
        /// </summary>
        public int[] GetOpponentsPosition(int[] oppIds)
        {
            int[] oppPositions = new int[4];
            oppPositions.Initialize();

            PlayerStruct player = GetProfile();
            for (int i = 0; i < player.m_competitors.Length; i++)
            {
                if(player.m_competitors[i].m_playerNameID == oppIds[0])
                {
                    oppPositions[0] = i + 1;
                    continue;
                }
                if(player.m_competitors[i].m_playerNameID == oppIds[1])
                {
                    oppPositions[1] = i + 1;
                    continue;
                }
                if(player.m_competitors[i].m_playerNameID == oppIds[2])
                {
                    oppPositions[2] = i + 1;
                    continue;
                }
                if(player.m_competitors[i].m_playerNameID == oppIds[3])
                {
                    oppPositions[3] = i + 1;
                    continue;
                }
            }

            return oppPositions;            
        }

        public EnemyStruct GetOpponentByPosition(int oppPos)
        {
            // oppPos is a zero-based index into the current sorted order.
            return GetProfile().m_competitors[oppPos];
        }

        public EnemyStruct GetOpponentByName(int oppName)
        {
            for(int i = 0; i < GetProfile().m_competitors.Length; i++)
            {
                if(GetProfile().m_competitors[i].m_playerNameID == oppName)
                {
                    return GetProfile().m_competitors[i];
                }
            }
            return null;
        }

        public int GetOpponentId(int oppName)
        {
            for (int i = 0; i < GetProfile().m_competitors.Length; i++)
            {
                if (GetProfile().m_competitors[i].m_playerNameID == oppName)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool WasLastScreenSeen()
        {
            return GetProfile().m_wasLastScreen;
        }

        public bool WasLastAnimSeen()
        {
            return GetProfile().m_wasLastAnim;
        }

        #region Career Getters

        public bool IsRaceUnlocked(int raceId)
        {
            // Race states are clamped to 0..3 by SetRaceState; any state above 0 counts as
            // unlocked.
            return GetRaceState(raceId) > 0;
        }

        public int GetRaceState(int raceId)
        {
            return GetProfile().m_career[raceId];
        }

        public int GetRacePoints(int raceId)
        {
            return GetProfile().m_careerRoadPoints[raceId];
        }

        public int GetNumberOfRace()
        {
            return GetProfile().m_career.Length;
        }

        public int GetNumberOfMissions()
        {
            return GetProfile().m_missionFired.Length;
        }

        public bool WasMissionFired(int id)
        {
            return GetProfile().m_missionFired[id];
        }

        public bool FireMission(int id)
        {
            // Returns the value just assigned, which is always true here and always false in
            // UnFireMission.
            return GetProfile().m_missionFired[id] = true;
        }

        public bool UnFireMission(int id)
        {
            return GetProfile().m_missionFired[id] = false;
        }

        #endregion

        #region Highscore Getters

        public int GetTimeAttackNumberOfHighscores()
        {
            return GetProfile().m_road.Length;
        }

        public bool IsTimeAttackHighscoreFilled(int position)
        {
            // A record is filled when its last segment is above 0. Empty records hold -1, the
            // marker IsEmptyHighscoreRecordAvailable and SetHighscoreOnFreeRecord look for.
            return GetProfile().m_road[position].m_lastSegment > 0;
        }

        /// <summary>
        /// Looks up by m_id rather than position, because SortHighscores reorders the array.
        /// </summary>
        public RoadStruct GetTimeAtackHighscoreById(int id)
        {
            RoadStruct[] road = GetProfile().m_road;
            for (int i = 0; i < road.Length; i++)
            {
                if (road[i].m_id == id)
                {
                    return road[i];
                }
            }
            return null;
        }

        public RoadStruct GetTimeAtackHighscore(int position)
        {
            return GetProfile().m_road[position];
        }

        public int GetPositionOfTimeAttackHighscoreById(int id)
        {
            PlayerStruct player = GetProfile();
            for (int i = 0; i < player.m_road.Length; i++)
            {
                if (player.m_road[i].m_id == id)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool IsEmptyHighscoreRecordAvailable()
        {
            PlayerStruct player = GetProfile();
            for (int i = 0; i < player.m_road.Length; i++)
            {
                if (player.m_road[i].m_lastSegment == -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares with the record in the last slot using the same order as SortHighscores:
        /// points, then last segment, then current time. An exact tie returns true.
        /// </summary>
        public bool IsBetterThanLastHighscoreRecord(RoadStruct roadStruct)
        {
            PlayerStruct player = GetProfile();
            RoadStruct highscoreOnLastPosition = player.m_road[player.m_road.Length - 1];
            
            if (highscoreOnLastPosition.m_points != roadStruct.m_points)
            {
                return roadStruct.m_points > highscoreOnLastPosition.m_points;
            }
            else if (highscoreOnLastPosition.m_lastSegment != roadStruct.m_lastSegment)
            {
                return roadStruct.m_lastSegment > highscoreOnLastPosition.m_lastSegment;
            }
            else
            {
                return highscoreOnLastPosition.m_currentTime == roadStruct.m_currentTime || roadStruct.m_currentTime > highscoreOnLastPosition.m_currentTime;
            }
        }

        public int GetIdOfLastHighscore()
        {
            PlayerStruct player = GetProfile();
            RoadStruct highscoreOnLastPosition = player.m_road[player.m_road.Length - 1];
            return highscoreOnLastPosition.m_id;
        }

        #endregion

        #region Saved Tracks Getters

        /// <summary>
        /// Walks the filled slots at the front and stops at the first empty one. The result is the
        /// colour after the last one seen, cycling 0, 1, 2: colours 0, 1, 2, 0 give 1. With no
        /// filled slot at the front the result is 0. It relies on SortSavedTracks keeping filled
        /// slots first.
        /// </summary>
        public int GetNewColorForSavedTrack()
        {
            TrackStruct[] savedTracks = GetProfile().m_savedTracks;
            int lastColor = -1;
            for (int i = 0; i < savedTracks.Length; i++)
            {
                if (savedTracks[i].m_code.Length == 0)
                {
                    break;
                }

                lastColor = savedTracks[i].GetColor();
            }

            if (lastColor == -1)
            {
                return 0;
            }

            return (lastColor + 1) % 3;
        }

        public int GetSelectedSavedTrackId()
        {
            return GetProfile().m_additionalData.m_selectedSavedTrackId;
        }

        public bool IsSavedTrackEmpty(int trackId)
        {
            // A slot is empty exactly when its code string has length 0.
            return GetProfile().m_savedTracks[trackId].m_code.Length == 0;
        }

        public int GetNumberOfEmptySavedTrack()
        {
            int counter = 0;

            TrackStruct[] savedTracks = GetProfile().m_savedTracks;

            for (int i = 0; i < savedTracks.Length; i++)
            {
                if (IsSavedTrackEmpty(i))
                {
                    counter++;
                }
            }

            return counter;
        }

        public int GetNumberOfNonEmptySavedTrack()
        {
            int counter = 0;

            TrackStruct[] savedTracks = GetProfile().m_savedTracks;

            for (int i = 0; i < savedTracks.Length; i++)
            {
                if (!IsSavedTrackEmpty(i))
                {
                    counter++;
                }
            }

            return counter;
        }

        public int GetTotalNumberOfSavedTrack()
        {
            return GetProfile().m_savedTracks.Length;
        }

        public List<int> GetListOfNonEmptySavedTracks()
        {
            List<int> nonEmptySavedTrack = new List<int>();

            TrackStruct[] savedTracks = GetProfile().m_savedTracks;

            for (int i = 0; i < savedTracks.Length; i++)
            {
                if (savedTracks[i].m_code.Length != 0)
                {
                    nonEmptySavedTrack.Add(i);
                }
            }

            return nonEmptySavedTrack;
        }

        /// <summary>
        /// Searches outward from the selected slot, and at each distance checks the lower index
        /// first. With slot 5 selected and tracks in slots 3 and 7, distance 2 finds 3. Returns -1
        /// when every slot is empty.
        /// </summary>
        public int FindClosesetNonEmptyTrackToSelectedTrack()
        {
            TrackStruct[] savedTracks = GetProfile().m_savedTracks;

            int selectedId = GetSelectedSavedTrackId();
            int trackSearchLength = Math.Max(selectedId, savedTracks.Length - selectedId);

            for (int i = 0; i <= trackSearchLength; i++)
            {
                if(selectedId - i >= 0 && savedTracks[selectedId - i].m_code.Length != 0)
                {
                    return (selectedId - i);
                }
                if (selectedId + i < savedTracks.Length && savedTracks[selectedId + i].m_code.Length != 0)
                {
                    return (selectedId + i);
                }
            }

            return -1;
        }

        public int FindIdOfFirstEmptySavedTrack()
        {
            TrackStruct[] savedTracks = GetProfile().m_savedTracks;
            for (int i = 0; i < savedTracks.Length; i++)
            {
                if (savedTracks[i].m_code.Length == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public TrackStruct GetTmpTrackStruct()
        {
            return m_tmpTrackStruct;
        }

        public TrackStruct GetTrackStruct()
        {
            return GetTrackStruct(GetSelectedSavedTrackId());
        }

        public TrackStruct GetTrackStruct(int trackId)
        {
            return GetProfile().m_savedTracks[trackId];
        }

        public void DeleteTrackStruct()
        {
            DeleteTrackStruct(GetSelectedSavedTrackId());
        }

        /// <summary>
        /// Replaces the slot with an empty track, then sorts so the remaining filled tracks stay at
        /// the front.
        /// </summary>
        public void DeleteTrackStruct(int trackId)
        {
            GetProfile().m_savedTracks[trackId] = new TrackStruct(-1);

            SortSavedTracks();
        }

        #endregion

        #region Setters

        public void AddProfileCash(int cash)
        {
            // Negative cash reduces the balance. The result is kept within 0..MAX_CASH.
            GetProfile().m_cash = ClampValue(GetProfile().m_cash + cash, 0, MAX_CASH);
        }

        public void SetCameraDirection(int cameraDirection)
        {
            GetProfile().m_cameraDirection = cameraDirection;
        }

        public void SpentProfileCash(int cash)
        {
            // Spending more than the balance leaves 0 rather than a negative balance.
            GetProfile().m_cash = ClampValue(GetProfile().m_cash - cash, 0, MAX_CASH);
        }

		public void SetSelectedProfileId(int profileId)
        {
            // Stores the index unchecked; OnLoadEnd resets an out-of-range index to 0 only on the
            // next load.
            m_playerData.m_selectedID = profileId;
        }

        public void SetProfileTmpName(string value)
        {
			// A null or empty name becomes the localized default player name, provided the text
			// dictionary exists.
			if (value == null || value == "")
			{
				if (Globals.s_textDict != null) { 
					m_tmpPlayer.m_playerName = new string(Globals.s_textDict.GetStringById((int)TextLabels.TEXT_PLAYER_DEFAULT_NAME).ToCharArray());
					return;
				}
			}

			m_tmpPlayer.m_playerName = new string(value.ToCharArray());
        }

        public void SetProfileName(string value)
        {
            GetProfile().m_playerName = new string(value.ToCharArray());
        }

        public void SetProfileTmpAvatarId(int value)
        {
            // The avatar is clamped to 0..NUMBER_OF_COMPETITORS, as everywhere else in this class.
            value = ClampValue(value, 0, NUMBER_OF_COMPETITORS);

            m_tmpPlayer.m_avatarID = value;
        }

        public void SetProfileAvatarId(int value)
        {
            value = ClampValue(value, 0, NUMBER_OF_COMPETITORS);

            GetProfile().m_avatarID = value;
        }

        public void SetProfileCurrentTrack(int musicId)
        {
            GetProfile().m_lastPlayedMusic = musicId;
            VerifyProfileTrack();
        }

        public void SetProfilePreviousTrack()
        {
            // Moving back from 0 stays at 0 after VerifyProfileTrack. There is no wrap to the last
            // track.
            GetProfile().m_lastPlayedMusic--;
            VerifyProfileTrack();
        }

        public void SetProfileNextTrack()
        {
            GetProfile().m_lastPlayedMusic++;
            VerifyProfileTrack();
        }

        void VerifyProfileTrack()
        {
            // Keeps the music index within 0..NUMBER_OF_MUSIC_TRACKS - 1.
            GetProfile().m_lastPlayedMusic = ClampValue(GetProfile().m_lastPlayedMusic, 0, NUMBER_OF_MUSIC_TRACKS - 1);
        }

        public void SetProfileTmpVolumeMusic(float value)
        {
            value = ClampValue(value, 0.0f, 1.0f);
            m_tmpPlayer.m_volumeMusic = value;
        }

        public void SetProfileVolumeMusic(float value)
        {
            value = ClampValue(value, 0.0f, 1.0f);
            GetProfile().m_volumeMusic = value;

            // Counts as a profile change only after a profile was marked as selected.
            if(m_wasProfileSelected)
            {
                m_wasProfileDataChanged = true;
            }
        }

        public void SetProfileTmpVolumeSFX(float value)
        {
            value = ClampValue(value, 0.0f, 1.0f);
            m_tmpPlayer.m_volumeSfx = value;
        }

        public void SetProfileVolumeSFX(float value)
        {
            value = ClampValue(value, 0.0f, 1.0f);
            GetProfile().m_volumeSfx = value;

            if (m_wasProfileSelected)
            {
                m_wasProfileDataChanged = true;
            }
        }

        public void SetProfileTmpMPH(bool isMPH)
        {
            this.m_tmpPlayer.m_isMPH = isMPH;
        }

        public void SetProfileMPH(bool isMPH)
        {
            GetProfile().m_isMPH = isMPH;

            if (m_wasProfileSelected)
            {
                m_wasProfileDataChanged = true;
            }
        }

        #region Additional Data Setters

        public void TutorialNextStep()
        {
            // Advances one state and stops at TS_FINISHED.
            if (GetProfile().m_additionalData.m_tutorialState < (int)TutorialState.TS_FINISHED)
            {
                GetProfile().m_additionalData.m_tutorialState++;
                GetProfile().m_additionalData.Validate();
            }
        }

        #endregion

        #region Car Setters

        public void SelectCar(int carId)
        {
            // The ID is clamped to the range of car types. Selection is ignored for a car the
            // profile has not bought.
            carId = ClampValue(carId, (int)CarType.ECT_TESTOSTERANDO, (int)CarType.ECT_PENETRATOR_8080);
            if (GetProfile().m_carPurchased[carId])
            {
                GetProfile().m_selectedCar = carId;
            }
        }

        public void SetSelectedCarPurchase()
        {
            SetCarPurchase(GetCurrentSelectedCar());
        }

        public void SetCarPurchase(int carId)
        {
            carId = ClampValue(carId, (int)CarType.ECT_TESTOSTERANDO, (int)CarType.ECT_PENETRATOR_8080);

            // The first car ever bought also becomes the selected car. This is checked before the
            // purchase is stored.
            if (!WasAnyCarPurchased())
            {
                GetProfile().m_selectedCar = carId;
            }

            GetProfile().m_carPurchased[carId] = true;
        }

        public void SetSelectedCarColor(int carColor)
        {
            SetCarColor(GetCurrentSelectedCar(), carColor);
        }

        public void SetCarColor(int carId, int carColor)
        {
            // Keeps the colour within the five indices TranslateInToColor knows.
            carColor = ClampValue(carColor, 0, NUMBER_OF_CAR_COLORS - 1);

            GetProfile().m_carColor[carId] = carColor;
        }

        public void SetSelectedCarGearbox(bool auto)
        {
            SetCarGearbox(GetCurrentSelectedCar(), auto);
        }

        public void SetCarGearbox(int carId, bool auto)
        {
            GetProfile().m_carGearBox[carId] = auto ? GEARBOX_AUTO : GEARBOX_MANUAL;
        }

        public void IncreaseSelectedCarBumperStats()
        {
            IncreaseCarBumperStats(GetCurrentSelectedCar());
        }

        public void IncreaseCarBumperStats(int carId)
        {
            // Raises handling by one step, capped at that car's s_breakingForceStepsMax entry.
            GetProfile().m_carHandling[carId] = ClampValue(GetProfile().m_carHandling[carId] + 1, 0, CarDefaultConfigs.s_breakingForceStepsMax[carId]);
        }

        public void IncreaseSelectedCarEngineStats()
        {
            IncreaseCarEngineStats(GetCurrentSelectedCar());
        }

        public void IncreaseCarEngineStats(int carId)
        {
            // Raises the engine by one step, capped at that car's maximum.
            GetProfile().m_carEngine[carId] = ClampValue(GetProfile().m_carEngine[carId] + 1, 0, CarDefaultConfigs.s_accelerationStepsMax[carId]);
        }

        public void IncreaseSelectedCarSteeringStats()
        {
            IncreaseCarSteeringStats(GetCurrentSelectedCar());
        }

        public void IncreaseCarSteeringStats(int carId)
        {
            // Raises steering by one step, capped at that car's maximum.
            GetProfile().m_carSteering[carId] = ClampValue(GetProfile().m_carSteering[carId] + 1, 0, CarDefaultConfigs.s_steeringDelayStepsMax[carId]);
        }

        public void SetSelectedCarRadar()
        {
            SetCarRadar(GetCurrentSelectedCar());
        }

        public void SetCarRadar(int carId)
        {
            GetProfile().m_carRadar[carId] = 1.0f;
        }

        public void SetSelectedCarNitro()
        {
            SetCarNitro(GetCurrentSelectedCar());
        }

        public void SetCarNitro(int carId)
        {
            GetProfile().m_carNitro[carId] = 1.0f;
        }

        public void IncreaseSelectedCarFuel(float refuel)
        {
            IncreaseCarFuel(GetCurrentSelectedCar(), refuel);
        }

        public void IncreaseCarFuel(int carId, float refuel)
        {
            float value = GetProfile().m_carFuel[carId];
            // Fuel is kept within 0..1. Over-filling stops at a full tank.
            GetProfile().m_carFuel[carId] = ClampValue(value + refuel, 0.0f, 1.0f);
        }

        public void DecreaseSelectedCarFuel(float burntFuel)
        {
            DecreaseCarFuel(GetCurrentSelectedCar(), burntFuel);
        }

        public void DecreaseCarFuel(int carId, float burntFuel)
        {
            float value = GetProfile().m_carFuel[carId];
            // Burning more fuel than is left stops at 0.
            GetProfile().m_carFuel[carId] = ClampValue(value - burntFuel, 0.0f, 1.0f);
        }

        public void DecreaseSelectedCarDamage(float repair)
        {
            DecreaseCarDamage(GetCurrentSelectedCar(), repair);
        }

        public void DecreaseCarDamage(int carId, float repair)
        {
            float value = GetProfile().m_carDamage[carId];
            // Repairing more than the damage stops at 0.
            GetProfile().m_carDamage[carId] = ClampValue(value - repair, 0.0f, 1.0f);
        }

        public void IncreaseSelectedCarDamage(float disrepair)
        {
            IncreaseSelectedCarDamage(GetCurrentSelectedCar(), disrepair);
        }

        /// <summary>
        /// This overload changes the car given by carId, not the selected car. Damage is capped at
        /// 1.
        /// </summary>
        public void IncreaseSelectedCarDamage(int carId, float disrepair)
        {
            float value = GetProfile().m_carDamage[carId];
            GetProfile().m_carDamage[carId] = ClampValue(value + disrepair, 0.0f, 1.0f);
        }

        #endregion

        public void SetLastScreenSeen()
        {
            GetProfile().m_wasLastScreen = true;
        }

        public void SetLastAnimSeen()
        {
            GetProfile().m_wasLastAnim = true;
        }

        #region Career Setters

        public void SetRaceState(int raceId, int newState)
        {
            // Race states are kept within 0..3.
            GetProfile().m_career[raceId] = ClampValue(newState, 0, 3);
        }

        public void SetRacePoints(int raceId, int points)
        {
            // Only a better result is stored, then capped. Stored 2 and new 1 stays 2. A new 5 is
            // stored as 3.
            if (GetProfile().m_careerRoadPoints[raceId] < points)
            {
                GetProfile().m_careerRoadPoints[raceId] = points;
                VerifyRacePoints(raceId);
            }
        }

        public void ForceSetRacePoints(int raceId, int points)
        {
            // Bypasses both the better-only rule and the 0..3 cap. AddPointToRace and
            // RemovePointFromRace are unchecked as well.
            GetProfile().m_careerRoadPoints[raceId] = points;
        }

        public void AddPointToRace(int raceId)
        {
            GetProfile().m_careerRoadPoints[raceId]++;
        }

        public void RemovePointFromRace(int raceId)
        {
            GetProfile().m_careerRoadPoints[raceId]--;
        }

        /// <summary>
        /// Matches each entry of the level list to the career race with the same index. A locked
        /// race unlocks to state 1 once the total points reach its threshold. The final race is
        /// never unlocked here, and any race whose threshold is above the total goes back to state
        /// 0, whatever state it had.
        /// </summary>
        public void VerifyRacesState()
        {
            int playerPoints = GetPlayerCareerRoadPoints();

            List<LevelData> bufer = Globals.s_levelDataLoader.m_levelData;
            for(int i = 0; i < bufer.Count; i++)
            {                
                if(playerPoints >= bufer[i].GetPoints())
                {
                    if(GetRaceState(i) == 0 && i != FINAL_RACE_ID)
                    {
                        SetRaceState(i, 1);
                    }
                }
                else
                {
                    SetRaceState(i, 0);
                }
            }
        }

        public void VerifyRacePoints(int raceId)
        {
            GetProfile().m_careerRoadPoints[raceId] = ClampValue(GetProfile().m_careerRoadPoints[raceId], 0, 3);
        }

        #endregion

        #region Highscore Setters

        /// <summary>
        /// Writes the result into the first record whose last segment is -1 and returns that
        /// record's m_id. It returns -1 when no record is free.
        /// </summary>
        public int SetHighscoreOnFreeRecord(RoadStruct roadStruct)
        {
            PlayerStruct player = GetProfile();
            for (int i = 0; i < player.m_road.Length; i++)
            {
                if (player.m_road[i].m_lastSegment == -1)
                {
                    player.m_road[i].UpdateRecord(roadStruct);
                    return player.m_road[i].m_id;
                }
            }

            return -1;
        }

        /// <summary>
        /// Overwrites the record in the last slot and returns its m_id. The array is not sorted
        /// here.
        /// </summary>
        public int SetHighscoreOnLastRecord(RoadStruct roadStruct)
        {
            PlayerStruct player = GetProfile();
            int index = player.m_road.Length - 1;

            player.m_road[index].UpdateRecord(roadStruct);

            return player.m_road[index].m_id;
        }

        #endregion

        #region Saved Track Setters

        public void SetSelectedSavedTrackId(int savedTrackId)
        {
            GetProfile().m_additionalData.m_selectedSavedTrackId = savedTrackId;
            // Validate runs after the new ID is stored, so m_additionalData applies its own checks
            // to it.
            GetProfile().m_additionalData.Validate();
        }

        public void CreateSavedTrack(string name, string code)
        {
            // Fills the currently selected slot and gives it the next colour in the 0, 1, 2 cycle.
            GetTrackStruct().Update(name, GetNewColorForSavedTrack(), code);
        }

        public void UpdateTmpSavedTrack(string code)
        {
            GetTmpTrackStruct().Update(code);
        }

        public int CloneCurrentlySelectedSavedTrack()
        {
            return CloneSavedTrack(GetSelectedSavedTrackId());
        }

        /// <summary>
        /// Copies a track into the first empty slot with a fresh colour and returns that slot.
        /// </summary>
        public int CloneSavedTrack(int trackToClone)
        {
            int emptyTrackId = FindIdOfFirstEmptySavedTrack();
            GetProfile().m_savedTracks[emptyTrackId] = GetProfile().m_savedTracks[trackToClone].Clone(GetNewColorForSavedTrack());

            return emptyTrackId;
        }

        public void SortSavedTracks()
        {
            // The ref points into the profile array itself, so the sorted array replaces the
            // stored one.
            SortSavedTracks(ref m_playerData.m_players[GetSelectedProfileId()]);
        }

        public void SortSavedTracks(ref PlayerStruct player)
        {
            // Moves filled tracks ahead of empty ones. Two filled or two empty slots compare as
            // equal. Array.Sort is not stable, so filled tracks may change their order among
            // themselves.
            Array.Sort(player.m_savedTracks, (left, right) =>
                {
                    if ((left.m_code.Length != 0 || right.m_code.Length != 0) && (left.m_code.Length == 0 || right.m_code.Length == 0))
                    {
                        if (left.m_code.Length != 0 || right.m_code.Length == 0)
                        {
                            return -1;
                        }
                        return 1;
                    }
                    return 0;
                });
        }

        #endregion
        #endregion

        #region Tools

        /// <summary>
        /// Maps colour indices 0 to 4 to names. Any other index gives an empty string.
        /// </summary>
        private string TranslateInToColor(int color)
        {
            switch (color)
            {
                case 0:
                    {
                        return "red";
                    }

                case 1:
                    {
                        return "green";
                    }

                case 2:
                    {
                        return "blue";
                    }

                case 3:
                    {
                        return "purple";
                    }

                case 4:
                    {
                        return "yellow";
                    }
            }
            return "";
        }

        public static float ClampValue (float fieldValue, float fieldValueMin, float fieldValueMax)
        {
			// NaN is replaced by the minimum before clamping, so a NaN volume becomes 0.
			if (float.IsNaN(fieldValue))
			{
				fieldValue = fieldValueMin;
			}

            return ClampValueGeneric(fieldValue, fieldValueMin, fieldValueMax);
        }

        public static ushort ClampValue(ushort fieldValue, ushort fieldValueMin, ushort fieldValueMax)
        {
            return ClampValueGeneric(fieldValue, fieldValueMin, fieldValueMax);
        }

        public static int ClampValue(int fieldValue, int fieldValueMin, int fieldValueMax)
        {
            return ClampValueGeneric(fieldValue, fieldValueMin, fieldValueMax);
        }

        /// <summary>
        /// Clamps any comparable value into [min, max]. The max check runs last, so it wins if min
        /// is above max: min 5, max 3 and value 4 return 3.
        /// </summary>
        public static T ClampValueGeneric<T>(T fieldValue, T fieldValueMin, T fieldValueMax) where T : IComparable<T>
        {
            T result = fieldValue;

            if (fieldValue.CompareTo(fieldValueMin) < 0)
            {
                result = fieldValueMin;
            }

            if (fieldValue.CompareTo(fieldValueMax) > 0)
            {
                result = fieldValueMax;
            }

            return result;
        }

        #endregion
    }
}
