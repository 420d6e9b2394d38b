using System.Collections.Generic;
using ElreZo.StateMachine;

namespace Tests.ElreZo
{
    /// <summary>A state action that writes each lifecycle call to a shared list, and completes when asked.</summary>
    public class Recorder : StateAction
    {
        public static readonly List<string> Calls = new List<string>();
        public bool completeOnUpdate;

        protected override void OnEnter(DataBundle bundle) { Calls.Add(name + ":enter:" + bundle.GetInt()); }

        protected override void OnUpdate()
        {
            Calls.Add(name + ":update");
            if (completeOnUpdate) Completed(StateExitResult.CreateCompletedResult());
        }

        protected override void OnExit() { Calls.Add(name + ":exit"); }
    }

    /// <summary>The plainest concrete machine.</summary>
    public class TestMachine : StateMachineMB { }
}
