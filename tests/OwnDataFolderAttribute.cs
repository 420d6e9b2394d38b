using System;
using System.Reflection;

namespace Tests
{
    /// <summary>
    /// Gives each test a new, empty persistent data folder before it starts (as a new process on
    /// a new machine has), and the variable back as it was once the test ends.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class OwnDataFolderAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        string _before;

        public override void Before(MethodInfo test)
        {
            _before = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            Game.GameStart.NewDataPath();
        }

        public override void After(MethodInfo test)
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _before);
        }
    }
}
