using Rewired;
using ScrapRiders.GameGUI.AutoSaveWarnUI;
using ScrapRiders.GameGUI.ControllerDisconnected;
using Start.Cyvano;
using TMPro;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The game's first scene: the studio logo, whose "NormalLogo" clip calls LogoController's
    /// OnSoundPointReached at 1 s and OnAnimationFinished at 3 s, which loads MainMenu. Registers
    /// too the prefabs that the game's start hooks load: "Rewired Input Manager",
    /// "ControllerDisconnectedUI", "AutoSaveWarnUI" and the camera transitions' manager.
    /// </summary>
    public static class Logo
    {
        public static void Register()
        {
            CyvanoDemo.RegisterManager();
            var rewired = new GameObject("Rewired Input Manager");
            rewired.AddComponent<InputManager>();
            EngineLoop.AddResource("Rewired Input Manager", rewired);

            var disconnected = new GameObject("ControllerDisconnectedUI");
            disconnected.AddComponent<Canvas>();
            Child(disconnected, "NotificationText").AddComponent<TextMeshProUGUI>();
            disconnected.AddComponent<ControllerDisconnectedUI>();
            EngineLoop.AddResource("ControllerDisconnectedUI", disconnected);

            // The warning shows on each save; its clip's end hides it again through the relay.
            var autoSave = new GameObject("AutoSaveWarnUI");
            autoSave.AddComponent<Canvas>();
            var warnUI = autoSave.AddComponent<AutoSaveWarnUI>();
            var animation = Child(autoSave, "Animation");
            animation.AddComponent<AutoSaveWarnUIAnimation>().autoSaveWanUI = warnUI;
            animation.AddComponent<Animator>().runtimeAnimatorController = Controller(Clip("AutoSaveWarn", 2f, (2f, "OnAnimationFinished")));
            EngineLoop.AddResource("AutoSaveWarnUI", autoSave);

            EngineLoop.AddScene("Logo", () =>
            {
                GameLog.Follow();
                CyvanoDemo.MainCamera();
                var logo = new GameObject("Logo");
                logo.AddComponent<Animator>().runtimeAnimatorController =
                    Controller(Clip("NormalLogo", 3.5f, (1f, "OnSoundPointReached"), (3f, "OnAnimationFinished")));
                logo.AddComponent<LogoController>();
            });
        }

        /// <summary>A child of parent with the given name.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>A clip of the given length that calls each named function at its time.</summary>
        public static AnimationClip Clip(string name, float length, params (float time, string function)[] events)
        {
            var clip = new AnimationClip { name = name, length = length };
            clip.events = System.Array.ConvertAll(events, e => new AnimationEvent { time = e.time, functionName = e.function });
            return clip;
        }

        public static RuntimeAnimatorController Controller(params AnimationClip[] clips)
        {
            return new RuntimeAnimatorController { animationClips = clips };
        }
    }
}
