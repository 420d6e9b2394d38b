/*
 * Hosts the bike map states (enter, on and exit) as a MonoBehaviour state machine whose game
 * object is active only between its enter and exit. Each Configure call passes its dependency down
 * through ConfigureHierarchy, so child states such as BikeMapEnter receive it. Entering always
 * starts at BikeMapEnter. The Go methods pick a state by its class name through nameof, so the key
 * follows any rename of those classes.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

public class BikeMapStateMachine : StateMachineMB, IConfigurable<Rigidbody2D>, IConfigurable<PlayerMovementXY>,
    IConfigurable<IClipAnimator>, IConfigurable<GameCharacter>
{
    private Rigidbody2D rigid;
    private PlayerMovementXY movementXY;
    private GameCharacter _character;
    private IClipAnimator _clipAnimator;

    public void Configure(Rigidbody2D dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(PlayerMovementXY dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(GameCharacter dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(IClipAnimator dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        gameObject.SetActive(true);
        GoToBikeMapEnter();
    }

    public override void PerformExit()
    {
        base.PerformExit();
        gameObject.SetActive(false); 
    }

    public void GoToBikeMapOn()
    {
        SetCurrentState(nameof(BikeMapOn));
    }

    public void GoToBikeMapEnter()
    {
        SetCurrentState(nameof(BikeMapEnter));
    }

    public void GoToBikeExit()
    {
        SetCurrentState(nameof(BikeMapExit));
    }
}
