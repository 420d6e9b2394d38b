/*
 * Runs the charge attack as a nested state machine whose children report back through
 * IChargeListener. Entry resets the dash count and waits. After that the cycle runs from alignment
 * to PrepareCharge to DashingPunch, which targets the opposite screen edge, then to AfterCharge
 * and back to alignment. A hit ends the charge with the parent's laugh state. After three misses
 * the parent switches to BulletRain.
 */
using Game.Characters.RussianBoss.Combat.States.ChargeStates;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States
{
    public class Charge : StateMachineMB, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IChargeListener, IConfigurable<IRussianBossEvents> {
		
	    public static class States {
		    public const string ALIGNING_WITH_TARGET = "AligningWithTarget";
		    public const string WAIT_BEFORE_START_CHARGE = "WaitBeforePerformCharge";
		    public const string DASHING_PUNCH = "DashingPunch";
		    public const string PREPARE_CHARGE = "PrepareCharge";
		    public const string AfterCharge = "AfterCharge";
	    }

	    private Selector _selector;
	    private Vector3 _destinationPos;
	    /// <summary>
	    /// Missed dashes since entering the charge; reset on each entry.
	    /// </summary>
	    private int _dashesDone;

	    public void Configure(Selector dependency) {
		    _selector = dependency;
		    ComponentInjector.ConfigureHierarchy<Selector>(this, dependency);
	    }

	    public void Configure(IClipAnimator dependency) {
		    ComponentInjector.ConfigureHierarchy<IClipAnimator>(this, dependency);
	    }

	    public void Configure(IRussianBossEvents dependency) {
		    ComponentInjector.ConfigureHierarchy<IRussianBossEvents>(this, dependency);
	    }

	    public override void Initialize(IState parent, Transform objectTr) {
		    base.Initialize(parent, objectTr);
		    // Runs after the base initialization so that the child states can receive this machine
		    // as their listener.
		    ComponentInjector.ConfigureHierarchy<IChargeListener>(this, this);
	    }

	    public override void PerformEnter(DataBundle bundle) {
		    base.PerformEnter(bundle);
		    _dashesDone = 0;
		    SetCurrentState(States.WAIT_BEFORE_START_CHARGE);
	    }

	    public override void PerformExit() {
		    base.PerformExit();
		    UnsetCurrentState();
	    }

	    public void AlignmentDone() {
		    SetCurrentState(States.PREPARE_CHARGE);
	    }

	    public void ChargePrepared() {
		    var screenBounds = ScreenBounds.Get();
		    var position = _selector.Transform.position;
		    // The dash always crosses toward the farther side, e.g. with left 0, right 100 and the
		    // boss at x 30 (left of centre 50), the target is x 100.
		    float targetPos = (position.x < screenBounds.center.x) ? screenBounds.right : screenBounds.left;
		    var newPosition = new Vector3(targetPos,  position.y, position.z);
		    SetCurrentState(States.DASHING_PUNCH, DataBundle.Create().PutVector3(newPosition));
	    }

	    public void DashDone(bool hitSuccessfully) {
		    if (hitSuccessfully) {
			    ((RussianBossCombatFSM) _selector.CombatStateMachine).SetNextStateAfterHitThePlayer();
			    return;
		    }
		    
		    _dashesDone++;
		    // A third miss (count 3) hands control to the parent's BulletRain; fewer misses rest
		    // in AfterCharge and then realign.
		    if (_dashesDone >= 3) {
			    _selector.CombatStateMachine.SetCurrentState(RussianBossCombatFSM.States.BULLET_RAIN);				
		    } else {
			    SetCurrentState(States.AfterCharge);
		    }
	    }

	    public void WaitAfterChargeDone() {
		    SetCurrentState(States.ALIGNING_WITH_TARGET);
	    }
    }
}
