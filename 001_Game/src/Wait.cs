/*
 * Plays an idle clip for a random time, optionally turning toward the target, then asks the brain
 * for a decision with the "WAIT ENDED!" topic.
 */
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

public class Wait : State, 
    IConfigurable<INpcCombatBrain>,
    IConfigurable<IClipAnimator>,
    IConfigurable<Game.Combat.Selector>
{
    #region Public
    public Vector2 waitInterval = new Vector2(1f,2f);
    public string waitAnimation = "Idle";
    /// <summary>
    /// When false, the character keeps whatever facing it had on entry.
    /// </summary>
    public bool alwaysFaceTarget = true;
    #endregion
    #region Private
    private float _waitTime;
    private INpcCombatBrain _brain;
    private IClipAnimator _clipAnimator;
    private Game.Combat.Selector _selector;
    #endregion

    #region Dependency Configuration
    public void Configure(INpcCombatBrain dependency)
    {
        _brain = dependency;
    }

    public void Configure(IClipAnimator dependency)
    {
        _clipAnimator = dependency;
    }

    public void Configure(Game.Combat.Selector dependency)
    {
        _selector = dependency;
    }
    #endregion
    #region State Methods
    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        
        _clipAnimator.PlayAnimation(waitAnimation, 0);
        // Example: the default interval (1, 2) gives a wait such as 1.4 seconds, measured against
        // TimeSinceStarted.
        _waitTime = Random.Range(waitInterval.x, waitInterval.y);
    }
    
    public override void PerformUpdate()
    {
        base.PerformUpdate();

        // Facing is skipped when the brain has no target.
        if (alwaysFaceTarget && _brain.GetTarget())
        {
            _selector.FaceTo(_brain.GetTarget().transform);
        }

        if (TimeSinceStarted < _waitTime)
        {
            return;
        }
        
        // Sent on every update once the wait is over, while this state stays active.
        _brain.OnDecisionNeeded("WAIT ENDED!");
    } 
    #endregion
}
