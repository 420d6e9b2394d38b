/*
 * Starts the inherited state machine, then switches it into State1.
 */
using ElreZo.StateMachine;

public class DemoStateMachine : StateMachineMB
{

    protected override void Start() {
        base.Start();
        
        SetCurrentState("State1");
    }
    
}
