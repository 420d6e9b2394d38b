/*
 * A do-nothing IAchievementsHandler whose UnBlockAchievement ignores every id it receives.
 */
namespace Game.Achievements
{
    public class NullAchievementsHandler : Services.Achievements.IAchievementsHandler
    {
        public void UnBlockAchievement(AchievementsLogic.AchievementId achievementId)
        {
        }
    }
}
