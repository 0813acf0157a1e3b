/*
 * Declares the per-achievement contract that IAchievementsManager stores, with three
 * boolean-returning members.
 */
namespace GameEngine.Engine.achievements
{
    public interface IAchievement
    {
        bool IsLoadedSuccessfully();

        bool Achieved();

        bool IsAchieved();
    }
}
