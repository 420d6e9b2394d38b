/*
 * Registers the third camera-transition demo as a scene that makes the main camera, a canvas and
 * the demo component with a SequenceBuilder. The builder's steps are filled in code: a horizontal
 * distortion transition, a callback into the demo, the same transition played backwards, then a
 * final callback. Each step picks its transition type by its index in TransitionTypes.GetList().
 */
using CYVANO.FancyCameraTransitions.Transitions;
using CYVANO.FancyCameraTransitions.Visual;
using Start.Cyvano;
using UnityEngine;
using UnityEngine.Events;

namespace Start.Scenes
{
    /// <summary>
    /// The camera transitions' third demo: a sequence built without code by a SequenceBuilder, whose
    /// callback steps call Example3's SequenceCallback and OnSequenceFinished.
    /// </summary>
    public static class Example3
    {
        public static void Register()
        {
            // The manager is registered before the scene, once per Register call.
            CyvanoDemo.RegisterManager();
            EngineLoop.AddScene("Example3", () =>
            {
                CyvanoDemo.Log();
                var camera = CyvanoDemo.MainCamera();
                new GameObject("Canvas");
                var demo = new GameObject("Example3").AddComponent<FancyCameraTransitions_Demo.Example3>();
                var builder = demo.gameObject.AddComponent<SequenceBuilder>();
                builder.sequenceCamera = camera;
                builder.steps = new System.Collections.Generic.List<Step>
                {
                    Transition(typeof(DistortionLinearHorizontal), false),
                    Callback(demo.SequenceCallback),
                    Transition(typeof(DistortionLinearHorizontal), true),
                    Callback(demo.OnSequenceFinished),
                };
            });
        }

        static Step Transition(System.Type type, bool backwards)
        {
            // Each transition lasts 1 second in black; backwards only sets playBackwards on the
            // same type.
            return new Step { typeSelected = TransitionTypes.GetList().IndexOf(type), duration = 1f, color = Color.black, playBackwards = backwards };
        }

        static Step Callback(UnityAction call)
        {
            // Each callback step gets its own new UnityEvent, so the two callbacks never share
            // listeners.
            var step = new Step { typeSelected = TransitionTypes.GetList().IndexOf(typeof(CYVANO.FancyCameraTransitions.Transitions.Callback)), callback = new UnityEvent() };
            step.callback.AddListener(call);
            return step;
        }
    }
}
