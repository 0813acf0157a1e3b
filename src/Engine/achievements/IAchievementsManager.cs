/*
 * Declares the contract for a manager that holds achievements and stats keyed by integer ids. It
 * also has lifecycle members for start, per-frame update with elapsed time, and shutdown, plus a
 * callback for when initialization finishes.
 */
using System;

namespace GameEngine.Engine.achievements
{
    public interface IAchievementsManager
    {
        void Init();

        void OnUpdate(float dt);

        bool IsResetRequired();

        void Shutdown();

        bool IsFullyInitialized();

        void SetOnInitFinishedCallback(Action onInitFinished);

        void StatsWasChanged();

        void SendStats();

        /// <summary>
        /// Registers an achievement under an integer id; GetAchievement takes the same id.
        /// </summary>
        void CreateAchievement(int internalAchievId, IAchievement achievement);

        bool WasAllAchievementsCreatedSuccessfully();

        IAchievement GetAchievement(int internalAchievId);

        int GetNumberOfAchievements();

        void CreateStat(int internalStatId, IStat stat);

        bool WasAllStatsCreatedSuccessfully();

        IStat GetStat(int internalStatId);

        bool ClearAchievementsOnPlatform();
    }
}
