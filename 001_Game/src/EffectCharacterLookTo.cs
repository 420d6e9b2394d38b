/*
 * Turns a named character to face targetToLook by flipping the x scale of the transform on its
 * parent Rigidbody2D.
 */
using UnityEngine;

public class EffectCharacterLookTo : Effect {
    public string characterName;
    public Transform targetToLook;
    Rigidbody2D rigid;
    public override void LaunchEffect()
    {
        GameCharacter gameCharacter = SelectorsManager.GetGameCharacterByName(characterName);
        rigid = gameCharacter.GetComponentInParent<Rigidbody2D>();
        
        // Flips only for a scale of exactly -1 with the target to the right, or 1 with it to the
        // left. A character at x 0 with scale -1 and target at x 5 becomes scale 1; equal x never
        // flips.
        if (rigid.transform.position.x < targetToLook.transform.position.x && rigid.transform.localScale.x == -1 ||
            rigid.transform.position.x > targetToLook.transform.position.x && rigid.transform.localScale.x == 1)
                rigid.transform.localScale = new Vector2(rigid.transform.localScale.x * -1, rigid.transform.localScale.y);


    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();

      
    }
}
