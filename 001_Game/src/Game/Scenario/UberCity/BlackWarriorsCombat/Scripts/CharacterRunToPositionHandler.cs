/*
 * A handler that, while installed on a character, plays "Run" and moves it toward pointToReach at
 * speed on each update. On arrival it plays "Idle" and fires onReachedPointCallback once. The
 * _completed flag belongs to the instance, so each character needs its own handler.
 */
using Game.Combat;
using Game.Combat.Player.Scripts.AutoHandled;
using Game.Scripts.Components.ClipAnimators;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Scripts
{
    public class CharacterRunToPositionHandler : MonoBehaviour, IHandler
    {
        public Transform pointToReach;
        public UnityEvent onReachedPointCallback;
        public float speed = 4f;

        private bool _completed;

        public void OnEnter(Selector selector, IClipAnimator clipAnimator)
        {
            _completed = false;
            clipAnimator.PlayAnimation("Run");
        }

        public void OnUpdate(Selector selector, IClipAnimator clipAnimator)
        {
            if (_completed)
            {
                return;
            }

            selector.MoveTo(pointToReach.position, speed);

            // The callback fires only when the position equals the target, so MoveTo has to land
            // on it.
            if (selector.Position != pointToReach.position)
            {
                return;
            }

            clipAnimator.PlayAnimation("Idle");
            onReachedPointCallback.Invoke();
            _completed = true;
        }

        public void OnExit(Selector selector, IClipAnimator clipAnimator)
        {
        }
    }
}
