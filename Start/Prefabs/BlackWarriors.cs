/*
 * Builds the Black Warrior enemy prefabs from the shared Enemy helpers. Each method makes the
 * clips, the body and its hit boxes, and the combat machine, then adds states by name and ends
 * with the root NpcFSM on the body. States are often chained by nesting calls: the inner
 * Enemy.Attacking or Enemy.State builds the target state before Enemy.Prepare wires the preparing
 * state to it. Some states find siblings or hit boxes by path, so they must be built after what
 * they look for. PoisonPuddles builds the scene-wide puddle pool that the poisoner's aura spawns
 * from.
 */
using System.Linq;
using Assets.Game.Combat.EffectPuddle.Poison;
using Assets.Game.NonPlayableCharacters.Bikers.Scripts;
using Assets.Game.NonPlayableCharacters.BW_Gemelier.Sprites.Gemelier2.Poison;
using Game.Combat.Common.HelperStates;
using Game.Combat.Common.Scripts.States;
using Game.Combat.Enemy.Shooter;
using Game.Combat.Enemy.Tank;
using Game.NonPlayableCharacters.Bikers.Scripts;
using Game.NonPlayableCharacters.BW_Gemelier.Scripts;
using Game.NonPlayableCharacters.BW_Gemelier.Scripts.States;
using Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts.States;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Components.Sprites;
using NonPlayableCharacters;
using NonPlayableCharacters.BW_Bully;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The Black Warriors but the bullies (Bully.cs), on the shared enemy body and states: the
    /// shooter (normal, turret, armoured) that punches close and shoots from afar; the tank
    /// (normal, armoured) with its static attack and its charge; the Gemelier chain fighters
    /// (normal and poisoner, whose aura leaves poison puddles); and the biker, a bike with a
    /// bully riding it that charges across the screen.
    /// </summary>
    public static class BlackWarriors
    {
        public static GameObject Shooter(Vector3 position, ShooterEnemy.Mode mode = ShooterEnemy.Mode.Normal, bool armored = false)
        {
            var clips = Enemy.Clips(Clips.Attack("Punch", "Punch"), Clips.Once("PrepareShot", 6), Clips.Once("ShotAttack", 4));
            // Turret mode wins over armour in the name, so Turret with armored true gives
            // "BW_ShooterTurret". The enemy type below follows armored alone and gives
            // BW_Shooter_Armored.
            var name = mode == ShooterEnemy.Mode.Turret ? "BW_ShooterTurret" : armored ? "BW_ShooterArmored" : "BW_Shooter";
            var body = Enemy.Body(name, 8, clips, new Vector2(1f, 2.4f), ("Punch", new Vector2(1.4f, 1.2f), new Vector2(2.2f, 1f)));
            body.transform.position = position;
            Armor(body);
            var machine = Enemy.Machine<ShooterEnemy>(body, clips, armored ? NpcCombatFSM.EnemyType.BW_Shooter_Armored : NpcCombatFSM.EnemyType.BW_Shooter);
            machine.mode = mode;
            // Farther than a few steps it shoots.
            Enemy.Detector(machine, new Vector2(10f, 4f));
            // The armour collection is the same clips object as the normal one.
            machine.armorAnimationsCollection = clips;
            // The chained assignment leaves all three sound fields pointing at one Event built
            // with no name.
            machine.normalOnHitSoundEvent = machine.normalGrabbedHitSound = machine.armoredOnHitSoundEvent = new AK.Wwise.Event();
            Enemy.Moves(machine, approach: 8f);
            Enemy.HitStates(machine);
            Enemy.Spawning(machine);
            Enemy.Following(machine);
            // Cornered at a side of the screen, it goes round the target to get away.
            Enemy.State<MoveAround>(machine, "EvadeTarget");
            // Arguments run first, so the MeleeHit attack state exists before PrepareAttack is
            // built around it with the "Prepare" clip and 0.3.
            Enemy.Prepare(machine, "PrepareAttack", "Prepare", 0.3f, Enemy.Attacking(machine, "MeleeHit", ("Punch", 2, false)));
            var shot = Enemy.State<Shot>(machine, "Shot");
            shot.damage = 3;
            // Bullets start 1.4 ahead of the Shot state and 1.5 above it.
            Child(shot.gameObject, "BulletSpawnPos").transform.localPosition = new Vector3(1.4f, 1.5f);
            var prepareShot = Enemy.State<PrepareShot>(machine, "PrepareShot");
            // PrepareShot gets a Laser child with a LineRenderer, and its targetState is the Shot
            // state's object.
            Child(prepareShot.gameObject, "Laser").AddComponent<LineRenderer>();
            prepareShot.animationName = "PrepareShot";
            prepareShot.stateMachine = machine;
            prepareShot.targetState = shot.gameObject;
            // The turret walks up and down between two points beside where it stands.
            var turret = Enemy.State<TurretMove>(machine, "TurretMove");
            // The two points are children of the state, 2 above and 2 below it, so they are 4
            // apart on y and move with the enemy.
            var points = new[] { Child(turret.gameObject, "Up").transform, Child(turret.gameObject, "Down").transform };
            points[0].localPosition = new Vector3(0f, 2f);
            points[1].localPosition = new Vector3(0f, -2f);
            // _points is not public, so it is set by reflection. If the field is renamed, GetField
            // returns null and SetValue throws when the shooter is built. TurretMove is built for
            // every mode, not only the turret.
            typeof(TurretMove).GetField("_points", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(turret, points);
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        public static GameObject Tank(Vector3 position, bool armored = false)
        {
            // Both attack clips toggle the "Punch" hit box, so the static attack and the charge
            // attack share one box on the body.
            var clips = Enemy.Clips(Clips.Attack("StaticAttack", "Punch", 5), Clips.Once("PrepareCharge", 6), Clips.Once("AnticipateCharge", 3),
                Clips.Loop("Charge", 2), Clips.Attack("ChargeAttack", "Punch", 6));
            var body = Enemy.Body(armored ? "BW_TankArmored" : "BW_Tank", 20, clips, new Vector2(1.6f, 2.8f), ("Punch", new Vector2(1.8f, 1.3f), new Vector2(2.6f, 1.4f)));
            body.transform.position = position;
            Armor(body);
            var machine = Enemy.Machine<TankEnemy>(body, clips, armored ? NpcCombatFSM.EnemyType.BW_Tank_Armored : NpcCombatFSM.EnemyType.BW_Tank);
            // Both collection fields get the same clips object, and the sound fields share one
            // unnamed Event, as the shooter's do.
            machine.normalTankBaseAnimationCollection = machine.armoredTankAnimationCollection = clips;
            machine.normalOnHitSoundEvent = machine.normalGrabbedHitSound = machine.armoredOnHitSoundEvent = new AK.Wwise.Event();
            Enemy.Moves(machine);
            Enemy.HitStates(machine);
            Enemy.Spawning(machine);
            Enemy.Idle(machine);
            Enemy.Prepare(machine, "PrepareStaticAttack", "Prepare", 0.4f, Enemy.Attacking(machine, "StaticAttack", ("StaticAttack", 4, true)));
            // PrepareCharge plays its clip, and what follows is decided under "PreparedForCharge".
            // Only AnticipateCharge is wired straight into Charge here, with its own clip and 0.3.
            var prepareCharge = Enemy.State<PlayAnimationAndActLater>(machine, "PrepareCharge");
            prepareCharge.animationName = "PrepareCharge";
            prepareCharge.decisionTopic = "PreparedForCharge";
            Enemy.Prepare(machine, "AnticipateCharge", "AnticipateCharge", 0.3f, Enemy.State<Charge>(machine, "Charge"));
            Enemy.Rush(Enemy.Attacking(machine, "ChargeAttack", ("ChargeAttack", 4, true)), 12f, 1, 4);
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>A Gemelier: it lines up with the target and whips its chain from afar or close, and punches after a grab.</summary>
        public static GameObject Gemelier(Vector3 position, BWGemelierCombatFsm.Type type = BWGemelierCombatFsm.Type.Normal)
        {
            // In ChainUpDownAttack, index 0 sends "OnChainUpDownStarted", index 1 turns the
            // ChainUpDown box on and index 5 turns it off. The box is live for indices 1 to 4 of
            // six.
            var clips = Enemy.Clips(Clips.Attack("ChainLongAttack", "ChainLong", 6), Clips.Attack("ChainCloseAttack", "ChainClose", 5),
                Clips.Attack("PunchAttack", "Punch"), Clips.Once("ChainUpDownAttack", 6, (0, "OnChainUpDownStarted", true), (1, "ColliderToggle/ChainUpDown", true), (5, "ColliderToggle/ChainUpDown", false)),
                Clips.Once("PrepareChain", 4));
            var poisoner = type == BWGemelierCombatFsm.Type.Poisoner;
            // The hit boxes reach differently on x. ChainLong, centred at 6 and 9 wide, covers 1.5
            // to 10.5. ChainClose covers 1.2 to 4.8, and Punch covers 0.3 to 2.5. ChainUpDown,
            // centred at 0 and 5 wide, covers 2.5 on either side.
            var body = Enemy.Body(poisoner ? "BW_GemelierPoison" : "BW_Gemelier", 14, clips, new Vector2(1f, 2.4f),
                ("ChainLong", new Vector2(6f, 1.2f), new Vector2(9f, 0.8f)), ("ChainClose", new Vector2(3f, 1.2f), new Vector2(3.6f, 1f)),
                ("Punch", new Vector2(1.4f, 1.2f), new Vector2(2.2f, 1f)), ("ChainUpDown", new Vector2(0f, 1f), new Vector2(5f, 2f)));
            body.transform.position = position;
            // The poisoner's aura, at its feet, leaves a poison puddle there every few seconds; the other one has none.
            var aura = Child(body.transform.Find("NpcSprite").gameObject, "PoisonAura");
            aura.transform.localPosition = Vector3.zero;
            var auraAnimator = aura.AddComponent<SpriteAnimator>();
            auraAnimator.spriteRenderer = RastFighting.Renderer(aura);
            auraAnimator.collection = Clips.Collection(Clips.Loop("Idle"), Clips.Once("Fallout"), Clips.Once("GetUp"));
            // Both types build the aura. The normal one gets type Void and is switched off, while
            // the poisoner gets Active and stays on.
            aura.AddComponent<PoisonAura>().type = poisoner ? PoisonAura.Type.Active : PoisonAura.Type.Void;
            aura.SetActive(poisoner);

            var machine = Enemy.Machine<BWGemelierCombatFsm>(body, clips, poisoner ? NpcCombatFSM.EnemyType.GemelierPoison : NpcCombatFSM.EnemyType.GemelierNormal);
            machine.type = type;
            Enemy.Moves(machine);
            // KeepDistance is looked up after Enemy.Moves and sent to PreparePunchAttack. With
            // none under the machine, GetComponentInChildren returns null and this assignment
            // throws.
            machine.GetComponentInChildren<KeepDistance>().attackStateName = "PreparePunchAttack";
            Enemy.HitStates(machine, inGround: false);
            Enemy.Spawning(machine);
            Enemy.Idle(machine);
            // Each aligning distance, 10 for the long chain and 4 for the close one, lies inside
            // the matching hit box's reach.
            Aligning(machine, "FollowingForChainAttack", 10);
            Aligning(machine, "FollowingForCloseChainAttack", 4);
            Enemy.Prepare(machine, "PrepareLongChainAttack", "PrepareChain", 0.5f, Enemy.Attacking(machine, "ChainLongAttack", ("ChainLongAttack", 3, true)));
            Enemy.Prepare(machine, "PrepareCloseChainAttack", "PrepareChain", 0.3f, Enemy.Attacking(machine, "ChainCloseAttack", ("ChainCloseAttack", 2, false)));
            Enemy.Prepare(machine, "PreparePunchAttack", "Prepare", 0.3f, Enemy.Attacking(machine, "PunchAttack", ("PunchAttack", 2, false)));
            // On the ground it whips the chain up and down at whoever comes near, else it gets up.
            var inGround = Enemy.State<GemelierInGround>(machine, NpcCombatFSM.States.InGround);
            inGround.minTime = 1f;
            inGround.maxTime = 1.5f;
            inGround.animationName = "InTheGround";
            inGround.stateMachine = machine;
            // These lookups need the GetUp state under States and the ChainUpDown box under
            // NpcSprite/HitBoxes. Transform.Find returns null for a missing path, and GetComponent
            // then throws.
            inGround.stateToGo = machine.transform.Find("States/GetUp").GetComponent<ElreZo.StateMachine.State>();
            inGround.hitBox = body.transform.Find("NpcSprite/HitBoxes/ChainUpDown").GetComponent<BoxCollider2D>();
            // The up-and-down whip is built as an ordinary attack state, and its object is stored
            // in stateObject.
            inGround.stateObject = Enemy.Attacking(machine, "ChainUpDownAttack", ("ChainUpDownAttack", 3, true)).gameObject;
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>
        /// A biker: the bike, whose combat machine comes in from a side, prepares and charges
        /// across the screen hitting what it meets, waits off screen and comes again; its rider,
        /// a bully ("RidingEnemy" under the bike's combat machine), takes the hits: hit, it falls
        /// off and fights on foot while the bike drifts away and blows up.
        /// </summary>
        public static GameObject Biker(Vector3 position)
        {
            var clips = Enemy.Clips(Clips.Loop("Ride_Slow", 2), Clips.Loop("Ride_Fast", 2), Clips.Loop("Drifting", 2),
                Clips.Loop("WaitingToExplode", 2), Clips.Once("Exploding", 6));
            // The bike body gets no hit boxes of its own. Its boxes hang on the Riding and
            // Drifting states below.
            var body = Enemy.Body("BW_Biker", 1, clips, new Vector2(3f, 2f));
            body.transform.position = position;
            RastFighting.Renderer(Child(body, "Reflect")).gameObject.AddComponent<ReflectMimetizerSpriteRenderer>();
            var machine = Enemy.Machine<EnemyBikerCombat>(body, clips, NpcCombatFSM.EnemyType.Biker);
            machine.initialStateName = EnemyBikerCombat.States.APPROACHING_SIDE;
            machine.showInEnemyFaceBar = false;
            // The rider is a whole bully prefab, renamed RidingEnemy and parented with
            // worldPositionStays false. Its local position stays Vector3.zero, so it sits on the
            // bike's combat machine.
            var rider = Bully.Build(Vector3.zero);
            rider.name = "RidingEnemy";
            rider.transform.SetParent(machine.transform, false);
            var riderMachine = rider.GetComponentInChildren<NpcCombatFSM>();
            Enemy.State<PlayAnimationState>(riderMachine, "PlayAnimation");
            // Append yields a new sequence and ToArray a new array, so the rider's collection gets
            // a longer array: its own clips plus Riding and Riding_Idle.
            riderMachine.animationsCollection.animations = riderMachine.animationsCollection.animations
                .Append(Clips.Loop("Riding", 2)).Append(Clips.Loop("Riding_Idle", 2)).ToArray();

            Enemy.HitStates(machine);
            // IDLE is only an empty child under States, with no state component.
            Child(machine.transform.Find("States").gameObject, EnemyBikerCombat.States.IDLE);
            Enemy.State<ApproachingSide>(machine, EnemyBikerCombat.States.APPROACHING_SIDE);
            var riding = Enemy.State<RidingCharge>(machine, EnemyBikerCombat.States.RIDING);
            // The Riding HitBox covers 0 to 3 on x and 0 to 2 on y from the state. WheelHitBox is
            // a 0.6 by 0.4 box centred at 1.8, 0.2.
            BikeBox(riding.gameObject, "HitBox", new Vector2(1.5f, 1f), new Vector2(3f, 2f));
            BikeBox(riding.gameObject, "WheelHitBox", new Vector2(1.8f, 0.2f), new Vector2(0.6f, 0.4f));
            // Argument order again builds the Riding state before PREPARE_CHARGE points at it,
            // with "Ride_Slow" and 0.8.
            Enemy.Prepare(machine, EnemyBikerCombat.States.PREPARE_CHARGE, "Ride_Slow", 0.8f, riding);
            Enemy.State<WaitAfterCharge>(machine, EnemyBikerCombat.States.WAIT_AFTER_CHARGE);
            BikeBox(Enemy.State<Drifting>(machine, EnemyBikerCombat.States.DRIFTING).gameObject, "HitBox", new Vector2(0f, 0.5f), new Vector2(3f, 1.5f));
            Enemy.State<WaitingToExplode>(machine, EnemyBikerCombat.States.WAITING_TO_EXPLODE);
            var exploding = Enemy.State<Exploding>(machine, EnemyBikerCombat.States.EXPLODING);
            // The explosion's 5 by 3 trigger sits on the EXPLODING state's object itself, centred
            // with no offset.
            var blast = exploding.gameObject.AddComponent<BoxCollider2D>();
            blast.isTrigger = true;
            blast.size = new Vector2(5f, 3f);
            Enemy.Root<NpcFSM>(body);
            return body;
        }

        /// <summary>The poison puddles' pool (Pools/EffectPuddles) the poisoner's aura spawns from, where the scene has none.</summary>
        public static void PoisonPuddles()
        {
            // GameObject.Find returns null when the scene has no Pools object, and the next line
            // then throws.
            var pools = GameObject.Find("Pools");
            // Returning when EffectPuddles exists means repeated calls build the pool only once.
            if (pools.transform.Find("EffectPuddles")) return;
            var puddles = Child(pools, "EffectPuddles");
            var puddle = new GameObject("PoisonPuddle");
            RastFighting.Renderer(puddle);
            puddle.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Loop("Idle1"), Clips.Loop("Idle2"));
            var area = puddle.AddComponent<BoxCollider2D>();
            area.isTrigger = true;
            area.size = new Vector2(2.5f, 1f);
            puddle.AddComponent<PoisonPuddle>();
            EngineLoop.AddResource("Combat/PoisonPuddle", puddle);
            // The pool holds 4 puddles under the name "Poison", and EffectsPuddlePool is added
            // after the pool exists.
            CombatPools.Pool(puddles, "Poison", puddle, 4);
            puddles.AddComponent<EffectsPuddlePool>();
        }

        /// <summary>The sprite the armour breaks into ("BrokenArmor"), hidden until it breaks.</summary>
        static void Armor(GameObject body)
        {
            // The body must have an NpcSprite child, and the animator starts with no collection.
            var armor = Child(body.transform.Find("NpcSprite").gameObject, "BrokenArmor");
            armor.AddComponent<SpriteAnimator>();
            armor.SetActive(false);
        }

        static void Aligning(NpcCombatFSM machine, string name, int distance)
        {
            var aligning = Enemy.State<AligningTargetVertically>(machine, name);
            aligning.distanceToApproach = distance;
        }

        /// <summary>
        /// Works like the robots' Box but returns nothing, and no bike box gets a HitBoxComponent.
        /// </summary>
        static void BikeBox(GameObject state, string name, Vector2 center, Vector2 size)
        {
            var box = Child(state, name).AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.offset = center;
            box.size = size;
        }
    }
}
