/*
 * At Start, switches this object's Canvas to screen-space-camera rendering with the main camera
 * one unit away, on the GUI sorting layer at the configured order.
 */
using UnityEngine;

namespace Game.Scripts.Helpers
{
    public class CanvasToMainCameraSpace : MonoBehaviour
    {
        public int sortingOrder;
        void Start()
        {
            // Requires a Canvas on the same object.
            var canvas = GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = SelectorsManager.MainCamera;
            canvas.planeDistance = 1;
            canvas.sortingLayerName = "GUI";
            canvas.sortingOrder = sortingOrder;
        }
    }
}
