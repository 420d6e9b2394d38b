/*
 * Enables the referenced component for 0.1 s and plays a bullet-impact sound, through a coroutine
 * started by name.
 */
using System.Collections;
using Services.Audio;
using UnityEngine;

public class DamageEffect : MonoBehaviour
{
    public MonoBehaviour damageEffect;

    public void DamageEffectFunction()
    {
        StartCoroutine("ApplyDamageEffect");
    }

    IEnumerator ApplyDamageEffect()
    {
        damageEffect.enabled = true;
        AudioService.PlaySound("SFX_BulletImpact");
        yield return new WaitForSeconds(.1f);
        damageEffect.enabled = false;
    }
}
