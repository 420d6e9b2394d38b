using Game.Characters.RussianBoss.Combat.Scripts.States.HitWave.Wave;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Characters.RussianBoss
{
    /// <summary>
    /// What the boss's combat states raise to the scene around the boss (effects, life bar) and
    /// the containers and reused objects they take from it.
    /// </summary>
    public interface IRussianBossEvents
    {
        void OnChargeHit(Vector3 position, int facingDir);
        void OnBeHit(float remainingLifePercentage);
        void OnStep(Vector3 position);
        void OnStrongStep(Vector3 position);
        void OnGroundHit(Vector3 position);
        void OnDeath();
        GameObject GetEnemyContainer();
        GameObject GetBulletContainer();
        GameObject GetTrailsContainer();
        Wave GetHitWave();
        SpriteAnimator GetHitWaveBaseEffect();
    }
}
