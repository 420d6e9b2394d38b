/*
 * Supplies the combat tutorial with its Check and TextPanel objects, the tutorial Text, and Rast's
 * combat, melee and shooting state machines.
 */
using Game.Combat.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Game.CombatTutorial
{
    public interface IComponentProvider
    {
        GameObject Check { get; }

        GameObject TextPanel { get; }

        Text TutorialText { get; }

        RastCombat RastCombatFsm { get; }

        MeleeFSM RastMeleeFsm { get; }

        ShootingFSM RastShootingFSM { get; }
    }
}
