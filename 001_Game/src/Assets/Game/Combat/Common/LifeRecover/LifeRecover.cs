/*
 * Heals a character on the player team by a percentage of its maximum life when picked up, hides
 * the object and raises a life-recovered event. If the object's name contains "rat" in any letter
 * case, it also unlocks an achievement. Characters on other teams leave the pickup untouched and
 * get false. The event object is built once in Awake and reused for every pickup.
 */
using static Game.Achievements.AchievementsLogic;
using Game.Achievements;
using Game.Combat;
using Game.Combat.Common.Scripts;
using Game.Events;
using Outriders.Events;
using UnityEngine;

namespace Assets.Game.Combat.Common.LifeRecover
{
	[RequireComponent(typeof(BoxCollider2D))]
	public class LifeRecover : MonoBehaviour, IPickableObject
	{
		private const string RatPrefix = "rat";

		[Range(1, 100)] public int percentage = 25;
		private PlayerRecoveredLife _playerRecoveredLifeEvent;

		private void Awake()
		{
			_playerRecoveredLifeEvent = new PlayerRecoveredLife();
		}

		public bool PickBy(Selector selector)
		{
			GameCharacter gameCharacter = selector.Character;
			if (gameCharacter.combatTeam != Team.Player)
			{
				return false;
			}

			gameObject.SetActive(false);

			// With percentage 25 and maxLife 90, this gives 22.5, which CeilToInt rounds up to 23
			// points.
			float healPoints = selector.Character.maxLife * (percentage / 100f);
			gameCharacter.RestoreHealthPoints(Mathf.CeilToInt(healPoints));

			_playerRecoveredLifeEvent.SetProperties(this, selector);
			EventQueue.instance.NotifyEvent("Player_Life_Recovered", _playerRecoveredLifeEvent);

			if (IsARat())
			{
				GeneralSettings.playingPlatform.achievementsHandler.UnBlockAchievement(AchievementId.RATATOUILLE);
			}

			return true;
		}

		private bool IsARat()
		{
			return name.ToLower().Contains(RatPrefix);
		}

		GameObject IPickableObject.gameObject => gameObject;
	}
}
