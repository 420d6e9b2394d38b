/*
 * Patrol state that walks the NPC through a waypoint list with AILerp and waits at each point
 * before moving on. PerformFixedUpdate checks the distance to the current target. Inside
 * closeDistance it stops and waits, and once the wait exceeds the target time it picks the next
 * waypoint, either in list order or at random. PerformUpdate accumulates wait time, repaths every
 * 0.2 seconds, flips the sprite by horizontal motion and chooses the walk or idle clip. While the
 * injected interactive element reports an interaction, movement halts.
 */
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Events;
using Game.Scripts.Components.ClipAnimators;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;

public class NpcExplorePatrol : State,
    IConfigurable<IClipAnimator>
    , IConfigurable<Pathfinding.AILerp>
    , IConfigurable<UnityEngine.Rigidbody2D>
    , IConfigurable<InteractiveElement>
{
    public string IdleAnimationName = "Idle1";
    public string WalkAnimationName = "Walk";
    public Transform targetToMove;
    public float closeDistance;
    /// <summary>
    /// Route points. There must be at least one entry when targetToMove starts unset, because entry
    /// falls back to the first.
    /// </summary>
    public NPCWaypoint[] waypoints;
    /// <summary>
    /// When true, the next waypoint is drawn at random instead of taken in list order, and the draw
    /// may repeat the current one.
    /// </summary>
    public bool randomRoutine = false;
    /// <summary>
    /// When true, each wait lasts a random 0.2 to 5 seconds instead of the waypoint's timeToWait.
    /// </summary>
    public bool randomTime = false;

    private bool facingRight = true;

    private IClipAnimator _clipAnimator;

    Pathfinding.AILerp aiLerp;
    Vector3 currentPosition;
    Vector3 deltaPosition;

    UnityEngine.Rigidbody2D rigid;

    InteractiveElement _interactiveElement;

    bool move = false;
    float currentTime = 0;

    private IClip _idleClip;
    private IClip _walkClip;

    /// <summary>
    /// Seconds spent waiting at the current target. It resets when a new waypoint is chosen or when
    /// the NPC moves off.
    /// </summary>
    float waitingTime = 0;
    /// <summary>
    /// Wait required before advancing. It starts at 0, so the first stop advances after any
    /// positive wait.
    /// </summary>
    float waitingTimeTarget = 0;
    /// <summary>
    /// Set on arrival and cleared once the target is far enough away to move again. It gates the
    /// accumulation of wait time.
    /// </summary>
    bool waiting = false;

    public void Configure(IClipAnimator dependency)
    {
        this._clipAnimator = dependency;
        this._idleClip = dependency != null
            ? this._clipAnimator.GetClipByName(IdleAnimationName)
            : null;
        this._walkClip = dependency != null
            ? this._clipAnimator.GetClipByName(WalkAnimationName)
            : null;
    }

    public void Configure(Pathfinding.AILerp dependency)
    {
        this.aiLerp = dependency;
    }

    public void Configure(UnityEngine.Rigidbody2D dependency)
    {
        rigid = dependency;
    }

    public void Configure(InteractiveElement dependency)
    {
        _interactiveElement = dependency;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        // Without a preset target, the patrol starts at the first waypoint.
        if (targetToMove == null)
            targetToMove = waypoints[0].target;

        aiLerp.enabled = true;

        currentPosition = rigid.gameObject.transform.position;

        facingRight = (rigid.gameObject.transform.localScale.x == 1);

        currentTime = 0;

        // Only the accumulated wait is reset here; waitingTimeTarget keeps its last value.
        waitingTime = 0;
    }

    /// <summary>
    /// Disables AILerp while stopped and re-enables it before repathing.
    /// </summary>
    private void RepathRoute()
    {
        if (move)
        {
            if (!aiLerp.enabled)
            {
                aiLerp.enabled = true;
            }
            aiLerp.isStopped = false;
            aiLerp.destination = targetToMove.position;
            aiLerp.SearchPath();
        }
        else
        {
            aiLerp.isStopped = true;
            aiLerp.enabled = false;
        }
    }

    public override void PerformFixedUpdate()
    {
        // During an interaction the NPC halts and re-reads its facing from the current scale, so
        // later flips start from its real orientation.
        if (_interactiveElement != null && _interactiveElement.isInteracting())
        {
            move = false;
            facingRight = (rigid.gameObject.transform.localScale.x == 1);
            return;
        }

        if (targetToMove == null)
            return;

        if (Vector3.Distance(currentPosition, targetToMove.transform.position) <= closeDistance)
        {
            waiting = true;

            // The NPC has waited long enough: switch to the next waypoint and restart the wait
            // clock. It moves again once the new target is at least 1.2 times closeDistance away.
            if (waitingTime > waitingTimeTarget)
            {
                NextWaypoint();
                waitingTime = 0;
            }

            move = false;
        }
        else
        {
            // For example, a closeDistance of 1 stops the NPC at 1 and resumes movement at 1.2 or
            // more. In between, nothing changes and any waiting continues.
            if (Vector3.Distance(currentPosition, targetToMove.transform.position) >= closeDistance * 1.2f)
            {
                waiting = false;
                waitingTime = 0;
                move = true;
            }
        }       
    }

    public override void PerformUpdate()
    {
        currentTime += Time.deltaTime;

        // Wait time counts only while the NPC is waiting at a target.
        if (waiting)
        {
            waitingTime += Time.deltaTime;
        }

        Vector3 newPosition = rigid.gameObject.transform.position;
        deltaPosition = currentPosition - newPosition;

        currentPosition = newPosition;

        if (currentTime > 0.2f)
        {
            RepathRoute();
            currentTime = 0;
        }


        if ((deltaPosition.x < 0 && !facingRight) || (deltaPosition.x > 0 && facingRight))
        {
            Flip();
        }

        _clipAnimator.PlayAnimation(deltaPosition != Vector3.zero ? _walkClip : _idleClip, 0);
    }

    private void Flip()
    {
        facingRight = !facingRight;
        Vector3 theScale = rigid.transform.localScale;
        theScale = new Vector2(theScale.x * -1, theScale.y);
        rigid.transform.localScale = theScale;
    }

    /// <summary>
    /// Advances targetToMove and sets the next wait. In order mode it finds the current target in
    /// the list and takes the following entry, wrapping from last to first; with three waypoints,
    /// the third leads back to the first. If the current target is not in the list, nothing
    /// changes. Random mode may pick any index, including the current one.
    /// </summary>
    void NextWaypoint()
    {
        if (!randomRoutine)
        {
            for (int i = 0; i < waypoints.Length; i++)
            {
                if (targetToMove == waypoints[i].target)
                {
                    if (i == waypoints.Length - 1)
                    {
                        targetToMove = waypoints[0].target;

                        if (!randomTime)
                            waitingTimeTarget = waypoints[0].timeToWait;
                        else
                            waitingTimeTarget = UnityEngine.Random.Range(0.2f, 5f);
                    }
                    else
                    {
                        targetToMove = waypoints[i + 1].target;

                        if (!randomTime)
                            waitingTimeTarget = waypoints[i + 1].timeToWait;
                        else
                            waitingTimeTarget = UnityEngine.Random.Range(0.2f, 5f);
                    }
                    break;
                }
            }
        }else
        {
            // Integer Random.Range excludes the upper bound, so the index is valid for any
            // non-empty list.
            int rndPoint = UnityEngine.Random.Range(0, waypoints.Length);
            targetToMove = waypoints[rndPoint].target;

            if (!randomTime)
                waitingTimeTarget = waypoints[rndPoint].timeToWait;
            else
                waitingTimeTarget = UnityEngine.Random.Range(0.2f, 5f);
        }
    }
}

/// <summary>
/// Serializable so the Unity inspector can show and edit waypoint lists.
/// </summary>
[System.Serializable]
public class NPCWaypoint
{
    public Transform target;
    /// <summary>
    /// Seconds to wait at this point when randomTime is off.
    /// </summary>
    public float timeToWait;
}
