/*
 * Runs player-controlled exploration: movement, walk, run and idle animation, footstep events, and
 * the switch into interaction or inventory states. Entering turns on the exploration input
 * handler, hides the interaction and inventory UI and clears the current element's interacting
 * flag, while the sensor and movement stay off. After a 0.25-second delay, each fixed step
 * re-enables them, picks the animation from the movement state and reads the open-interaction and
 * open-inventory presses. Exiting turns the input handler off again.
 */
using Game.Events;
using Services.InputService.Handlers;
using ElreZo.StateMachine;
using UnityEngine;


public class PlayerExploreFreeMove : State, Game.Combat.Common.IConfigurable<GameCharacter>, Game.Combat.Common.IConfigurable<Rigidbody2D>, Game.Combat.Common.IConfigurable<InteractiveSensor>, Game.Combat.Common.IConfigurable<Game.Scripts.Components.ClipAnimators.IClipAnimator>, Game.Combat.Common.IConfigurable<PlayerMovementXY>
{
    public System.Collections.Generic.List<currentInvObject> newObjects = new System.Collections.Generic.List<currentInvObject>();

    private PlayerMovementXY movementXY;
    private Rigidbody2D rigid;
    private Game.Scripts.Components.ClipAnimators.IClipAnimator clipAnim;
    private InteractiveSensor sensor;
    private float customTimer;
    private GameCharacter rastCharacter;
    private IExplorationHandler _inputHandler;
    private Game.Scripts.Components.ClipAnimators.IClip runClip;
    private Game.Scripts.Components.ClipAnimators.IClip idleClip;
    private Game.Scripts.Components.ClipAnimators.IClip walkClip;
    private Pathfinding.AILerp aiLerp;
    
    private readonly Step _stepEvent = new Step();

    public class AudioEvents
    {
        public const string OPEN_INVENTORY = "UI_InteractiveInventory_Open";
        public const string MUS_OPEN_INV = "MUS_InventoryOpen";
    }


    

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _inputHandler = Services.Input.InputService.HandlerForExploration;
        // The input handler stays inactive until this state is entered, and PerformExit turns it
        // off again.
        _inputHandler.SetActiveState(false);
    }

    public void Configure(Game.Scripts.Components.ClipAnimators.IClipAnimator dependency)
    {
        clipAnim = dependency;
        runClip = clipAnim.GetClipByName("Run");
        idleClip = clipAnim.GetClipByName("Idle1");
        walkClip = clipAnim.GetClipByName("Walk");
        dependency.AddTriggerListener((frame, strValue, intValue, floatValue) =>
        {
            // Triggers from the shared animator are ignored unless this state is active.
            if (!Active) return;
            float dir = Mathf.Sign(rastCharacter.transform.localScale.x);
            // dir is the sign of the character's x scale, so facing left while running puts the
            // step 1.5 units to the left, and walking puts it 1 unit away.
            Vector3 localPositionStep = movementXY.IsRunning ? new Vector3(1.5f, 0) : new Vector3(1, 0);
            
            _stepEvent.SetProperties(transform.position + localPositionStep*dir, (int) dir, rastCharacter);

            Services.Audio.AudioService.PlaySound("SFX_Footsteps_Rust_Walk");
            Outriders.Events.EventQueue.instance.NotifyEvent("Character_Step", _stepEvent);
        });
    }

    public void Configure(PlayerMovementXY playerMovement)
    {
        movementXY = playerMovement;
    }

    public void Configure(Rigidbody2D rigid2d)
    {
        rigid = rigid2d;
    }

    public void Configure(InteractiveSensor interactiveSensor)
    {
        sensor = interactiveSensor;
    }

    public void Configure(GameCharacter character)
    {
        rastCharacter = character;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        sensor.enabled = false;

        // Movement is held off on entry and switched back on by PerformFixedUpdate once the delay
        // has passed.
        movementXY.enabled = false;
        _inputHandler.SetActiveState(true);
        aiLerp = rigid.GetComponent<Pathfinding.AILerp>();
        // AILerp is turned off so path-following does not move the character during manual
        // control.
        aiLerp.enabled = false;

        //Elementos interfaz
        InventoryElementsUI currentInventoryUI = SelectorsManager.InventoryElementsUi;
        if (SelectorsManager.InteractionElementsUI != null && SelectorsManager.InteractionElementsUI.gameObject.activeInHierarchy)
        {
            SelectorsManager.InteractionElementsUI.SetParentElementsActive(false);
        }

        if (currentInventoryUI != null && currentInventoryUI.gameObject.activeInHierarchy)
        {
            currentInventoryUI.SetParentElementsActive(false);
        }

        //Compensa el retraso derivado de la transición de estados
        customTimer = 0.0f;
        // The sensor object is activated, but its component stays disabled until the delay has
        // passed.
        sensor.gameObject.SetActive(true);
        if (sensor.GetCurrentInteraciveElement() != null)
        {
            // Any element left in interacting mode by a previous state is reset when free movement
            // resumes.
            sensor.GetCurrentInteraciveElement().SetInteracting(false);
        }
    }

    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();
        // Inside FixedUpdate, Time.deltaTime equals the fixed time step, so with 0.02 s steps the
        // checks below start on the 13th step (0.26 s).
        customTimer += Time.deltaTime;

        if (customTimer > 0.25f)
        {
            sensor.enabled = true;
            movementXY.enabled = true;
            // Running takes precedence over walking, and idle plays when there is no movement
            // input.
            if (movementXY.IsMoving)
            {
                if (movementXY.IsRunning)
                {
                    clipAnim.PlayAnimation(runClip);
                }
                else
                {
                    clipAnim.PlayAnimation(walkClip);
                }
            }
            else
            {
                clipAnim.PlayAnimation(idleClip);
            }

            if (_inputHandler.openInterationIsPressedDown)
            {
                // Interaction requires both the interaction UI and the sensor's current element to
                // be active in the hierarchy; otherwise only a warning is logged.
                if (SelectorsManager.InteractionElementsUI != null && SelectorsManager.InteractionElementsUI.gameObject.activeInHierarchy && sensor.GetCurrentInteraciveElement() != null && sensor.GetCurrentInteraciveElement().gameObject.activeInHierarchy)
                {
                    ((StateMachineMB)_parent).SetCurrentState("BasicinteractionStateMachine");
                }
                else
                {
                    Debug.LogWarning("It is imposible to go to BasicinteractionStateMachine");
                }
            }

            if (_inputHandler.openInventoryIsPressedDown)
            {
                // The inventory opens only if its UI is active and the current inventory holds at
                // least one object.
                if (SelectorsManager.InventoryElementsUi != null && SelectorsManager.InventoryElementsUi.gameObject.activeInHierarchy && InventoryManager.GetCurrentInventory().current_objects.Count != 0)
                {
                    StateMachineMB stateMachine = (StateMachineMB)_parent;
                    Services.Audio.AudioService.PlaySound(AudioEvents.OPEN_INVENTORY);
                    Services.Audio.AudioService.PlaySound(AudioEvents.MUS_OPEN_INV);
                    stateMachine.SetCurrentState("InventoryStateMachine");
                }
                else
                {
                    Debug.LogWarning("It is imposible to go to InventoryStateMachine");
                }
            }
        }
    }

    public override void PerformExit()
    {
        base.PerformExit();
        _inputHandler.SetActiveState(false);
    }
}
