/*
 * Moves a turret-style enemy back and forth along a fixed list of points while it faces its
 * target. It hands control back to the brain after a set time, or when it has no target. Point
 * positions are copied from the serialized transforms at initialization and the transform array is
 * then dropped, so later moves of those transforms have no effect. The walk reverses at either end
 * of the list.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Movement = Game.Combat.Movement;

namespace Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts.States {
    public class TurretMove : State, IConfigurable<Selector>, IConfigurable<INpcCombatBrain>, IConfigurable<IClipAnimator> {
        private        Selector     _selector;
        private        IClipAnimator   _clipAnimator;
        private        INpcCombatBrain _brain;
        [SerializeField]
        private Transform[]            _points;
        private Vector3[]              _positions;
        private int                    _index;
        /// <summary>
        /// Step added to _index on each arrival: 1 walks forward through _positions and -1 walks
        /// back.
        /// </summary>
        private int                    _flow = 1;
        private float                  _timeToDecide;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            SetPoints(_points);
            _points = null;
        }

        private Vector3 NextPoint => _positions[_index];

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(INpcCombatBrain dependency) {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public void SetPoints(Transform[] points) {
            _positions = new Vector3[points.Length];
            // Captures world positions at call time; calling SetPoints again replaces the route
            // but keeps _index and _flow.
            for (var index = points.Length - 1; index >= 0; index--) {
                _positions[index] = points[index].position;
            }
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _timeToDecide = Random.Range(5, 6);
            _clipAnimator.PlayAnimation("Walk", 0);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();

            // The time limit is checked before the target, so an expired timer asks for a decision
            // even when a target is present.
            if (TimeSinceStarted > _timeToDecide) {
                _brain.OnDecisionNeeded("Turret_Decision_Time");
                return;
            }

            var target = _brain.GetTarget();
            if (!target) {
                _brain.OnDecisionNeeded("Turret_No_Target");
                return;
            }

            var point = NextPoint;

            if (target) {
                _selector.FaceTo(target.transform);
            }

            _selector.MoveTo(point, 5, Movement.Restriction.KeepInsideSceneBounds);
            // Arrival within 0.1 units advances the index; with three points it runs 0, 1, 2, 1,
            // 0, 1 and flips _flow at each end.
            if (Vector3.Distance(_selector.Position, point) < 0.1f) {
                if ((_flow == -1 && _index == 0) || (_flow == 1 && _index == _positions.Length - 1)) {
                    _flow *= -1;
                }
                _index += _flow;
            }
        }
    }
}
