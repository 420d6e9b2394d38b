/*
 * Drives the player's Rigidbody2D from bike-fight input on every frame and keeps it horizontally
 * inside the main camera's view. Start takes the rigidbody from SelectorsManager.Player; without
 * one, Update and LateUpdate do nothing. Velocity is the normalised input direction times speed,
 * or times speed·runMultiplier while running. BikeFightFreeMove toggles this component's enabled
 * flag, which pauses both updates.
 */
using Services.InputService;
using UnityEngine;

public class BikeFightMovement : MonoBehaviour
{

    public bool GetFacingRight()
    {
        // True only for an x scale of exactly 1; a scale of 2 or -1 both count as not facing
        // right.
        return rigid.transform.localScale.x == 1f;
    }

    public float speed;
    public float runMultiplier;
    public bool IsRunning
    {
        get;
        private set;
    }
    Rigidbody2D rigid;
    float hMove;
    float vMove;
    float currentSpeed;
    Vector2 normalized;
    Services.InputService.Handlers.IBikeFightHandler _inputHandler;
    Vector2 screenBounds;
    bool shootLeft;
    bool shootRight;

    private void Start()
    {
        _inputHandler = Services.Input.InputService.HandlerForBikeFight;

        if (SelectorsManager.Player != null)
        {
            rigid = SelectorsManager.Player.RigidBody2D;
        }
       
    }

    void Update()
    {
        if (rigid != null)
        {
            GetInputs();
            AddMovement();
        }
    }

    private void LateUpdate()
    {
        if (rigid == null)
            return;
        Vector3 viewPos = Camera.main.WorldToViewportPoint(rigid.transform.position);
        // Only the horizontal viewport coordinate is clamped to 0..1, so a body at viewport x 1.2
        // is pulled back to the right edge while y stays free.
        viewPos.x = Mathf.Clamp01(viewPos.x);
        rigid.transform.position = Camera.main.ViewportToWorldPoint(viewPos);
    }


    void GetInputs()
    {
        hMove = _inputHandler.GetHorizontalRawAxi;
        vMove = _inputHandler.GetVerticalAxiRaw;

        IsRunning = _inputHandler.runButtonIsPressed;
        shootLeft = _inputHandler.shootLeftIsPressedUp;
        shootRight = _inputHandler.shootRightIsPressedUp;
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

        // Normalising keeps diagonals at the same speed: input (1,1) becomes about (0.707,0.707),
        // and zero input gives a zero vector, so the body stops.
        normalized = new Vector2(hMove, vMove).normalized;
        rigid.velocity = new Vector2(normalized.x, normalized.y) * currentSpeed;
    }


}
