/*
 * Defines serializable save-game records: a best time with the local date it was set, a road's
 * time-attack progress, and an enemy entry. Each record has a ClearData reset, a copy constructor
 * and a Validate that clamps fields into fixed ranges through SaveGame.ClampValue. Whenever
 * Validate runs, copied or directly assigned values are pulled back inside those bounds.
 */
using System;
using GameEngine.Engine.time;
using GameEngine.Racer.Constants;

namespace GameEngine.Racer
{
	[Serializable]
	public class BestTimeRecord
	{
		public bool m_active; 
        //player data
		public bool m_recentlyAdded;
		public float m_bestTime;
        
		//date
		public int m_minutes;
		public int m_hour;
		public int m_day;
		public int m_month;
		public int m_year;

        public BestTimeRecord()
		{
			ClearData();
		}
        public BestTimeRecord(BestTimeRecord bestTimeRecord)
        {
            m_active = bestTimeRecord.m_active;
            // The copy is never flagged as recently added, whatever the source holds.
            m_recentlyAdded = false;

            m_minutes = bestTimeRecord.m_minutes;
            m_hour = bestTimeRecord.m_hour;
            m_day = bestTimeRecord.m_day;
            m_month = bestTimeRecord.m_month;
            m_year = bestTimeRecord.m_year;

            m_bestTime = bestTimeRecord.m_bestTime;
            Validate();
        }

        public BestTimeRecord(float bestTime)
        {
            // Stamps the record with the current local date and time, down to the minute.
            DateTime currDate = LocalDateTime.Now;
			m_active = true;
            m_recentlyAdded = false;

            m_minutes = currDate.Minute;
            m_hour = currDate.Hour;
            m_day = currDate.Day;
            m_month = currDate.Month;
            m_year = currDate.Year;

			m_bestTime = bestTime;
            Validate();
        }

		/// <summary>
		/// Puts the record into its empty form: inactive, with every date field and the best time
		/// at -1.
		/// </summary>
		public void ClearData()
		{
			m_active = false;
            m_recentlyAdded = false;
			m_minutes = -1;
			m_hour = -1;
			m_day = -1;
			m_month = -1;
			m_year = -1;
			m_bestTime = -1;
		}

		public void Validate()
		{
            // Inactive records are left untouched, so their -1 markers survive validation.
            if (m_active)
            {
                // For example, an hour of 25 becomes 23 and a minute of -5 becomes 0.
                m_minutes = SaveGame.ClampValue(m_minutes, 0, 59);
                m_hour = SaveGame.ClampValue(m_hour, 0, 23);
                m_day = SaveGame.ClampValue(m_day, 0, 31);
                // Months are clamped to 0 to 12 and days to 0 to 31, which keeps the calendar
                // values of 1 to 12 that the constructor stores.
                m_month = SaveGame.ClampValue(m_month, 0, 12);
                m_year = SaveGame.ClampValue(m_year, 1, 9999);

                // The best time keeps -1 as its lowest allowed value and is capped at 360000.
                m_bestTime = SaveGame.ClampValue(m_bestTime, -1f, 360000f);
            }
		}
	}
    [Serializable]
    public class RoadStruct
    {
        public int m_id;
        public int m_currentTime;
        public int m_lastSegment;
        public int m_points;
        /// <summary>
        /// One entry per time-attack column: -1 after ClearData, or -1, 0 or 1 once set through
        /// SetTurn.
        /// </summary>
        public int[] m_wasLeft = new int[SaveGame.TIME_ATTACK_COLUMNS_NUM];

        /// <summary>
        /// A call of new RoadStruct() picks this overload rather than the one with the optional
        /// parameter, so m_id stays 0 and m_wasLeft keeps its zero defaults.
        /// </summary>
        public RoadStruct()
        {
            ClearData(-1, false);
        }
        /// <summary>
        /// An id of -1 leaves m_id at 0; the turn columns are set to -1 either way.
        /// </summary>
        public RoadStruct(int id = -1)
        {
            ClearData(id, true);
        }
        /// <summary>
        /// Copies time, segment, points and each column of input, which must hold at least
        /// TIME_ATTACK_COLUMNS_NUM entries, then clamps.
        /// </summary>
        public RoadStruct(RoadStruct input)
        {
            m_currentTime = input.m_currentTime;
            m_lastSegment = input.m_lastSegment;
            m_points = input.m_points;
            for (int i = 0; i < SaveGame.TIME_ATTACK_COLUMNS_NUM; i++)
            {
                m_wasLeft[i] = input.m_wasLeft[i];
            }
            Validate();
        }

        public void ClearData(int id = -1, bool cleanWasLeft = true)
        {
            // An id of -1 keeps the current m_id.
            if (id != -1)
            {
                m_id = id;
            }
            m_currentTime = 0;
            m_lastSegment = -1;
            m_points = 0;

            if (cleanWasLeft)
            {
                for (int i = 0; i < SaveGame.TIME_ATTACK_COLUMNS_NUM; i++)
                {
                    m_wasLeft[i] = -1;
                }
            }
        }

        /// <summary>
        /// Does the same field copy as the copy constructor, into an existing record, then clamps.
        /// </summary>
        public void UpdateRecord(RoadStruct roadStruct)
        {
            m_currentTime = roadStruct.m_currentTime;
            m_lastSegment = roadStruct.m_lastSegment;
            m_points = roadStruct.m_points;
            for (int i = 0; i < SaveGame.TIME_ATTACK_COLUMNS_NUM; i++)
            {
                m_wasLeft[i] = roadStruct.m_wasLeft[i];
            }
            Validate();
        }


        public void SetCurrentTime(int currentTime)
        {
            m_currentTime = SaveGame.ClampValue(currentTime, 0, 360000);
        }

        /// <summary>
        /// Segments range from -1, the ClearData value, up to 29.
        /// </summary>
        public void SetLastSegment(int lastSegment)
        {
            m_lastSegment = SaveGame.ClampValue(lastSegment, -1, 29);
        }
        public void SetPoints(int points)
        {
            m_points = SaveGame.ClampValue(points, 0, 1000000000);
        }

        /// <summary>
        /// Columns outside the array are ignored, and directions are clamped, so 5 is stored as 1.
        /// </summary>
        public void SetTurn(int column, int direction)
        {
            if ((column >= 0) && (column < m_wasLeft.Length))
            {
                m_wasLeft[column] = SaveGame.ClampValue(direction, -1, 1);
            }
        }

        /// <summary>
        /// m_wasLeft is not checked here; only SetTurn clamps its entries.
        /// </summary>
        public void Validate()
        {
            m_currentTime = SaveGame.ClampValue(m_currentTime, 0, 360000);
            m_lastSegment = SaveGame.ClampValue(m_lastSegment, -1, 29);
            m_points = SaveGame.ClampValue(m_points, 0, 1000000000);
        }
    }
    [Serializable]
    public class EnemyStruct
    {
        public int m_playerNameID;
        public int m_points;
        public ushort m_avatarID;
        public ushort m_carID;
        public bool m_active;


        public EnemyStruct()
        {
            ClearData();
        }
        public EnemyStruct(EnemyStruct input)
        {
            m_playerNameID = input.m_playerNameID;
            m_avatarID = input.m_avatarID;
            m_carID = input.m_carID;
            m_points = input.m_points;
            m_active = input.m_active;
        }

        /// <summary>
        /// m_playerNameID keeps its value, and the car resets to ECT_TESTOSTERANDO.
        /// </summary>
        public void ClearData()
        {
            m_points = 0;
            m_avatarID = 0;
            m_carID = (ushort)CarType.ECT_TESTOSTERANDO;
            m_active = false;
        }
        public void AddPoints(int points )
        {
            // Points saturate at 0 and 111: 100 plus 20 stores 111.
            m_points = SaveGame.ClampValue(m_points + points, 0, 111);
        }
        public void Validate()
        {
            m_points = SaveGame.ClampValue(m_points, 0, 111);
            // Avatar ids are clamped to the indexes of EnemyDefaultConfigs.s_avatar, and car ids
            // to the range from ECT_TESTOSTERANDO to ECT_PENETRATOR_8080.
            m_avatarID = SaveGame.ClampValue(m_avatarID, (ushort)0, (ushort)(EnemyDefaultConfigs.s_avatar.Length - 1));
            m_carID = SaveGame.ClampValue(m_carID, (ushort)CarType.ECT_TESTOSTERANDO, (ushort)CarType.ECT_PENETRATOR_8080);
        }

    }
}
