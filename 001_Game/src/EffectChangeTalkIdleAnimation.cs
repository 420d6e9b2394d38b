/*
 * Overrides the animation names used by a named character's NPC explore states. Each of talk, idle
 * and walk is applied only when non-empty, so empty fields keep the current names.
 */
using UnityEngine;

public class EffectChangeTalkIdleAnimation : Effect {
    public string characterName;
    public string talkAnim;
    public string idleAnim;
    public string walkAnim;
    public override void LaunchEffect()
    {
        GameCharacter gameCharacter = SelectorsManager.GetGameCharacterByName(characterName);
        if(talkAnim != "")
        {
            gameCharacter.GetComponentInChildren<NpcExploreTalk>().animationName = talkAnim;
        }
        // The idle name goes to both the move state and the idle state.
        if(idleAnim != "")
        {
            gameCharacter.GetComponentInChildren<NpcExploreMove>().IdleAnimationName = idleAnim;
            gameCharacter.GetComponentInChildren<NpcExploreIdle>().animationName = idleAnim;
        }
        if(walkAnim != "")
        {
            gameCharacter.GetComponentInChildren<NpcExploreMove>().WalkAnimationName = walkAnim;
        }
      

    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();

    }
}
