/*
 * Replays the bones, head and explosion particle systems every time the object is enabled, so a
 * pooled instance bursts again on each reuse. Awake runs before the first OnEnable, so the
 * references are already set.
 */
using UnityEngine;

namespace Game.Combat.Bones {
    public class BoneParticles : MonoBehaviour {
	    private ParticleSystem _bones;
	    private ParticleSystem _head;
	    private ParticleSystem _explosion;

	    private void Awake() {
		    _bones = transform.Find("ParticleSystem_Bones").GetComponent<ParticleSystem>();
		    _head = transform.Find("ParticleSystem_Head").GetComponent<ParticleSystem>();
		    _explosion = transform.Find("ParticleSystem_Explosion").GetComponent<ParticleSystem>();
	    }

	    private void OnEnable() {
		    _bones.Play();
		    _head.Play();
		    _explosion.Play();
	    }
    }
}
