/*
 * Read-only tuning for a boss rage phase: whether disket rounds are enabled, their timing and
 * count per round, the hand-attack interval, minion spawning and the level.
 */
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{
    public interface IRageConfiguration
    {
        bool disKetEnabled { get; }

        float timeBetweenDisketRounds { get; }

        float timeBetweenDiskets { get; }

        int amountOfDisketsPerRound { get; }

        float timeBetweenHandAttacks { get; }

        bool minionSpawningEnabled { get; }

        int level { get; }
    }
}
