/*
 * Tracks the special attack charge from events. Hits the player deals add twice their damage, hits
 * the player receives add four times theirs, and performing the special resets the charge to the
 * minimum. Every change goes through Update, which clamps the value between the configured minimum
 * and total and broadcasts the new level. The event listeners are attached in the constructor.
 */
using Game.Events;
using Outriders.Events;
using UnityEngine;
using Event = Outriders.Events.Event;

namespace Game.Combat.Player.Scripts.Systems
{
    public class SpecialAttackLevel
    {
        /// <summary>
        /// Starts at 0 and is clamped only once Update first runs.
        /// </summary>
        private float _level;

        public SpecialAttackLevel()
        {
            EventQueue.instance.AddListener("Player_Received_Hit", OnPlayerReceivedHit);
            EventQueue.instance.AddListener("Player_Life_Recovered", OnLifeRecovered);
            EventQueue.instance.AddListener("Special_Attack_Performed", OnSpecialAttackPerformed);
            EventQueue.instance.AddListener("Player_Hit_An_Enemy", PlayerHitsAnEnemy);
        }

        ~SpecialAttackLevel()
        {
            EventQueue.instance.RemoveListener("Player_Received_Hit", OnPlayerReceivedHit);
            EventQueue.instance.RemoveListener("Player_Life_Recovered", OnLifeRecovered);
            EventQueue.instance.RemoveListener("Special_Attack_Performed", OnSpecialAttackPerformed);
            EventQueue.instance.RemoveListener("Player_Hit_An_Enemy", PlayerHitsAnEnemy);
        }

        public void FullCharge()
        {
            Update(SelectorsManager.combatParameters.specialAttack.TotalPoints);
        }

        public void Empty()
        {
            Update(0);
        }

        private void OnSpecialAttackPerformed(Event eventData)
        {
            Reset();
        }

        private void OnLifeRecovered(Event eventData)
        {
        }

        private void PlayerHitsAnEnemy(Event eventData)
        {
            // The payload must be a PlayerHitAnEnemy; any other type gives null from the cast, and
            // reading damage then throws.
            var receivedDamageAmount = (eventData.data as PlayerHitAnEnemy).damage;
            ApplyNormalIncrease(receivedDamageAmount);

        }

        private void OnPlayerReceivedHit(Event eventData)
        {
            var receivedDamageAmount = (eventData.data as PlayerHit).Damage;
            ApplyBigIncrease(receivedDamageAmount);
        }

        private void ApplyNormalIncrease(int receivedDamage)
        {
            // E.g. level 10 with damage 5 becomes 20 before clamping.
            Update(_level + (receivedDamage * 2));
        }
        
        private void ApplyBigIncrease(int receivedDamage)
        {
            // E.g. level 10 with damage 5 becomes 30 before clamping.
            Update(_level + (receivedDamage * 4));
        }
        
        private void Reset()
        {
            Update(SelectorsManager.combatParameters.specialAttack.MinimumPoints);
        }

        private void Update(float newValue)
        {
            // Broadcasts even when the value is unchanged; e.g. with a total of 100, a value of
            // 130 is stored as 100.
            _level = Mathf.Clamp(newValue, SelectorsManager.combatParameters.specialAttack.MinimumPoints, SelectorsManager.combatParameters.specialAttack.TotalPoints);
            EventQueue.instance.NotifyEvent("Special_Attack_Charge_Changed", new SpecialAttackChangedEvent { level = _level });
        }

        /// <summary>
        /// The clamp keeps the level at or below the total, so this is true exactly when the level
        /// equals the total.
        /// </summary>
        public bool IsFullyCharged => _level >= SelectorsManager.combatParameters.specialAttack.TotalPoints;

        public struct SpecialAttackChangedEvent
        {
            public float level;
        }
    }
}
