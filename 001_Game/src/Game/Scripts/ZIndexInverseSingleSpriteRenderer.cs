/*
 * Keeps a sprite renderer's sorting order equal to the negation of ZSorting's order for this
 * object's y and delta. It updates on start, on enable and every frame, including in edit mode.
 */
using Game.Common.Helpers;
using UnityEngine;

namespace Game.Scripts
{
    [ExecuteInEditMode]
    public class ZIndexInverseSingleSpriteRenderer : MonoBehaviour 
    {
        public SpriteRenderer spriteRenderer;
        public int delta;

        private void Start()
        {
            // Falls back to a SpriteRenderer on the same object when none is assigned.
            if (!spriteRenderer)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            
            SetOrderInLayer();
        }

        /// <summary>
        /// OnEnable runs before Start, so it does nothing here until a renderer is assigned or
        /// found.
        /// </summary>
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
            if (!spriteRenderer)
            {
                return;
            }

            // The negation reverses the order that the non-inverse components give for the same y
            // and delta.
            var sortingOrder = -ZSorting.GetSortingOrderForPosition(transform.position.y, delta);

            if (spriteRenderer)
            {
                spriteRenderer.sortingOrder = sortingOrder;
            }
        }
    }
}
