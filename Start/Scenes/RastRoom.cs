using System;
using System.Linq;
using Start.Prefabs;
using StoryNodesTool;
using UnityEngine;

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
                Interactions();
            });
        }

        /// <summary>
        /// The room's story nodes (Resources/StoryNodes/RastRoom.json, imported as the editor does)
        /// and what the player looks at, touches and talks to, along y -2: the poster (look and
        /// touch), the closet (a direct action: its cause and effect comments that it is locked)
        /// and the mechanic (a conversation; lending the screwdriver saves the game).
        /// </summary>
        static void Interactions()
        {
            var storyNodes = GameObject.Find("StoryNodes").transform;
            var importer = storyNodes.GetComponent<StoryNodesImporter>();
            importer.jsonFiles = new[] { Resources.Load<TextAsset>("StoryNodes/RastRoom") };
            importer.Import();
            GameObject Node(string name) => storyNodes.Find("RastRoom_" + name).gameObject;

            var poster = InteractionUI.Element("RastRoom_Poster", new Vector3(-3f, -2f), new Vector2(1.5f, 1f));
            poster.lookAt = Node("poster_look");
            poster.interactWith = Node("poster_touch");

            var closet = InteractionUI.Element("RastRoom_Closet", new Vector3(2f, -2f), new Vector2(1f, 1f));
            closet.directAction = CauseEffect("RastRoom_ClosetLocked", typeof(EffectPlayerFreeMove), typeof(EffectLaunchComment));
            var comment = closet.directAction.GetComponent<EffectLaunchComment>();
            comment.commentPrefab = InteractionUI.Comment();
            comment.commentPosition = closet.transform.Find("UIParent");
            comment.commentText = "Locked. The key is long gone.";
            CauseEffect("RastRoom_SaveAfterTalk", typeof(EffectSaveGameStatus));

            ExploreNpc.Build("Mechanic", new Vector3(5.5f, -2.25f)).talkTo = Node("mechanic_start");
        }

        /// <summary>
        /// An inactive cause and effect under Triggers with no sensors: once enabled it runs the
        /// given effects, in order, at its next update, then disables itself.
        /// </summary>
        static GameObject CauseEffect(string id, params Type[] effects)
        {
            var go = new GameObject(id);
            go.transform.SetParent(GameObject.Find("Triggers").transform, false);
            var causeEffect = go.AddComponent<CauseAndEffect>();
            causeEffect.id = id;
            causeEffect.mySensors = new Sensor[0];
            causeEffect.autoDisableAfterEffect = true;
            causeEffect.effects = effects.Select(type => (Effect)go.AddComponent(type)).ToArray();
            go.SetActive(false);
            return go;
        }
    }
}
