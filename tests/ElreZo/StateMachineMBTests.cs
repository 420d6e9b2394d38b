/*
 * Tests the MonoBehaviour state machine, which takes its states from a "States" child of its
 * GameObject. Machine builds that hierarchy with Recorder actions, and the tests run frames to
 * check entry order, callbacks, nesting and exit times. The demo machine built by ElreZoDemo is
 * checked through its log. Recorder.Calls is static and shared, so every test clears it first.
 */
using System.Collections.Generic;
using System.Linq;
using ElreZo.StateMachine;
using Start.Scenes;
using UnityEngine;
using Xunit;

namespace Tests.ElreZo
{
    public class StateMachineMBTests
    {
        /// <summary>
        /// Parents a new object, named after the state, under the given States transform and adds T
        /// to it. The object's name is therefore the state name the machine looks up.
        /// </summary>
        static T AddState<T>(Transform states, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(states);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Creates the machine first, then the States child with one Recorder per name.
        /// initialStateName picks which of these is entered when the machine initialises.
        /// </summary>
        static TestMachine Machine(string initial, params string[] states)
        {
            var machine = new GameObject("Machine").AddComponent<TestMachine>();
            machine.initialStateName = initial;
            var statesTr = new GameObject("States").transform;
            statesTr.SetParent(machine.transform);
            foreach (var s in states) AddState<Recorder>(statesTr, s);
            return machine;
        }

        [Fact]
        public void DemoSwitchesBetweenItsStatesEveryThreeSeconds()
        {
            DemoStateMachine demo = null;
            // The demo enters State1 on the first frame and switches to State2 after three
            // seconds; State2's action logs the value 0 from its bundle. Three more seconds bring
            // it back to State1, and by then the log holds three lines with "FROM state:".
            var log = Engine.Start(() => demo = ElreZoDemo.Build());
            EngineLoop.Frame();
            Assert.Equal("State1", demo.currentStateName);
            EngineLoop.Seconds(3.1f);
            Assert.Equal("State2", demo.currentStateName);
            Assert.Contains("State2Action received value 0 from the DataBundle", log);
            EngineLoop.Seconds(3f);
            Assert.Equal("State1", demo.currentStateName);
            Assert.Equal(3, log.Count(l => l.Contains("FROM state:")));
        }

        [Fact]
        public void MachineFromHierarchyEntersStatesWithBundlesAndCallbacks()
        {
            Recorder.Calls.Clear();
            TestMachine machine = null;
            Engine.Start(() =>
            {
                machine = Machine("A", "A", "B", "_Global");
                // Initialising at AWAKE lets the test add its callbacks right after start, before
                // the first frame runs.
                machine.initializeAt = StateMachineMB.InitializeAt.AWAKE;
            });
            var events = new List<string>();
            machine.AddCallbackForStateStarted("B", () => events.Add("B started"));
            machine.AddCallbackForStateCompleted("A", r => events.Add("A " + r.exitReason));
            machine.AddCallbackForStateCompleted("B", r => events.Add("B " + r.exitReason));
            EngineLoop.Frame();

            Assert.Equal("A", machine.currentStateName);
            // The state named _Global is entered before the initial state, and in each frame it is
            // updated after it, as the recorded order shows.
            Assert.Equal(new[] { "_Global:enter:0", "A:enter:0", "A:update", "_Global:update" }, Recorder.Calls);

            // The bundle's int 7 reaches B's enter. The switch reports A as INTERRUPTED before B's
            // started callback fires.
            machine.SetCurrentState("B", DataBundle.Create().PutInt(7));
            Assert.Equal("A", machine.previousStateName);
            Assert.Contains("B:enter:7", Recorder.Calls);
            Assert.Equal(new[] { "A INTERRUPTED", "B started" }, events);

            // completeOnUpdate makes B's action finish itself; after two frames the last event is
            // B COMPLETED.
            machine.GetActionForState<Recorder>("B").completeOnUpdate = true;
            EngineLoop.Frames(2);
            Assert.Equal("B COMPLETED", events.Last());
        }

        [Fact]
        public void NestedMachineIsTickedOnlyThroughItsRoot()
        {
            Recorder.Calls.Clear();
            TestMachine root = null, nested = null;
            Engine.Start(() =>
            {
                root = Machine("Inner");
                // The nested machine is itself the state named Inner under the root's States, and
                // it has its own States child holding X. isRootMachine is false, so it is not
                // ticked on its own.
                nested = AddState<TestMachine>(root.transform.Find("States"), "Inner");
                nested.isRootMachine = false;
                var states = new GameObject("States").transform;
                states.SetParent(nested.transform);
                AddState<Recorder>(states, "X");
            });
            EngineLoop.Frame();
            nested.SetCurrentState("X");
            Recorder.Calls.Clear();
            // Three frames give exactly three X updates, so X is updated once per frame through
            // the root and not a second time by the nested machine. ParentFSM points back at the
            // root.
            EngineLoop.Frames(3);

            Assert.Equal("Inner", root.currentStateName);
            Assert.Equal(3, Recorder.Calls.Count(c => c == "X:update"));
            Assert.Same(root, nested.ParentFSM);
        }

        [Fact]
        public void UnknownStateAndRestart()
        {
            Recorder.Calls.Clear();
            TestMachine machine = null;
            Engine.Start(() => machine = Machine("A", "A"));
            EngineLoop.Frame();

            // An unknown name throws and leaves A current. Setting A again without the flag
            // records no new enter, while passing true exits and re-enters it.
            Assert.Throws<StateNotFoundException>(() => machine.SetCurrentState("Missing"));
            Assert.Equal("A", machine.currentStateName);

            machine.SetCurrentState("A");
            Assert.Equal(1, Recorder.Calls.Count(c => c == "A:enter:0"));
            machine.SetCurrentState("A", true);
            Assert.Equal(new[] { "A:exit", "A:enter:0" }, Recorder.Calls.Skip(Recorder.Calls.Count - 2));
        }

        [Fact]
        public void StateActionCompletesAfterItsExitTime()
        {
            Recorder.Calls.Clear();
            TestMachine machine = null;
            Engine.Start(() => machine = Machine("A", "A"));
            EngineLoop.Frame();
            var results = new List<StateExitResult>();
            machine.AddCallbackForStateCompleted("A", results.Add);
            // With an exitTime of 1 s, nothing has completed after 0.5 s. After 1.1 s the first
            // result names the exit time as the reason.
            machine.GetActionForState<Recorder>("A").exitTime = 1f;

            EngineLoop.Seconds(0.5f);
            Assert.Empty(results);
            EngineLoop.Seconds(0.6f);
            Assert.True(results[0].IsFinishDueToExitTime());
        }
    }
}
