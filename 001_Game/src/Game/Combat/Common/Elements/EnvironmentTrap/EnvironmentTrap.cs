/*
 * Cycles through trap groups in order. Only the current group's elements stay switched on, and
 * only for that group's duration; after the last group it wraps to the first. About one second
 * before each switch, the next group gets Prepare so it can show its warning. Awake switches off
 * every group after index 0, and OnEnable restarts at group 0, disabling the object if there are
 * no groups. The static OnElementCollided is the hit routine the trap elements call. It checks the
 * overlap, sends a HitDescriptor to the collided HitReceiver and plays a punch sound when the hit
 * does not fail.
 */
using Game.Combat.Common.Extensions.State;
using Services.Audio;
using UnityEngine;

namespace Game.Combat.Common.Elements.EnvironmentTrap
{
    public class EnvironmentTrap : MonoBehaviour
    {
        /// <summary>
        /// Each group supplies an elements array and a duration in seconds.
        /// </summary>
        public TrapGroup[] _trapGroups;
        
        private int  _currentIndex;
        private float _secondsToNextGroup;
        /// <summary>
        /// Makes sure Prepare runs only once per switch, even though the countdown stays under one
        /// second for several frames.
        /// </summary>
        private bool _alreadyMarkForPrepared;

        private void Awake()
        {
            // The loop starts at 1 and leaves group 0 alone, because OnEnable switches group 0 on.
            // An empty array skips the loop, and OnEnable then disables the object.
            for (int i = 1, count = _trapGroups.Length; i < count; i++) ToggleElementsAtGroup(i, false);
        }

        private void OnEnable()
        {
            if (_trapGroups.Length == 0)
            {
                Debug.LogWarning("Disabling environment trap " + name + " because it does not have any element");
                gameObject.SetActive(false);
                return;
            }
            
            _currentIndex        = 0;
            _secondsToNextGroup   = _trapGroups[0].duration;
            
            // Every other group is switched off first and only then is group 0 switched on. This
            // applies both after Awake and when the object is re-enabled partway through a cycle.
            ToggleAllGroupButCurrent();
            ToggleElementsAtGroup(_currentIndex, true);
        }

        private void LateUpdate()
        {
            _secondsToNextGroup -= Time.deltaTime;
            // For example, with a duration of 5 the next group is prepared once 4 s have passed.
            // If a duration is under 1 s, the next group is prepared on the first frame. With a
            // single group, "next" is the same group, so it is prepared while it is active.
            if (_secondsToNextGroup < 1f && !_alreadyMarkForPrepared)
            {
                int nextGroup = GetNextIndex();
                PrepareElementsAtGroup(nextGroup);
                _alreadyMarkForPrepared = true;
            }
            
            // When the countdown reaches zero, the current group goes off and the next one comes
            // on in the same frame.
            if (_secondsToNextGroup > 0f) return;
            
            ToggleElementsAtGroup(_currentIndex, false);
            
            _currentIndex        = GetNextIndex();
            // The new countdown is set to the full duration, so time left over from the frame is
            // dropped. For example, if the countdown reaches -0.05, the next group still gets its
            // whole duration.
            _secondsToNextGroup   = _trapGroups[_currentIndex].duration;
            _alreadyMarkForPrepared = false;
            
            ToggleElementsAtGroup(_currentIndex, true);
        }

        private int GetNextIndex()
        {
            // Wraps around: with 3 groups, index 2 is followed by 0.
            return _currentIndex >= _trapGroups.Length - 1 ? 0 : _currentIndex + 1;
        }

        private void ToggleAllGroupButCurrent()
        {
            for (int i = 0, count = _trapGroups.Length; i < count; i++)
            {
                if (i == _currentIndex) continue;
                ToggleElementsAtGroup(i, false);
            }
        }

        private void ToggleElementsAtGroup(int index, bool status)
        {
            TrapGroup group = _trapGroups[index];
            for (int j = 0, eCount = group.elements.Length; j < eCount; j++)
                group.elements[j].Toggle(status);
        }
        
        private void PrepareElementsAtGroup(int index)
        {
            TrapGroup group = _trapGroups[index];
            for (int j = 0, eCount = group.elements.Length; j < eCount; j++)
                group.elements[j].Prepare();
        }

        public static HitResult OnElementCollided(Collider2D elementCollider, Transform triggerTr, string attackId,
                                                  Orientation orientation, HitDescriptor.Type hitType)
        {
            // Horizontal elements pass 1.2 to the overlap check and vertical elements pass 0.5.
            const float verticalPriority = 1.2f;
            const float horizontalPriority = 0.5f;
            
            float extraVerticalPriority = orientation == Orientation.Horizontal 
                                              ? verticalPriority 
                                              : horizontalPriority;
            bool isColliding = HitBox.GetCollidingHurtBox(elementCollider, triggerTr, extraVerticalPriority);
            if (!isColliding) return HitResult.False;
            // The collider that entered the trigger is expected to carry a HitReceiver, because
            // the hit is sent to it.
            HitReceiver receiver = elementCollider.GetComponent<HitReceiver>();
            int facingDir = Facing.GetRelativeFacingDir(elementCollider.transform, triggerTr);
            // Uses the element's attack id, the facing of the collided object relative to the
            // trigger, both positions and the given hit type. The hit pause is 0.1 s.
            var hit = new HitDescriptor(attackId, 2, facingDir, true, false, triggerTr.position,
                                        elementCollider.transform.position, new Vector2(0.5f, 0.5f), hitType)
            {
                hitPauseTime = 0.1f
            };
            HitResult result = receiver.Hit(hit);
            // A failed hit returns without playing the punch sound.
            if (result.failed) return result;
            AudioService.PlaySound("SFX_Punch");
            return result;
        }

        public enum Orientation
        {
            Horizontal = 0,
            Vertical = 1,
        }
    }
}
