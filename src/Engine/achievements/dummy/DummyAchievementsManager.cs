/*
 * Provides an achievements manager, a stat and an achievement that use no platform. The manager
 * reports that it is initialized, discards whatever it is given, and returns one shared
 * DummyAchievement and one shared DummyStat for every id. Every call on those objects reports
 * success.
 */
namespace GameEngine.Engine.achievements.dummy
{
    public class DummyAchievementsManager : IAchievementsManager
    {
        /// <summary>
        /// This field is never assigned, so IsResetRequired always returns false.
        /// </summary>
        private bool m_isResetRquired;
        private System.Action m_onInitFinished;
        private DummyAchievement m_dummyAchievement = new DummyAchievement();
        private DummyStat m_dummyStat = new DummyStat();

        public void Init()
        {
            // The callback runs at once and without a null check, so SetOnInitFinishedCallback
            // must be called before Init.
            m_onInitFinished();
        }

        public void OnUpdate( float dt ) { }

        public bool IsResetRequired()
        {
            return m_isResetRquired;
        }

        public void Shutdown() { }

        public bool IsFullyInitialized() { return true; }
        public void SetOnInitFinishedCallback( System.Action onInitFinished ) { m_onInitFinished = onInitFinished; }

        public void StatsWasChanged() { }

        public void SendStats() { }

        public bool ClearAchievementsOnPlatform() { return true; }

        /// <summary>
        /// The achievement is discarded, so GetNumberOfAchievements stays 0 and every lookup
        /// returns the shared dummy.
        /// </summary>
        public void CreateAchievement( int internalAchievId, IAchievement achievement ) { }

        public bool WasAllAchievementsCreatedSuccessfully() { return true; }

        public IAchievement GetAchievement( int internalAchievId )
        {
            return m_dummyAchievement;
        }

        public int GetNumberOfAchievements()
        {
            return 0;
        }

        public void CreateStat( int internalStatId, IStat stat ) { }

        public bool WasAllStatsCreatedSuccessfully()
        {
            return true;
        }

        public IStat GetStat( int internalStatId )
        {
            return m_dummyStat;
        }
    }

    public class DummyStat : IStat
    {
        public DummyStat() { }
        public DummyStat( string name ) { }
        public bool IsLoadedSuccessfully() { return true; }
        
        public bool Increase(int value) { return true; }
        /// <summary>
        /// Always reads as 0, whatever Set or Increase were given before.
        /// </summary>
        public bool Get( ref int value) { value = 0; return true; }
        public bool Set(int value) { return true; }
        public bool SetIfHigher(int value) { return true; }
        public bool Decrease(int value) { return true; }

        public bool Increase(float value) { return true; }
        public bool Get(ref float value) { value = 0.0f; return true; }
        public bool Set(float value) { return true; }
        public bool SetIfHigher(float value) { return true; }
        public bool Decrease(float value) { return true; }
    }

    public class DummyAchievement : IAchievement
    {        
        public DummyAchievement() { }
        public DummyAchievement( string name ) { }
        public bool IsLoadedSuccessfully() { return true; }
        /// <summary>
        /// Both Achieved and IsAchieved return true on every call.
        /// </summary>
        public bool Achieved() { return true; }
        public bool IsAchieved() { return true; }
    }
}
