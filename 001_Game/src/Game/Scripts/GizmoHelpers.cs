/*
 * Draws a sprite's texture region with Graphics.DrawTexture at a position. The width is multiplied
 * by facingDir, so its sign mirrors the drawn rectangle horizontally.
 */
using UnityEngine;

namespace Game.Scripts
{
    public class GizmoHelpers : MonoBehaviour
    {
        public static void DrawSprite(Sprite sprite, Vector3 position, int facingDir)
        {
            var size = sprite.bounds.size.x * facingDir;
            var posX = facingDir == Game.Combat.Facing.RIGHT ? position.x - sprite.bounds.max.x : position.x + sprite.bounds.max.x;
            
            // The negative height draws downward from the top edge at position.y plus
            // bounds.max.y.
            var destRect = new Rect (posX, position.y + sprite.bounds.max.y, size, -sprite.bounds.size.y);
        
            // The source rectangle is in normalized texture coordinates. A rect 64 pixels wide in
            // a 256-pixel texture gives a width of 0.25.
            var sourceRect = new Rect(sprite.rect.x / sprite.texture.width,
                sprite.rect.y / sprite.texture.height,
                sprite.rect.width / sprite.texture.width,
                sprite.rect.height / sprite.texture.height);
        
            Graphics.DrawTexture(destRect, sprite.texture, sourceRect, 0, 0, 0, 0);
        }
    }
}
