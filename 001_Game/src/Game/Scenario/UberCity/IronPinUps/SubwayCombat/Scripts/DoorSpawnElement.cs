/*
 * Spawn point that releases its enemies through an animated door, both when the fight starts and
 * on each spawn during the fight; preparing does nothing.
 */
using DG.Tweening;

using Game.Combat.Common.Scripts.CombatCorridorFlow;

using Services.Audio;

using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class DoorSpawnElement : 
        SpawnPoint
    {
        public Transform door;
        protected override void OnStartFight()
        {
            AnimatedSpawn();
        }

        protected override void OnBePrepared()
        {
        }

        protected override void OnSpawnDuringFight(int defeatedCount)
        {
            AnimatedSpawn();
        }

        /// <summary>
        /// Timeline: at 0s the sound plays and the door slides 6 units left over 1s; at 1s each
        /// enemy spawns walking from the door's world position to its own definition's position; at
        /// 2s the door slides back over 1s. The door first jumps to local x 0 (z also becomes 0):
        /// with a closed x of 2 it jumps to 0, opens to -4, then closes to 2. Every entry in
        /// enemies must be an EnemyDefinition for the cast to succeed.
        /// </summary>
        private void AnimatedSpawn()
        {
            Vector3 doorClosed = door.localPosition;
            var xDiff = doorClosed.x;
            var doorPosition = door.position;
            door.localPosition = new Vector3(0, doorClosed.y);
            DOTween.Sequence()
                .AppendCallback(() =>
                {
                    AudioService.PlaySound("SFX_Door_Open");
                })
                .Join(door.DOLocalMoveX(xDiff- 6f, 1))
                .AppendCallback(() =>
                {
                    foreach (var spawnDefinition in enemies)
                    {
                        ((EnemyDefinition) spawnDefinition).SpawnWithState(
                            "WalkingFromFront", 
                            doorPosition,
                            spawnDefinition.transform.position);
                    }
                })
                .AppendInterval(1)
                .AppendCallback(() =>
                {
                    AudioService.PlaySound("SFX_Door_Open");
                })
                .Join(door.DOLocalMoveX(xDiff, 1));
        }
        
    }
}
