/*
 * Unlocks the INVINCIBLE achievement when a combat level ends without the player being hit. A
 * player-hit event on the global EventQueue sets a flag, and the level-finished handler checks
 * that flag and then destroys the object. OnDestroy removes both listeners, so one instance judges
 * a single level.
 */
using Outriders.Events;
using UnityEngine;

namespace Game.Combat.Achievements {
    public class NoHitAchievementTrigger : MonoBehaviour {
        private bool _receivedHit;

        private void Start() {
            EventQueue.instance.AddListener("Player_Received_Hit", OnPlayerReceivedHit, true);
            EventQueue.instance.AddListener("Combat_Level_Finished", OnCombatLevelFinished, true);
        }

        private void OnCombatLevelFinished(Outriders.Events.Event eventData) {
            if (_receivedHit == false) {
                Debug.Log("Completed a combat level without being hit");
                GeneralSettings.playingPlatform.achievementsHandler.UnBlockAchievement(
                    Game.Achievements.AchievementsLogic.AchievementId.INVINCIBLE);
            }

            Destroy(gameObject);
        }

        private void OnPlayerReceivedHit(Outriders.Events.Event receivedEvent) {
            _receivedHit = true;
        }

        private void OnDestroy() {
            EventQueue.instance.RemoveListener("Player_Received_Hit", OnPlayerReceivedHit);
            EventQueue.instance.RemoveListener("Combat_Level_Finished", OnCombatLevelFinished);
        }
    }
}
