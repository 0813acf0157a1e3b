/*
 * Holds the settings used to build a road. Every field is read and written only through its paired
 * getter and setter, with no checks, so whoever builds the road reads back exactly what was set.
 */
using GameEngine.Racer.RoadFactory;
using GameEngine.Racer.Level;

namespace GameEngine.RoadFactory
{
    class RoadParameters
    {
        /// <summary>
        /// Defaults apply until a setter runs: the seed is 100 and both the start and end flags are
        /// true. The level data and fancies container stay null until assigned, and the game mode
        /// starts at the enum's zero value.
        /// </summary>
        private int m_seed = 100;
        private bool m_addStart = true;
        private bool m_addEnd = true;
        private FanciesContainer m_fanciesContainer;
        private LevelData m_levelData;
        private GamePlayState.EnumGameMode m_gameMode;

        public bool GetAddStart() { return m_addStart; }
        public void SetGameMode(GamePlayState.EnumGameMode gameMode) { m_gameMode = gameMode; }
        public GamePlayState.EnumGameMode GetGameMode() { return m_gameMode; }
        public void SetAddStart(bool addStart) { m_addStart = addStart; }
        public bool GetAddEnd() { return m_addEnd; }
        public void SetAddEnd(bool addEnd) { m_addEnd = addEnd; }
        public void SetSeed(int seed) { m_seed = seed; }
        public int GetSeed() { return m_seed; }
        public void SetLevelData(LevelData levelData) { m_levelData = levelData; }
        public LevelData GetLevelData() { return m_levelData; }
        public void SetFanciesContainer(FanciesContainer fanciesContainer) { m_fanciesContainer = fanciesContainer; }
        public FanciesContainer GetFanciesContainer() { return m_fanciesContainer; }
    }
}
