using System.Linq;
using Game.CauseEffect;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using UnityEngine.Playables;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The cinematics: in every gameplay scene, the camera group's full-screen cinematic sprite
    /// (the first SpriteRenderer under it, with its backdrop, animator and SpriteToCameraSize, all
    /// off until a cinematic plays) and the camera's CinematicCameraState; in the hall, the
    /// window's in-game cinematic with its timeline and the full-screen "Ending" at the hall's end,
    /// which leads to the demo end.
    /// </summary>
    public static class Cinematics
    {
        public static void Sprite()
        {
            var sprite = Child(GameObject.Find("CameraGroup"), "CinematicSprite");
            var renderer = sprite.AddComponent<SpriteRenderer>();
            renderer.sprite = Resources.Load<Sprite>("Cinematics/Blank");
            renderer.enabled = false;
            Child(sprite, "Back").AddComponent<SpriteRenderer>().enabled = false;
            sprite.AddComponent<SpriteToCameraSize>().enabled = false;
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = renderer;
            animator.collection = ScriptableObject.CreateInstance<AnimationsCollection>();
            Child(GameObject.Find("CameraGroup/CameraStatesManager/States"), "CinematicCameraState").AddComponent<CinematicCameraState>();
        }

        /// <summary>
        /// The hall's cinematics. At the window (10, 2), E: an in-game cinematic whose camera
        /// pans to the skyline (16, 8) and zooms to 4 over 1.5 s while the "HallWindowTimeline"
        /// (3 s) plays; 3 s later play goes back to exploration and the camera follows the player
        /// again. At the hall's end (x 18): the demo's ending (Ending).
        /// </summary>
        public static void Hall()
        {
            var window = Scenes.RastRoom.CauseEffect("HallWindow", typeof(EffectGameDirectorChangeState), typeof(EffectCameraMoveTo), typeof(EffectStartPlayable), typeof(EffectSetGameObjectActive)).GetComponent<CauseAndEffect>();
            InteractionUI.Element("Hall_Window", new Vector3(10f, 2f), new Vector2(1.5f, 1f)).directAction = window.gameObject;
            window.GetComponent<EffectGameDirectorChangeState>().targetState = EffectGameDirectorChangeState.DirectorStates.InGameCinematicState;
            var pan = window.GetComponent<EffectCameraMoveTo>();
            pan.target = new GameObject("SkylineView").transform;
            pan.target.position = new Vector3(16f, 8f);
            pan.timeToMove = pan.zoomTime = 1.5f;
            pan.zoomAble = true;
            pan.zoom = 4f;
            var timeline = new GameObject("HallWindowTimeline").AddComponent<PlayableDirector>();
            timeline.duration = 3.0;
            timeline.gameObject.SetActive(false);
            window.GetComponent<EffectStartPlayable>().director = timeline;
            var back = Zones.Cause("HallWindowBack");
            var wait = back.gameObject.AddComponent<SensorWaitingTime>();
            wait.timeToWait = 3f;
            back.mySensors = new Sensor[] { wait };
            Zones.Effect<EffectGameDirectorChangeState>(back).targetState = EffectGameDirectorChangeState.DirectorStates.ExplorationState;
            var follow = Zones.Effect<EffectFsmChangeState>(back);
            follow.fsm = Object.FindObjectOfType<CameraStatesManager>();
            follow.state = CameraStatesManager.FOLLOWING_CHARACTER_STATE;
            back.autoDisableAfterEffect = true;
            back.gameObject.SetActive(false);
            window.GetComponent<EffectSetGameObjectActive>().gameobjects = new[] { back.gameObject };
            window.GetComponent<EffectSetGameObjectActive>().setActive = true;

            var end = Zones.Cause("HallEnd", Zones.Area("HallEndArea", new Vector2(18f, 0f), new Vector2(1f, 4f)));
            end.autoDisableAfterEffect = true;
            Ending(end);
        }

        /// <summary>
        /// The demo's ending, run by the given cause and effect: its EffectSelectCinematicToPlay
        /// plays the full-screen "Ending" (24 frames at 12 fps, its music cue on the first frame)
        /// in the director's CinematicState, and the ending's cause and effect, "DemoEnd", unlocks
        /// THE_END and shows the demo end.
        /// </summary>
        public static void Ending(CauseAndEffect cause)
        {
            var frames = Enumerable.Range(0, 24).Select(i => new SpriteAnimator.AnimationFrame
                { sprite = Resources.Load<Sprite>("Cinematics/Ending_" + i), duration = 1, triggers = new SpriteAnimator.AnimationTrigger[0] }).ToArray();
            frames[0].triggers = new[] { new SpriteAnimator.AnimationTrigger { frame = 0, stringValue = "MUS_Ending" } };
            GameObject.Find("CameraGroup/CinematicSprite").GetComponent<SpriteAnimator>().collection.animations = new[]
            {
                new SpriteAnimator.Animation("Ending") { frames = frames, loopSettings = new SpriteAnimator.LoopSettings { loopType = SpriteAnimator.LoopSettings.LoopType.Once } },
            };
            var select = Zones.Effect<EffectSelectCinematicToPlay>(cause);
            select.animation = "Ending";
            select.causeEffect = "DemoEnd";
            Zones.Effect<EffectGameDirectorChangeState>(cause).targetState = EffectGameDirectorChangeState.DirectorStates.CinematicState;
            var demoEnd = Scenes.RastRoom.CauseEffect("DemoEnd", typeof(EffectSendAchievementEND), typeof(EffectSetGameObjectActive));
            var show = demoEnd.GetComponent<EffectSetGameObjectActive>();
            show.gameobjects = new[] { DemoEndUI.Build() };
            show.setActive = true;
        }
    }
}
