/*
 * Switches a state machine between its camera states by name. Each helper passes a fixed string to
 * SetCurrentState, so these strings must match the names of the states in the machine.
 */
using System;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

public class CameraStatesManager : StateMachineMB
{
    /// <summary>
    /// Exposed as a constant, unlike the other state names, so code elsewhere can refer to this
    /// state by name.
    /// </summary>
    public const String FOLLOWING_CHARACTER_STATE = "FollowingGameCharacterState";

    public void GoToDependingOnSensorsState()
    {
        SetCurrentState("DependingOnSensorsState");
    }

    public void GoToIngameCinameticState()
    {
        SetCurrentState("IngameCinematicState");
    }

    public void GoToFollowingGameCharacter()
    {
        SetCurrentState(FOLLOWING_CHARACTER_STATE);
    }

    public void GoToCinematicState()
    {
        SetCurrentState("CinematicCameraState");
    }
    public void GoToFixedPositionState()
    {
        SetCurrentState("FixedPositionState");
    }

    public void GoToManagedState(Game.Scripts.Camera.StateMachine.Managed.IHandler iHandler = null)
    {
        // The handler travels to the Managed state inside a DataBundle. Null is the default value.
        SetCurrentState("Managed", DataBundle.Create().PutObject(iHandler));
    }

    #region IngameCinematicState

    private IngameCinematicState _inGameCinematicState;
    
    /// <summary>
    /// Fetched lazily and cached. Unity's null check means a destroyed component gets looked up
    /// again.
    /// </summary>
    public IngameCinematicState InGameCinematicState => _inGameCinematicState ? _inGameCinematicState : _inGameCinematicState = GetComponentInChildren<IngameCinematicState>();

    #endregion

    /// <summary>
    /// Looked up on every access: the first SpriteRenderer found on the parent or its children,
    /// which CinematicCameraState uses as its full-screen sprite.
    /// </summary>
    public SpriteRenderer CinematicSprite => transform.parent.GetComponentInChildren<SpriteRenderer>();
}
