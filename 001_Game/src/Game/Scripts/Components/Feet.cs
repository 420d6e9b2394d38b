/*
 * Marks an object's feet collider and reports when it overlaps a cliff. Configure must run before
 * overlap checks can work, because it builds the cliff checker from the combat selector. While a
 * listener is set and checking is on, LateUpdate tests each frame and passes any cliff collider
 * found to onOverlapWithCliff. ForcedCliffOverlapCheck runs a separate forced test on demand.
 */
using System;
using Game.Combat;
using Game.Combat.Common.Scripts.Behaviours;
using Outriders;
using UnityEngine;

namespace Game.Scripts.Components {
  [RequireComponent(typeof(BoxCollider2D))]
  public class Feet : MonoBehaviour {
    public Selector combatSelector;
    public BoxCollider2D boxCollider { get; private set; }

    public Action<Collider2D> onOverlapWithCliff;
    public bool checkCliffOverlap { get; set; } = true;

    private CliffOverlapChecker _cliffOverlapChecker;

    private void Awake() {
      boxCollider = GetComponent<BoxCollider2D>();
      // The collider is forced to be a trigger, so it detects overlaps without pushing bodies.
      boxCollider.isTrigger = true;
    }

    private void LateUpdate() {
      // No listener or checking turned off skips the per-frame test entirely.
      if(onOverlapWithCliff == null || !checkCliffOverlap) {
        return;
      }

      Collider2D cliffCollider = _cliffOverlapChecker.IsOverlapping();

      if(cliffCollider) {
        onOverlapWithCliff?.Invoke(cliffCollider);
      }
    }

    private void Start() {
      tag = "Feet";
      gameObject.layer = LayerMask.NameToLayer("Feet");
    }

    /// <summary>
    /// Ignores checkCliffOverlap, and returns true only when a cliff collider was found and
    /// reported.
    /// </summary>
    public bool ForcedCliffOverlapCheck() {
      if(onOverlapWithCliff == null) {
        return false;
      }

      Collider2D cliffCollider = _cliffOverlapChecker.IsForcedOverlapping();

      if(!cliffCollider) {
        return false;
      }

      onOverlapWithCliff.Invoke(cliffCollider);

      return true;
    }

    public void Configure(Selector selector) {
      combatSelector = selector;
      // Replaces any earlier checker, so reconfiguring switches to the new selector.
      _cliffOverlapChecker = new CliffOverlapChecker(selector, 0f);
    }

    public void SetCollisionEnabledStatus(bool status) {
      boxCollider.enabled = status;
    }
  }
}
