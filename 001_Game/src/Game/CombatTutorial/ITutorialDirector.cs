/*
 * Drives the combat tutorial's steps: it spawns non-attacking NPCs at a position and facing,
 * toggles the life bar, completes or restarts steps, and fades in or out with a callback.
 */
using DG.Tweening;
using Game.CombatTutorial;
using NonPlayableCharacters;
using UnityEngine;

namespace Game.CombatTutorial
{

    public interface ITutorialDirector
    {
        NpcFSM SpawnNonAttackerNpc(Vector3 position, int facingDir);

        void ToggleLifeBar(bool status, bool animated = true);

        void OnStepCompleted();
        
        void RestartStep();

        int CurrentStep { get; }

        void FadeIn(TweenCallback callback);

        void FadeOut(TweenCallback callback);

        void OnTutorialCompleted();
    }
}
