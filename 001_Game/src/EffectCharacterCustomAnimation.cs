/*
 * Plays animationName on a named character through GoToCustomAnimationState. Nothing happens when
 * the character or its NpcExploreSateMachine is not found.
 */
using UnityEngine;

public class EffectCharacterCustomAnimation : Effect
{

    public string characterName;
    public string animationName;
    public override void LaunchEffect()
    {
        GameCharacter gameCharacter = SelectorsManager.GetGameCharacterByName(characterName);

        if(gameCharacter != null && gameCharacter.GetComponentInChildren<NpcExploreSateMachine>() != null)
        {
            gameCharacter.GetComponentInChildren<NpcExploreSateMachine>().GoToCustomAnimationState(animationName);
        }
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();

    }
}
