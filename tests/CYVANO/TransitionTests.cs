/*
 * Exercises the camera transitions end to end inside a simulated engine. Each test builds a scene
 * through Scene, starts a transition from an FCT factory and moves simulated time forward with
 * EngineLoop. It then checks the transition's Progress, IsPlaying and completion callback, or the
 * material held by the camera's TransitionRender. Scene must run first in every test, because the
 * transition calls need the registered Manager and a main camera. Material checks read the _Cutoff
 * float and compare it with Progress, so they rely on the camera having a TransitionRender by the
 * time they read it.
 */
using System.Collections.Generic;
using CYVANO.FancyCameraTransitions;
using Start.Cyvano;
using UnityEngine;
using Xunit;

namespace Tests.CYVANO
{
    public class TransitionTests
    {
        /// <summary>Starts a scene with the main camera, the Manager prefab registered as the demos do.</summary>
        internal static Camera Scene(out List<string> log)
        {
            CyvanoDemo.RegisterManager();
            Camera camera = null;
            log = Engine.Start(() => camera = CyvanoDemo.MainCamera());
            return camera;
        }

        /// <summary>
        /// Reads the material through the camera's TransitionRender on each call, so a test sees
        /// whatever material is current at that moment.
        /// </summary>
        static Material MaterialOf(Camera camera) { return camera.GetComponent<TransitionRender>().TransitionMaterial; }

        [Fact]
        public void TransitionPlaysOverItsDurationAndFiresOnComplete()
        {
            Scene(out _);
            int completed = 0;
            // Play(1f) sets a one-second duration. After 0.5 s progress is near half; the further
            // 0.6 s passes the end, so onComplete has fired exactly once, and a later 0.5 s must
            // not fire it again.
            var transition = FCT.Circular(onComplete: () => completed++).Play(1f);

            EngineLoop.Seconds(0.5f);
            Assert.InRange(transition.Progress, 0.45f, 0.55f);
            Assert.True(transition.IsPlaying);
            Assert.Equal(0, completed);

            EngineLoop.Seconds(0.6f);
            Assert.Equal(1, completed);
            Assert.False(transition.IsPlaying);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void MaskedTransitionCutoffFollowsItsProgress()
        {
            var camera = Scene(out _);
            // A two-second play: after 0.5 s the cutoff equals Progress (about 0.25), and after 1
            // s in total it is about 0.5, so the cutoff follows progress linearly over the
            // duration.
            var transition = FCT.Labyrinth(camera).Play(2f);

            EngineLoop.Seconds(0.5f);
            var material = MaterialOf(camera);
            Assert.Equal(transition.Progress, material.GetFloat("_Cutoff"));
            EngineLoop.Seconds(0.5f);
            Assert.InRange(material.GetFloat("_Cutoff"), 0.45f, 0.55f);
            Assert.Same(Manager.Instance._MaskedShader, material.shader);
            Assert.Equal("Labyrinth", material.GetTexture("_AlphaMask").name);
        }

        [Fact]
        public void BackwardTransitionMirrorsItsCutoffAndStillCompletes()
        {
            var camera = Scene(out _);
            bool completed = false;
            var transition = FCT.Spiral(camera).SetBackwards(true).OnComplete(() => completed = true).Play(1f);

            EngineLoop.Seconds(0.25f);
            // Played backwards, the drawn cutoff is 1 - Progress. After 0.25 s of a one-second
            // play, Progress is about 0.25 and the cutoff about 0.75, which the range check
            // confirms; the comparison uses five decimal places to allow float rounding.
            Assert.Equal(1f - transition.Progress, MaterialOf(camera).GetFloat("_Cutoff"), 5);
            Assert.InRange(MaterialOf(camera).GetFloat("_Cutoff"), 0.7f, 0.8f);
            EngineLoop.Seconds(0.8f);
            Assert.True(completed);
            // After 1.05 s in total the transition has finished, and the mirrored cutoff has
            // reached zero or below.
            Assert.True(MaterialOf(camera).GetFloat("_Cutoff") <= 0f);
        }

        [Fact]
        public void SetProgressDrawsThatProgressAndHoldsIt()
        {
            var camera = Scene(out _);
            int completed = 0;
            var transition = FCT.DistortionDiagonal(camera, onComplete: () => completed++);

            // SetProgress draws without Play: the cutoff is set at once, and progress does not
            // advance while time passes. A value above one is clamped to 1 and counts as
            // completion, firing onComplete once.
            transition.SetProgress(0.4f);
            Assert.Equal(0.4f, MaterialOf(camera).GetFloat("_Cutoff"));
            Assert.Same(Manager.Instance._DistortionShader, MaterialOf(camera).shader);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(0.4f, transition.Progress);
            Assert.Equal(0, completed);

            transition.SetProgress(1.5f);
            Assert.Equal(1f, transition.Progress);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void PausedAndScaledTransitionsStopWhileUnscaledOnesRun()
        {
            Scene(out _);
            var paused = FCT.Fade().Play(1f);
            // Each transition gets its own camera so the three run independently; the first one
            // uses the main camera from Scene.
            var scaled = FCT.Fade(new GameObject("Second").AddComponent<Camera>()).Play(1f);
            var unscaled = FCT.Fade(new GameObject("Third").AddComponent<Camera>()).SetUnscaled(true).Play(1f);
            paused.Pause();

            // With timeScale at zero, the paused and the scaled transitions stay at 0, while the
            // unscaled one still advances about half in 0.5 s. After the scale is restored and the
            // paused one resumes, both reach about half in the next 0.5 s.
            Time.timeScale = 0f;
            EngineLoop.Seconds(0.5f);
            Assert.Equal(0f, paused.Progress);
            Assert.Equal(0f, scaled.Progress);
            Assert.InRange(unscaled.Progress, 0.45f, 0.55f);

            Time.timeScale = 1f;
            paused.Resume();
            EngineLoop.Seconds(0.5f);
            Assert.InRange(paused.Progress, 0.45f, 0.55f);
            Assert.InRange(scaled.Progress, 0.45f, 0.55f);
        }

        [Fact]
        public void DestroyingTheCameraDropsItsTransition()
        {
            var camera = Scene(out var log);
            var transition = FCT.Circular(camera).Play(1f);
            EngineLoop.Seconds(0.25f);

            // Progress had reached about 0.25 before the camera was destroyed, and it stays there
            // through the next 0.5 s. The empty log shows the dropped transition wrote nothing
            // while the engine kept running.
            Object.Destroy(camera.gameObject);
            EngineLoop.Seconds(0.5f);

            Assert.InRange(transition.Progress, 0.2f, 0.3f);
            Assert.Empty(log);
        }
    }
}
