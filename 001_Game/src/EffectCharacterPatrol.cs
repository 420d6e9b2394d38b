/*
 * Switches the named character's NpcExploreSateMachine to its patrol state on launch.
 */
using UnityEngine;

public class EffectCharacterPatrol : Effect
{


    public string characterName;
    public override void LaunchEffect()
    {
        GameCharacter gameCharacter = SelectorsManager.GetGameCharacterByName(characterName);
        gameCharacter.GetComponentInChildren<NpcExploreSateMachine>().GoToPatrolState();

    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
