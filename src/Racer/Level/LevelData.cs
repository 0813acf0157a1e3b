/*
 * Holds the generation and display parameters of one race: road theme, length in segments, curve,
 * hill and straight-section settings, enemy and traffic tuning, opponent ids, fee and reward.
 * Instances come from the full constructor, from a copy of another instance, or from
 * CreateLevelData, which derives lane probabilities and other values from a TrackStruct. The full
 * constructor scales speeds by Defines.CAR_MULT_FACTOR once, and the copy constructor copies the
 * already-scaled values. The Get...TextLabel methods turn stored numbers into TextLabels for
 * display, and plain getters expose the rest.
 */
using GameEngine.Racer.Constants;
namespace GameEngine.Racer.Level
{
	internal class LevelData
	{
		/// <summary>
		/// Segment-count thresholds for the length label; GetLenghtTextLabel repeats the same
		/// numbers as literals.
		/// </summary>
		private const int SHORT_LENGTH = 1800;
		private const int MEDIUM_LENGTH = 2600;
		private int m_points;
		private GamePlayState.EnumSegmentScheme m_roadThemeID;
		private int m_segments;
		private TextLabels m_difficulty;
		private int m_trafficDens;
		private int m_policeDens;
		private int m_curveLength;
		private int m_straigthLength;
		private int m_straight3Prob;
		private int m_straight4Prob;
		private int m_straight5Prob;
		private int m_straight5SplitProb;
		private int m_straight7Prob;
		private int m_straight7SplitProb;
		private int m_curveStrength;
		private int m_hillsMaxStrength;
		private string m_trafficDifficulty;
		private int m_enemyParam0;
		private int m_enemyParam1;
		private int m_enemyParam2;
		private float m_trafficSpeed;
		private float m_enemySpeed;
		private float m_enemyRacingSpeed;
		private float m_waveStrength;
		private float m_curvesProb;
		private float m_waveProb;
		private float m_enemyMinSpeed;
		private float m_enemyMaxSpeed;
		private float m_hillsAmount;
		private int m_reward;
		private int m_fee;
		/// <summary>
		/// Four opponent id slots; -1 marks an empty slot in the values produced by CreateLevelData
		/// and by the loader.
		/// </summary>
		private int[] m_npc = new int[4];
		/// <summary>
		/// Copies every field of parent. m_npc is this instance's own array with the four ids
		/// copied in, so a later change to one array does not affect the other. Speeds are copied
		/// as stored, so CAR_MULT_FACTOR is not applied a second time.
		/// </summary>
		public LevelData(LevelData parent)
		{
			this.m_roadThemeID = parent.m_roadThemeID;
			this.m_points = parent.m_points;
			this.m_segments = parent.m_segments;
			this.m_curvesProb = parent.m_curvesProb;
			this.m_difficulty = parent.m_difficulty;
			this.m_curveStrength = parent.m_curveStrength;
			this.m_curveLength = parent.m_curveLength;
			this.m_straigthLength = parent.m_straigthLength;
			this.m_hillsMaxStrength = parent.m_hillsMaxStrength;
			this.m_waveProb = parent.m_waveProb;
			this.m_straight3Prob = parent.m_straight3Prob;
			this.m_straight4Prob = parent.m_straight4Prob;
			this.m_straight5Prob = parent.m_straight5Prob;
			this.m_straight5SplitProb = parent.m_straight5SplitProb;
			this.m_straight7Prob = parent.m_straight7Prob;
			this.m_straight7SplitProb = parent.m_straight7SplitProb;
			this.m_enemySpeed = parent.m_enemySpeed;
			this.m_enemyRacingSpeed = parent.m_enemyRacingSpeed;
			this.m_trafficDifficulty = parent.m_trafficDifficulty;
			this.m_enemyParam0 = parent.m_enemyParam0;
			this.m_enemyParam1 = parent.m_enemyParam1;
			this.m_enemyParam2 = parent.m_enemyParam2;
			this.m_trafficSpeed = parent.m_trafficSpeed;
			this.m_trafficDens = parent.m_trafficDens;
			this.m_policeDens = parent.m_policeDens;
			this.m_waveStrength = parent.m_waveStrength;
			this.m_enemyMinSpeed = parent.m_enemyMinSpeed;
			this.m_enemyMaxSpeed = parent.m_enemyMaxSpeed;
			this.m_npc[0] = parent.m_npc[0];
			this.m_npc[1] = parent.m_npc[1];
			this.m_npc[2] = parent.m_npc[2];
			this.m_npc[3] = parent.m_npc[3];
			this.m_fee = parent.m_fee;
			this.m_reward = parent.m_reward;
			this.m_hillsAmount = parent.m_hillsAmount;
		}
		/// <summary>
		/// The curve and wave probabilities and waveStrength are stored as floats. trafficSpeed,
		/// enemyMinSpeed and enemyMaxSpeed are multiplied by Defines.CAR_MULT_FACTOR, while
		/// enemySpeed and enemyRacingSpeed are stored unscaled.
		/// </summary>
		public LevelData(GamePlayState.EnumSegmentScheme roadThemeID, int points, int segments, TextLabels difficulty, int curvesProb, int curveStrength, int curveLength, int straigthLength, int hillStrength, int waveProb, int straight3Prob, int straight4Prob, int straight5Prob, int straight5SplitProb, int straight7Prob, int straight7SplitProb, float enemySpeed, float enemyRacingSpeed, string trafficDifficulty, int enemyParam0, int enemyParam1, int enemyParam2, float enemyMinSpeed, float enemyMaxSpeed, float trafficSpeed, int trafficDens, int policeDens, int npc0, int npc1, int npc2, int npc3, int fee, int reward, int waveStrength, float hillsAmount)
		{
			this.m_roadThemeID = roadThemeID;
			this.m_points = points;
			this.m_segments = segments;
			this.m_curvesProb = (float)curvesProb;
			this.m_difficulty = difficulty;
			this.m_curveStrength = curveStrength;
			this.m_curveLength = curveLength;
			this.m_straigthLength = straigthLength;
			this.m_hillsMaxStrength = hillStrength;
			this.m_waveProb = (float)waveProb;
			this.m_straight3Prob = straight3Prob;
			this.m_straight4Prob = straight4Prob;
			this.m_straight5Prob = straight5Prob;
			this.m_straight5SplitProb = straight5SplitProb;
			this.m_straight7Prob = straight7Prob;
			this.m_straight7SplitProb = straight7SplitProb;
			this.m_enemySpeed = enemySpeed;
			this.m_enemyRacingSpeed = enemyRacingSpeed;
			this.m_trafficDifficulty = trafficDifficulty;
			this.m_enemyParam0 = enemyParam0;
			this.m_enemyParam1 = enemyParam1;
			this.m_enemyParam2 = enemyParam2;
			this.m_trafficSpeed = trafficSpeed * Defines.CAR_MULT_FACTOR;
			this.m_trafficDens = trafficDens;
			this.m_policeDens = policeDens;
			this.m_waveStrength = (float)waveStrength;
			this.m_enemyMinSpeed = enemyMinSpeed * Defines.CAR_MULT_FACTOR;
			this.m_enemyMaxSpeed = enemyMaxSpeed * Defines.CAR_MULT_FACTOR;
			this.m_npc[0] = npc0;
			this.m_npc[1] = npc1;
			this.m_npc[2] = npc2;
			this.m_npc[3] = npc3;
			this.m_fee = fee;
			this.m_reward = reward;
			this.m_hillsAmount = hillsAmount;
		}
		/// <summary>
		/// Builds a level from a TrackStruct by splitting 100 percent evenly over the lane counts
		/// between GetLanesMin and GetLanesMax. Lane counts 3, 4 and 5 fill the matching straight
		/// probabilities, 6 fills straight7SplitProb and 7 fills straight7Prob, and
		/// straight5SplitProb is always 0.
		/// </summary>
		public static LevelData CreateLevelData(TrackStruct levelGenData)
		{
			int straight3Prob = 0;
			int straight4Prob = 0;
			int straight5Prob = 0;
			int straight7Prob = 0;
			int straight7SplitProb = 0;
			int lanesMin = levelGenData.GetLanesMin();
			int lanesMax = levelGenData.GetLanesMax();
			// Assumes lanesMax is at least lanesMin, so laneCount is positive. Example: lanes 3 to
			// 5 give a laneCount of 3 and a probPerLane of 100 / 3 = 33 by integer division.
			int laneCount = lanesMax - lanesMin + 1;
			int probPerLane = 100 / laneCount;
			if (lanesMin <= 3 && 3 <= lanesMax)
			{
				straight3Prob = probPerLane;
				// When three lane counts are covered and 3 is among them, straight3Prob gets the
				// remainder lost by the division: 34 + 33 + 33 = 100.
				if (laneCount == 3)
				{
					straight3Prob++;
				}
			}
			if (lanesMin <= 4 && 4 <= lanesMax)
			{
				straight4Prob = probPerLane;
			}
			if (lanesMin <= 5 && 5 <= lanesMax)
			{
				straight5Prob = probPerLane;
			}
			if (lanesMin <= 6 && 6 <= lanesMax)
			{
				straight7SplitProb = probPerLane;
			}
			if (lanesMin <= 7 && 7 <= lanesMax)
			{
				straight7Prob = probPerLane;
			}
			// Fixed choices: points, fee and reward are 0, difficulty is TEXT_MEDIUM with its
			// dictionary string as traffic difficulty, enemy speeds are 0, traffic speed is 0.83
			// before scaling, and all four npc slots are -1. Wave probability is waves × amount /
			// 4 in integer arithmetic, for example 3 × 5 / 4 = 3, and police density is twice
			// GetPoliceState().
			return new LevelData((GamePlayState.EnumSegmentScheme)levelGenData.GetTheme(), 0, levelGenData.GetLength(), TextLabels.TEXT_MEDIUM, levelGenData.GetCurvesAmount(), levelGenData.GetCurvesSharpness(), levelGenData.GetCurvesExtent(), levelGenData.GetStraightsAmount(), levelGenData.GetHillsSteepness(), levelGenData.GetHillsWaves() * levelGenData.GetHillsAmount() / 4, straight3Prob, straight4Prob, straight5Prob, 0, straight7Prob, straight7SplitProb, 0f, 0f, Globals.s_textDict.GetStringById((int)TextLabels.TEXT_MEDIUM), 0, 0, 0, 0f, 0f, 0.83f, levelGenData.GetTrafficAmount(), levelGenData.GetPoliceState() * 2, - 1, - 1, - 1, - 1, 0, 0, levelGenData.GetHillsWaves(), (float)levelGenData.GetHillsAmount());
		}
		/// <summary>
		/// Maps the road theme to its display label; any theme not listed returns TEXT_AT.
		/// </summary>
		public TextLabels GetRaceTextLabel()
		{
			switch (this.m_roadThemeID)
			{
			case GamePlayState.EnumSegmentScheme.ESS_MEADOW:
			{
				return TextLabels.TEXT_MEADOW;
			}
			case GamePlayState.EnumSegmentScheme.ESS_SEASIDE:
			{
				return TextLabels.TEXT_SEASIDE;
			}
			case GamePlayState.EnumSegmentScheme.ESS_DESERT:
			{
				return TextLabels.TEXT_DESERT;
			}
			case GamePlayState.EnumSegmentScheme.ESS_MOUNTAINS:
			{
				return TextLabels.TEXT_MOUNTAINS;
			}
			case GamePlayState.EnumSegmentScheme.ESS_FOREST:
			{
				return TextLabels.TEXT_FOREST;
			}
			case GamePlayState.EnumSegmentScheme.ESS_RESORT:
			{
				return TextLabels.TEXT_RESORT;
			}
			case GamePlayState.EnumSegmentScheme.ESS_ANCIENT:
			{
				return TextLabels.TEXT_ANCIENT;
			}
			case GamePlayState.EnumSegmentScheme.ESS_FINAL_RACE:
			{
				return TextLabels.TEXT_FINAL_RACE;
			}
			case GamePlayState.EnumSegmentScheme.ESS_NIGHT_CITY:
			{
				return TextLabels.TEXT_NIGHT_CITY;
			}
			}
			return TextLabels.TEXT_AT;
		}
		/// <summary>
		/// Example: 1799 segments give TEXT_SHORT, 1800 to 2599 give TEXT_MEDIUM, and 2600 or more
		/// give TEXT_LONG.
		/// </summary>
		public TextLabels GetLenghtTextLabel()
		{
			if (this.m_segments < 1800)
			{
				return TextLabels.TEXT_SHORT;
			}
			if (this.m_segments < 2600)
			{
				return TextLabels.TEXT_MEDIUM;
			}
			return TextLabels.TEXT_LONG;
		}
		/// <summary>
		/// Densities 0 to 4 map to increasing labels; any other value, including a negative one,
		/// falls back to TEXT_NONE, the same as 0.
		/// </summary>
		public TextLabels GetTrafficTextLabel()
		{
			switch (this.m_trafficDens)
			{
			case 0:
			{
				return TextLabels.TEXT_NONE;
			}
			case 1:
			{
				return TextLabels.TEXT_VERY_LOW;
			}
			case 2:
			{
				return TextLabels.TEXT_LOW;
			}
			case 3:
			{
				return TextLabels.TEXT_MEDIUM;
			}
			case 4:
			{
				return TextLabels.TEXT_HIGH;
			}
			default:
			{
				return TextLabels.TEXT_NONE;
			}
			}
		}
		/// <summary>
		/// Uses the same 0 to 4 scale as traffic; since CreateLevelData doubles the police state, a
		/// state of 2 becomes density 4 and shows TEXT_HORDE.
		/// </summary>
		public TextLabels GetPoliceTextLabel()
		{
			switch (this.m_policeDens)
			{
			case 0:
			{
				return TextLabels.TEXT_NONE;
			}
			case 1:
			{
				return TextLabels.TEXT_FEW;
			}
			case 2:
			{
				return TextLabels.TEXT_SEVERAL;
			}
			case 3:
			{
				return TextLabels.TEXT_MANY;
			}
			case 4:
			{
				return TextLabels.TEXT_HORDE;
			}
			default:
			{
				return TextLabels.TEXT_NONE;
			}
			}
		}
		public TextLabels GetDifficultyTextLabel()
		{
			return this.m_difficulty;
		}
		public string GetTrafficDifficulty()
		{
			return this.m_trafficDifficulty;
		}
		public void SetSegmentScheme(GamePlayState.EnumSegmentScheme roadThemeID)
		{
			this.m_roadThemeID = roadThemeID;
		}
		public GamePlayState.EnumSegmentScheme GetSegmentScheme()
		{
			return this.m_roadThemeID;
		}
		public int GetNumberOfSegments()
		{
			return this.m_segments;
		}
		public int GetTrafficDens()
		{
			return this.m_trafficDens;
		}
		public int GetPoliceDens()
		{
			return this.m_policeDens;
		}
		public int GetCurveLenght()
		{
			return this.m_curveLength;
		}
		public int GetStraightLength()
		{
			return this.m_straigthLength;
		}
		public int GetStraight3Prob()
		{
			return this.m_straight3Prob;
		}
		public int GetStraight4Prob()
		{
			return this.m_straight4Prob;
		}
		public int GetStraight5Prob()
		{
			return this.m_straight5Prob;
		}
		public int GetStraight5SplitProb()
		{
			return this.m_straight5SplitProb;
		}
		public int GetStraight7Prob()
		{
			return this.m_straight7Prob;
		}
		public int GetStraight7SplitProb()
		{
			return this.m_straight7SplitProb;
		}
		public int GetCurveStrength()
		{
			return this.m_curveStrength;
		}
		public int GetHillsMaxStrength()
		{
			return this.m_hillsMaxStrength;
		}
		public int GetEnemyParam0()
		{
			return this.m_enemyParam0;
		}
		public int GetEnemyParam1()
		{
			return this.m_enemyParam1;
		}
		public int GetEnemyParam2()
		{
			return this.m_enemyParam2;
		}
		/// <summary>
		/// Returns the internal array itself, so a caller writing into it changes this level's
		/// opponent ids.
		/// </summary>
		public int[] GetNpc()
		{
			return this.m_npc;
		}
		public float GetTrafficSpeed()
		{
			return this.m_trafficSpeed;
		}
		public float GetEnemySpeed()
		{
			return this.m_enemySpeed;
		}
		public float GetEnemyRacingSpeed()
		{
			return this.m_enemyRacingSpeed;
		}
		public float GetWaveStrength()
		{
			return this.m_waveStrength;
		}
		public float GetCurvesProb()
		{
			return this.m_curvesProb;
		}
		public float GetWaveProb()
		{
			return this.m_waveProb;
		}
		public float GetEnemyMinSpeed()
		{
			return this.m_enemyMinSpeed;
		}
		public float GetEnemyMaxSpeed()
		{
			return this.m_enemyMaxSpeed;
		}
		/// <summary>
		/// Returns m_hillsAmount, which the loader sets to 50 and CreateLevelData takes from
		/// GetHillsAmount.
		/// </summary>
		public float GetHillsProb()
		{
			return this.m_hillsAmount;
		}
		public int GetReward()
		{
			return this.m_reward;
		}
		public int GetFee()
		{
			return this.m_fee;
		}
		public int GetPoints()
		{
			return this.m_points;
		}
		/// <summary>
		/// Besides SetSegmentScheme, this is the only setter; it changes the density after
		/// construction and with it what GetTrafficTextLabel reports.
		/// </summary>
		public void SetTrafficDens(int dens)
		{
			this.m_trafficDens = dens;
		}
	}
}
