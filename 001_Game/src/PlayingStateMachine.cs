/*
 * Gameplay state machine that switches modes by state name and asks its parent director to pause
 * when the UI pause input is pressed. Each Set…Mode method only passes its constant to
 * SetCurrentState, so the constants have to match the names of the states registered with the
 * machine.
 */
using Game.Scripts;
using Services.Input;
using ElreZo.StateMachine;

public class PlayingStateMachine : StateMachineMB
{

    public static class States
    {
        public const string EXPLORATION = "ExplorationState";
        public const string COMBAT = "CombatState";
        public const string CINEMATIC = "CinematicState";
        public const string INGAME_CINEMATIC = "InGameCinematicState";
        public const string BIKEMAP = "BikeMapState";
        public const string BIKEFIGHT = "BikeFightState";
    }

    /// <summary>
    /// Compares by name, so only the combat state counts, not the bike fight state.
    /// </summary>
    public bool IsInCombat { get { return (currentStateName == States.COMBAT); } }

    public void SetExplorationMode()
    {
        SetCurrentState(States.EXPLORATION);
    }

    public void SetCombatMode()
    {
        SetCurrentState(States.COMBAT);
    }

    public void SetCinematicMode()
    {
        SetCurrentState(States.CINEMATIC);
    }

    public void SetIngameCinematicMode()
    {
        SetCurrentState(States.INGAME_CINEMATIC);
    }

    public void SetBikeMapMode()
    {
        SetCurrentState(States.BIKEMAP);
    }

    public void SetBikeFightMode()
    {
        SetCurrentState(States.BIKEFIGHT);
    }
    
    public override void PerformUpdate()
    {
        base.PerformUpdate();
        // Checked after the base update has run the current state for this frame.
        if (InputService.HandlerForUI.pauseIsPressedDown)
        {
            Pause();
        }
    }

    public void Pause()
    {
        // The cast requires the parent machine to be a GameDirectorMachine and throws
        // InvalidCastException otherwise.
        var director = (GameDirectorMachine) ParentFSM;
        director.Pause();
    }
}
