/*
 * Takes a bone-particle object from the child pool named Bones at a given position and turns it to
 * face a given direction.
 */
using EZObjectPools;
using UnityEngine;

namespace Game.Combat.Bones {
	public class BoneParticlesPool : MonoBehaviour {
		private EZObjectPool _boneParticlesPool;

		private void Awake() {
			_boneParticlesPool = transform.Find("Bones").GetComponent<EZObjectPool>();
		}

		public void SpawnBonesAt(Vector3 position, int facingDir) {
			// Right facing keeps zero rotation; any other value rotates 90° about z and is also
			// mirrored by the scale flip below.
			int eulerZ = (facingDir == Facing.RIGHT) ? 0 : 90;
			_boneParticlesPool.TryGetNextObject(position, Quaternion.Euler(0,0,eulerZ), out var go);
			// Nothing is placed when the pool yields no object.
			if (!go) {
				return;
			}

			var t = go.transform;
			var scale = t.localScale;
			scale.x = Mathf.Abs(scale.x)*Mathf.Sign(facingDir);
			t.localScale = scale;
		}
	}
}
