/*
 * Corridor block that advances when the player's hurt box enters one of the trigger colliders
 * under its Triggers child. The triggers are linked to the block and switched off in Initialize,
 * enabled when preparation starts, and disabled again when the fight starts, so they react only
 * during preparation.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class TriggerCorridorBlock : CorridorBlock
    {
        public const string TRIGGERS_NAME = "Triggers";

        public override void Initialize(ICorridorCombatDirector director, CorridorBlock previous,
                                        CorridorBlock next)
        {
            base.Initialize(director, previous, next);

            Transform triggersTransform = transform.Find(TRIGGERS_NAME);
            // Every child of Triggers must carry a BlockTrigger, which is pointed back at this
            // block.
            for(int i = triggersTransform.childCount - 1; i >= 0; i--)
            {
                triggersTransform.GetChild(i).GetComponent<BlockTrigger>().Configure(this);
            }

            transform.Find(TRIGGERS_NAME).gameObject.SetActive(false);
        }

        public override void StartPrepare()
        {
            base.StartPrepare();

            transform.Find(TRIGGERS_NAME).gameObject.SetActive(true);
        }

        /// <summary>
        /// Called by the triggers. Only a collider on the hurt-box layer, with a HitReceiver whose
        /// selector's character is the player character, advances the flow.
        /// </summary>
        internal void OnTriggerEntered(Collider2D trigger)
        {
            if(trigger.gameObject.layer != CombatLayers.HURT_BOX_MASK_INDEX)
            {
                return;
            }

            var otherHitReceiver = trigger.GetComponent<HitReceiver>();
            if(!otherHitReceiver)
            {
                return;
            }

            if(otherHitReceiver.Selector.Character != SelectorsManager.PlayerCharacter)
            {
                return;
            }

            director.OnReachedNextBlock(this);
        }

        public override void StartFight()
        {
            base.StartFight();

            transform.Find(TRIGGERS_NAME).gameObject.SetActive(false);
        }
    }
}
