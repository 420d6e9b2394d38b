using Start.Prefabs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// Rast's room, where New Game begins: the gameplay root, the player, and the room's
    /// interactive elements and cause and effects.
    /// </summary>
    public static class RastRoom
    {
        public static void Register()
        {
            EngineLoop.AddScene("RastRoom", () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
                Triggers();
            });
        }

        /// <summary>
        /// The room's item puzzle: walking onto the tools at x 3 picks up the screwdriver and the
        /// empty flashlight, once; the screwdriver used on the locker at x -2.5 opens it (the
        /// screwdriver goes, a battery comes); once the flashlight is made, the game saves.
        /// </summary>
        static void Triggers()
        {
            var triggers = GameObject.Find("Triggers");
            var tools = CauseEffect(triggers, "PickUpTools", new Vector3(3f, 0f, 0f));
            tools.AddComponent<BoxCollider2D>().isTrigger = true;
            var player = tools.AddComponent<SensorColliderDetects>();
            player.idToDetect = "Rast";
            tools.GetComponent<CauseAndEffect>().mySensors = new Sensor[] { player };
            Effects(tools, Add(tools, "Screwdriver"), Add(tools, "EmptyFlashlight"));

            var locker = CauseEffect(triggers, "OpenLocker", Vector3.zero);
            var screwdriver = locker.AddComponent<EffectRemoveObjectFromInventory>();
            screwdriver.object_id = "Screwdriver";
            screwdriver.amount = 1;
            Effects(locker, screwdriver, Add(locker, "Battery"));
            locker.SetActive(false);
            Element("Locker", new Vector3(-2.5f, 0f, 0f)).objectsToUseHere = new[] { new InvetoryObjectToUse { name = "Screwdriver", causeAndEffect = locker.GetComponent<CauseAndEffect>() } };

            var flashlight = CauseEffect(triggers, "FlashlightMade", Vector3.zero);
            var made = flashlight.AddComponent<SensorAvailabilityInCurrentInventory>();
            made.item = "Flashlight";
            made.amount = 1;
            flashlight.GetComponent<CauseAndEffect>().mySensors = new Sensor[] { made };
            Effects(flashlight, flashlight.AddComponent<EffectSaveGameStatus>());

            Effect Add(GameObject go, string item)
            {
                var add = go.AddComponent<EffectAddObjectToInventory>();
                add.object_id = item;
                add.amount = 1;
                return add;
            }
        }

        /// <summary>A cause and effect under Triggers that fires once and switches itself off; sensors and effects are set after.</summary>
        static GameObject CauseEffect(GameObject triggers, string id, Vector3 position)
        {
            var go = Child(triggers, id);
            go.transform.position = position;
            var cause = go.AddComponent<CauseAndEffect>();
            cause.id = id;
            cause.mySensors = new Sensor[0];
            cause.autoDisableAfterEffect = true;
            return go;
        }

        static void Effects(GameObject go, params Effect[] effects)
        {
            go.GetComponent<CauseAndEffect>().effects = effects;
        }

        /// <summary>An interactive element under InteractiveElementsGroup: its trigger, the UIParent and TalkPosition it finds, and its interaction icon.</summary>
        static InteractiveElement Element(string id, Vector3 position)
        {
            var go = Child(GameObject.Find("InteractiveElementsGroup"), id);
            go.transform.position = position;
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            Child(go, "UIParent");
            Child(go, "TalkPosition");
            var element = go.AddComponent<InteractiveElement>();
            element.id = id;
            var icon = new GameObject("InteractionIcon");
            var view = icon.AddComponent<InteractionIcon>();
            view.iconImage = icon.AddComponent<Image>();
            view.text = Child(icon, "Text").AddComponent<TextMeshProUGUI>();
            EngineLoop.AddResource("InteractionIcon", icon);
            element._interactionIconGO = icon;
            return element;
        }
    }
}
