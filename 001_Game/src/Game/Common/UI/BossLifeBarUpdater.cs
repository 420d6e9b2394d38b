/*
 * Keeps a boss life bar in step with an NPC state machine. It listens for the NPC's messages while
 * enabled and, on "OnHit", tweens the bar to the character's remaining life percentage. Other
 * messages are ignored.
 */
using NonPlayableCharacters;

using UnityEngine;

namespace Game.Common.UI
{
    public class BossLifeBarUpdater : MonoBehaviour
    {
        public NpcFSM npcFsm;
        public Transform lifeBarUI;

        public CharacterLifeBar _lifeBar;

        private void OnValidate()
        {
            // Falls back to this object's own transform when no bar root is assigned in the
            // editor.
            if (lifeBarUI == null)
            {
                lifeBarUI = transform;
            }
        }
        
        private void Awake()
        {
            _lifeBar = CharacterLifeBar.From(lifeBarUI);
        }

        private void OnEnable()
        {
            npcFsm.StartListenMessages(OnMessage);
        }

        private void OnDisable()
        {
            npcFsm.StopListeningMessages(OnMessage);
        }

        private void OnMessage(string messageKey)
        {
            switch (messageKey)
            {
                case "OnHit":
                    _lifeBar.UpdateProgress(npcFsm.CombatFsm.Selector.Character.RemainingLifePercentage);
                    break;
                    
            }
        }

        private void OnDestroy()
        {
            npcFsm.StopListeningMessages(OnMessage);
        }
    }
}
