/*
 * Puts the game into combat. The player enters combat mode, the A* pathfinding graph is rescanned,
 * and combat on/off sounds play. The Fight_Intensity audio parameter tracks how many NPCs are in
 * combat. NPC resurrection and death-completed events from the EventQueue trigger recalculation,
 * but only while this state is active. Listeners are registered in Initialize, re-registered on
 * each enter, and removed on exit and on destroy.
 */
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;
using Services.Audio;
using Outriders.Events;
using NonPlayableCharacters.Combat;
using Game.Player;

namespace Game.Scripts.GameDirector.Playing
{
    public class CombatState : State
    {
        private PlayerStatesMachine playerStatesMachine;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            // Listeners are added at initialisation and again on every enter.
            StartListeningEvents();
        }

        private void OnDestroy()
        {
            StopListeningEvents();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            playerStatesMachine = SelectorsManager.Player;
            playerStatesMachine.SetCombatMode(true);

            // Removing before adding keeps this enter's registration from stacking on the one made
            // in Initialize.
            StopListeningEvents();
            StartListeningEvents();

            SelectorsManager.CameraStatesManager.GoToDependingOnSensorsState();
            // The graph is scanned again on exit, so pathfinding reflects the scene both entering
            // and leaving combat.
            AstarPath.active.Scan();

            AudioService.PlaySound("SFX_CombatMode_On");
            
            CameraStatesManager player = SelectorsManager.CameraStatesManager;
            // Overrides the sensor-driven camera state set just above with following the game
            // character.
            player.GoToFollowingGameCharacter();
            
            UpdateFightIntensitySoundParameter();
        }

        public override void PerformExit()
        {
            AstarPath.active.Scan();
            AudioService.PlaySound("SFX_CombatMode_Off");
            
            // Listeners are removed on exit; they are added again on the next enter.
            StopListeningEvents();
        }

        private void OnNpcSpawned(Outriders.Events.Event eventData)
        {
            // Events that arrive while combat isn't the current state leave the audio parameter
            // untouched.
            if (!Active) return;
            UpdateFightIntensitySoundParameter();
        }

        private void OnNpcDead(Outriders.Events.Event eventData)
        {
            if (!Active) return;
            UpdateFightIntensitySoundParameter();
        }

        private static void UpdateFightIntensitySoundParameter()
        {
            // The count is capped at 5 and each NPC adds 20: 0 NPCs give 0, 2 give 40, 5 or more
            // give 100.
            float fightIntensityNormalized = Mathf.Min(NpcCombatFSM.NpcInCombat.Count, 5) * 100f / 5;
            AudioService.SetParameterFor("Fight_Intensity",fightIntensityNormalized);
        }

        private void StartListeningEvents()
        {
            EventQueue.instance.AddListener("NPC_RESURRECTED", OnNpcSpawned, false);
            EventQueue.instance.AddListener("NPC_DEAD_COMPLETED", OnNpcDead, false);
        }

        private void StopListeningEvents()
        {
            EventQueue.instance.RemoveListener("NPC_RESURRECTED", OnNpcSpawned);
            EventQueue.instance.RemoveListener("NPC_DEAD_COMPLETED", OnNpcDead);
        }
    }
}
