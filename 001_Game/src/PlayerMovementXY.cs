/*
 * Moves the exploration player from input on each fixed step. Velocity comes from the normalized
 * input direction times speed, or speed × runMultiplier while running. The sprite is flipped by
 * scale to face horizontal motion, and the position is clamped inside the camera's horizontal
 * view. Presses and releases of the horizontal stick are fed to a DoubleStickHandler, whose answer
 * at press time decides whether the player runs.
 */
using Game.Combat;
using Game.Common;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovementXY : MonoBehaviour
{
    public float speed;

    public float runMultiplier;
    

    public bool IsRunning { get; private set; }

    private Rigidbody2D rigid;

    private float hMove;
    private float vMove;
    
    private float currentSpeed;

    private Vector2 normalized;
    private Services.InputService.Handlers.IExplorationHandler _inputHandler;


    private Vector2 screenBounds;



    private DoubleStickHandler _runDoubleStickHandler;

    private bool _running;

    private bool _wasMoving;

    private float _timeSinceStartedRun;

    public bool IsMoving => _inputHandler?.IsMoving ?? false;



    private void Awake()
    {
        _runDoubleStickHandler = new DoubleStickHandler(DoubleStickHandler.Axi.HORIZONTAL);
    }
    
    private void Start()
    {
        _inputHandler = Services.Input.InputService.HandlerForExploration;
        if (SelectorsManager.Player != null)
        {
            // rigid stays null when there is no player, and FixedUpdate then does nothing.
            rigid = SelectorsManager.Player.RigidBody2D;
        }
    }

    void FixedUpdate()
    {
        if (!rigid)
        {
            return;
        }
        
        
        LoadInputs();
        AddMovement();

        Vector3 playerPos = SelectorsManager.MainCamera.WorldToViewportPoint(rigid.transform.position);
        // Only the viewport x is clamped to 0–1, which keeps the player between the camera's left
        // and right edges; y is left free.
        playerPos.x = Mathf.Clamp01(playerPos.x);
        rigid.transform.position = SelectorsManager.MainCamera.ViewportToWorldPoint(playerPos);
        
        float raw = _inputHandler.GetHorizontalRawAxi;
        
        if (_wasMoving)
        {
            if (raw == 0.0f)
            {
                // On release, the handler is told how long the stick was held.
                _runDoubleStickHandler.OnStickReleased(_timeSinceStartedRun);
                _wasMoving = false;

                return;
            }
            _timeSinceStartedRun += Time.fixedDeltaTime;
        }
        else
        {
            if (raw != 0.0f)
            {
                _wasMoving = true;
                // Running is decided once per press, and IsRunning picks up the result in the next
                // step's LoadInputs.
                _running = _runDoubleStickHandler.OnStickPressed((int)raw);
                _timeSinceStartedRun = 0.0f;
                return;
            }

            _running = false;
        }
    }

    void LoadInputs()
    {
        hMove = _inputHandler.GetHorizontalRawAxi;
        vMove = _inputHandler.GetVerticalAxiRaw;
        IsRunning = _running;
    }

    void AddMovement()
    {
        if (IsRunning)
        {
            currentSpeed = speed * runMultiplier;
        }
        else
        {
            currentSpeed = speed;
        }
        
        // Normalizing keeps diagonal speed equal to straight speed: input (1, 1) becomes about
        // (0.707, 0.707), so with speed 3 the velocity is about (2.12, 2.12).
        normalized = new Vector2(hMove, vMove).normalized;
        rigid.velocity = new Vector2(normalized.x, normalized.y) * currentSpeed;

        if ((rigid.velocity.x > 0 && !IsFacingRight()) || (rigid.velocity.x < 0 && IsFacingRight()))
        {
            Flip();
        }
    }

    private void Flip()
    {
        rigid.transform.localScale = new Vector2(rigid.transform.localScale.x * -1, rigid.transform.localScale.y);
    }

    private bool IsFacingRight()
    {
        return Facing.IsFacingRight(rigid.transform);
    }
}
