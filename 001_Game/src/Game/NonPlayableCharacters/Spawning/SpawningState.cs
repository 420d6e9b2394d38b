/*
 * Nested state machine for an NPC's entrance: on enter it switches to the child state named by
 * spawningState, and on exit it clears the current child. Dependencies handed to its Configure
 * methods are pushed down the child hierarchy with ComponentInjector. Initialize also injects the
 * machine itself, which is how children such as ImmediateSpawnWaitForNearEnemy read floatValue.
 */
using UnityEngine;
using ElreZo.StateMachine;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;

namespace Game.NonPlayableCharacters.Spawning
{
    public class SpawningState : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>,
        IConfigurable<Selector>, IConfigurable<Seeker>
    {
        /// <summary>
        /// Names of child states that spawningState can select.
        /// </summary>
        public static class States
        {
            public const string Wait = "Wait";
            public const string WalkingFromFront = "WalkingFromFront";
            public const string FromTop = "EntranceFromTop";
            public const string JumpFromBehind = "EntranceJumpFromBehind";
            public const string EntranceRunning = "EntranceRunning";
            public const string JumpingFromGround = "EntranceJumpFromGround";
        }

        public enum StatesEnum
        {
            WalkingFromFront = 0,
            EntranceFromTop = 1,
            EntranceJumpFromBehind = 2,
            EntranceRunning = 3,
            Wait = 4
        }
        
        /// <summary>
        /// Name of the child state that PerformEnter switches to; floatValue carries a number for
        /// the selected child, such as the detection radius used by ImmediateSpawnWaitForNearEnemy.
        /// </summary>
        public string spawningState;
        public Vector3 vector3Value;
        public float floatValue;

        /// <summary>
        /// Reset and OnValidate both turn isRootMachine off whenever the component is reset or
        /// edited, so this machine is set up to run as a child of another machine.
        /// </summary>
        void Reset()
        {
            isRootMachine = false;
        }

        void OnValidate()
        {
            isRootMachine = false;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            ComponentInjector.ConfigureHierarchy<SpawningState>(this, this);
        }

        public void Configure(IClipAnimator dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Seeker dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            SetCurrentState(spawningState);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            UnsetCurrentState();
        }
    }
}
