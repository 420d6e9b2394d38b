/*
 * Stages the first wave on the stairs. Input is disabled and the camera moves to a fixed x, and
 * one second after the camera arrives the enemies are spawned and walked to their points. Once all
 * have arrived, the camera follows the player again and two enemies speak in turn. Then every
 * enemy and the Sony character switch to SeekingTarget, and input is restored.
 * OnCameraReachTargetPosition and OnEnemyReachedPoint are public entry points that are not called
 * within this class.
 */
using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scripts.Camera.CommonHandledStates;
using NonPlayableCharacters.Combat;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Scripts
{
    public class StairsBlockWave1 : CombatWave
    {
        public CharacterRunToPositionHandler[] movementHandlers;

        public MoveToPosition moveCameraToPosition;
        public NpcCombatFSM sonyCombatFsm;
        
        private int _reachedCount;

        private void OnEnable()
        {
            // The count is reset on enable rather than in StartWave.
            _reachedCount = 0;
        }

        public override void StartWave()
        {
            InputService.HandlerForCombat.Disable();
            var position = SelectorsManager.CameraGroup.Position;
            // Only x changes: the camera keeps its current y and is placed at z -10.
            var target = new Vector3(214.68f, position.y, -10);
            moveCameraToPosition.targetPosition.position = target;
            SelectorsManager.CameraStatesManager.GoToManagedState(moveCameraToPosition);
            sonyCombatFsm._selector.SpriteAnimator.Play("Wait");
            sonyCombatFsm.SetCurrentState("Handled");
        }

        public void OnCameraReachTargetPosition()
        {
            DOTween.Sequence().AppendInterval(1).OnComplete(OnWaitTimeCompleted);
        }

        private void OnWaitTimeCompleted()
        {
            SpawnEnemies();
        }

        public void OnEnemyReachedPoint()
        {
            _reachedCount++;

            // Arrivals are counted against movementHandlers.Length, and SpawnEnemies indexes
            // movementHandlers once per spawn definition, so the two counts are expected to be
            // equal.
            if (_reachedCount < movementHandlers.Length)
            {
                return;
            }

            SelectorsManager.CameraStatesManager.GoToFollowingGameCharacter();
            SpawnEnemiesDialogs();
        }

        private void SpawnEnemies()
        {
            var i = 0;
            foreach (var spawnDefinition in _spawnDefinitions)
            {
                var definition = (EnemyDefinition) spawnDefinition;
                // Each definition is started, then its instance is handed the handler at the same
                // position in movementHandlers.
                definition.StartFight();
                var dataBundle = new DataBundle().PutObject(movementHandlers[i]);
                definition.instance.CombatFsm.SetCurrentState("Handled", dataBundle, true);
                i++;
            }
        }
        
        private void SpawnEnemiesDialogs()
        {
            // Timeline: the first enemy speaks at 1 s, the second at 1.5 s, and combat mode starts
            // at 3.5 s. enemies must hold at least two entries.
            DOTween.Sequence().AppendInterval(1).AppendCallback(() =>
                {
                    Game.Combat.Selectors.Pools.InGameDialogBox.InGameDialog.SpawnDialogFor(enemies[0].instance.SpriteRenderer.transform,
                        LocalizationManager.GetLocalizedValue("stairs_armored_message_1"), 3f,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.SortingMode.SCENARIO,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.VignetteMode.NORMAL,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                        1f, 5.2f, true);
                }).AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    Game.Combat.Selectors.Pools.InGameDialogBox.InGameDialog.SpawnDialogFor(enemies[1].instance.SpriteRenderer.transform,
                        LocalizationManager.GetLocalizedValue("stairs_armored_message_2"), 3f,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.SortingMode.SCENARIO,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.VignetteMode.NORMAL,
                        Game.Combat.DialogBox.Scripts.InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                        1f, 5.2f, true);
                }).AppendInterval(2)
                .OnComplete(SetEnemiesInCombatMode);
        }

        private void SetEnemiesInCombatMode()
        {
            InputService.HandlerForCombat.Enable();
            sonyCombatFsm.SetCurrentState("SeekingTarget");
            
            foreach (EnemyDefinition enemyDefinition in enemies)
            {
                enemyDefinition.instance.CombatFsm.SetCurrentState("SeekingTarget");
            }
        }
    }
}
