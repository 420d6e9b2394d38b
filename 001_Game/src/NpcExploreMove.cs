/*
 * Movement state that walks the NPC toward targetToMove using AILerp pathfinding and re-requests
 * the path about every 0.2 seconds. PerformFixedUpdate decides whether to move. It stops once
 * within closeDistance and restarts only beyond 1.2 times that distance, which keeps the NPC from
 * toggling at the edge. On arrival it can enable one cause-and-effect object a single time.
 * PerformUpdate measures displacement per frame to flip the sprite and to choose the walk or idle
 * clip.
 */
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Events;
using Game.Scripts.Components.ClipAnimators;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;

public class NpcExploreMove : State,
    IConfigurable<IClipAnimator>
    , IConfigurable<Pathfinding.AILerp>
    , IConfigurable<UnityEngine.Rigidbody2D>
    , IConfigurable<UnityEngine.Collider2D>
{
    public string IdleAnimationName = "Idle1";
    public string WalkAnimationName = "Walk";
    public Transform targetToMove;
    /// <summary>
    /// Arrival radius. For example, 2 stops the NPC at 2 units, and it resumes moving only at 2.4
    /// units or more.
    /// </summary>
    public float closeDistance;
    /// <summary>
    /// Id of a cause-and-effect object to activate on arrival. It is emptied after use, so it fires
    /// only once.
    /// </summary>
    public string causeEffectToActivate = "";

    /// <summary>
    /// True when the local x scale is exactly 1.
    /// </summary>
    private bool facingRight = true;

    private IClipAnimator _clipAnimator;

    Pathfinding.AILerp aiLerp;
    Vector3 currentPosition;
    /// <summary>
    /// Previous position minus current position from the last update; zero means the NPC did not
    /// move.
    /// </summary>
    Vector3 deltaPosition;

    UnityEngine.Rigidbody2D rigid;
    UnityEngine.Collider2D collider2d;

    /// <summary>
    /// Whether RepathRoute keeps following the target; written by PerformFixedUpdate.
    /// </summary>
    bool move = false;
    float currentTime = 0;

    private IClip _idleClip;
    private IClip _walkClip;

    private SpriteAnimator _spriteAnimator;

    bool highAccuracy = false;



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

    public void Configure(UnityEngine.Collider2D dependency)
    {
        collider2d = dependency;
    }

    public void Configure(UnityEngine.Rigidbody2D dependency)
    {
        rigid = dependency;
    }
    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        aiLerp.enabled = true;
        move = true;

        // Seeds the last known position so the first update's delta is measured from the entry
        // point.
        currentPosition = rigid.gameObject.transform.position;

        // Any x scale other than exactly 1, such as -1, counts as facing left.
        facingRight = (rigid.gameObject.transform.localScale.x == 1);

        currentTime = 0;
    }

    /// <summary>
    /// Applies the move flag to AILerp: either resumes and searches a new path to the target's
    /// current position, or stops it.
    /// </summary>
    private void RepathRoute()
    {
        if (move)
        {
            aiLerp.isStopped = false;
            aiLerp.destination = targetToMove.position;
            aiLerp.SearchPath();
        }
        else
        {
            aiLerp.isStopped = true;
        }
    }

    public override void PerformFixedUpdate()
    {
        if (targetToMove == null)
            return;

        // Uses currentPosition as refreshed by PerformUpdate, not the live transform.
        if (Vector3.Distance(currentPosition, targetToMove.transform.position) <= closeDistance)
        {

            if (causeEffectToActivate != "")
            {
                SelectorsManager.GetCauseAndEffectById(causeEffectToActivate).gameObject.SetActive(true);
                causeEffectToActivate = "";
            }

            move = false;
        }
        else
        {
            // Between closeDistance and 1.2 times it, move keeps its previous value.
            if (Vector3.Distance(currentPosition, targetToMove.transform.position) >= closeDistance * 1.2f)
            {
                move = true;
            }
        }
    }

    public override void PerformUpdate()
    {
        currentTime += Time.deltaTime;

        Vector3 newPosition = rigid.gameObject.transform.position;
        deltaPosition = currentPosition - newPosition;
        
        currentPosition = newPosition;

        // Repaths roughly every 0.2 seconds rather than every frame.
        if (currentTime > 0.2f)
        {
            RepathRoute();
            currentTime = 0;
        }

        // The delta is old minus new, so a negative x means the NPC moved right. For example,
        // moving right while facing left triggers a flip.
        if ((deltaPosition.x < 0 && !facingRight) || (deltaPosition.x > 0 && facingRight))
        {
            Flip();
        }

        _clipAnimator.PlayAnimation(deltaPosition != Vector3.zero ? _walkClip : _idleClip, 0);
    }

    /// <summary>
    /// Mirrors the body by negating the x scale and keeping y.
    /// </summary>
    private void Flip()
    {
        facingRight = !facingRight;
        Vector3 theScale = rigid.transform.localScale;
        theScale = new Vector2(theScale.x * -1, theScale.y);
        rigid.transform.localScale = theScale;
    }

    /// <summary>
    /// Lets callers make the NPC interactive or not while it walks by toggling its collider.
    /// </summary>
    public void SetInteractiveWhileMovement(bool interactive)
    {
        collider2d.enabled = interactive;
    }
}
