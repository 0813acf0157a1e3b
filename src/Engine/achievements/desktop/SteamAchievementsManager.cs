/*
 * Owns the Steam session for achievements and stats. Init starts Steam, gets the user-stats
 * interface and requests current stats, then calls the init callback; if any step after
 * SteamAPI.Init fails, it shuts Steam down again. OnUpdate has to be called every frame: it pumps
 * Steam callbacks on a short timer and stores changed stats once a minute has passed without a
 * further change. Achievements and stats are registered by the game's own int ids, and a lookup
 * that misses returns a dummy object that does nothing.
 */
using GameEngine.Engine.achievements.dummy;
using PlatformAPI.Desktop.Steam;
using System;
using System.Collections.Generic;

namespace GameEngine.Engine.achievements.desktop
{
    public class SteamAchievementsManager : IAchievementsManager
    {
        /// <summary>
        /// This timer counts up from 0, and later from -0.08, between Steam callback pumps.
        /// </summary>
        private float m_timer = 0.0f;
        /// <summary>
        /// Holds the seconds since the last StatsWasChanged, and it grows only while
        /// m_statsWasChanged is set.
        /// </summary>
        private float m_statsTimer;

        private uint m_appId;

        private bool m_isResetRquired;

        private bool m_isInitialized;
        /// <summary>
        /// The pointer stays Zero until Init obtains the user-stats interface and goes back to Zero
        /// in Shutdown, and IsFullyInitialized tests it along with m_isInitialized.
        /// </summary>
        private System.IntPtr m_steamUserStatsPtr = System.IntPtr.Zero;

        private System.Action m_onInitFinished;

        private Dictionary<int, IAchievement> m_achievements = new Dictionary<int, IAchievement>();

        private Dictionary<int, IStat> m_stats = new Dictionary<int, IStat>();


        private DummyAchievement m_dummyAchievement = new DummyAchievement();
        private DummyStat m_dummyStat = new DummyStat();


        private bool m_statsWasChanged;


        public SteamAchievementsManager( uint appId )
        {
            m_appId = appId;
        }
        ~SteamAchievementsManager()
        {
            Shutdown();
        }

        public System.IntPtr GetSteamUserStatsPtr() { return m_steamUserStatsPtr; }

        public void Init()
        {
            // Calls made after a successful Init do nothing. If SteamAPI.Init fails,
            // m_isInitialized stays false, so a later call tries again.
            if ( m_isInitialized == false )
            {
                if ( SteamAPI.Init.Invoke() )
                {
                    m_steamUserStatsPtr = SteamAPI.SteamUserStats.Invoke();

                    if( m_steamUserStatsPtr != System.IntPtr.Zero )
                    {
                        if ( SteamAPI.SteamUserStats_RequestCurrentStats.Invoke( m_steamUserStatsPtr ) )
                        {
                            // The callback is invoked without a null check, so
                            // SetOnInitFinishedCallback must be called before Init.
                            m_isInitialized = true;
                            m_onInitFinished();
                        }
                        else
                        {
                            // The flag is set only so that Shutdown, which returns early while
                            // uninitialized, goes on to call SteamAPI.Shutdown and clear the
                            // pointer.
                            m_isInitialized = true;
                            Shutdown();
                        }
                    }
                    else
                    {
                        m_isInitialized = true;
                        Shutdown();
                    }
                }
            }
        }

        public void OnUpdate( float dt )
        {
            if( IsFullyInitialized() )
            {
                m_timer += dt;

                if ( m_statsWasChanged )
                {
                    m_statsTimer += dt;
                }

                // Example at 60 fps (dt about 0.0167): starting from 0, the timer passes 0.08
                // after five frames, and once reset to -0.08 it needs 0.16 s, about ten frames,
                // before the next RunCallbacks.
                if ( m_timer > 0.08f )
                {
                    SteamAPI.RunCallbacks.Invoke();
                    m_timer = -0.08f; // (x2=-0.16) lets wait a little bit ..
                }

                // Each change sets m_statsTimer back to 0, so stats are stored 60 s after the last
                // change, and changes that come less than a minute apart keep putting the store
                // off.
                if( m_statsTimer > 60.0f )
                {
                    SendStats();
                    m_statsTimer = 0.0f;
                }
            }
        }

        public bool IsResetRequired()
        {
            // Every call asks Steam again, and the answer is cached in m_isResetRquired.
            m_isResetRquired = SteamAPI.RestartAppIfNecessary.Invoke( m_appId );
            return m_isResetRquired;
        }

        public void Shutdown()
        {
            if ( m_isInitialized )
            {
                // Clearing the flag and the pointer makes IsFullyInitialized false, so later stat
                // and achievement calls skip Steam.
                m_isInitialized = false;
                m_steamUserStatsPtr = System.IntPtr.Zero;
                SteamAPI.Shutdown.Invoke();
            }
        }

        public bool IsFullyInitialized() { return m_isInitialized && ( m_steamUserStatsPtr != System.IntPtr.Zero ); }
        public void SetOnInitFinishedCallback( Action onInitFinished ) { m_onInitFinished = onInitFinished; }
        public void StatsWasChanged()
        {
            m_statsWasChanged = true;
            m_statsTimer = 0.0f;
        }

        /// <summary>
        /// SteamAchievement.Achieved also calls this directly, and clearing the flag stops
        /// m_statsTimer from growing until the next change.
        /// </summary>
        public void SendStats()
        {
            m_statsWasChanged = false;
            SteamAPI.SteamUserStats_StoreStats.Invoke( m_steamUserStatsPtr );
        }

        public bool ClearAchievementsOnPlatform()
        {
            if( IsFullyInitialized() )
            {
                return SteamAPI.SteamUserStats_ResetAllStats.Invoke( m_steamUserStatsPtr, true ); // achievementsToo
            }
            return false;
        }

        public void CreateAchievement( int internalAchievId, IAchievement achievement )
        {
            // Dictionary.Add throws ArgumentException if the id is already registered, and the
            // same holds for CreateStat.
            m_achievements.Add( internalAchievId, achievement );
        }

        public bool WasAllAchievementsCreatedSuccessfully()
        {
            // An empty collection yields true, and the loop returns false at the first entry that
            // failed to load.
            foreach( var achiev in m_achievements )
            {
                if( achiev.Value.IsLoadedSuccessfully() == false )
                {
                    return false;
                }
            }
            return true;
        }

        public IAchievement GetAchievement( int internalAchievId )
        {
            IAchievement temp = null;
            if( m_achievements.TryGetValue( internalAchievId, out temp ) )
            {
                return temp;
            }
            // DummyAchievement returns true from both Achieved and IsAchieved, so an id that was
            // never registered reads as unlocked.
            return m_dummyAchievement; // don't crash if we get nothing
        }

        public int GetNumberOfAchievements()
        {
            return m_achievements.Count;
        }

        public void CreateStat( int internalStatId, IStat stat )
        {
            m_stats.Add( internalStatId, stat );
        }

        public bool WasAllStatsCreatedSuccessfully()
        {
            foreach (var stat in m_stats)
            {
                if (stat.Value.IsLoadedSuccessfully() == false)
                {
                    return false;
                }
            }
            return true;
        }

        public IStat GetStat( int internalStatId )
        {
            IStat temp = null;
            if (m_stats.TryGetValue(internalStatId, out temp))
            {
                return temp;
            }
            return m_dummyStat; // don't crash if we get nothing
        }
    }
}
