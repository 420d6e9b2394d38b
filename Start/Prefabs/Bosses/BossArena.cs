using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.Combat.DialogBox.Scripts;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs.Bosses
{
    /// <summary>
    /// What the boss scenes share beside the combat scene's parts: the in-game dialog boxes'
    /// pool under "Pools", the boss's life bar (Canvas/Elements with its Bar), the cut-scenes'
    /// timelines with their marks, and the directors' minion spawner.
    /// </summary>
    public static class BossArena
    {
        /// <summary>The combat scene (root, player, arena, pools, HUD) with the dialog boxes' pool.</summary>
        public static void Build(Vector3 player)
        {
            Gameplay.Root();
            Rast.Build(player);
            Arena.Build(-20f, 20f, -6f, 6f);
            // The boss rooms are seen whole: a wider view than the corridors'.
            foreach (var camera in GameObject.Find("CameraGroup").GetComponentsInChildren<Camera>()) camera.orthographicSize = 10f;
            var pools = CombatPools.Build();
            var dialogs = Child(pools, "InGameDialogBox");
            var box = new GameObject("InGameDialogBox");
            box.AddComponent<InGameDialogBox>().text = Child(box, "Text").AddComponent<TMPro.TextMeshPro>();
            CombatPools.Pool(dialogs, "Boxes", box, 3);
            dialogs.AddComponent<InGameDialogBoxPool>();
        }

        /// <summary>
        /// Scenery at the arena's sides (x -side and side), beyond what the camera shows: what flies
        /// along the ground, the player thrown too, stops there.
        /// </summary>
        public static void Scenery(float side)
        {
            foreach (var dir in new[] { -1, 1 })
            {
                var scenery = new GameObject(dir < 0 ? "LeftScenery" : "RightScenery") { layer = LayerSettings.Layer("Scenario") };
                scenery.transform.position = new Vector3(side * dir, 0f);
                scenery.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 30f);
            }
        }

        /// <summary>A boss life bar: "Canvas/Elements" holding its "Bar".</summary>
        public static GameObject LifeBar()
        {
            var bar = new GameObject("BossLifeBar");
            var elements = Child(Child(bar, "Canvas"), "Elements");
            elements.AddComponent<RectTransform>();
            Child(elements, "Bar").AddComponent<Image>().fillAmount = 1f;
            return bar;
        }

        /// <summary>A cut-scene's timeline of the given length, with a mark child per name at its position.</summary>
        public static PlayableDirector Timeline(string name, double duration, params (string path, Vector3 position)[] marks)
        {
            var director = new GameObject(name).AddComponent<PlayableDirector>();
            director.duration = duration;
            foreach (var (path, position) in marks)
            {
                var mark = director.gameObject;
                foreach (var part in path.Split('/')) mark = Child(mark, part);
                mark.transform.position = position;
            }
            return director;
        }

        /// <summary>A directors' minion spawner that waits for its Play; with no room for minions it spawns none.</summary>
        public static MinionSpawner Spawner()
        {
            var spawner = new GameObject("MinionSpawner").AddComponent<MinionSpawner>();
            spawner.startAutomatically = false;
            spawner.maxMinions = 0;
            return spawner;
        }
    }
}
