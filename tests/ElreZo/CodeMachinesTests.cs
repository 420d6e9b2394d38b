/*
 * Checks the code-only state machines StateMachine, InlineFsm and PushDownAutomata by driving them
 * directly and comparing the order of calls. The calls are recorded by Recorder components or by
 * local lists. Recorder.Calls is a shared static list, so each test that uses it clears it after
 * Engine.Start and before building its states.
 */
using System.Collections.Generic;
using ElreZo.StateMachine;
using ElreZo.StateMachine.PushDownAutomata;
using UnityEngine;
using Xunit;

namespace Tests.ElreZo
{
    public class CodeMachinesTests
    {
        /// <summary>
        /// Builds a state on its own GameObject with a Recorder beside it, so the state's enter,
        /// update and exit are logged as "Name:event" entries. Initialize runs with null and the
        /// object's own transform.
        /// </summary>
        static State StateWithRecorder(string name)
        {
            var go = new GameObject(name);
            var state = go.AddComponent<State>();
            go.AddComponent<Recorder>();
            state.Initialize(null, go.transform);
            return state;
        }

        [Fact]
        public void StateMachineBuiltInCodeRunsItsActions()
        {
            Engine.Start(() => { });
            Recorder.Calls.Clear();
            var machine = new StateMachine();
            machine.AddState(StateWithRecorder("Idle"));
            machine.AddState(StateWithRecorder("Walk"));
            var changes = new List<string>();
            machine.AddCallbackForStateFinished("Idle", r => changes.Add("Idle finished " + r.exitReason));

            machine.SetCurrentState("Idle");
            machine.PerformUpdate();
            // The bundle's int 2 appears as "Walk:enter:2", while entering Idle without a bundle
            // logs 0. Leaving Idle this way is reported to its finished callback as INTERRUPTED.
            machine.SetCurrentState("Walk", DataBundle.Create().PutInt(2));

            Assert.Equal(new[] { "Idle:enter:0", "Idle:update", "Idle:exit", "Walk:enter:2" }, Recorder.Calls);
            Assert.Equal(new[] { "Idle finished INTERRUPTED" }, changes);
            Assert.Same(machine.GetState("Idle"), machine.previousState);
            Assert.Throws<StateNotFoundException>(() => machine.SetCurrentState("Run"));
        }

        [Fact]
        public void InlineFsmSwitchesByName()
        {
            Engine.Start(() => { });
            var calls = new List<string>();
            var fsm = new InlineFsm();
            fsm.AddState("A", f => calls.Add("A enter"), f => calls.Add("A update"), null, f => calls.Add("A exit"));
            fsm.AddState(new InlineFsm.State { Name = "B", OnAdded = f => calls.Add("B added"), OnEnter = f => calls.Add("B enter") });

            fsm.SetCurrentState("A");
            fsm.Update();
            // Selecting the current state again and naming a missing state both leave calls
            // unchanged. Passing true re-enters B, which is why "B enter" appears twice.
            // UnsetState leaves no current state, so the final Update records nothing. "B added"
            // comes first because OnAdded runs when the state is added.
            fsm.SetCurrentState("A");
            fsm.SetCurrentState("Missing");
            fsm.SetCurrentState("B");
            fsm.SetCurrentState("B", true);
            fsm.UnsetState();
            fsm.Update();

            Assert.Equal(new[] { "B added", "A enter", "A update", "A exit", "B enter", "B enter" }, calls);
            Assert.Null(fsm.CurrentState);
        }

        [Fact]
        public void PushDownAutomataRunsOnlyItsTop()
        {
            Engine.Start(() => { });
            Recorder.Calls.Clear();
            var stack = new PushDownAutomata();
            var a = StateWithRecorder("A");
            var b = StateWithRecorder("B");

            // Pushing B exits A before entering B. Popping exits B and re-enters A, which becomes
            // currentState again. Only the top state, B, receives the update.
            stack.Push(a);
            stack.Push(b);
            stack.PerformUpdate();
            Assert.Same(b, stack.Pop());
            Assert.Same(a, stack.currentState);

            Assert.Equal(new[] { "A:enter:0", "A:exit", "B:enter:0", "B:update", "B:exit", "A:enter:0" }, Recorder.Calls);
        }
    }
}
