/*
 * Puts this object's Canvas in world space at Start, then polls each frame until a main camera
 * exists, assigns it as the canvas camera, and disables itself.
 */
using UnityEngine;

namespace Game.Scripts.Helpers
{
    public class CanvasToMainCameraWorldSpace : MonoBehaviour
    {
        private Canvas _canvas;

        private void Start()
        {
            _canvas = GetComponent<Canvas>();
            
            // Without a Canvas, the component disables itself so Update never runs.
            if (!_canvas)
            {
                enabled = false;
                return;
            }
            
            _canvas.renderMode = RenderMode.WorldSpace;
        }

        void Update()
        {
            if (!SelectorsManager.MainCamera)
            {
                return;
            }

            _canvas.worldCamera = SelectorsManager.MainCamera;
            // Dropping the reference and disabling the component means the camera is assigned only
            // once.
            _canvas = null;
            enabled = false;
        }
    }
}
