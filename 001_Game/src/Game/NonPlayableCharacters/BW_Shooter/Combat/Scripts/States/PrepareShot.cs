/*
 * Shows an aiming laser while the shooter plays its preparation animation, and hides it again when
 * the base class changes state at the end of the animation.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts.States {
    public class PrepareShot : ChangeStateOnAnimationFinish, IConfigurable<Selector> {
        private LineRenderer _laser;
        private Transform    _sourceOriginPos;
        private Selector _selector;

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            // The laser is the first child's LineRenderer, and the origin is the first child of
            // the sibling named Shot; both are found once.
            _laser           = transform.GetChild(0).GetComponent<LineRenderer>();
            _laser.enabled   = false;
            _sourceOriginPos = transform.parent.Find("Shot").GetChild(0);
        }


        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            var pos = _sourceOriginPos.position;
            _laser.SetPosition(0, pos);
            // Draws a 100-unit horizontal line in the facing direction: an origin of (2, 1, 0)
            // with FacingDir -1 ends at (-98, 1, 0).
            _laser.SetPosition(1, pos + new Vector3(100 * _selector.FacingDir, 0));
            _laser.enabled = true;
        }

        public override void PerformExit() {
            base.PerformExit();
            _laser.enabled = false;
        }
    }
}
