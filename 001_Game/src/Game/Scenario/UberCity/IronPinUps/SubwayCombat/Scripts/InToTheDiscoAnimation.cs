/*
 * Corridor wave that carries the player into the next block behind a pixelate transition. Input is
 * disabled while the screen covers, then the player, camera limits and camera move at full cover
 * and input returns after the reveal. The wave counts as completed from the moment of full cover.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scripts.Camera;
using Game.Scripts.Camera.FreeCameraLimits;

using CYVANO.FancyCameraTransitions;

using Services.Input;
using Game.Player;
using UnityEngine;
using Bounds = Game.Combat.Common.Bounds;

namespace Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts
{
    public class InToTheDiscoAnimation :
        CorridorWave
    {
        private bool _finished;
        /// <summary>
        /// Clears the flag so the wave can run again after a new Prepare.
        /// </summary>
        public override void Prepare()
        {
            _finished = false;
        }

        /// <summary>
        /// Total of about 1.6s: 0.8s covering, the jump at full cover, then 0.8s revealing.
        /// IsCompleted turns true at the midpoint while the reveal and the input re-enable are
        /// still to come.
        /// </summary>
        public override void StartWave()
        {
            FCT
                .Sequence()
                .AppendCallback(() =>
                {
                    InputService.HandlerForCombat.Disable();
                })
                .Append(GetTransition(), duration:0.8f)
                .AppendCallback(() =>
                {
                    Transform playerTr = SelectorsManager.Player.transform;
                    Vector3 playerPosition = playerTr.position;
                    // Only x changes: the player keeps y and z and takes the x of this object's
                    // first child.
                    playerPosition.x = transform.GetChild(0).position.x;
                    _finished = true;
                    playerTr.position = playerPosition;
                    IFreeCameraLimits limits = SelectorsManager.FreeCameraLimits;
                    limits.Left = _parentBlock.next.TopLeftAnchor.position.x;
                    limits.Right = _parentBlock.next.BottomRightAnchor.position.x;
                    Bounds bounds = ScreenBounds.Get();
                    // The camera sits half a screen width right of the player: with the player at
                    // x 50 and a screen width of 20, it goes to x 60.
                    playerPosition.x += bounds.Width() * 0.5f;
                    SelectorsManager.CameraGroup.Position = playerPosition;
                })
                .Append(GetTransition().SetBackwards(true), duration:0.8f)
                .AppendCallback(() =>
                {
                    InputService.HandlerForCombat.Enable();
                })
                .Play();
        }

        private static Transition GetTransition()
        {
            return FCT.Pixelate(color: Color.black);
        }

        public override void PerformUpdate()
        {
        }

        public override bool IsCompleted()
        {
            return _finished;
        }

        public override void OnFinished()
        {
        }
    }
}
