/*
 * Turns a world y position into a sprite sorting order so lower objects draw in front, using order
 * = (int)(y × -100 + deltaY). For example, y 1 gives -100 and y 2.5 gives -250, and the cast
 * truncates toward zero.
 */
using UnityEngine;

namespace Game.Common.Helpers
{
    public static class ZSorting
    {
        private const int STATIC_DELTA = -100;

        public static void SetOrderInLayerFor(Vector3 position, int deltaY, tk2dSprite sprite)
        {
            sprite.SortingOrder = GetSortingOrderForPosition(position.y, deltaY);
        }

        public static void SetOrderInLayerFor(Vector3 position, int deltaY, SpriteRenderer sprite)
        {
            sprite.sortingOrder = GetSortingOrderForPosition(position.y, deltaY);
        }

        public static int GetSortingOrderForPosition(float yPosition, int deltaY = 0)
        {
            return (int) (yPosition * STATIC_DELTA + deltaY);
        }
    }
}
