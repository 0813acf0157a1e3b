/*
 * Picks which mocking minigame to run, using three weighted tiers that are used in rotation. The
 * constructor creates the game instance for each type and turns each type's per-tier weight into
 * that many list entries. It then shuffles each list with the shared random generator.
 * GetRandomMockingGames moves to the next tier on each call and draws a random entry from it, so a
 * type's chance within a tier is its weight divided by that tier's total.
 */
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Constants;
using System;
using System.Collections.Generic;

namespace GameEngine.Racer.MockingGames
{
    class MockingGamesManager
    {
        /// <summary>
        /// Values index m_mockingGameProbabilities directly, so rows must follow enum order; NUM
        /// bounds the loops and must stay last.
        /// </summary>
        private enum MockingGameType
        {
            WASH_CAR,

            NUM
        }

        /// <summary>
        /// One table row per game type, holding the shared game instance and its weight in each of
        /// the three tiers.
        /// </summary>
        private struct MockingGameProbability
        {
            public MockingGameType Type;
            public IMockingGames IGame;
            public int PrimaryProbability;
            public int SecondaryProbability;
            public int TertiaryProbability;
        }

        public const int MOCKING_GAME_REWARD = 50;
        
        /// <summary>
        /// Throws when the table is empty, and throws through Shuffle when every weight for some
        /// tier is zero.
        /// </summary>
        public MockingGamesManager()
        {
            if (m_mockingGameProbabilities == null || m_mockingGameProbabilities.Length == 0)
            {
                throw new Exception("Not enough mocking games");
            }

            //Create appropriate IMockingGames instances
            for (MockingGameType mockingGameType = MockingGameType.WASH_CAR; mockingGameType < MockingGameType.NUM; mockingGameType++)
            {
                // A type with no branch here keeps the null IGame from its table row, and that
                // null is what GetRandomMockingGames would return for it.
                if (mockingGameType == MockingGameType.WASH_CAR)
                {
                    m_mockingGameProbabilities[(int)mockingGameType].IGame = new WashCar(m_rng);
                }

                //Make lists
                int primaryP = m_mockingGameProbabilities[(int)mockingGameType].PrimaryProbability;
                int secondaryP = m_mockingGameProbabilities[(int)mockingGameType].SecondaryProbability;
                int tertiaryP = m_mockingGameProbabilities[(int)mockingGameType].TertiaryProbability;
                // A weight of N adds N copies to that tier; example: weights 2, 1, 0 give two
                // primary entries, one secondary entry and no tertiary entries.
                int maxP = Math.Max(primaryP, Math.Max(secondaryP, tertiaryP));
                for (int i = 0; i < maxP; i++)
                {
                    if (i < primaryP)
                    {
                        m_primaryRandomList.Add(mockingGameType);
                    }
                    if (i < secondaryP)
                    {
                        m_secondaryRandomList.Add(mockingGameType);
                    }
                    if (i < tertiaryP)
                    {
                        m_tertiaryRandomList.Add(mockingGameType);
                    }
                }
            }

            //Shuffle showtime
            Shuffle(ref m_primaryRandomList, m_rng);
            Shuffle(ref m_secondaryRandomList, m_rng);
            Shuffle(ref m_tertiaryRandomList, m_rng);
        }

        /// <summary>
        /// Tiers rotate primary, secondary, tertiary on each call. A single-entry tier returns its
        /// game with no draw; otherwise each entry is equally likely, so three copies of one type
        /// and one of another give it 75 percent.
        /// </summary>
        public IMockingGames GetRandomMockingGames()
        {
            List<MockingGameType> randomList = null;
            switch (m_randomListId)
            {
                case 0:
                    randomList = m_primaryRandomList;
                    break;
                case 1:
                    randomList = m_secondaryRandomList;
                    break;
                case 2:
                    randomList = m_tertiaryRandomList;
                    break;
                default:
                    break;
            }
            m_randomListId = (m_randomListId + 1) % 3;
            if (randomList.Count == 1)
            {
                return m_mockingGameProbabilities[(int)randomList[0]].IGame;
            }
            return m_mockingGameProbabilities[(int)randomList[m_rng.Next(0, randomList.Count)]].IGame;
        }

        /// <summary>
        /// Fisher–Yates shuffle in place: each position from the end is swapped with a random index
        /// at or below it. An empty list throws.
        /// </summary>
        private void Shuffle(ref List<MockingGameType> list, Random rng)
        {
            int n = list.Count;
            if (n == 0)
            {
                throw new Exception("Not enough mocking games in given list");
            }
            while (n > 1)
            {
                --n;
                int k = rng.Next(n + 1);
                MockingGameType type = list[k];
                list[k] = list[n];
                list[n] = type;
            }
        }

        private int m_randomListId;
        private Random m_rng = new Random();

        private MockingGameProbability[] m_mockingGameProbabilities =
        {
            new MockingGameProbability
            {
                Type = MockingGameType.WASH_CAR,
                IGame = null,
                PrimaryProbability = 1,
                SecondaryProbability = 1,
                TertiaryProbability = 1
            },
        };

        private List<MockingGameType> m_primaryRandomList = new List<MockingGameType>();
        private List<MockingGameType> m_secondaryRandomList = new List<MockingGameType>();
        private List<MockingGameType> m_tertiaryRandomList = new List<MockingGameType>();
    }
}
