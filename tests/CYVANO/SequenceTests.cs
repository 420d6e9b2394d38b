/*
 * Checks camera transition sequences built with FCT.Sequence: steps run in the order they were
 * appended, asynchronous scene loads report progress and hand back a SceneActivator, a scene's
 * SequenceBuilder assembles its own steps, a step belongs to one sequence only, and a sequence can
 * play on a temporary camera. Each test starts a new world through TransitionTests.Scene or
 * GameStart.Run. It then moves game time forward with EngineLoop and asserts on the events, log
 * lines, scene names or objects seen after each step.
 */
using System.Collections.Generic;
using System.Linq;
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions;
using CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents;
using CYVANO.FancyCameraTransitions.Visual;
using Start.Cyvano;
using Start.Scenes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.CYVANO
{
    public class SequenceTests
    {
        [Fact]
        public void SequenceRunsItsStepsInOrder()
        {
            // Scene also returns the log through an out parameter, but this test does not need it.
            var camera = TransitionTests.Scene(out _);
            // Registered before any step asks for DestinationScene by name.
            DestinationScene.Register();
            var events = new List<string>();
            UnityAction<Scene, LoadSceneMode> loaded = (scene, mode) => events.Add("loaded " + scene.name);
            // The engine is one static world, so the finally block removes this handler. Without
            // that, later tests would keep adding to this list.
            SceneManager.sceneLoaded += loaded;
            try
            {
                float calledAt = 0f;
                // Timeline: the fade takes 0.5 s and the interval adds 0.5 s, so the callback is
                // due at 1 s. The scene load and OnComplete follow it.
                FCT.Sequence(camera)
                    .Append(FCT.Fade(onComplete: () => events.Add("fade")), 0.5f)
                    .AppendInterval(0.5f)
                    .AppendCallback(() => { events.Add("callback"); calledAt = Time.time; })
                    .LoadScene("DestinationScene")
                    .OnComplete(() => events.Add("done"))
                    .Play();

                // At 0.75 s the fade has completed but the interval is still running.
                EngineLoop.Seconds(0.75f);
                Assert.Equal(new[] { "fade" }, events);
                // By 1.25 s the callback, the scene load and OnComplete have all fired, in the
                // order they were appended.
                EngineLoop.Seconds(0.5f);
                Assert.Equal(new[] { "fade", "callback", "loaded DestinationScene", "done" }, events);
                // Time.time at the callback must lie within 0.1 s after the 1 s that the two steps
                // add up to.
                Assert.InRange(calledAt, 1f, 1.1f);
                // Unity's == reports a destroyed camera as null, so this shows the camera outlived
                // the scene load.
                Assert.True(camera != null);
            }
            finally { SceneManager.sceneLoaded -= loaded; }
        }

        [Fact]
        public void LoadSceneAsyncWaitsForTheSceneActivator()
        {
            var camera = TransitionTests.Scene(out _);
            DestinationScene.Register();
            var progress = new List<float>();
            SceneActivator? activator = null;
            var sequence = FCT.Sequence(camera)
                .LoadSceneAsync("DestinationScene", allowSceneActivation: false, OnProgress: progress.Add, OnFinish: a => activator = a);
            sequence.Play();

            // With allowSceneActivation false, OnFinish has the activator and the sequence counts
            // as finished. The active scene is still Test, and the last progress report is 1.
            EngineLoop.Seconds(1f);
            Assert.True(activator.HasValue);
            Assert.True(sequence.Finished);
            Assert.Equal("Test", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, progress.Last());

            // One frame after ActivateScene, the destination is the active scene.
            activator.Value.ActivateScene();
            EngineLoop.Frame();
            Assert.Equal("DestinationScene", SceneManager.GetActiveScene().name);
            Assert.True(camera != null);
        }

        [Fact]
        public void AutoActivatedLoadCompletesOnceLoaded()
        {
            var camera = TransitionTests.Scene(out _);
            DestinationScene.Register();
            var progress = new List<float>();
            string activeWhenFinished = null;
            FCT.Sequence(camera)
                .LoadSceneAsync("DestinationScene", OnProgress: progress.Add, OnFinish: a => activeWhenFinished = SceneManager.GetActiveScene().name)
                .Play();

            // With default activation, the destination is already active when OnFinish runs, and
            // progress is first reported as 0.
            EngineLoop.Seconds(1f);
            Assert.Equal("DestinationScene", activeWhenFinished);
            Assert.Equal(0f, progress.First());
        }

        [Fact]
        public void SequenceBuilderBuildsItsStepsAndPlaysThemAsTheSceneStarts()
        {
            // Example3's SequenceBuilder plays its sequence as the scene starts. Run returns the
            // log that the callbacks write to.
            var log = Tests.Game.GameStart.Run("Example3");
            var sequence = Object.FindObjectOfType<SequenceBuilder>().Sequence;
            // The four steps are a forward distortion, a callback, a backward distortion and a
            // second callback. The first step lasts 1 s.
            Assert.Equal(new[] { typeof(DistortionLinearHorizontal), typeof(Callback), typeof(DistortionLinearHorizontal), typeof(Callback) },
                Enumerable.Range(0, sequence.Count).Select(i => sequence.At(i).GetType()));
            Assert.False(sequence.At(0).IsBackWard);
            Assert.True(sequence.At(2).IsBackWard);
            Assert.Equal(1f, sequence.At(0).Duration);

            // The filter on a trailing "!" picks the callbacks' messages out of everything else
            // logged. After 1.1 s only the first callback has run.
            EngineLoop.Seconds(1.1f);
            Assert.Equal(new[] { "CALLBACK EXECUTED!" }, log.FindAll(line => line.EndsWith("!")));
            // After another 1.1 s, the backward distortion and the final callback have run too.
            EngineLoop.Seconds(1.1f);
            Assert.Equal(new[] { "CALLBACK EXECUTED!", "SEQUENCE FINISHED!" }, log.FindAll(line => line.EndsWith("!")));
            Assert.True(sequence.Finished);
        }

        [Fact]
        public void AppendRefusesAStepOfAnotherSequenceAndAnEmptyOrFinishedSequenceCompletesAtOnce()
        {
            TransitionTests.Scene(out var log);
            // The same Box is appended to two sequences. The first keeps it; the second logs a
            // warning and stays empty.
            var step = FCT.Box();
            var first = FCT.Sequence().Append(step, 1f);
            var second = FCT.Sequence().Append(step, 1f);
            Assert.Equal(1, first.Count);
            Assert.Equal(0, second.Count);
            Assert.Equal(new[] { "Warning: This transition has already a parent sequence, skipping it ..." }, log);

            bool completed = false;
            // An empty sequence calls OnComplete inside Play, with no frame advanced.
            second.OnComplete(() => completed = true).Play();
            Assert.True(completed);

            int firstCompleted = 0;
            // The first run completes within 1.2 s. Playing the finished sequence again completes
            // at once, so the count reaches 2 with no more time passing.
            first.OnComplete(() => firstCompleted++).Play();
            EngineLoop.Seconds(1.2f);
            first.Play();
            Assert.Equal(2, firstCompleted);
        }

        [Fact]
        public void WithNewCameraPlaysOnATemporaryCameraThatItDestroysWhenDone()
        {
            TransitionTests.Scene(out _);
            // The settings describe the camera the sequence creates on Play; its depth of 50 is
            // checked below.
            var sequence = FCT.Sequence().WithNewCamera(new global::CYVANO.FancyCameraTransitions.CameraSettings { depth = 50f }).Append(FCT.Gate(), 0.5f);
            sequence.Play();

            // The temporary camera is not the main camera, is parented under the Manager instance,
            // and is the one the sequence's steps use.
            var temporary = sequence.Camera;
            Assert.NotSame(Camera.main, temporary);
            Assert.Same(Manager.Instance.transform, temporary.transform.parent);
            Assert.Equal(50f, temporary.depth);
            Assert.Same(temporary, sequence.At(0).Camera);

            // Once the 0.5 s gate has run, the sequence is finished and the temporary camera is
            // destroyed, which == null detects.
            EngineLoop.Seconds(0.6f);
            Assert.True(sequence.Finished);
            Assert.True(temporary == null);
        }
    }
}
