using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Combat.Common.States;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.NonPlayableCharacters.VikingBoss.BreaksFloor;
using Game.NonPlayableCharacters.VikingBoss.Dwarf.Scripts;
using Game.NonPlayableCharacters.VikingBoss.Scripts;
using Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks;
using Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks.Rock;
using Game.NonPlayableCharacters.VikingBoss.Scripts.States;
using Game.NonPlayableCharacters.VikingBoss.Spikes;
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
    /// The Viking boss (the giant Jotun) and his dwarf: the shared enemy body under an NpcFSM whose
    /// "Combat" is the VikingBossCombatFsm with the states its Brain names in StatesDefinition
    /// (seeking and the moves, the melee and counter attacks, the fury, the charge, the jump and
    /// the rocks, the dwarf's throw, pick-up, cradle and catch, and the hit states: in the ground
    /// and the get-up slam that breaks the floor), the "RockShot" pool of emerging rocks, the
    /// "Dwarf" with its sprite and hit box, and "ShotDwarfPoint" where the dwarf leaves and comes
    /// back; and the arena's spikes.
    /// </summary>
    public static class VikingBoss
    {
        public static GameObject Build(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Attack("MeleeAttack", "Axe", 6), Clips.Attack("CounterAttack", "Axe", 4),
                Clips.Once("IncreaseFuryLevel", 12, (6, "IncreaseFuryFeedback", true)), Clips.Loop("Charge"), Clips.Loop("ChargeWithoutDwarf"),
                Clips.Loop("JumpInTheAirTop"), Clips.Loop("JumpInTheAirDown"), Clips.Once("SmashGround", 6, (2, "SmashGround", true)),
                Clips.Once("ThrowDwarf", 6, (3, "ThrowDwarf", true)), Clips.Once("CatchDwarf", 6), Clips.Loop("CradleDwarf"),
                Clips.Once("InTheGround", 4), Clips.Once("InTheGround_Hurt", 2), Clips.Once("GetUp", 6, (3, "HitGround", true)));
            var body = Enemy.Body("VikingBoss", 60, clips, new Vector2(2f, 3.6f), ("Axe", new Vector2(2f, 1.5f), new Vector2(3.4f, 1.6f)));
            body.transform.position = position;
            var fury = Child(body.transform.Find("NpcSprite").gameObject, "FuryLevels");
            for (int i = 0; i < 3; i++) Child(fury, "Level" + i).SetActive(false);

            var machine = Enemy.Machine<VikingBossCombatFsm>(body, clips, NpcCombatFSM.EnemyType.Viking_AxeMan);
            machine.initialStateName = StatesDefinition.SEEKING_TARGET;
            machine.ghostTrailPrefab = Resources.Load<GameObject>("Combat/GhostTrail");
            machine.floorBreakingPrefab = FloorBreaking();
            // Where the player stands to be reached by the axe.
            machine.meleeHitBoxChecker = Box(machine.gameObject, "MeleeReach", new Vector2(2f, 0f), new Vector2(4f, 1.5f));
            var shotPoint = Child(machine.gameObject, "ShotDwarfPoint");
            shotPoint.transform.localPosition = new Vector3(1.5f, 0f);
            var rocks = CombatPools.Pool(machine.gameObject, "RockShot", Rock(), 6);
            rocks.gameObject.AddComponent<RockShot>();
            Dwarf(machine.gameObject);

            Enemy.Moves(machine, 8f, 2.5f);
            Enemy.Attacking(machine, StatesDefinition.MELEE_ATTACK, ("MeleeAttack", 5, true));
            Enemy.Attacking(machine, StatesDefinition.COUNTER_ATTACK, ("CounterAttack", 4, true));
            Enemy.State<IncreaseFury>(machine, StatesDefinition.INCREASE_FURY);
            Enemy.State<Charge>(machine, StatesDefinition.CHARGE);
            Enemy.State<JumpInTheAir>(machine, StatesDefinition.JUMP_IN_THE_AIR);
            Enemy.State<SpawnRocks>(machine, StatesDefinition.SPAWN_ROCKS);
            Enemy.State<AlignToThrowDwarf>(machine, StatesDefinition.ALIGN_TO_THROW_DWARF);
            Enemy.State<ThrowDwarf>(machine, StatesDefinition.THROW_DWARF).shootingPoint = shotPoint.transform;
            var pick = Enemy.State<GoToPickDwarf>(machine, StatesDefinition.GO_TO_PICK_DWARF);
            pick.hitBox = Box(pick.gameObject, "HitBox", new Vector2(1f, 0f), new Vector2(2.5f, 1.5f));
            Enemy.State<CatchDwarf>(machine, StatesDefinition.CATCH_DWARF);

            Enemy.State<CommonHurt>(machine, NpcCombatFSM.States.Hurt).stateMachine = machine;
            Enemy.State<EnemyHurtInTheAir>(machine, NpcCombatFSM.States.HurtInTheAir);
            Enemy.State<VikingBossInGround>(machine, NpcCombatFSM.States.InGround);
            var getUp = Enemy.State<GetUpJump>(machine, NpcCombatFSM.States.GetUp);
            getUp.hitGroundHitBox = Box(getUp.gameObject, "HitGroundBox", Vector2.zero, new Vector2(8f, 3f));
            Enemy.State<Death>(machine, NpcCombatFSM.States.Dead);
            Enemy.State<Game.Combat.Common.Scripts.States.FallingInCliff>(machine, NpcCombatFSM.States.FallingInCliff);
            // Cradling the dwarf he picked up, he kneels open to hits, then rises with the slam.
            Enemy.Prepare(machine, StatesDefinition.CRADLE_DWARF, "CradleDwarf", 3f, getUp);
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>
        /// The arena's spikes: a SpikesHandler over rows of Spikes, each with its trigger colliders
        /// under "Colliders", on the walls at the given x.
        /// </summary>
        public static SpikesHandler Spikes(params float[] xs)
        {
            var handler = new GameObject("Spikes").AddComponent<SpikesHandler>();
            foreach (var x in xs)
            {
                var row = Child(handler.gameObject, "Spikes" + x);
                row.transform.position = new Vector3(x, 0f);
                var colliders = Child(row, "Colliders");
                for (int i = 0; i < 3; i++)
                {
                    var box = Box(colliders, "Collider" + i, new Vector2(0f, -4f + 4f * i), new Vector2(2f, 4f));
                    box.transform.localPosition = box.offset;
                    box.offset = Vector2.zero;
                    box.gameObject.AddComponent<TriggerEmitter>();
                }
                row.AddComponent<Spikes>();
            }
            return handler;
        }

        /// <summary>A trigger box child at the offset.</summary>
        static BoxCollider2D Box(GameObject parent, string name, Vector2 offset, Vector2 size)
        {
            var box = Child(parent, name).AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.offset = offset;
            box.size = size;
            box.gameObject.layer = LayerSettings.Layer("HitBox");
            return box;
        }

        /// <summary>The dwarf: its hit box, and its sprite with the flight's clips.</summary>
        static void Dwarf(GameObject machine)
        {
            var dwarf = Child(machine, "Dwarf");
            dwarf.transform.localPosition = new Vector3(1.5f, 0f);
            Box(dwarf, "HitBox", new Vector2(0f, 1f), new Vector2(1.2f, 1f));
            var sprite = Child(dwarf, "Sprite");
            sprite.transform.localPosition = new Vector3(0f, 1.5f);
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Clips.Collection(Clips.Loop("Throwing"), Clips.Once("Hurt", 3), Clips.Loop("Falling"),
                Clips.Once("HitGround", 3), Clips.Loop("Crying"));
            dwarf.AddComponent<Dwarf>();
        }

        /// <summary>An emerging rock: its trigger on the hit boxes' layer and its clip, which breaks it at its end.</summary>
        static GameObject Rock()
        {
            var rock = new GameObject("EmergingRock") { layer = LayerSettings.Layer("HitBox") };
            var box = rock.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(5f, 1.5f);
            var sprite = Child(rock, "Sprite");
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Clips.Collection(Clips.Once("Emerge", 12, (11, "Break", true)));
            animator.playAnimationOnStart = "Emerge";
            rock.AddComponent<EmergingRock>().appearSound = new AK.Wwise.Event("SFX_Vikings_Boss_Rock");
            EngineLoop.AddResource("Combat/EmergingRock", rock);
            return rock;
        }

        /// <summary>The broken floor the get-up slam leaves: a clip played once, then it fades.</summary>
        static GameObject FloorBreaking()
        {
            var floor = new GameObject("VikingFloorBreaking");
            var sprite = Child(floor, "Sprite");
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Clips.Collection(Clips.Once("Break", 6));
            animator.playAnimationOnStart = "Break";
            floor.AddComponent<FloorBreakingEffect>();
            EngineLoop.AddResource("Combat/VikingFloorBreaking", floor);
            return floor;
        }
    }
}
