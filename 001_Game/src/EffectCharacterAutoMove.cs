/*
 * Sends the named character walking to targetToMove. It stores the target and the cause-effect id
 * on NpcExploreMove, switches NpcExploreSateMachine to its move state, and then sets whether the
 * character stays interactive while moving.
 */
using UnityEngine;
using
    System.Collections;

public class EffectCharacterAutoMove : Effect
{
    public string characterName;
    public  Transform targetToMove;
    public string causseEffectToActivateAtFinish;
    public bool isInteractiveWhileMovement = false;
    public bool highAccuracy = false;

    public override void LaunchEffect()
    {
        Component gameCharacter = SelectorsManager.GetGameCharacterByName(characterName);
        // The target is assigned before GoToMoveState, so the move state already has its
        // destination when entered.
        gameCharacter.GetComponentInChildren<NpcExploreMove>().targetToMove = targetToMove;
        // The id is stored on NpcExploreMove as causeEffectToActivate.
        gameCharacter.GetComponentInChildren<NpcExploreSateMachine>().GetComponentInChildren<NpcExploreMove>().causeEffectToActivate = causseEffectToActivateAtFinish;
        Debug.Log("LANZAMOS EFFCET: "+ causseEffectToActivateAtFinish);
        gameCharacter.GetComponentInChildren<NpcExploreSateMachine>().GoToMoveState();
        gameCharacter.GetComponentInChildren<NpcExploreSateMachine>().GetComponentInChildren<NpcExploreMove>().SetInteractiveWhileMovement(isInteractiveWhileMovement);
        
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
       
    }
}
