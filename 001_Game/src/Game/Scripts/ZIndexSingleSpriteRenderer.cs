/*
 * Sets a sprite renderer's sorting order from ZSorting for this object's y position and delta on
 * start, on enable and every frame, including in edit mode. When no renderer is assigned, Start
 * uses one on the same object.
 */
using Game.Common.Helpers;
using UnityEngine;

namespace Game.Scripts
{
    [ExecuteInEditMode]
    public class ZIndexSingleSpriteRenderer : MonoBehaviour 
    {
        public SpriteRenderer spriteRenderer;
        public int delta;

        private void Start()
        {
            if (!spriteRenderer)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            
            SetOrderInLayer();
        }

        private void OnEnable()
        {
            SetOrderInLayer();
        }

        private void Update()
        {
            SetOrderInLayer();
        }

        private void SetOrderInLayer()
        {            
            // With no sprite renderer, this returns without disabling the component, so Update
            // keeps calling it.
            if (!spriteRenderer)
            {
                return;
            }

            var sortingOrder = ZSorting.GetSortingOrderForPosition(transform.position.y, delta);
            spriteRenderer.sortingOrder = sortingOrder;
        }
    }
}
