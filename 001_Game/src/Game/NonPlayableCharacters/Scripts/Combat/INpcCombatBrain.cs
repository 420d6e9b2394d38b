/*
 * Decision layer for an NPC in combat: it takes the selected enemy, per-frame updates, hurt,
 * ground, get-up and release events, decision requests and attack outcomes, and reports its target
 * and whether it is attacking.
 */
using Game.Combat;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat
{
    public interface INpcCombatBrain
    {
        void OnEnemySelected(Selector gameObject);

        void Update();

        void DrawGizmosSelected();

        GameObject GetTarget();

        void OnBeHurt();

        void OnTimeInGroundFinished();

        void OnGetUp();

        void OnBeReleased();

        void OnDecisionNeeded(string subject);

        void OnAttackFinished(string name, bool success);

        bool IsAttacking();
    }
}
