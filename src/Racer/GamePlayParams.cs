/*
 * Bundles the choices for one race: the game mode, level data, player car list and selected race
 * index. The getters return these unchanged, and the theme is read from the level data on each
 * call.
 */
using System.Collections.Generic;

using GameEngine.Racer.Level;

namespace GameEngine.Racer
{
    class GamePlayParams
    {
        private int m_selectedRace;
        private LevelData m_levelData;
        private GamePlayState.EnumGameMode m_gameplayType;
        private List<CarParameters> m_players;

        public GamePlayParams(GamePlayState.EnumGameMode gameplayType, LevelData levelData, List<CarParameters> players, int selectedRace)
        {
            m_gameplayType = gameplayType;
            m_levelData = levelData;
            // The list reference is stored as given, so later changes to the caller's list show up
            // through GetCarParametersList and GetPlayersNum.
            m_players = players;
            m_selectedRace = selectedRace;
        }

        public GamePlayState.EnumGameMode GetGameplayType()
        {
            return m_gameplayType;
        }

        public GamePlayState.EnumSegmentScheme GetGameplayScheme()
        {
            return m_levelData.GetSegmentScheme();
        }

        public List<CarParameters> GetCarParametersList()
        {
            return m_players;
        }

        public int GetPlayersNum()
        {
            return m_players.Count;
        }

        public LevelData GetLevelData()
        {
            return m_levelData;
        }

        public int GetSelectedRace()
        {
            return m_selectedRace;
        }
    }
}
