using Game.CauseEffect;
using Game.Scenario.UberCity.Tabern.Scripts;
using Game.Scenario.UberCity.Tabern.Torch;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters;
using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The Vikings' tavern (Definition.VIKINGS_TAVERN, loaded when the Vikings' street combat
    /// finishes), where the Viking boss is fought: its StartVikingBossCombat director, started
    /// with the scene, with the dark, the four torches, the howling crowd, the jail that drops,
    /// Rodgar talking and Jotun seated, the ensemble of Jotun and the dwarf that roars, the
    /// cause and effect of the cinematic that sets up the combat, the boss (off until then),
    /// his life bar, the minion spawner with axe and shield men, the two guards' markers and
    /// pools, and the spikes on the walls; the director ends by loading BlackWarriorsOffice, a
    /// plain gameplay scene here.
    /// </summary>
    public static class UberCityTabern
    {
        public static void Register()
        {
            EngineLoop.AddScene("UberCityTabern", () =>
            {
                BossArena.Build(new Vector3(-8f, 0f));
                var boss = VikingBoss.Build(new Vector3(6f, 0f));
                boss.transform.SetParent(GameObject.Find("NpcGroup").transform);
                boss.SetActive(false);
                VikingBoss.Spikes(-19f, 19f);
                // The tavern's walls, where the charge and the thrown dwarf stop.
                foreach (var (x, y, width, height) in new[] { (-20.5f, 0f, 0.6f, 30f), (20.5f, 0f, 0.6f, 30f), (0f, 6.5f, 42f, 0.6f), (0f, -6.5f, 42f, 0.6f) })
                {
                    var wall = new GameObject("Wall") { layer = LayerSettings.Layer("Wall") };
                    wall.transform.position = new Vector3(x, y);
                    wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
                }
                // The director's camera, between the player and the boss or the dwarf.
                Child(GameObject.Find("CameraGroup/CameraStatesManager/States"), "Managed").AddComponent<Game.Scripts.Camera.StateMachine.Managed>();

                var go = new GameObject("StartVikingBossCombat");
                go.SetActive(false);
                var director = go.AddComponent<StartVikingBossCombat>();
                director.scenarioDark = new GameObject("ScenarioDark");
                foreach (var side in new[] { "Left", "Right" }) RastFighting.Renderer(Child(director.scenarioDark, side)).color = Color.black;
                director.rodgarTalk = new GameObject("RodgarTalk");
                director.jotunSeated = new GameObject("JotunSeated");
                director.dwarfAndJotunEnsembleObject = new GameObject("DwarfAndJotunEnsemble");
                director.dwarfAndJotunEnsembleObject.transform.position = new Vector3(6f, 0f);
                var ensemble = Child(director.dwarfAndJotunEnsembleObject, "Sprite").AddComponent<SpriteAnimator>();
                ensemble.spriteRenderer = RastFighting.Renderer(ensemble.gameObject);
                ensemble.collection = Clips.Collection(Clips.Once("Ensemble", 24), Clips.Once("Roar", 12));
                ensemble.playAnimationOnStart = "Ensemble";
                director.dwarfAndJotunEnsembleObject.SetActive(false);
                director.vikingBossGameObject = boss;
                director.doorTr = new GameObject("Door").transform;
                director.publicHowl = new GameObject("PublicHowl");
                director.publicHowl.SetActive(false);
                director.bossLifeBarGameObject = BossArena.LifeBar();
                director.bossLifeBarGameObject.SetActive(false);
                director.jail = new GameObject("Jail");
                director.jail.transform.localPosition = new Vector3(6f, 8f);
                director.minionSpawner = Spawner.Minions(2, false, Enemy.Prefab(Vikings.AxeMan(Vector3.zero)), Enemy.Prefab(Vikings.ShieldMan(Vector3.zero)));
                director.torches = new Torch[4];
                for (int i = 0; i < 4; i++)
                {
                    var torch = new GameObject("Torch" + i);
                    torch.transform.position = new Vector3(-15f + 10f * i, 6f);
                    Child(torch, "Particles").AddComponent<ParticleSystem>();
                    Child(torch, "Mask");
                    (director.torches[i] = torch.AddComponent<Torch>()).enabled = false;
                }
                director.axeGuard = Guard("AxeGuard", new Vector3(-16f, 3f));
                director.shieldGuard = Guard("ShieldGuard", new Vector3(16f, -3f));
                var pools = GameObject.Find("EnemyPools") ?? new GameObject("EnemyPools");
                director._axePool = CombatPools.Pool(pools, "Viking_AxeMan", Pooled(Vikings.AxeMan(Vector3.zero)), 1);
                director._shieldPool = CombatPools.Pool(pools, "Viking_ShieldMan", Pooled(Vikings.ShieldMan(Vector3.zero)), 1);

                // The cinematic's cause and effect, turned on when the ensemble's animation ends,
                // sets the combat up.
                var cinematic = Child(GameObject.Find("Triggers"), "PlayCinematic");
                cinematic.SetActive(false);
                var causeAndEffect = cinematic.AddComponent<CauseAndEffect>();
                causeAndEffect.id = "VikingBossCinematic";
                causeAndEffect.mySensors = new Sensor[0];
                causeAndEffect.autoDisableAfterEffect = true;
                var setup = cinematic.AddComponent<EffectSendMessage>();
                setup.gameObjectReference = go;
                setup.message = "SetupCombat";
                causeAndEffect.effects = new Effect[] { setup };
                director.playCinematicCauseEffect = cinematic;
                go.SetActive(true);
            });
        }

        /// <summary>A guard's marker: where the pooled guard comes in.</summary>
        static GameObject Guard(string name, Vector3 position)
        {
            var marker = new GameObject(name);
            marker.transform.position = position;
            return marker;
        }

        /// <summary>A guard's prefab for its pool: it comes in fighting.</summary>
        static GameObject Pooled(GameObject guard)
        {
            guard.GetComponentInChildren<NpcFSM>().initialStateName = NpcFSM.States.Combat;
            return Enemy.Prefab(guard);
        }
    }
}
