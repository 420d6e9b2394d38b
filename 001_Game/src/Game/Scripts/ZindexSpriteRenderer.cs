/*
 * Applies one ZSorting order from this object's y position to a set of sprite renderers. When none
 * are assigned, it uses every SpriteRenderer on this object and its children. deltaY is a float
 * but is truncated to int when computing the order, so 1.9 acts as 1. On static objects it stays
 * enabled but skips the per-frame update.
 */
using System.Runtime.CompilerServices;
using Game.Common.Helpers;
using UnityEngine;

namespace Game.Scripts
{
    [ExecuteInEditMode]
    public class ZindexSpriteRenderer : MonoBehaviour, IZIndexAdjuster
    {
        public SpriteRenderer[] spriteRenderers;
        public float deltaY;

        private void Start()
        {
            if (spriteRenderers == null || spriteRenderers.Length == 0)
            {
                spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            }

            // With no sprite renderers found, the component disables itself.
            if (spriteRenderers.Length == 0)
            {
                enabled = false;
                return;
            }
            
            SetOrderInLayer();
        }

        private void OnEnable()
        {
            SetOrderInLayer();
        }

        private void Update() 
        {
            // Static objects keep the order set in Start or OnEnable.
            if (gameObject.isStatic)
            {
                return;
            }

            SetOrderInLayer();
        }

        private void SetOrderInLayer()
        {
            var sortingOrder = ZSorting.GetSortingOrderForPosition(transform.position.y, (int) deltaY);

            foreach (var spriteRenderer in spriteRenderers)
            {
                // Every renderer gets the same order, with no per-renderer offset.
                spriteRenderer.sortingOrder = sortingOrder;
            }
        }

        public float deltaSortingOrder
        {
            get => this.deltaY;
            set => this.deltaY = value;
        }

        public void Enable()
        {
            this.enabled = true;
        }

        public void Disable()
        {
            this.enabled = false;
        }
    }
}
