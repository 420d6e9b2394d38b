/*
 * Keeps corridor blocks laid out in the editor. Every frame, including in edit mode, it walks the
 * blocks under the parent's "Blocks" child. It pins each top-left anchor to local x 0, keeps each
 * bottom-right anchor at local x 40 or more, and places each block after the previous one.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    [ExecuteInEditMode]
    public class CorridorBlockEditor : MonoBehaviour
    {
        // Specific just for this project
        private const float MIN_BOTTOM_RIGHT_CORNER_X = 40;
        private const float EXACT_POSITION_FOR_TOP_LEFT = 0;

        private void Update()
        {
            DrawBlockLists();
            DisableCombatWaves();
        }

        private void DrawBlockLists()
        {
            Transform corridorBlocks = transform.parent.Find("Blocks");
            var totalCorridorBlock = corridorBlocks.childCount;

            for (int i = 0; i < totalCorridorBlock; i++)
            {
                var corridorBlock = corridorBlocks.GetChild(i);
                var component = corridorBlock.GetComponent<CorridorBlock>();
                var cameraAnchors = component.TopLeftAnchor;

                if (i > 0)
                {
                    var previous = corridorBlocks.GetChild(i - 1).GetComponent<CorridorBlock>();
                    var previousBottomRightPosition = previous.BottomRightAnchor;
                    
                    // Once the top-left anchor is pinned to 0, its absolute local x adds nothing,
                    // so a block starts one unit right of the previous block's bottom-right
                    // anchor: a previous edge at x 52 puts this block at x 53.
                    corridorBlock.position = new Vector3(Mathf.Abs(cameraAnchors.localPosition.x) + previousBottomRightPosition.position.x + 1f, corridorBlock.position.y);
                }
                
                var bottomRightAnchor = component.BottomRightAnchor;
                var newPosition = bottomRightAnchor.localPosition;
                // A bottom-right anchor at local x 30 is pushed to 40, giving every block at least
                // 40 units of width.
                newPosition.x = Mathf.Max(MIN_BOTTOM_RIGHT_CORNER_X, newPosition.x);
                bottomRightAnchor.localPosition = newPosition;

                newPosition = cameraAnchors.localPosition;
                newPosition.x = EXACT_POSITION_FOR_TOP_LEFT;
                cameraAnchors.localPosition = newPosition;
            }
        }

        private void DisableCombatWaves()
        {
        }
    }
}
