using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The exploration UI that every gameplay scene holds, by the names Selectors/Cache.cs finds:
    /// "InteractionUI" (InteractionElementsUI with its TalkTo, Touch, LookAt and Cancel icons),
    /// "ConversationElementsUI" (speaker, text and the close hint) and "ChoiceElementsUI" (four
    /// options with their boxes); and the prefabs the exploration instantiates: an interactive
    /// element's InteractionIcon and EffectLaunchComment's CommentText.
    /// </summary>
    public static class InteractionUI
    {
        static GameObject icon;
        static GameObject comment;

        /// <summary>Builds the interaction menu, the conversation box and the choice box.</summary>
        public static void Build()
        {
            var ui = Child(new GameObject("InteractionUI"), "InteractionElementsUI");
            ui.AddComponent<UIscreenPosition>().interactivePanel = true;
            var menu = Child(ui, "ParentElementsUI");
            menu.AddComponent<Animator>();
            foreach (var name in new[] { "TalkTo", "Touch", "LookAt", "Cancel" }) Child(menu, name).AddComponent<Image>();
            ui.AddComponent<InteractionElementsUI>().parentElementsUI = menu;

            var conversation = new GameObject("ConversationElementsUI");
            conversation.AddComponent<UIscreenPosition>();
            var box = Child(conversation, "ParentElementsUI");
            var texts = conversation.AddComponent<ConversationElementsUI>();
            texts.parentElementsUI = box;
            texts.speakerText = Child(box, "Speaker").AddComponent<Text>();
            texts.conversationText = Child(box, "Text").AddComponent<Text>();
            texts.closeConversation = Child(box, "CloseConversation");

            var choice = new GameObject("ChoiceElementsUI");
            var list = Child(choice, "ParentElementsUI");
            var options = choice.AddComponent<ChoiceElementsUI>();
            options.options = new TMP_Text[4];
            options.optionsBox = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                var option = Child(list, "Option" + (i + 1));
                options.optionsBox[i] = option.AddComponent<Image>();
                options.options[i] = Child(option, "Text").AddComponent<TextMeshProUGUI>();
            }
        }

        /// <summary>
        /// Makes go an interactive element with the given id: its "UIParent" (where its icon and the
        /// menu show), its "TalkPosition" (where the player walks to talk) and its icon prefab.
        /// </summary>
        public static InteractiveElement Element(GameObject go, string id, Vector3 talkPosition)
        {
            Child(go, "UIParent").transform.localPosition = new Vector3(0f, 1.5f);
            Child(go, "TalkPosition").transform.localPosition = talkPosition;
            var element = go.AddComponent<InteractiveElement>();
            element.id = id;
            element.objectsToUseHere = new InvetoryObjectToUse[0];
            element._interactionIconGO = Icon();
            return element;
        }

        /// <summary>An element under InteractiveElementsGroup: a trigger box of the given size at position.</summary>
        public static InteractiveElement Element(string id, Vector3 position, Vector2 size)
        {
            var go = new GameObject(id);
            go.transform.SetParent(GameObject.Find("InteractiveElementsGroup").transform, false);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = true;
            return Element(go, id, new Vector3(0f, -1f));
        }

        /// <summary>The icon an element instantiates: the InteractionIcon with its image and label.</summary>
        static GameObject Icon()
        {
            if (icon != null) return icon;
            icon = new GameObject("InteractionIcon");
            var view = icon.AddComponent<InteractionIcon>();
            view.iconImage = icon.AddComponent<Image>();
            view.text = Child(icon, "Text").AddComponent<TextMeshProUGUI>();
            EngineLoop.AddResource("InteractionIcon", icon);
            return icon;
        }

        /// <summary>EffectLaunchComment's prefab, inactive until the effect has set its text and place.</summary>
        public static GameObject Comment()
        {
            if (comment != null) return comment;
            comment = new GameObject("CommentText");
            comment.SetActive(false);
            comment.AddComponent<CommentText>();
            Child(comment, "Text").AddComponent<Text>();
            EngineLoop.AddResource("CommentText", comment);
            return comment;
        }
    }
}
