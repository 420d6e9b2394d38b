/*
 * Switches the named character's NpcExploreSateMachine to its idle state on launch.
 */
using UnityEngine;

public class EffectCharacterIdle : Effect {


    public string characterName;
    public override void LaunchEffect()
    {
        GameCharacter gameCharacter = SelectorsManager.GetGameCharacterByName(characterName);
        gameCharacter.GetComponentInChildren<NpcExploreSateMachine>().GoToIdleState();
        
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
