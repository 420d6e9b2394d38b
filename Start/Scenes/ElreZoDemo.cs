using Demo.Scripts;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The state machine library's demo scene: a DemoStateMachine in debug mode with a "States"
    /// child holding "State1" (State1Action) and "State2" (State2Action).
    /// </summary>
    public static class ElreZoDemo
    {
        public const string Name = "ElreZoDemo";

        public static void Register()
        {
            EngineLoop.AddScene(Name, () => Build());
        }

        public static DemoStateMachine Build()
        {
            var machine = new GameObject("DemoStateMachine").AddComponent<DemoStateMachine>();
            machine.debugMode = true;
            var states = new GameObject("States");
            states.transform.SetParent(machine.transform);
            var state1 = new GameObject("State1");
            state1.transform.SetParent(states.transform);
            state1.AddComponent<State1Action>();
            var state2 = new GameObject("State2");
            state2.transform.SetParent(states.transform);
            state2.AddComponent<State2Action>();
            return machine;
        }
    }
}
