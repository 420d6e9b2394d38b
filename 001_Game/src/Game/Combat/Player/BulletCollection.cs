/*
 * Counts a limited bullet supply against a fixed total and publishes BULLET_COUNT_CHANGED on the
 * global event queue after every change, so listeners can refresh without polling.
 */
using Outriders.Events;
using UnityEngine;

namespace Game.Combat.Player
{
    public struct BulletCollection
    {
        /// <summary>
        /// Remaining starts at current, 0 by default, so new BulletCollection(3) has Total 3 but
        /// nothing to fire until bullets are added or restored.
        /// </summary>
        public BulletCollection(int totalBullets, int current = 0)
        {
            Total = totalBullets;
            Remaining = current;
        }

        public bool IsOneAvailable => Remaining > 0;

        public void AddOne()
        {
            Remaining += 1;
            EventQueue.instance.NotifyEvent(RastCombat.Events.BULLET_COUNT_CHANGED);
        }
        
        public int UseOne()
        {
            Remaining = Mathf.Max(0, Remaining - 1);
            EventQueue.instance.NotifyEvent(RastCombat.Events.BULLET_COUNT_CHANGED);
            return Remaining;
        }
        
        public int Remaining { get; private set; }
        public int Total { get; }
        
        public void SetTotal(int totalCount)
        {
            Remaining = totalCount;
            EventQueue.instance.NotifyEvent(RastCombat.Events.BULLET_COUNT_CHANGED);
        }

        public void RestoreAll()
        {
            Remaining = Total;
            EventQueue.instance.NotifyEvent(RastCombat.Events.BULLET_COUNT_CHANGED);
        }
    }
}
