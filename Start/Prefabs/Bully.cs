using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Audio;
using Game.Combat;
using Game.Combat.Common.Melee.States;
using Game.Combat.Common.Scripts.States;
using Game.Combat.Common.States;
using Game.Combat.Common.States.Attack;
using Game.Combat.Player.AnimationTriggers;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Game.Combat.Common;
using NonPlayableCharacters;
using NonPlayableCharacters.BW_Bully;
using NonPlayableCharacters.Combat;
using NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts;
using Pathfinding;
using UnityEngine;
using static Start.Scenes.Logo;
using CommonHurt = Game.Combat.Common.Scripts.States.Hurt;
using EnemyHurtInTheAir = Game.Combat.Enemy.Common.States.HurtInTheAir;
using Thrown = Game.Combat.Enemy.Common.Scripts.Thrown;

namespace Start.Prefabs
{
    /// <summary>
    /// The simplest regular enemy, a bald Black Warriors bully: its body with the "NpcSprite"
    /// (hurt box, punch hit box), shadow and feet, and its BW_BullyFSM with the "Exploring" and
    /// "Combat" machines; the combat machine is a MeleeEnemy whose melee Brain picks among its
    /// states (seek, wait, approach, chase, roam, move around and back, prepare and punch), and
    /// the hit handler's hurt, air hurt, ground, get up, grabbed, thrown and dead states.
    /// </summary>
    public static class Bully
    {
        /// <summary>The prefab the enemy pools copy (an asset: it never wakes itself).</summary>
        public static GameObject Prefab()
        {
            var body = Build(Vector3.zero);
            EngineLoop.AddResource("Combat/BW_Bully", body);
            return body;
        }

        public static GameObject Build(Vector3 position)
        {
            LayerSettings.Define();
            var body = new GameObject("BW_Bully");
            body.transform.position = position;
            var character = body.AddComponent<GameCharacter>();
            character.characterName = "BW_Bully";
            character.characterTeam = "Enemy";
            character.combatTeam = Team.Enemy;
            character.maxLife = 12;
            body.AddComponent<Rigidbody2D>().gravityScale = 0f;
            body.AddComponent<Seeker>();
            body.AddComponent<AILerp>().enabled = false;

            var combatClips = Clips.Collection(
                Clips.Loop("Idle"), Clips.Loop("Walk"), Clips.Loop("WalkBackwards"), Clips.Loop("Run"),
                Clips.Attack("Punch1", "Punch"), Clips.Attack("Punch2", "Punch"), Clips.Attack("Uppercut", "Punch", 5),
                Clips.Once("Prepare", 3), Clips.Once("Hurt", 3), Clips.Once("Hurt_Air", 3), Clips.Loop("HurtAirMoving", 2),
                Clips.Loop("HurtAirFalling", 2), Clips.Once("InTheGround", 4), Clips.Once("GetUp", 3), Clips.Once("Death"),
                Clips.Once("DeathGore"), Clips.Loop("Falling", 2), Clips.Once("Land", 2), Clips.Loop("Grabbed", 2),
                Clips.Once("Hurt_Electrocuted", 6), Clips.Once("Hurt_Fire", 6));
            var exploreClips = Clips.Collection(Clips.Loop("Idle1"), Clips.Loop("Walk"));
            var sprite = Child(body, "NpcSprite");
            RastFighting.Renderer(sprite);
            sprite.AddComponent<SpriteAnimator>().collection = combatClips;
            RastFighting.HurtBox(sprite, new Vector2(1f, 2.4f));
            RastFighting.HitBox(Child(sprite, "HitBoxes"), "Punch", new Vector2(1.6f, 1.2f), new Vector2(2.6f, 1f));
            var armor = Child(sprite, "BrokenArmor");
            armor.AddComponent<SpriteAnimator>();
            armor.SetActive(false);
            RastFighting.Renderer(Child(body, "Shadow")).gameObject.AddComponent<CombatShadow>();
            var feet = Child(body, "Feet");
            feet.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.3f);
            feet.AddComponent<Feet>();

            var fsm = Child(body, "BW_BullyFSM");
            var states = Child(fsm, "States");
            var exploring = Child(states, NpcFSM.States.Exploration);
            Gameplay.Nested<NpcExploreSateMachine>(exploring).animationsCollection = exploreClips;
            Child(Child(exploring, "States"), "NpcExploreIdle").AddComponent<NpcExploreIdle>();
            Combat(Child(states, NpcFSM.States.Combat), combatClips);

            var root = fsm.AddComponent<BW_BullyFSM>();
            root.type = BW_BullyFSM.Type.Bald;
            root._baldCombatCollection = combatClips;
            root._baldExplorationCollection = exploreClips;
            return body;
        }

        /// <summary>The combat machine and the states its brain and hit handler go to.</summary>
        static void Combat(GameObject combat, AnimationsCollection clips)
        {
            var machine = Gameplay.Nested<MeleeEnemy>(combat);
            machine.animationsCollection = clips;
            machine.enemyType = NpcCombatFSM.EnemyType.BW_Bully;
            machine.initialStateName = "SeekingTarget";
            machine.onHitSound = Sound("SFX_Punch");
            machine.onDeadSound = Sound("SFX_Death_Human_Male");
            machine.onGrabbedHitSound = Sound("SFX_Grab_Hit");
            machine.normalOnHitSoundEvent = new AK.Wwise.Event();
            machine.normalGrabbedHitSound = new AK.Wwise.Event();
            machine.armoredOnHitSoundEvent = new AK.Wwise.Event();
            Child(combat, "TargetDetector").AddComponent<TargetDetector>();

            var states = Child(combat, "States");
            Child(states, "SeekingTarget").AddComponent<SeekingTarget>();
            Child(states, "Wait").AddComponent<Wait>();
            Child(states, "Approach").AddComponent<Chase>().personalDistance = new Vector2(6f, 0f);
            Child(states, "Chase").AddComponent<Chase>().personalDistance = new Vector2(2f, 0f);
            Child(states, "Roam").AddComponent<Roam>();
            Child(states, "MoveAround").AddComponent<MoveAround>();
            Child(states, "MoveBack").AddComponent<MoveBack>();

            var combo = Attacking(states, "StaticCombo", ("Punch1", 2, false), ("Punch2", 2, false));
            var prepare = Child(states, "PrepareAttack").AddComponent<WaitExactTimeAndChangeState>();
            prepare.timeToWait = 0.4f;
            prepare.animationName = "Prepare";
            prepare.stateMachine = machine;
            prepare.stateToGo = combo;
            Attacking(states, "Uppercut", ("Uppercut", 3, true));

            var hurt = Child(states, "Hurt").AddComponent<CommonHurt>();
            hurt.stateMachine = machine;
            Child(states, "HurtInTheAir").AddComponent<EnemyHurtInTheAir>();
            Child(states, "InGround").AddComponent<InGround>().timeToWaitMax = 1.5f;
            Child(states, "GetUp").AddComponent<GetUp>();
            Child(states, "Dead").AddComponent<Death>();
            Child(states, "Thrown").AddComponent<Thrown>().throwSoundEvent = new AK.Wwise.Event();
            Child(states, "FallingInCliff").AddComponent<FallingInCliff>();

            var grabbed = Child(states, "Grabbed");
            Gameplay.Nested<Grabbed>(grabbed).onGrabbedSoundEvent = new AK.Wwise.Event();
            var held = Child(grabbed, "States");
            var idle = Child(held, "Idle");
            var grabbedHurt = Child(held, "Hurt").AddComponent<CommonHurt>();
            grabbedHurt.stateMachine = grabbed.GetComponent<Grabbed>();
            grabbedHurt.targetState = idle.AddComponent<ElreZo.StateMachine.State>();
        }

        /// <summary>A combo of attack states played one after another, each turning the punch hit box on.</summary>
        static GameObject Attacking(GameObject states, string name, params (string clip, int damage, bool strong)[] attacks)
        {
            var go = Child(states, name);
            var attacking = Gameplay.Nested<Attacking>(go);
            attacking.automatic = true;
            attacking.timeToCancelCombo = 0.2f;
            var children = Child(go, "States");
            attacking.attacks = new ElreZo.StateMachine.State[attacks.Length];
            for (int i = 0; i < attacks.Length; i++)
            {
                var attack = Child(children, attacks[i].clip).AddComponent<Attack>();
                attack.animationName = attacks[i].clip;
                attack.damage = attacks[i].damage;
                attack.isStrong = attacks[i].strong;
                attack.hitTheSameTeamCharacters = false;
                attack.attackForce = attacks[i].strong ? new Vector2(0.5f, 0.6f) : new Vector2(0.5f, 0.3f);
                attack.animationTriggers = new AnimationTrigger[0];
                attack.onStartAttackSound = Sound("SFX_Whoosh");
                attack.onHitSound = Sound("");
                attack.onHitWithDeadSound = Sound("");
                attacking.attacks[i] = attack;
            }
            return go;
        }

        /// <summary>A sound as the prefab serialises one: its event name, and an empty asset event.</summary>
        static AudioEventDescriptor Sound(string name)
        {
            return new AudioEventDescriptor { soundEvent = name, soundAssetEvent = new AK.Wwise.Event() };
        }
    }
}
