/*
 * Applies one position-based sorting order to every tk2d sprite and SpriteRenderer in two lists,
 * gathering them from this object and its children when a list is empty. It runs in edit mode too.
 * Static objects still get an order in Start and OnEnable; only Update skips them.
 */
using UnityEngine;
using Game.Common.Helpers;
using Game.Scripts;


[ExecuteInEditMode]
public class Zindex : MonoBehaviour, IZIndexAdjuster
{
    public tk2dSprite[] sprites;
    public SpriteRenderer[] spriteRenderers;
    public float deltaY;

    void Start()
    {
        if (sprites == null || sprites.Length == 0)
        {
            LoadTk2dSprites();
        }
        if (spriteRenderers == null || spriteRenderers.Length == 0)
        {
            LoadSprites();
        }

        SetOrderInLayer();
    }

    public void LoadTk2dSprites()
    {
        sprites = GetComponentsInChildren<tk2dSprite>();
    }

    public void LoadSprites()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
    }



    /// <summary>
    /// Unity calls OnEnable before Start, so on the first enable the lists may still be empty or
    /// null, which the null checks in SetOrderInLayer allow for.
    /// </summary>
    private void OnEnable()
    {
        SetOrderInLayer();
    }

    private void Update()
    {
        if (gameObject.isStatic)
        {
            return;
        }
        SetOrderInLayer();

    }

    private void SetOrderInLayer()
    {
        // deltaY is truncated to an int, so 1.9 adds 1 and -0.5 adds nothing.
        var idx = ZSorting.GetSortingOrderForPosition(transform.position.y, (int)deltaY);
        if (sprites != null)
        {
            foreach (var spr in sprites)
            {
                // Unity's bool check skips entries whose components were destroyed after the lists
                // were gathered.
                if (spr)
                {
                    spr.SortingOrder = idx;
                }
            }
        }
        if (spriteRenderers != null)
        {
            foreach (var spr in spriteRenderers)
            {
                if (spr)
                {
                    spr.sortingOrder = idx;
                }
            }
        }
    }

    public float deltaSortingOrder
    {
        get
        {
            return deltaY;
        }
        set
        {
            deltaY = value;
        }
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

}
