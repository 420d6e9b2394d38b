using System.Reflection;
using Game.Combat;
using Game.Combat.Common.Scripts;
using Game.Common.UI;
using Game.NonPlayableCharacters.AIRS_Boss.Hand;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts.States;
using Game.Scenario.UberCity.AIRS.Combat.BossCombat.Scripts;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Game.CauseEffect;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using UnityEngine;
using static Start.Scenes.Logo;
using BossDead = Game.NonPlayableCharacters.AIRS_Boss.Scripts.States.Dead;
using BossIdle = Game.NonPlayableCharacters.AIRS_Boss.Scripts.States.Idle;
using HandStates = Game.NonPlayableCharacters.AIRS_Boss.Hand.States;
using Managed = Game.Combat.Common.Scripts.States.Managed;

namespace Start.Prefabs.Bosses
{
    /// <summary>
    /// The AIRS TV boss as its scene holds it: the TV "AIRS_Boss" (its sprite with the disket,
    /// tube, disket spawn point and dead explosions, a hurt box out of the player's reach, the
    /// talk position) under an NpcFSM whose "Combat" is the AirsBossCombatFsm (Managed, Idle,
    /// BackToIdle, ThrowingDiskets, Dead, and its "DisketPool" of saws); its two hands, children
    /// of the TV and off until the director's intro (each an AirsBossHand with its sprite, hit
    /// box, hurt box and shadow, and its states); its minion spawner of AIRS robots; and the CombatDirector with the background,
    /// the boss's life bar, the player's life bar and the cinematic, which tells the director it
    /// has finished after its length.
    /// </summary>
    public static class AirsBoss
    {
        /// <summary>The boss's life, taken by hits on its vulnerable hands.</summary>
        public const int Life = 60;

        /// <summary>The cinematic's length in seconds.</summary>
        public const float CinematicLength = 3f;

        public static CombatDirector Build()
        {
            var clips = Clips.Collection(Clips.Loop("Idle"), Clips.Loop("Idle1"), Clips.Once("Attack"), Clips.Once("Hurt", 2), Clips.Loop("Talk"),
                Clips.Loop("Dying"), Clips.Once("Dead"));
            var body = Enemy.Body("AIRS_Boss", Life, clips, new Vector2(4f, 3f));
            // The TV floats over the floor: its hurt box sits on its screen, above where the player reaches.
            body.transform.Find("NpcSprite/HurtBox").localPosition = new Vector3(0f, 10f);
            var sprite = body.transform.Find("NpcSprite").gameObject;
            RastFighting.Renderer(Child(sprite, "Disket"));
            RastFighting.Renderer(Child(sprite, "Tube"));
            Child(sprite, "DisketSpawnPoint").transform.localPosition = new Vector3(0f, -1f);
            Explosions(Child(sprite, "DeadExplosions"), 6);
            Child(body, "TalkPosition").transform.localPosition = new Vector3(0f, 3f);

            // A robot, as the AIRS robots are; its clips are those of its exploring machine too.
            var machine = Enemy.Machine<AirsBossCombatFsm>(body, clips, NpcCombatFSM.EnemyType.AIRS_Wrestler, clips);
            machine.initialStateName = AirsBossCombatFsm.BossStates.MANAGED;
            machine.showInEnemyFaceBar = false;
            // The hands' hits play the boss's sounds by their asset events.
            machine.onHitSound.soundAssetEvent = Sound("Hit");
            machine.onDeadSound.soundAssetEvent = Sound("Death");
            Enemy.State<Managed>(machine, AirsBossCombatFsm.BossStates.MANAGED);
            var idle = Enemy.State<BossIdle>(machine, AirsBossCombatFsm.BossStates.IDLE);
            Set(idle, "_amplitudeX", 4f);
            Set(idle, "_baseYPos", 0.7f);
            machine.idleState = idle;
            Enemy.State<BackToSineMovement>(machine, AirsBossCombatFsm.BossStates.BACK_TO_IDLE).idleStatus = idle;
            Enemy.State<ThrowingDiskets>(machine, AirsBossCombatFsm.BossStates.THROWING_DISKETS);
            Enemy.State<BossDead>(machine, AirsBossCombatFsm.BossStates.DEAD).deadSoundEvent = new AK.Wwise.Event("SFX_AIRS_Boss_Dead");
            CombatPools.Pool(machine.gameObject, "DisketPool", CombatElements.Saw(), 4);
            machine.leftHand = Hand(body, "LeftHand", -1);
            machine.rightHand = Hand(body, "RightHand", 1);
            // From level 2 on, the AIRS robots come in as minions, two at a time.
            machine.minionSpawner = Spawner.Build(2, false, Enemy.Prefab(AirsRobots.Wrestler(Vector3.zero)), Enemy.Prefab(AirsRobots.Hacksaw(Vector3.zero)));
            var scenery = new GameObject("ScenarioExplosions");
            machine.scenarioExplosions = Explosions(scenery, 8);
            machine.scenarioExplosions.withCameraShake = true;
            scenery.SetActive(false);
            var npc = Enemy.Root<NpcFSM>(body);
            Enemy.Place(body, new Vector3(0f, 0.7f));

            var director = new GameObject("CombatDirector");
            director.SetActive(false);
            var combatDirector = director.AddComponent<CombatDirector>();
            combatDirector.bossGameObject = body;
            combatDirector.bossCombatFsm = machine;
            combatDirector.leftHand = machine.leftHand;
            combatDirector.rightHand = machine.rightHand;
            var background = new GameObject("Background");
            RastFighting.Renderer(background);
            combatDirector.backgroundAutoTextureOffset = background.AddComponent<AutoTextureOffset>();
            combatDirector.introSprite = Resources.Load<Sprite>("AIRS/BossIntro");
            combatDirector.bossSpriteRenderer = sprite.GetComponent<SpriteRenderer>();
            combatDirector.bossSpriteAnimator = sprite.GetComponent<SpriteAnimator>();
            var lifeBar = BossArena.LifeBar();
            lifeBar.SetActive(false);
            combatDirector.bossLifeBarUpdater = lifeBar.AddComponent<BossLifeBarUpdater>();
            combatDirector.bossLifeBarUpdater.npcFsm = npc;
            combatDirector.bossLifeBarUpdater.lifeBarUI = lifeBar.transform;
            lifeBar.SetActive(true);
            combatDirector.playerLifeBar = CombatHud.Build();
            combatDirector.bossCinematicGameObject = Cinematic(director);
            foreach (var name in new[] { "musicEvent", "cinematicEvent", "splashHandSoundEvent", "appearBossSoundEvent" })
                typeof(CombatDirector).GetField(name).SetValue(combatDirector, new AK.Wwise.Event("AIRS_Boss_" + name));
            director.SetActive(true);
            return combatDirector;
        }

        /// <summary>
        /// A hand: its "NpcSprite" (hit box, hurt box, shadow), the smoke its slam leaves, and its
        /// states: idle beside the TV on its side, the splash and drag attacks, vulnerable on the
        /// ground, back to the TV (also after a punch), paused and dead.
        /// </summary>
        static AirsBossHand Hand(GameObject boss, string name, int side)
        {
            var hand = Child(boss, name);
            hand.SetActive(false);
            hand.transform.localPosition = new Vector3(8f * side, -4f);
            var sprite = Child(hand, "NpcSprite");
            RastFighting.Renderer(sprite);
            sprite.AddComponent<SpriteAnimator>().collection = Clips.Collection(Clips.Loop("Hand_Idle"), Clips.Once("Hand_Punch_Prepare"),
                Clips.Once("Hand_Punch_Perform", 2), Clips.Once("Hand_Drag_Prepare"), Clips.Loop("Hand_Drag_Perform", 2), Clips.Once("Hand_Drag_Recover"), Clips.Loop("Vulnerable"));
            var hitBox = RastFighting.HitBox(sprite, "HitBox", new Vector2(0f, 0.5f), new Vector2(2.5f, 1.5f));
            hitBox.gameObject.SetActive(true);
            hitBox.gameObject.AddComponent<HitBoxComponent>().damage = 10;
            RastFighting.HurtBox(sprite, new Vector2(2.5f, 2f));
            RastFighting.Renderer(Child(sprite, "SpriteShadow"));
            var component = hand.AddComponent<AirsBossHand>();
            component.smokePrefab = new GameObject(name + "Smoke");
            component.spriteMaterial = new Material(Shader.Find("Sprites/Default"));

            var states = Child(hand, "States");
            var idle = Child(states, AirsBossHand.States.IDLE).AddComponent<HandStates.Idle>();
            Set(idle, "_baseXDistance", 8f * side);
            Set(idle, "_baseYDistance", -4f);
            Set(idle, "_baseSpriteVerticalPosition", 2f);
            Set(idle, "_timeSeed", side);
            var splash = Child(states, AirsBossHand.States.SPLASH_ATTACK).AddComponent<HandStates.SplashAttack>();
            splash.prepareSound = Sound("Splash_Prepare");
            splash.performSound = Sound("Splash_Perform");
            splash.hitSoundEvent = Sound("Splash_Hit");
            splash.hitGroundEvent = Sound("Splash_Ground");
            var drag = Child(states, AirsBossHand.States.DRAG_ATTACK).AddComponent<HandStates.DragAttack>();
            // Prepared 10 above this mark: over the floor, higher than the player walks.
            drag.prepareAttackPositionTr = Child(drag.gameObject, "PrepareAttackPosition").transform;
            drag.prepareAttackPositionTr.position = new Vector3(0f, -7f);
            drag.prepareEvent = Sound("Drag_Prepare");
            drag.performEvent = Sound("Drag_Perform");
            drag.recoverLandedEvent = Sound("Drag_Landed");
            drag.hitEvent = Sound("Drag_Hit");
            Child(states, AirsBossHand.States.VULNERABLE).AddComponent<HandStates.Vulnerable>();
            Child(states, AirsBossHand.States.RECOVER_FROM_PUNCH).AddComponent<HandStates.ReturnToTv>().idleStatus = idle;
            Child(states, AirsBossHand.States.BACK_TO_TV).AddComponent<HandStates.ReturnToTv>().idleStatus = idle;
            Child(states, AirsBossHand.States.PAUSED);
            Child(states, AirsBossHand.States.DEAD).AddComponent<HandStates.Dead>().hitGroundEvent = Sound("Hand_Dead");
            return component;
        }

        /// <summary>Explosions turned on one by one under "Elements".</summary>
        static Explosions Explosions(GameObject parent, int count)
        {
            var elements = Child(parent, "Elements");
            for (int i = 0; i < count; i++) Child(elements, "Explosion" + i).transform.localPosition = new Vector3(i % 3 - 1f, i / 3);
            return parent.AddComponent<Explosions>();
        }

        /// <summary>
        /// The cinematic the director turns on the first time in a session: after its length its
        /// cause and effect tells the director it has finished.
        /// </summary>
        static GameObject Cinematic(GameObject director)
        {
            var cinematic = new GameObject("BossCinematic");
            cinematic.SetActive(false);
            var wait = cinematic.AddComponent<SensorWaitingTime>();
            wait.timeToWait = CinematicLength;
            var causeAndEffect = cinematic.AddComponent<CauseAndEffect>();
            causeAndEffect.id = "AirsBossCinematic";
            causeAndEffect.mySensors = new Sensor[] { wait };
            causeAndEffect.autoDisableAfterEffect = true;
            var finished = cinematic.AddComponent<EffectSendMessage>();
            finished.gameObjectReference = director;
            finished.message = "OnCinematicFinished";
            causeAndEffect.effects = new Effect[] { finished };
            return cinematic;
        }

        static AK.Wwise.Event Sound(string name) => new AK.Wwise.Event("SFX_AIRS_Boss_" + name);

        /// <summary>Sets a field the prefab serialises (private ones too).</summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
