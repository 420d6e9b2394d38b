/*
 * Acts as the parent machine for the inventory. On entry it starts in the normal state, plays the
 * idle clip and turns inventory input on. On exit it turns input off and clears its current state.
 * Configure must run before entry, because entry plays the clip that Configure looks up.
 */
using ElreZo.StateMachine;
using Game.Scripts.Components.ClipAnimators;
using Services.Input;
using Game.Combat.Common;

public class InventoryStateMachine : StateMachineMB, IConfigurable<IClipAnimator>
{
    public State initialState;

    private IClipAnimator _clipAnimator;
    private IClip _idleClip;

    public const string NORMAL_STATE = "InventoryNormalState";
    public const string COMBINE_STATE = "InventoryCombineState";

    public void Configure(IClipAnimator dependency)
    {
        _clipAnimator = dependency;
        _idleClip = _clipAnimator.GetClipByName("Idle1");
    }

    public override void PerformEnter(DataBundle bundle)
    {
        SetCurrentState(NORMAL_STATE);
        _clipAnimator.PlayAnimation(_idleClip, 0, -1f, false);
        InputService.HandlerForInventory.SetActiveState(true);
    }

    public override void PerformExit()
    {
        base.PerformExit();
        InputService.HandlerForInventory.SetActiveState(false);
        UnsetCurrentState();
    }

    /// <summary>
    /// Resets to the normal state first so the next opening starts there, then switches its own
    /// parent machine to free movement.
    /// </summary>
    public void GoToExploreState()
    {
        StateMachineMB parentStateMachine = _parent as StateMachineMB;
        SetCurrentState(NORMAL_STATE);
        parentStateMachine.SetCurrentState("PlayerExploreFreeMove");
    }
}
