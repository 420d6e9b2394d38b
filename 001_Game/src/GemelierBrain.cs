/*
 * A combat brain for one NPC that turns combat events into named states on the shared
 * StateMachineMB, forcing every change through SetState. OnEnemySelected stores the target and
 * starts a random movement choice. Damage, knockdown, get-up, release and finished attacks each
 * map to one fixed state. OnDecisionNeeded is the main branch point: it falls back to seeking when
 * there is no target, to approaching when the NPC is off screen, and otherwise chooses by the
 * topic string. The follow-up states depend on which follow state is current.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Combat;
using ElreZo.StateMachine;
using UnityEngine;

public class GemelierBrain : Game.NonPlayableCharacters.Scripts.Combat.INpcCombatBrain
{
    private GameObject _target;
    private readonly StateMachineMB _fsm;
    private readonly Selector _selector;

    public GemelierBrain(StateMachineMB fsm, Selector selector)
    {
        _fsm = fsm;
        _selector = selector;
    }

    public void OnEnemySelected(Selector targetSelector)
    {
        // The target is the root object of the selected enemy's transform, not the selector's own
        // object.
        _target = targetSelector.RootTr.gameObject;
        RandomMovementState();
    }

    public void Update()
    {
    }

    public void DrawGizmosSelected()
    {
    }

    public GameObject GetTarget()
    {
        return _target;
    }

    public void OnBeHurt()
    {
        SetState("SeekingTarget");
    }

    public void OnTimeInGroundFinished()
    {
        SetState("GetUp");
    }

    public void OnGetUp()
    {
        SetState("SeekingTarget");
    }

    public void OnBeReleased()
    {
        SetState("PreparePunchAttack");
    }

    public void OnDecisionNeeded(string subject)
    {
        // Unity's bool conversion treats a destroyed GameObject as false as well as null, so both
        // cases go back to seeking.
        if (!_target)
        {
            SetState("SeekingTarget");
            return;
        }

        // This tests this NPC's own selector position against the screen, not the target's
        // position.
        if (!DecisionHelper.InsideScreenBounds(_selector.Position))
        {
            SetState("Approach");
            return;
        }

        switch (subject)
        {
            // These two topics fall through to break and leave the current state as it is.
            case "DecisionTopic_Enemy-Within-Reach":
            case "DecisionTopic-Following-Target-TimedOut":
                break;
            case "DecisionTopic-Following-Target-Completed":
                OnFollowingTargetCompleted();
                break;
            case "DecisionTopic_Aligned-With-Target":
                AlignedForChainAttack();
                break;
            case "DecisionTopic_Keep-Distance-Completed":
                RandomMovementState();
                break;
            // Any unrecognised topic gets a fresh random movement choice.
            default:
                RandomMovementState();
                break;
        }
    }

    public void OnAttackFinished(string name, bool success)
    {
        SetState("KeepDistance");
    }

    public bool IsAttacking()
    {
        return false;
    }

    /// <summary>
    /// Only the long-chain follow state leads to the long chain attack; finishing any other follow
    /// resumes seeking.
    /// </summary>
    void OnFollowingTargetCompleted()
    {
        if (CurrentStateName == "FollowingForChainAttack")
        {
            SetState("PrepareLongChainAttack");
        }
        else
        {
            SetState("SeekingTarget");
        }
    }

    /// <summary>
    /// Same check as OnFollowingTargetCompleted, but a non-long follow leads to the close chain
    /// attack instead of seeking.
    /// </summary>
    void AlignedForChainAttack() =>
        SetState(CurrentStateName == "FollowingForChainAttack" ? "PrepareLongChainAttack" : "PrepareCloseChainAttack");

    void RandomMovementState()
    {
        // Thresholds: up to 0.25 long-chain follow, up to 0.5 close-chain follow, below 0.75 Idle,
        // otherwise KeepDistance; for example 0.6 right after Idle skips Idle and gives
        // KeepDistance.
        float randomMoveSelector = Random.Range(0.0f, 1f);

        if (randomMoveSelector <= 0.25)
        {
            SetState("FollowingForChainAttack");
        }
        else if (randomMoveSelector <= 0.5)
        {
            SetState("FollowingForCloseChainAttack");
        }
        else if (randomMoveSelector < 0.75 && _fsm.previousStateName != "Idle")
        {
            SetState("Idle");
        }
        else
        {
            SetState("KeepDistance");
        }
    }

    void SetState(string stateName)
    {
        _fsm.SetCurrentState(stateName, true);
    }

    string CurrentStateName => _fsm.currentStateName;
}
