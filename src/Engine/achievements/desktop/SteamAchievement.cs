/*
 * Wraps one Steam achievement by name: the constructor reads its unlocked flag through the
 * user-stats interface of one static manager, and Achieved unlocks it once and asks the manager to
 * store stats. SetOwner has to be called before any instance is built, because the constructor
 * already calls into the static manager.
 */
using PlatformAPI.Desktop.Steam;

namespace GameEngine.Engine.achievements.desktop
{
    public class SteamAchievement : IAchievement
    {
        private static SteamAchievementsManager s_manager;

        private bool m_isLoadedSuccessfully;
        private bool m_isAchieved;

        public static void SetOwner(IAchievementsManager manager)
        {
            s_manager = (SteamAchievementsManager)manager;
        }

        private string m_name = "";

        public SteamAchievement(string name)
        {
            m_name = name;
            if (s_manager.IsFullyInitialized())
            {
                // This runs only when the manager is fully initialized; otherwise both
                // m_isLoadedSuccessfully and m_isAchieved stay false.
                m_isLoadedSuccessfully = SteamAPI.SteamUserStats_GetAchievement.Invoke(s_manager.GetSteamUserStatsPtr(), m_name, ref m_isAchieved);
            }
        }

        public bool IsLoadedSuccessfully()
        {
            return m_isLoadedSuccessfully;
        }

        public bool Achieved()
        {
            // An achievement already known as unlocked returns false without calling Steam again,
            // as does any call made while Steam isn't initialized.
            if ( s_manager.IsFullyInitialized() && ( m_isAchieved == false ) )
            {
                if ( SteamAPI.SteamUserStats_SetAchievement.Invoke( s_manager.GetSteamUserStatsPtr(), m_name ) )
                {
                    s_manager.SendStats();
                    m_isAchieved = true;
                    return true;
                }
            }
            return false;
        }

        public bool IsAchieved()
        {
            return m_isAchieved;
        }
    }
}
