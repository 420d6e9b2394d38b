/*
 * Assembles a tutorial droid at run time as a tree of GameObjects and returns its
 * TutorialDroidFSM. The body carries the character data, a Rigidbody2D and the A* pathfinding
 * parts. Its children carry the animated sprite with its hurt and hit boxes, the shadow, the feet
 * collider, and the Exploring and Combat machines with their states. One clip collection is built
 * once and shared by the sprite animator, both nested machines and the root FSM. The
 * TutorialDroidFSM component is added last, after every state under it exists.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.States;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using NonPlayableCharacters.TutorialDroids;
using NonPlayableCharacters.TutorialDroids.States;
using Pathfinding;
using UnityEngine;
using static Start.Scenes.Logo;
using DroidDead = NonPlayableCharacters.TutorialDroids.States.Combat.Dead;
using DroidKeepDistance = NonPlayableCharacters.TutorialDroids.States.Combat.KeepDistance;

namespace Start.Prefabs
{
    /// <summary>
    /// A training droid of the combat tutorial: its body with the "NpcSprite" (hurt box), shadow
    /// and feet, and its TutorialDroidFSM with the "Exploring" and "Combat" machines; the combat
    /// machine is a Droid1Combat with the states its Droid1Mind, the tutorial's passive brain and
    /// the tutorial manager send it to (appear as a hologram, seek, idle, keep distance, wait,
    /// handled, dead, following the target), the hit states the grab and the throw go to, and
    /// the fighter's attack.
    /// </summary>
    public static class TutorialDroid
    {
        public static NpcFSM Build(string name, Vector3 position, TutorialDroidFSM.Type type = TutorialDroidFSM.Type.Normal)
        {
            LayerSettings.Define();
            var body = new GameObject(name);
            body.transform.position = position;
            var character = body.AddComponent<GameCharacter>();
            character.characterName = name;
            character.characterTeam = "Enemy";
            character.combatTeam = Team.Enemy;
            character.maxLife = 10;
            // Zero gravity keeps the Rigidbody2D from falling under physics.
            body.AddComponent<Rigidbody2D>().gravityScale = 0f;
            body.AddComponent<Seeker>();
            // AILerp is added switched off, so it does not move the body along a path from the
            // start.
            body.AddComponent<AILerp>().enabled = false;

            // Every clip name a state plays must be listed here, since this one collection is the
            // only one handed out; the attack clip uses the name "Punch", the same name as the hit
            // box made below.
            var clips = Clips.Collection(
                Clips.Loop("Idle1"), Clips.Loop("Idle"), Clips.Loop("Walk"), Clips.Loop("WalkBackwards"),
                Clips.Once("Hurt", 3), Clips.Once("Hurt_Air", 3), Clips.Loop("HurtAirMoving", 2), Clips.Loop("HurtAirFalling", 2),
                Clips.Once("InTheGround", 4), Clips.Once("GetUp", 3), Clips.Once("Death", 4), Clips.Loop("Falling", 2), Clips.Once("Land", 2), Clips.Loop("Grabbed", 2),
                Clips.Loop("Run"), Clips.Once("Prepare", 3), Clips.Attack("Attack", "Punch", 5));
            var sprite = Child(body, "NpcSprite");
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = clips;
            RastFighting.HurtBox(sprite, new Vector2(1f, 2f));
            // HitBoxes sits under the sprite, not the body, so the punch box moves with the
            // sprite.
            RastFighting.HitBox(Child(sprite, "HitBoxes"), "Punch", new Vector2(1.2f, 1f), new Vector2(2f, 1f));
            RastFighting.Renderer(Child(body, "Shadow")).gameObject.AddComponent<CombatShadow>();
            var feet = Child(body, "Feet");
            feet.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.3f);
            feet.AddComponent<Feet>();

            var fsm = Child(body, "TutorialDroidFSM");
            var states = Child(fsm, "States");
            var exploring = Child(states, NpcFSM.States.Exploration);
            Gameplay.Nested<NpcExploreSateMachine>(exploring).animationsCollection = clips;
            Child(Child(exploring, "States"), "NpcExploreIdle").AddComponent<NpcExploreIdle>();

            var combat = Child(states, NpcFSM.States.Combat);
            var machine = Gameplay.Nested<Droid1Combat>(combat);
            machine.animationsCollection = clips;
            machine.initialStateName = Droid1Combat.States.SEEKING_TARGET;
            Child(combat, "TargetDetector").AddComponent<TargetDetector>();
            var fight = Child(combat, "States");
            Child(fight, Droid1Combat.States.APPEARING).AddComponent<NonPlayableCharacters.TutorialDroids.States.Combat.Appearing>();
            Child(fight, Droid1Combat.States.SEEKING_TARGET).AddComponent<SeekingTarget>();
            var idle = Child(fight, Droid1Combat.States.IDLE).AddComponent<Idle>();
            idle.animationName = "Idle";
            idle.minTime = 1f;
            idle.maxTime = 2f;
            Child(fight, Droid1Combat.States.KEEP_DISTANCE).AddComponent<DroidKeepDistance>();
            // These two states are named by literal strings, not Droid1Combat.States constants, so
            // a switch to them must use "Wait" and "Handled" exactly; the state named "Handled"
            // holds the Managed component.
            Child(fight, "Wait").AddComponent<Wait>();
            Child(fight, "Handled").AddComponent<Managed>();
            Child(fight, Droid1Combat.States.DEAD).AddComponent<DroidDead>();
            // dead: false goes with the DroidDead state already added under DEAD just above.
            Enemy.HitStates(machine, dead: false);
            Enemy.Following(machine);
            // Only the fighter's mind goes to its attack.
            Enemy.Prepare(machine, "PrepareAttack", "Prepare", 0.4f, Enemy.Attacking(machine, "Attacking", ("Attack", 1, false)));

            var root = fsm.AddComponent<TutorialDroidFSM>();
            root.type = type;
            // The chained assignment gives the normal, mom and fighter libraries one and the same
            // collection.
            root._normalLibrary = root._momLibrary = root._fighterLibrary = clips;
            return root;
        }
    }
}
