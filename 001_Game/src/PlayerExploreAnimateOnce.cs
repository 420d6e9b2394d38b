/*
 * Placeholder state that passes initialization and entry to the base State and does nothing on
 * each update.
 */
using ElreZo.StateMachine;
using UnityEngine;

public class PlayerExploreAnimateOnce : State
{
    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
    }

    public override void PerformUpdate()
    {
    }
}
