/*
 * Fades the selected scenario in or out with a per-renderer teleport shader effect, then switches
 * state. In Show mode the scene fades in and the machine moves to "Preparing". In Hide mode any
 * enemies still alive in the wave sequence are killed, pickable bullets are hidden, the scene
 * fades out and the machine returns to "SelectingScene". Every Renderer under the scene gets an
 * effect component with the shared material, and all of their fades are joined into one DOTween
 * sequence whose completion triggers the state change.
 */
namespace Game.States.VrCombat {
    using DG.Tweening;
    using ElreZo.StateMachine;
    using UnityEngine;
    using Game.Combat.Common.Scripts.CombatCorridorFlow;

    public class ShowingTheBackground : State, Game.Combat.Common.IConfigurable<Game.VrCombat.IWaveDirector> {
        public enum Mode {
            Show,
            Hide
        }

        public Material sharedTeleportMaterial;
        public Mode mode;

        private Game.VrCombat.IWaveDirector _waveDirector;

        public void Configure(Game.VrCombat.IWaveDirector dependency) {
            _waveDirector = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            // Show tweens _Fade from 2 down to 0 and Hide tweens it from 0 up to 2, and the start
            // value is written to every effect before the tweens begin.
            var from = mode == Mode.Show ? 2 : 0;
            var to = mode == Mode.Show ? 0 : 2;
            
            var graphicType = mode == Mode.Show ? Ease.OutSine : Ease.InSine;
            var stateAfterFinish = mode == Mode.Show ? "Preparing" : "SelectingScene";

            if (mode == Mode.Hide) {
                // The sequence is chosen by indexing with WavesPassed.
                var enemySequence = _waveDirector.SelectedEnemySet.spawnSequences.sequences[_waveDirector.WavesPassed];
                var attackId = Combat.Common.AttackRegistry.GenerateAttackId("Kill_All_Enemies_Before_Exit");
                for (int i = 0, len = enemySequence.Length; i < len; i++) {
                    var enemyDefinition = enemySequence.At(i);
                    // Only enemies that have a live instance and are not already defeated get a
                    // huge-damage hit, and all of these hits share one generated attack id.
                    if (enemyDefinition.instance && !enemyDefinition.IsDefeated) {
                        enemyDefinition.instance.CombatFsm.OnHit(
                            Combat.HitDescriptor.HugeDamage(attackId, 1, SelectorsManager.Player.transform));
                    }
                }

                Combat.Selectors.Pools.PickableBullets.HideAll();
            }
            
            var scene = _waveDirector.SelectedScene;
            // The scene is activated before the renderers are collected, because
            // GetComponentsInChildren without includeInactive skips inactive objects.
            scene.gameObject.SetActive(true);
            var renderers = scene.GetComponentsInChildren<Renderer>();
            var teleports = new _2dxFX_NewTeleportation2[renderers.Length];

            for (int i = 0, max = teleports.Length; i < max; i++) {
                var renderer = renderers[i];
                // An effect component that already exists is reused, so entering this state again
                // does not stack extra components on the same object.
                if (!renderer.gameObject.TryGetComponent<_2dxFX_NewTeleportation2>(out var teleport)) {
                    teleport = renderer.gameObject.AddComponent<_2dxFX_NewTeleportation2>();
                }

                teleport.ForceMaterial = sharedTeleportMaterial;
                {
                    teleport.ActiveChange = true;
                    teleport._Fade = from;
                    teleport.TeleportationColor = Color.cyan;
                }
                teleports[i] = teleport;
            }

            var sequence = DOTween.Sequence();

            // Show mode adds one-second intervals around the fades, and the trailing one is
            // appended after the fades, holding the finished scene before the state switch.
            if (mode == Mode.Show) {
                sequence.AppendInterval(1);
            }

            foreach (var teleport in teleports) {
                // Each fade lasts three seconds and is joined to the sequence, so all renderers
                // fade together.
                sequence.Join(DOTween.To(() => teleport._Fade, value => teleport._Fade = value, to, 3)
                    .SetEase(graphicType));
            }

            if (mode == Mode.Show) {
                sequence.AppendInterval(1);
            }

            // The callback runs once the whole sequence, intervals included, has finished.
            sequence.OnComplete(() => base.StateMachine().SetCurrentState(stateAfterFinish));
        }
    }
}
