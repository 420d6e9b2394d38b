using Game.Combat.Common.HelperStates;
using Game.Combat.Player.States;
using Game.NonPlayableCharacters.Viking_AxeMan.Scripts;
using Game.NonPlayableCharacters.Viking_AxeMan.Scripts.Axe;
using Game.NonPlayableCharacters.Viking_AxeMan.Scripts.States;
using Game.NonPlayableCharacters.Viking_ShieldMan.Scripts;
using Game.NonPlayableCharacters.Viking_TechnoExploder.Scripts;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The Vikings, on the shared enemy body and states: the axe man (hits with his axe close,
    /// throws it from afar, goes past the target when cornered), the shield man (his shield
    /// takes the hits until it breaks; he cannot be grabbed before) and the techno exploder
    /// (points at the target, runs at it, flashes and blows up).
    /// </summary>
    public static class Vikings
    {
        public static GameObject AxeMan(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Attack("MeleeAxeAttack", "Axe", 5), Clips.Once("Attack_TrowAxe_Anticipation", 3),
                Clips.Once("Attack_TrowAxe_Attack", 4, (1, "SpawnAxe", true)));
            var body = Enemy.Body("Viking_AxeMan", 12, clips, new Vector2(1.2f, 2.6f), ("Axe", new Vector2(1.6f, 1.3f), new Vector2(2.6f, 1.2f)));
            body.transform.position = position;
            var machine = Enemy.Machine<VikingAxeManCombatFsm>(body, clips, NpcCombatFSM.EnemyType.Viking_AxeMan);
            machine.axePrefab = Axe();
            // Where the target stands to be hit with the axe.
            var reach = Child(machine.gameObject, "AxeReach").AddComponent<BoxCollider2D>();
            reach.isTrigger = true;
            reach.offset = new Vector2(1.6f, 0f);
            reach.size = new Vector2(3f, 1.5f);
            machine.axeHitBoxChecker = reach;
            Common(machine);
            Enemy.Attacking(machine, "MeleeAxeAttack", ("MeleeAxeAttack", 3, true));
            Child(Enemy.State<ThrowAxeAttack>(machine, "ThrowAxeAttack").gameObject, "AxeSpawnPoint").transform.localPosition = new Vector3(1f, 0f);
            Enemy.State<MoveBack>(machine, "MoveAway");
            // Cornered or off screen, he goes round to the target's other side.
            var overpass = Enemy.State<Chase>(machine, "Overpass");
            overpass.sideToReach = Chase.SideToReach.OPPOSITE;
            overpass.personalDistance = new Vector2(5f, 0f);
            overpass.clampPositionToVisibleScreen = true;
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        public static GameObject ShieldMan(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Once("Anticipation", 3), Clips.Attack("ShieldAttack", "Axe", 4));
            var body = Enemy.Body("Viking_ShieldMan", 12, clips, new Vector2(1.2f, 2.6f), ("Axe", new Vector2(1.5f, 1.3f), new Vector2(2.4f, 1.2f)));
            body.transform.position = position;
            var shield = Child(body.transform.Find("NpcSprite").gameObject, "Shield");
            shield.transform.localPosition = new Vector3(0.6f, 1.2f);
            var shieldSprite = Child(shield, "Sprite");
            var animator = shieldSprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(shieldSprite);
            animator.collection = Clips.Collection(Clips.Once("Level_1_to_2", 2), Clips.Once("Level_2_to_3", 2), Clips.Once("Level_3_to_4", 3));
            shield.AddComponent<Shield>();
            var machine = Enemy.Machine<VikingShieldManCombatFsm>(body, clips, NpcCombatFSM.EnemyType.Viking_ShieldMan);
            var reach = Child(machine.gameObject, "MeleeReach").AddComponent<BoxCollider2D>();
            reach.isTrigger = true;
            reach.offset = new Vector2(1.5f, 0f);
            reach.size = new Vector2(3f, 1.5f);
            machine.meleeHitBounds = reach;
            Common(machine);
            Enemy.Attacking(machine, "MeleeAttack", ("Anticipation", 0, false), ("ShieldAttack", 3, true));
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        public static GameObject TechnoExploder(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Once("Pointing", 4, (1, "Pointing", true)),
                Clips.Once("PrepareExplosion", 8, (1, "PreExplosionFlash", true), (7, "PreExplosionFlash", false)),
                Clips.Once("Exploding", 5, (1, "PerformExplosion", true)));
            var body = Enemy.Body("Viking_TechnoExploder", 6, clips, new Vector2(1f, 2.4f));
            body.transform.position = position;
            var machine = Enemy.Machine<TechnoExploderCombatFSM>(body, clips, NpcCombatFSM.EnemyType.Viking_TechoExploder);
            var blast = Child(machine.gameObject, "ExplosionArea").AddComponent<BoxCollider2D>();
            blast.isTrigger = true;
            blast.size = new Vector2(6f, 3f);
            machine.explosionArea = blast;
            Enemy.Detector(machine, new Vector2(14f, 6f));
            Common(machine);
            var exploding = Enemy.State<PlayAnimationState>(machine, "Exploding");
            exploding.animationName = "Exploding";
            Then(machine, "PrepareExplosion", exploding);
            var chasing = Enemy.State<Chase>(machine, "ChasingForExplode");
            chasing.decisionTopicOnPathCompleted = "Chase_for_explode_completed";
            chasing.personalDistance = new Vector2(1f, 0f);
            chasing.runSpeed = 10f;
            Then(machine, "Pointing", chasing);
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>The axe the axe man throws: it flies along the ground and hits twice what it meets.</summary>
        static GameObject Axe()
        {
            var axe = new GameObject("VikingAxe");
            RastFighting.Renderer(Child(axe, "Sprite"));
            RastFighting.Renderer(Child(axe, "Shadow"));
            var box = axe.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            // Wide enough that its hit checks, a tenth of a second apart, miss nothing on its way.
            box.offset = new Vector2(0f, 1.4f);
            box.size = new Vector2(4.5f, 1f);
            axe.AddComponent<Axe>();
            EngineLoop.AddResource("Combat/VikingAxe", axe);
            return axe;
        }

        /// <summary>A state that plays its clip and then goes to the next state.</summary>
        static ChangeStateOnAnimationFinish Then(NpcCombatFSM machine, string name, Component next)
        {
            var state = Enemy.State<ChangeStateOnAnimationFinish>(machine, name);
            state.animationName = name;
            state.stateMachine = machine;
            state.targetState = next.gameObject;
            return state;
        }

        static void Common(NpcCombatFSM machine)
        {
            Enemy.Moves(machine);
            Enemy.HitStates(machine);
            Enemy.Spawning(machine);
        }
    }
}
