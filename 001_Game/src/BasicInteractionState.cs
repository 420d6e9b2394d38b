/*
 * Handles the menu for one interactive element. On entry it takes the element the sensor currently
 * points at and turns the sensor off. Outside cinematics, it then either opens the
 * look/talk/touch/close menu or, if the element has a direct action, activates that instead. Each
 * fixed step after a 0.1 s delay it polls the interaction handler and starts a coroutine for the
 * pressed button. The coroutine pulses the matching icon, then runs the element's action or asks
 * the parent machine to change state. The shared _animating flag keeps later steps from starting
 * another coroutine while one runs, and an "ExecutedNode" story event sends the parent back to
 * exploration.
 */
using System.Collections;
using System.Collections.Generic;
using Services.Input;
using Services.InputService.Handlers;
using ElreZo.StateMachine;
using UnityEngine;

public class BasicInteractionState : State
{
    /// <summary>
    /// Element the sensor pointed at when the state was entered; the button coroutines act on it,
    /// and when it is null neither branch of PerformEnter does anything.
    /// </summary>
    private InteractiveElement currentInteractiveElement;
    /// <summary>
    /// Seconds since entry, summed from the fixed step; with a 0.02 s step, presses start being
    /// read roughly five or six steps after entering.
    /// </summary>
    private float currentTime;

    private InteractiveSensor sensor;

    IInteractionHandler _inputHandler;

    /// <summary>
    /// Set when a button coroutine starts and checked first in PerformFixedUpdate; on the
    /// early-exit path with no Animator it stays set until the next PerformEnter clears it.
    /// </summary>
    bool _animating = false;

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);

        _inputHandler = InputService.HandlerForInteraction;
        sensor = SelectorsManager.InteractiveSensor;
        // The subscription is made once and removed at destroy, so the handler checks whether
        // this state is the current one before acting.
        StoryNodesEventManager.StartListening("ExecutedNode", ExecutedEndNode);
    }

    /// <summary>
    /// Relies on the parent being a BasicinteractionStateMachine.
    /// </summary>
    private void ExecutedEndNode(StoryNodesEvent actionNodeEvent)
    {
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        if (stateMachineMb.stateMachine.currentState == this)
            stateMachineMb.GoToExploreState();
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        _animating = false;
        currentInteractiveElement = SelectorsManager.InteractiveSensor.GetCurrentInteraciveElement();
        currentTime = 0;
        // Turned off right after the element is read; nothing in this state turns it back on.
        sensor.enabled = false;


        // The menu opens only for an element with no direct action, and only outside both
        // cinematic states.
        if (currentInteractiveElement != null && currentInteractiveElement.directAction == null && !SelectorsManager.GameDirector.isPlayingInGameCinematicState() && !SelectorsManager.GameDirector.isPlayingCinematicState())
        {
            SelectorsManager.InteractionElementsUI.SetParentElementsActive(true, currentInteractiveElement);
            currentInteractiveElement.SetInteracting(true);

            Services.Audio.AudioService.PlaySound(AudioEvents.OPEN_INTERACTION);
        }
        else
        {
            // Reached when the element has a direct action, or during a cinematic, or with no
            // element; this check leaves only the first case, so an element with directAction set
            // outside cinematics gets that object activated instead of the menu.
            if (currentInteractiveElement != null && !SelectorsManager.GameDirector.isPlayingInGameCinematicState() && !SelectorsManager.GameDirector.isPlayingCinematicState())
            {
                currentInteractiveElement.directAction.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The timer advances even while a coroutine runs, so the 0.1 s gate counts from entry, not
    /// from the last press.
    /// </summary>
    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();
        currentTime += Time.fixedDeltaTime;

        if(_animating)
        {
            return;
        }

        // The else-if order gives look priority over talk, touch and close when several are
        // pressed in the same step.
        if (currentTime > 0.1f && !SelectorsManager.GameDirector.isPlayingInGameCinematicState() && !SelectorsManager.GameDirector.isPlayingCinematicState())
        {
            // One press a step starts a coroutine; _animating blocks the next steps.
            if (_inputHandler.lookAtPressedDown)
                StartCoroutine(ButtonLookAt());

            else if (_inputHandler.talkToPressedDown)
                StartCoroutine(ButtonTalk());

            else if (_inputHandler.touchPressedDown)
                StartCoroutine(ButtonTouch());

            else if (_inputHandler.closeInteractionPressedDown)
                StartCoroutine(ButtonClose());

        }
    }


    /// <summary>
    /// Pulses the look icon: disables the first child Animator, waits a frame, scales the icon to
    /// 1.5, waits 0.1 s, restores scale 1 and the Animator, then starts the look action if the
    /// element has one. With no Animator it waits a frame and returns to exploration instead.
    /// </summary>
    IEnumerator ButtonLookAt()
    {
        _animating = true;
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        if (SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>() == null)
        {
            yield return null;
            stateMachineMb.GoToExploreState();
            yield break;
        }

        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = false;
        yield return null;
        SelectorsManager.InteractionElementsUI.GetLookAtIcon().transform.localScale = (new Vector2(1.5f, 1.5f));
        yield return new WaitForSeconds(0.1f);
        SelectorsManager.InteractionElementsUI.GetLookAtIcon().transform.localScale = (new Vector2(1f, 1f));
        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = true;

        if (currentInteractiveElement.lookAt != null)
            currentInteractiveElement.StartLookAt();

        _animating = false;
    }

    /// <summary>
    /// Same pulse on the touch icon, then starts the element's interact-with action when
    /// interactWith is set.
    /// </summary>
    IEnumerator ButtonTouch()
    {
        _animating = true;
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        if (SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>() == null)
        {
            yield return null;
            stateMachineMb.GoToExploreState();
            yield break;
        }

        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = false;
        yield return null;
        SelectorsManager.InteractionElementsUI.GetTouchIcon().transform.localScale = (new Vector2(1.5f, 1.5f));
        yield return new WaitForSeconds(0.1f);
        SelectorsManager.InteractionElementsUI.GetTouchIcon().transform.localScale = (new Vector2(1f, 1f));
        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = true;

        if (currentInteractiveElement.interactWith != null)
            currentInteractiveElement.StartInteractWith();

        _animating = false;
    }

    /// <summary>
    /// Same pulse on the talk icon; rather than acting directly, it hands over to the parent's
    /// auto-move state when the element has talkTo.
    /// </summary>
    IEnumerator ButtonTalk()
    {
        _animating = true;
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        if (SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>() == null)
        {
             yield return null;
             stateMachineMb.GoToExploreState();
             yield break;
        }

        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = false;
        yield return null;
        SelectorsManager.InteractionElementsUI.GetTalkIcon().transform.localScale = (new Vector2(1.5f, 1.5f));
        yield return new WaitForSeconds(0.1f);
        SelectorsManager.InteractionElementsUI.GetTalkIcon().transform.localScale = (new Vector2(1f, 1f));
        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = true;

        if (currentInteractiveElement.talkTo != null)
            stateMachineMb.GoToBasicInteractionAutoMoveState();

        _animating = false;
    }

    /// <summary>
    /// Same pulse on the cancel icon, then always plays the close sound and returns to exploration.
    /// </summary>
    IEnumerator ButtonClose()
    {
        _animating = true;
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        if (SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>() == null)
        {
            yield return null;
            stateMachineMb.GoToExploreState();
            yield break;
        }

        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = false;
        yield return null;
        SelectorsManager.InteractionElementsUI.GetCancelIcon().transform.localScale = (new Vector2(1.5f, 1.5f));
        yield return new WaitForSeconds(0.1f);
        SelectorsManager.InteractionElementsUI.GetCancelIcon().transform.localScale = (new Vector2(1f, 1f));
        SelectorsManager.InteractionElementsUI.GetComponentInChildren<Animator>().enabled = true;

        Services.Audio.AudioService.PlaySound(AudioEvents.CLOSE_INTERACTION);
        stateMachineMb.GoToExploreState();

        _animating = false;
    }

    /// <summary>
    /// Sound event names passed to AudioService when the menu opens and closes.
    /// </summary>
    public class AudioEvents
    {
        public const string CLOSE_INTERACTION = "UI_CloseActionDialog";
        public const string OPEN_INTERACTION = "UI_OpenDialog";
    }

    /// <summary>
    /// Removes the handler added in Initialize.
    /// </summary>
    void OnDestroy()
    {
        StoryNodesEventManager.StopListening("ExecutedNode", ExecutedEndNode);
    }
}
