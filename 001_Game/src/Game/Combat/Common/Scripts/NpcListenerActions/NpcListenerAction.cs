/*
 * Base for components that register a message callback on a serialized NpcFSM and, when
 * disableWhenTriggered is set, unregister it after the action runs; subclasses pass the same
 * delegate to every helper.
 */
using UnityEngine;
using static NonPlayableCharacters.NpcFSM;

namespace Game.Combat.Common.Scripts.NpcListenerActions
{
    public class NpcListenerAction : MonoBehaviour
    {
        [SerializeField] protected global::NonPlayableCharacters.NpcFSM _target;
        [SerializeField] protected bool disableWhenTriggered = true;
        
        public string listenedMessage;

        protected void StartTargetListener(OnMessage messageListener)
        {
            // With no target assigned, starting and stopping do nothing.
            if (!_target) return;
            _target.StartListenMessages(messageListener);
        }
        
        protected void StopTargetListener(OnMessage messageListener)
        {
            if (!_target) return;
            _target.StopListeningMessages(messageListener);
        }
        
        protected void OnActionExecuted(OnMessage messageListener)
        {
            if (!disableWhenTriggered) return;
            
            StopTargetListener(messageListener);
        }
    }
}
