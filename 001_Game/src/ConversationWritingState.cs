/*
 * A conversation state that shows the current line of a texting interaction and animates the
 * speaker while the line is on screen. On enter it reads the parent BasicInteractionTextingState's
 * processed lines and step index, allows 0.07 s per character, and starts the talk animation. The
 * first fixed update writes the whole line and enables interaction input; later fixed updates move
 * to the waiting state on a touch release or once the time runs out. On exit the speaker returns
 * to idle or to its previous NPC state.
 */
using ElreZo.StateMachine;
using UnityEngine;
using Services.Input;

public class ConversationWritingState : State
{
    private Services.InputService.Handlers.IInteractionHandler _input;

    private float textCharacterWait = 0.07f;

    private string rawSpeaker = "";

    private BasicInteractionTextingState stateMachineMb;

    bool first = false;

    private float miniTimer = 0f;

    private float actualWaitingTime = 0f;
    private float customRastAnimationTime = 0f;
    private float customNPCAnimationTime = 0f;

    private Game.Scripts.Components.ClipAnimators.IClipAnimator _clipAnimator;
    private Game.Scripts.Components.ClipAnimators.IClip _talkAnimation;
    private Game.Scripts.Components.ClipAnimators.IClip _idleAnimation;

    /// <summary>
    /// Interaction input starts disabled and is enabled only once a line has been written.
    /// </summary>
    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _input = InputService.HandlerForInteraction;
        _input.SetActiveState(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        // The parent must be a BasicInteractionTextingState; otherwise stateMachineMb is null and
        // the calls below throw.
        stateMachineMb = _parent as BasicInteractionTextingState;

        _clipAnimator = stateMachineMb.GetClipAnimator();
        // The parent's clip animator must have clips named Talk1 and Idle1.
        _talkAnimation = _clipAnimator.GetClipByName("Talk1");
        _idleAnimation = _clipAnimator.GetClipByName("Idle1");

        miniTimer = 0f;
        customRastAnimationTime = 0f;
        customNPCAnimationTime = 0f;
        first = false;
        _input.SetActiveState(false);
        stateMachineMb.GetConversationElements().closeConversation.SetActive(false);
        stateMachineMb.GetConversationElements().conversationText.text = "";
        // The display time scales with line length: a 40-character line gets 0.07 × 40 = 2.8 s.
        actualWaitingTime = textCharacterWait * stateMachineMb.GetProcessedString()[stateMachineMb.GetConversationSteps()].Length;

        // The raw speaker string, including any '@' part, is the name used to find the character
        // in AnimateCharacterSpeak.
        rawSpeaker = stateMachineMb.GetConversationElements().GetRawSpeakerString();
        AnimateCharacterSpeak(rawSpeaker, true);
    }

    public override void PerformExit()
    {
        base.PerformExit();
        _input.SetActiveState(false);
        AnimateCharacterSpeak(rawSpeaker, false);

    }

    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();

        // Inside a fixed update, Time.deltaTime returns the fixed timestep, so the timer advances
        // once per physics step.
        miniTimer += Time.deltaTime;

        // The first pass writes the line, enables input and returns without checking for a skip,
        // so the state lasts at least two fixed updates.
        if (!first)
        {
            _input.SetActiveState(true);
            stateMachineMb.GetConversationElements().conversationText.text = stateMachineMb.GetProcessedString()[stateMachineMb.GetConversationSteps()];

            if (stateMachineMb.GetConversationSteps() == stateMachineMb.GetProcessedString().Count)
            {
                if (stateMachineMb.GetConversationElements().conversationText.text[stateMachineMb.GetConversationElements().conversationText.text.Length - 1] != '.' ||
                    stateMachineMb.GetConversationElements().conversationText.text[stateMachineMb.GetConversationElements().conversationText.text.Length - 1] != ',' ||
                    stateMachineMb.GetConversationElements().conversationText.text[stateMachineMb.GetConversationElements().conversationText.text.Length - 1] != '!' ||
                    stateMachineMb.GetConversationElements().conversationText.text[stateMachineMb.GetConversationElements().conversationText.text.Length - 1] != '?')
                    stateMachineMb.GetConversationElements().conversationText.text += ".";
            }
            first = true;
            return;
        }
        
        
        // Either a touch release or the elapsed display time ends the line.
        if (_input.touchPressedUp || miniTimer > actualWaitingTime)
        {
            stateMachineMb.GoToConversationWaitingState();
        }
    }

    void AnimateCharacterSpeak(string characterSpeaker, bool speaking)
    {
        GameCharacter character = SelectorsManager.GetGameCharacterByName(characterSpeaker, true);
        string rastCustomAnimation = stateMachineMb.GetCustomRASTanimation();

        // A character on the player's team is animated through the parent's clip animator. If it
        // has no SpriteAnimator, nothing changes.
        if (character.characterTeam == SelectorsManager.Player.Character.characterTeam)
        {
            var spriteAnimator =
                character.GetComponentInChildren<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>();

            if (spriteAnimator == null)
            {
                return;
            }

            if (speaking)
            {
                // A custom RAST animation name is resolved through a SpriteClipAnimator built on
                // this character's sprites. Its length is stored as frames divided by fps, and it
                // is played through _clipAnimator.
                if (rastCustomAnimation != string.Empty)
                {
                    var clipAnimator =
                        new Game.Scripts.Components.SpriteClipAnimator(spriteAnimator);
                    var clip = clipAnimator.GetClipByName(rastCustomAnimation);
                    customRastAnimationTime = clip.Frames / clip.Fps;
                    _clipAnimator.PlayAnimation(clip);
                }
                else
                {
                    _clipAnimator.PlayAnimation(_talkAnimation);
                }
            }
            else
            {
                 _clipAnimator.PlayAnimation(_idleAnimation);
            }

            return;
        }

        // Any other character must have NpcFSM, NpcExploreTalk and NpcExploreSateMachine
        // components under it.
        var npcFsm = character.GetComponentInChildren<NonPlayableCharacters.NpcFSM>();
        var npcTalk = character.GetComponentInChildren<NpcExploreTalk>();
        var npcExploreStateMachine = character.GetComponentInChildren<NpcExploreSateMachine>();

        if (speaking)
        {
            // The NPC is put into its explore state before talking, and its custom animation name
            // is passed on even when empty.
            npcFsm.GoToExploreState();

            if (npcTalk.customAnimation != "")
            {
                customNPCAnimationTime = npcTalk.GetCustomAnimationTime();
            }

            npcExploreStateMachine.GoToTalkState(npcTalk.customAnimation);
        }
        else
        {
            npcFsm.GoToExploreState();

            // On stopping, the NPC goes back to its previous explore state if that differs from
            // the current one; otherwise it goes to idle.
            if (npcExploreStateMachine.currentStateName != npcExploreStateMachine.previousStateName)
            {
                npcExploreStateMachine.GoToPreviousState();
            }
            else
            {
                npcExploreStateMachine.GoToIdleState();
            }
        }
    }
}
