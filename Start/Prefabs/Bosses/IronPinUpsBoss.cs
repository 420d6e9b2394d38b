using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Melee.States;
using Game.Combat.Common.Scripts.States;
using Game.Combat.Common.States;
using Game.Combat.Player.AnimationTriggers;
using Game.NonPlayableCharacters.IP_Boss;
using Game.NonPlayableCharacters.IP_Boss.States;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static Start.Scenes.Logo;
using CommonHurt = Game.Combat.Common.Scripts.States.Hurt;
using EnemyHurtInTheAir = Game.Combat.Enemy.Common.States.HurtInTheAir;

namespace Start.Prefabs.Bosses
{
    /// <summary>
    /// The Iron Pin-Ups boss: a body like the enemies' (sprite with hurt box and katana hit box,
    /// shadow, feet) under an NpcFSM whose "Combat" is the IPBossCombatFsm with the states its
    /// Brain names in StatesDefinition: seeking, the moves, the katana, second, area, air area,
    /// run and slide attacks, the align, evade and back jumps, the smoke teleport, and the hurt,
    /// ground and dead states.
    /// </summary>
    public static class IronPinUpsBoss
    {
        public static GameObject Build(Vector3 position)
        {
            var clips = Clips.Collection(
                Clips.Loop("Idle"), Clips.Loop("Walk"), Clips.Loop("WalkBackwards"), Clips.Loop("Run"),
                Clips.Attack("KatanaAttack", "Katana"), Clips.Attack("SecondAttack", "Katana"), Clips.Attack("AreaAttack", "Area", 6),
                Clips.Attack("AirAreaAttack", "Area", 12), Clips.Attack("RunAttack", "Katana", 12), Clips.Attack("SlideAttack", "Katana", 8),
                Clips.Loop("Jump"), Clips.Once("TriggerSmoke", 4, (2, "TriggerSmoke", true)),
                Clips.Once("Hurt", 3), Clips.Once("Hurt_Air", 3), Clips.Loop("HurtAirMoving", 2), Clips.Loop("HurtAirFalling", 2),
                Clips.Once("InTheGround", 4), Clips.Once("GetUp", 3), Clips.Once("Death"), Clips.Once("DeathGore"),
                Clips.Loop("Falling", 2), Clips.Once("Land", 2));
            // The jump steers only from its "JumpStarted" trigger on.
            clips.animations[10].frames[1].triggers = new[] { new SpriteAnimator.AnimationTrigger { frame = 1, stringValue = "JumpStarted" } };
            var body = Body("IP_Boss", 20, clips, ("Katana", new Vector2(1.8f, 1.2f), new Vector2(3f, 1f)), ("Area", new Vector2(0f, 1f), new Vector2(7f, 2f)));

            var combat = Child(body.transform.Find("IP_BossFSM/States").gameObject, NpcFSM.States.Combat);
            var machine = Gameplay.Nested<IPBossCombatFsm>(combat);
            machine.animationsCollection = clips;
            machine.initialStateName = StatesDefinition.SEEKING_TARGET;
            machine.onHitSound = Enemy.Sound("SFX_Punch");
            machine.onDeadSound = Enemy.Sound("SFX_Death_Human_Female");
            machine.onGrabbedHitSound = Enemy.Sound("SFX_Grab_Hit");
            Child(combat, "TargetDetector").AddComponent<TargetDetector>();

            var states = Child(combat, "States");
            Child(states, StatesDefinition.SEEKING_TARGET).AddComponent<SeekingTarget>();
            Child(states, StatesDefinition.WAIT).AddComponent<Wait>();
            Child(states, StatesDefinition.APPROACH).AddComponent<Chase>().personalDistance = new Vector2(6f, 0f);
            Child(states, StatesDefinition.CHASE).AddComponent<Chase>().personalDistance = new Vector2(2f, 0f);
            var fastChase = Child(states, StatesDefinition.FAST_CHASE).AddComponent<Chase>();
            fastChase.personalDistance = new Vector2(2f, 0f);
            fastChase.movementType = Chase.MovementType.ONLY_RUN;
            fastChase.runSpeed = 14f;
            Child(states, StatesDefinition.ROAM).AddComponent<Roam>();
            Child(states, StatesDefinition.MOVE_AROUND).AddComponent<MoveAround>();
            foreach (var (name, damage, strong) in new[] { (StatesDefinition.KATANA_ATTACK, 3, false), (StatesDefinition.SECOND_ATTACK, 4, true),
                (StatesDefinition.AREA_ATTACK, 4, true), (StatesDefinition.AIR_AREA_ATTACK, 5, true), (StatesDefinition.RUN_ATTACK, 4, true), (StatesDefinition.SLIDE_ATTACK, 3, true) })
                Enemy.Attacking(machine, name, (name, damage, strong));
            // The run and slide attacks rush toward where the boss faces; the air attack falls from where the teleport left it.
            Trigger(states, StatesDefinition.RUN_ATTACK, TriggerType.Speed, new Vector3(14f, 0f));
            Trigger(states, StatesDefinition.SLIDE_ATTACK, TriggerType.Speed, new Vector3(10f, 0f));
            Trigger(states, StatesDefinition.AIR_AREA_ATTACK, TriggerType.OverrideGravity, Vector3.zero, 130f);
            Child(states, StatesDefinition.JUMP_ALIGN).AddComponent<JumpAlign>().jumpType = JumpAlign.JumpType.Align;
            Child(states, StatesDefinition.JUMP_EVADE).AddComponent<JumpAlign>().jumpType = JumpAlign.JumpType.Evade;
            Child(states, StatesDefinition.JUMP_BACK).AddComponent<JumpAlign>().jumpType = JumpAlign.JumpType.Back;
            Child(states, StatesDefinition.TELEPORT).AddComponent<Teleport>();
            HitStates(states, machine);
            return body;
        }

        /// <summary>
        /// A boss's body: GameCharacter of the enemy team, rigidbody, path seeker and follower, the
        /// "NpcSprite" with its animator, hurt box and named hit boxes, shadow and feet, and the
        /// NpcFSM root "NAMEFSM" with an idle "Exploring" machine; the builder adds "Combat".
        /// </summary>
        public static GameObject Body(string name, int life, AnimationsCollection clips, params (string name, Vector2 center, Vector2 size)[] hitBoxes)
        {
            var body = Enemy.Body(name, life, clips, new Vector2(1f, 2.6f), hitBoxes);

            var fsm = Child(body, name + "FSM");
            var exploring = Child(Child(fsm, "States"), NpcFSM.States.Exploration);
            Gameplay.Nested<NpcExploreSateMachine>(exploring).animationsCollection = Clips.Collection(Clips.Loop("Idle1"));
            Child(Child(exploring, "States"), "NpcExploreIdle").AddComponent<NpcExploreIdle>();
            fsm.AddComponent<NpcFSM>();
            return body;
        }

        /// <summary>The hit handler's states: hurt, hurt in the air, on the ground, getting up, dead, falling into a cliff.</summary>
        public static void HitStates(GameObject states, NpcCombatFSM machine)
        {
            Child(states, "Hurt").AddComponent<CommonHurt>().stateMachine = machine;
            Child(states, "HurtInTheAir").AddComponent<EnemyHurtInTheAir>();
            Child(states, "InGround").AddComponent<InGround>().timeToWaitMax = 1.5f;
            Child(states, "GetUp").AddComponent<GetUp>();
            Child(states, "Dead").AddComponent<Death>();
            Child(states, "FallingInCliff").AddComponent<FallingInCliff>();
        }

        /// <summary>Gives the attack state of an Attacking machine one trigger on its first frame.</summary>
        static void Trigger(GameObject states, string attacking, TriggerType type, Vector3 vector, float value = 0f)
        {
            var attack = states.transform.Find(attacking + "/States/" + attacking).GetComponent<Game.Combat.Common.States.Attack.Attack>();
            attack.animationTriggers = new[] { new AnimationTrigger { frame = 0, type = type, vector3Value = vector, floatValue = value } };
        }
    }
}
