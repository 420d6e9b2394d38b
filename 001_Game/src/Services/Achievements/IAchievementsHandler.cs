/*
 * Unblocks the achievement given by an AchievementId from AchievementsLogic.
 */
using static Game.Achievements.AchievementsLogic;

namespace Services.Achievements
{
    public interface IAchievementsHandler
    {
        void UnBlockAchievement(AchievementId achievementId);
    }
}
