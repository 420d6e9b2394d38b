/*
 * Runs the boss fight around an NPC state machine: it listens to the boss's string messages and
 * reacts to them. Fury increases start the minion spawner, and death stops it. Once the death
 * animation completes, the screen fades to black, the boss and player are swapped for the
 * after-fight scene, and the screen fades back.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.Common.UI;
using Game.Combat.Common.Scripts;
using CYVANO.FancyCameraTransitions;
using UnityEngine;
using Input = Services.Input.InputService;

namespace Game.Scenario.UberCity.BlackWarriorsBoss.Scripts
{
	public class BWBossCombatDirector : MonoBehaviour
	{
		public MinionSpawner minionSpawner;
		
		public GameObject npcBossGameObject;
		public GameObject afterFightGameObject;
		
		public GameObject bossLifeBarGameObject;
		private CharacterLifeBar _bossLifeBar;
		
		private void Awake()
		{
			var component = npcBossGameObject.GetComponentInChildren<global::NonPlayableCharacters.NpcFSM>();
			// Each message the boss FSM sends comes to OnMessage.
			component.StartListenMessages(OnMessage);

			_bossLifeBar = CharacterLifeBar.From(bossLifeBarGameObject.transform, CharacterLifeBar.AnimationType.FromTop);
		}
		
		private void OnEnable()
		{
			npcBossGameObject.SetActive(true);
			
			// Hides the bar first so that Show animates in from the top again on each enable.
			_bossLifeBar.Hide(false);
			bossLifeBarGameObject.SetActive(true);
			_bossLifeBar.Show(true);
		}
		
		private void OnMessage(string message)
		{
			switch (message)
			{
				// Other messages fall through the switch without effect.
				case "Increased_Fury_Level":
					minionSpawner.Play();
					return;
				case "OnDead":
					minionSpawner.ImmediateFinish();
					break;
				case "OnDeadCompleted":
					// Combat input stays off from here; nothing in this class turns it back on.
					Input.HandlerForCombat.Disable();

					GeneralSettings.playingPlatform.achievementsHandler.UnBlockAchievement(
						Achievements.AchievementsLogic.AchievementId.LAST_FIGHT);

					// Fade to black over 1s, swap scene objects while the screen is black, hold
					// 1s, then fade back over 1s.
					FCT.Sequence()
					   .Append(FCT.Fade(null, Color.black), 1)
					   .AppendCallback(OnFadedScreen)
					   .AppendInterval(1)
					   .Append(FCT.Fade(null, Color.black).SetBackwards(true), 1)
					   .Play();
					break;
			}
		}
		/// <summary>
		/// Runs only while the screen is fully black, so the player never sees the swap; the player
		/// is deactivated before its mode is changed.
		/// </summary>
		private void OnFadedScreen()
		{
			afterFightGameObject.SetActive(true);
			SelectorsManager.Player.gameObject.SetActive(false);
			npcBossGameObject.SetActive(false);
			
			SelectorsManager.Player.SetExplorationMode();
		}
	}
}
