/*
 * Emits one particle from each listed particle system every two seconds, using a coroutine that
 * Start launches once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BurstController : MonoBehaviour
{
    public List<ParticleSystem> particleSystems;

    void Start()
    {
        StartCoroutine(EmitBursts());
    }

    IEnumerator EmitBursts()
    {
        // The body runs at least once, because the list count is checked only after each
        // wait-and-emit pass.
        do
        {
            yield return new WaitForSeconds(2f);
            foreach (var ps in particleSystems)
            {
                ps.Emit(1);
                ps.Play();
            }
        }
        while (particleSystems.Count > 0);
        yield return null;
    }
}
