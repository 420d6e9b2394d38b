/*
 * Scales this sprite to fill the main camera's view, on Start and each time the object is enabled.
 */
using UnityEngine;

public class SpriteToCameraSize : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void OnEnable()
    {
        ResizeSpriteToScreen();
    }

    void Start()
    {
        ResizeSpriteToScreen();
    }

    void ResizeSpriteToScreen()
    {

        if (_spriteRenderer == null) return;

       

        var tr = transform;
        
        var sprite = _spriteRenderer.sprite;
        
        var width = sprite.bounds.size.x;
        var height = sprite.bounds.size.y;

        var worldScreenHeight = SelectorsManager.MainCamera.orthographicSize * 2.0f;
        // The width is the height times a fixed factor, not the camera's own aspect; for example,
        // orthographic size 5 gives a 10 by 17.78 view, so a 2 by 1 sprite is scaled to about 8.89
        // by 10.
        var worldScreenWidth = worldScreenHeight * 1.777778f;

        tr.localScale = new Vector3(worldScreenWidth / width, worldScreenHeight / height, tr.localScale.z);

    }
}
