/*
 * Holds per-opponent settings as parallel static arrays, where one index selects the same opponent
 * in every array. The arrays give the display name, sex, speed factors, behaviour levels, car
 * colour and type, avatar image and a pair of start and end points. Each array holds 20 entries.
 * The last entry breaks from the rest in speed, chasing speed, multiplier, colour, car type and
 * points. The two lookup methods turn a name label into that shared index.
 */
#region Using Statements


#endregion

namespace GameEngine.Racer
{
    /// <summary>
    /// A static class with public static arrays, so every caller shares the same arrays and any
    /// element change is seen everywhere.
    /// </summary>
    static class EnemyDefaultConfigs
    {
        // The length of all arrays must be the same, update if a new enemy is added.
        public static TextLabels[] s_name =
            {
                TextLabels.TEXT_ALEX,
                TextLabels.TEXT_CINDY,
                TextLabels.TEXT_JASON,
                TextLabels.TEXT_JOJO,
                TextLabels.TEXT_PAULA,
                TextLabels.TEXT_AGNUS,
                TextLabels.TEXT_DENISE,
                TextLabels.TEXT_GARY,
                TextLabels.TEXT_BUSTER,
                TextLabels.TEXT_MARTY,
                TextLabels.TEXT_ZACK,
                TextLabels.TEXT_GAYLE,
                TextLabels.TEXT_NICK,
                TextLabels.TEXT_MIKE,
                TextLabels.TEXT_AKIKO,
                TextLabels.TEXT_ELLEN,
                TextLabels.TEXT_AURORA,
                TextLabels.TEXT_SALLY,
                TextLabels.TEXT_DUTCH,
                TextLabels.TEXT_BOBO,
            };

        /// <summary>
        /// Every array must follow s_name's index order. Example for index 2, Jason: male,
        /// multiplier 1.0055, s_getWay 4, s_overtaking 4, s_bumping 4, colour purple, ECT_AGRESSOR,
        /// points 27 to 57.
        /// </summary>
        public static EEnemySex[] s_sex =
        {
            EEnemySex.EES_MALE,   //Alex
            EEnemySex.EES_FEMALE, //Cindy
            EEnemySex.EES_MALE,   //Jason
            EEnemySex.EES_MALE,   //JoJo

            EEnemySex.EES_FEMALE, //Paula
            EEnemySex.EES_FEMALE, //Agnus
            EEnemySex.EES_FEMALE, //Denise
            EEnemySex.EES_MALE,   //Gary

            EEnemySex.EES_MALE,   //Buster
            EEnemySex.EES_MALE,   //Marty
            EEnemySex.EES_MALE,   //Zack
            EEnemySex.EES_FEMALE, //Gayle

            EEnemySex.EES_MALE,   //Nick
            EEnemySex.EES_MALE,   //Mike
            EEnemySex.EES_FEMALE, //Akiko
            EEnemySex.EES_FEMALE, //Ellen

            EEnemySex.EES_FEMALE, //Aurora
            EEnemySex.EES_FEMALE, //Sally
            EEnemySex.EES_MALE,   //Dutch
            EEnemySex.EES_MALE    //Bobo
        };

        //the bigger the number, the better
        public static float[] s_defaultSpeed =
        {
            0.967f,
            0.967F,
            0.967f,
            0.967F,
	
            0.967f,
            0.967f,
            0.967f,
            0.967f,
	
            0.967F,
            0.967f,
            0.967f,
            0.967f,

            0.967f,
            0.967f,
            0.967F,
            0.967F,

            0.967F,
            0.967F,
            0.967f,
            0.998f
        };

        //the bigger the number, the better
        public static float[] s_chasingSpeed =
        {
            1.009100f,
            1.009100f,
            1.009100f,
            1.009100f,
	
            1.009100f,
            1.009100f,
            1.009100f,
            1.009100f,
	
            1.009100f,
            1.009100f,
            1.009100f,
            1.009100f,

            1.009100f,
            1.009100f,
            1.009100f,
            1.009100f,

            1.009100f,
            1.009100f,
            1.009100f,
            1.020f
        };

        //BobO's multiplier is fixed at 1.045f
        public static float[] s_multiplier =
        {
            1.005f,  //ALEX  
            1.005f,  //CINDY 
            1.0055f,  //JASON 
            1.0054f,  //JOJO  

            1.0053f,  //PAULA 
            1.0052f,  //AGNUS 
            1.005f,  //DENISE
            1.005f,  //GARY  

            1.0055f,  //BUSTER
            1.0053f,  //MARTY 
            1.0053f,  //ZACK  
            1.0052f,  //GAYLE 

            1.0055f,  //NICK  
            1.0052f,  //MIKE  
            1.0054f,  //AKIKO 
            1.0053f,  //ELLEN 

            1.0055f,  //AURORA
            1.005f,  //SALLY 
            1.0053f,  //DUTCH 
            1.045f,  //BOBO  
        };

        //higher the number, faster the enemy will search his way
        public static int[] s_getWay =
        {
            1,
            1,
            4,
            2,

            2,
            1,
            2,
            1,
	
            3,
            4,
            3,
            2,

            4,
            1,
            2,
            4,

            3,
            2,
            3,
            4,
        };

        //higher the number, faster the enemy will try to overtake the player (1: slow 2: normal 3: fast 4: topspeed)
        public static int[] s_overtaking =
        {
	        2,
	        2,
	        4,
	        3,
			
	        3,
	        2,
	        1,
	        1,
	
	        3,
	        3,
	        3,
	        2,
			
	        4,
	        2,
	        4,
	        2,
			
	        3,
	        1,
	        4,
	        4
        };

        //higher the number, more often enemy will try to bump the player
        public static int[] s_bumping =
        {
            0,
	        0,
	        4,
	        0,
			
	        1,
	        0,
	        0,
	        0,
	
	        1,
	        0,
	        1,
	        1,
			
	        2,
	        0,
	        2,
	        1,
			
	        3,
	        0,
	        2,
	        4
        };

        /// <summary>
        /// Colour names are plain strings; index 19 holds the word final instead of a colour,
        /// paired with ECT_PENETRATOR_8080 in s_carID.
        /// </summary>
        public static string[] s_carColor =
        {
            "blue",
            "green",
            "purple",
            "yellow",
            "red",

            "red",
            "red",
            "red",
            "blue",
            "yellow",

            "purple",
            "green",
            "blue",
            "green",
            "purple",
            "yellow",

            "green",
            "green",
            "purple",
            "final"
        };

		/// <summary>
		/// Six car types recur across indices 0 to 18 with no fixed cycle; only index 19 uses
		/// ECT_PENETRATOR_8080.
		/// </summary>
		public static CarType[] s_carID = 
        {
            CarType.ECT_TESTOSTERANDO,
            CarType.ECT_INTRUDER,
            CarType.ECT_AGRESSOR,
            CarType.ECT_PENETRATOR,
            CarType.ECT_TENSOR,

            CarType.ECT_DELOAN,
            CarType.ECT_AGRESSOR,
            CarType.ECT_PENETRATOR,
            CarType.ECT_TESTOSTERANDO,
            CarType.ECT_DELOAN,

            CarType.ECT_INTRUDER,
            CarType.ECT_DELOAN,
            CarType.ECT_AGRESSOR,
            CarType.ECT_TESTOSTERANDO,
            CarType.ECT_TENSOR,

            CarType.ECT_AGRESSOR,
            CarType.ECT_PENETRATOR,
            CarType.ECT_INTRUDER,
            CarType.ECT_TENSOR,
            CarType.ECT_PENETRATOR_8080
        };

		/// <summary>
		/// Avatar image file names, one per opponent, in s_name's index order.
		/// </summary>
		public static string[] s_avatar =
        {
            "player_avatar08.png",
            "player_avatar_w01.png", 
            "player_avatar03.png",
            "player_avatar02.png",
            "player_avatar_w08.png",

            "player_avatar_w10.png",
            "player_avatar_w07.png",
            "player_avatar05.png",
            "player_avatar11.png",
            "player_avatar06.png",

            "player_avatar10.png",
            "player_avatar_w03.png",
            "player_avatar04.png",
            "player_avatar09.png",
            "player_avatar_w11.png",

            "player_avatar_w06.png",
            "player_avatar_w05.png",
            "player_avatar_w09.png",
            "player_avatar01.png",
            "player_avatar12.png"
        };

        /// <summary>
        /// Start points rise by 3 per index, 21 + 3 × i, from 21 at index 0 to 75 at index 18;
        /// index 19 jumps to 108.
        /// </summary>
        public static int[] s_startPoints =
        {
            21,
            24,
            27,
            30,
            33,

            36,
            39,
            42,
            45,
            48,

            51,
            54,
            57,
            60,
            63,

            66,
            69,
            72,
            75,
            108
        };

        /// <summary>
        /// Each end point is at least its start point. Index 0 spans 21 to 51, and index 19 has
        /// both values at 108.
        /// </summary>
        public static int[] s_endPoints =
        {
            51,
            53,
            57,
            58,
            61,

            64,
            66,
            69,
            72,
            75,

            79,
            83,
            84,
            87,
            96,

            99,
            100,
            102,
            105,
            108
        };

        /// <summary>
        /// Returns the index of the first s_name entry whose integer value equals oppName, or -1 if
        /// none matches. It runs the same search as FindIDByNameTextLabel, for callers holding the
        /// label as an int.
        /// </summary>
        public static int GetOpponentByName(int oppName)
        {
            for (var i = 0; i < s_name.Length; ++i)
            {
                if ((int)s_name[i] == oppName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Typed form of the same search: TEXT_BOBO returns 19, and a label not in s_name returns
        /// -1.
        /// </summary>
        public static int FindIDByNameTextLabel(TextLabels name)
        {
            for (var i = 0; i < s_name.Length; ++i)
            {
                if (s_name[i] == name)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
