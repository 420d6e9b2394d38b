/*
 * Runs the wave-based VR combat. It reports the current, total and passed waves, scenario
 * completion, the selected scene and the enemy set. It reacts to wave completion, player death and
 * the result screen, and controls pause, resume, exit, restart and the player's combat mode.
 */
using Game.VrCombat.Components;
using UnityEngine;

namespace Game.VrCombat
{
    public interface IWaveDirector
    {
        int CurrentWave { get; }

        int TotalWaves { get; }

        int WavesPassed { get; }

        bool IsScenarioCompleted { get; }
        bool AllScenariosCompleted { get; }

        Transform SelectedScene { get; set; }

        EnemySet SelectedEnemySet { get; }

        void OnWaveCompleted();

        void OnPlayerDeath();

        void OnWaveResultScreenCompleted();

        void Pause();

        void Resume();

        void Exit();

        void RestartGame();

        void SetPlayerInCombatMode();

        void DisablePlayerFromCombatMode();
    }
}
