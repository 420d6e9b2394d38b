/*
 * Scrolls this group vertically so the UI element selected in the given EventSystem moves back
 * inside the mask area. Both rectangles are converted to a screen space with y measured down from
 * the top. The mask's rectangle is computed once in Start, so later mask movement is not picked
 * up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VerticalScrollingGroup: MonoBehaviour
{
    public EventSystem currentEventSystem;
    public GameObject mask;
    public float scrollSpeed = 30;
    
    private Transform _tr;
    private Rect maskRect;
    private Rect elementRect;
    void Awake()
    {
        _tr = transform;
    }

    void Start()
    {
        maskRect = RectTransformToScreenSpace(mask.GetComponent<RectTransform>());
    }

    void Update()
    {
        if (currentEventSystem.currentSelectedGameObject == null)
            return;
        var element = currentEventSystem.currentSelectedGameObject.GetComponent<RectTransform>();
        if (!element)
            return;
        elementRect = RectTransformToScreenSpace(element);
        if(
            maskRect.Contains(new Vector2(elementRect.xMin, elementRect.yMin))&&
            maskRect.Contains(new Vector2(elementRect.xMin, elementRect.yMax))&&
            maskRect.Contains(new Vector2(elementRect.xMax, elementRect.yMin))&&
            maskRect.Contains(new Vector2(elementRect.xMax, elementRect.yMax)))
        {
            return;
        }
        // With the flipped y, a larger yMin is lower on screen, so an element whose top is below
        // the mask's top moves the group up.
        if (elementRect.yMin > maskRect.yMin)
        {
            var position = _tr.position;
            // Unscaled time keeps scrolling at scrollSpeed per second even when Time.timeScale is
            // 0.
            gameObject.transform.position = new Vector3(position.x, position.y + Time.unscaledDeltaTime * scrollSpeed, position.z);
        }
        else if (elementRect.yMin < maskRect.yMax)
        {
            var position = _tr.position;
            gameObject.transform.position = new Vector3(position.x, position.y - Time.unscaledDeltaTime * scrollSpeed, position.z);
        }
    }
    private static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector3 position = transform.position;
        Vector2 pivot = transform.pivot;
        Vector2 scale = Vector2.Scale(transform.rect.size, transform.lossyScale);
        // Flips y so the rect's origin is its top-left corner. Example: position (300, 500), size
        // 100x40, scale 1, pivot 0.5 and a 1080-pixel screen give x 250, y 560.
        var screenSpace = new Rect(position.x, Screen.height - position.y, scale.x, scale.y);
        screenSpace.x -= pivot.x * scale.x;
        screenSpace.y -= (1.0f - pivot.y) * scale.y;
        return screenSpace;
    }
}
