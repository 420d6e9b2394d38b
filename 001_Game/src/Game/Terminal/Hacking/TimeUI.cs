/*
 * Draws the remaining-time bar by resizing a sprite's width in whole blocks: 95 blocks of 0.08
 * units, 7.6 units when full.
 */
using UnityEngine;

namespace Game.Terminal.Hacking
{
    public class TimeUI : MonoBehaviour
    {
        private const int _totalBlocks = 95;
        private const float _blockWidth = 0.08f;
        private SpriteRenderer _blocks;

        private void OnEnable()
        {
            // Resolved on enable, so width calls only work after the object has been enabled.
            _blocks = transform.Find("Antivirus/Blocks").GetComponent<SpriteRenderer>();
        }

        public void SetRemainingPercentage(float percentage)
        {
            // Truncated to whole blocks. For example, 0.5 gives 47 blocks and a width of 3.76.
            var remainingBlocks = (int)(_totalBlocks * percentage);
            SetWidth(remainingBlocks * _blockWidth);
        }

        public void Reset()
        {
            SetWidth(_blockWidth * _totalBlocks);
        }

        private void SetWidth(float width)
        {
            var size = _blocks.size;
            size.x = width;
            _blocks.size = size;
        }
    }
}
