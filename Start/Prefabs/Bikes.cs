using Game.Scripts.Components.SpriteAnimations;
using Game.Vehicles;
using Services.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// Rast's bike where a gameplay scene keeps it: the interactive element
    /// "InteractiveElement-RastBike" (id "RastBike") with its mount and dismount clips, whose direct
    /// action (the interaction key by the bike) starts the bike map; under Triggers that action and
    /// the "LaunchBikeMap" spawner (the point the player walks to before mounting and arrives at by
    /// the map, whose scene change the map's destinations use); and the "BikeMap" UI.
    /// </summary>
    public static class Bikes
    {
        /// <summary>The mount clip's frame that seats the rider, as RastBike listens for it.</summary>
        const string Mounted = "Rast_Mounted_In_Bike";

        /// <summary>The map's destinations, as BikeMapElementsUI names their buttons, top to bottom.</summary>
        static readonly string[] destinations =
        {
            "SRBaseDesert", "BakersDumpFarm", "ClayBarDesert", "UberCityGates", "UberCityIronPinUps", "UberCityVikings",
            "UberCityAIRS", "BlackWarriorsEntrance", "Exit",
        };

        /// <summary>The bike at the given point; the player mounts from one unit to its left.</summary>
        public static RastBike Stop(Vector3 at)
        {
            var bike = new GameObject("InteractiveElement-RastBike");
            bike.transform.SetParent(GameObject.Find("InteractiveElementsGroup").transform, false);
            bike.transform.position = at;
            var box = bike.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1.5f, 1f);
            var sprite = Child(bike, "Sprite");
            sprite.AddComponent<SpriteRenderer>();
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.collection = Rast.Animations("Empty", "MountBike", "DismountBike");
            animator.initialAnimation = "Empty";
            foreach (var clip in animator.collection.animations)
                if (clip.name != "Empty") clip.loopSettings.loopType = SpriteAnimator.LoopSettings.LoopType.Once;
            animator.collection.GetAnimationByName("MountBike").frames[2].triggers =
                new[] { new SpriteAnimator.AnimationTrigger { frame = 2, stringValue = Mounted } };

            var triggers = GameObject.Find("Triggers");
            var launch = Child(triggers, "LaunchBikeMap");
            launch.transform.position = at + Vector3.left;
            var spawner = launch.AddComponent<CauseAndEffect>();
            spawner.id = "LaunchBikeMap";
            spawner.mySensors = new Sensor[0];
            var change = launch.AddComponent<EffectChangeScene>();
            change.transitionId = "LaunchBikeMap";
            change.positionToSpawn = launch.transform;
            spawner.effects = new Effect[] { change };
            launch.SetActive(false);

            var start = Child(triggers, "RastBike_StartBikeMap");
            var cause = start.AddComponent<CauseAndEffect>();
            cause.id = "RastBike_StartBikeMap";
            cause.mySensors = new Sensor[0];
            cause.autoDisableAfterEffect = true;
            cause.effects = new Effect[] { start.AddComponent<EffectStartBikeMap>() };
            start.SetActive(false);
            InteractionUI.Element(bike, "RastBike", new Vector3(-1f, 0f)).directAction = start;

            Map();
            return bike.AddComponent<RastBike>();
        }

        /// <summary>
        /// "BikeMap": under ParentElementsUI its event system, a button for each destination under
        /// Locations (choosing one travels), the travel hint under Buttons/Submit and the
        /// destination's title.
        /// </summary>
        public static BikeMapElementsUI Map()
        {
            var map = new GameObject("BikeMap");
            map.AddComponent<Canvas>();
            var ui = map.AddComponent<BikeMapElementsUI>();
            var parent = Child(map, "ParentElementsUI");
            var events = Child(parent, "EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();
            var locations = Child(parent, "Locations");
            for (int i = 0; i < destinations.Length; i++)
            {
                var location = Child(locations, destinations[i]);
                location.AddComponent<RectTransform>().anchoredPosition = new Vector2(0f, -60f * i);
                var button = location.AddComponent<Button>();
                // Exit has no scene: its button leaves the map as the cancel key does.
                if (destinations[i] != "Exit") button.onClick.AddListener(ui.ChangeScene);
                else button.onClick.AddListener(() => Exit(ui));
            }
            var submit = Child(Child(parent, "Buttons"), "Submit");
            submit.AddComponent<Image>();
            Child(submit, "Label").AddComponent<TextMeshProUGUI>().text = "Travel";
            ui.locationInfo = Child(parent, "LocationInfo").AddComponent<TextMeshProUGUI>();
            return ui;
        }

        /// <summary>
        /// What the cancel key does on the map (BikeMapElementsUI.CloseBikeMap), through the game's
        /// public members: the map hides, the bike's sounds play and the player dismounts.
        /// </summary>
        static void Exit(BikeMapElementsUI ui)
        {
            ui.SetParentElementsActive(false);
            AudioService.PlaySound("SFX_Bike_Rast_Off");
            AudioService.PlaySound("UI_CloseActionDialog");
            SelectorsManager.Player.GetComponentInChildren<BikeMapStateMachine>().GoToBikeExit();
        }

        /// <summary>
        /// The cause and effect that the map's "effect_animation_ending_demo" destination turns on:
        /// the demo's ending (Cinematics.Ending), its cinematic, THE_END and the demo end.
        /// </summary>
        public static void EndingDemo()
        {
            var ending = Scenes.RastRoom.CauseEffect("animation_ending_demo").GetComponent<CauseAndEffect>();
            ending.name = "EndingDemo";
            Cinematics.Ending(ending);
        }
    }
}
