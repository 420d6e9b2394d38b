/*
 * Sets the sorting order of one tk2d sprite and one SpriteRenderer from the object's vertical
 * position plus an integer offset, every frame and in edit mode as well.
 */
using Game.Common.Helpers;
using Game.Scripts;
using UnityEngine;

[ExecuteInEditMode]
public class ZIndexSingle : MonoBehaviour, IZIndexAdjuster
{
    public tk2dSprite sprite;
    public SpriteRenderer spriteRenderer;
    public int delta;

    /// <summary>
    /// Missing references are filled from this GameObject only, not from its children.
    /// </summary>
    private void Start()
    {
        if (!sprite)
        {
            sprite = GetComponent<tk2dSprite>();
        }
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
        // Static objects return here, so this component never gives them an order, not even at
        // Start.
        if ((!sprite && !spriteRenderer) || gameObject.isStatic)
        {
            return;
        }

        var idx = ZSorting.GetSortingOrderForPosition(transform.position.y, delta);
        if (sprite != null)
        {
            sprite.SortingOrder = idx;
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = idx;
        }
    }

    public float deltaSortingOrder
    {
        get
        {
            return delta;
        }
        // The float is truncated toward zero: 2.7 stores 2 and -1.5 stores -1.
        set { delta = (int)value; }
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
