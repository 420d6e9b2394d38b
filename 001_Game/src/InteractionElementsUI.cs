/*
 * Controls the interaction icon panel (talk, look, touch, cancel) for the element in focus. Child
 * images are found by name under parentElementsUI on first use and cached; Unity's
 * destroyed-object check triggers a fresh lookup if a cached one is gone. Opening the panel with
 * an InteractiveElement dims to 0.1 alpha each action that element lacks. Only the one-argument
 * overload restores all three icons to full alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using StoryNodesTool;

public class InteractionElementsUI : MonoBehaviour
{
    public GameObject parentElementsUI;

    Transform _parentElementsUiTr;
    private Image _talkToImage;
    private Image _lookAtImage;
    private Image _touchImage;
    private GameObject _cancelGameObject;

    private Image talkToImage
    {
        get {
            // The bool check on a Unity object is false both for null and for a destroyed object,
            // so either case triggers a new Find.
            if (!_talkToImage)
            {
                _talkToImage = parentElementsUITr.Find("TalkTo").GetComponent<Image>();
            }
            return _talkToImage;
        }
    }

    private Image touchImage
    {
        get {
            if (!_touchImage)
            {
                _touchImage = parentElementsUITr.Find("Touch").GetComponent<Image>();
            }
            return _touchImage;
        }
    }

    private Image lookAtImage
    {
        get {
            if (!_lookAtImage)
            {
                _lookAtImage = parentElementsUITr.Find("LookAt").GetComponent<Image>();
            }
            return _lookAtImage;
        }
    }
    
    private GameObject cancelGameObject
    {
        get {
            if (!_cancelGameObject)
            {
                _cancelGameObject = parentElementsUITr.Find("Cancel").gameObject;
            }
            return _cancelGameObject;
        }
    }
    
    /// <summary>
    /// All lazy getters go through this, so parentElementsUI must be assigned before any icon is
    /// accessed.
    /// </summary>
    private Transform parentElementsUITr
    {
        get
        {
            if (!_parentElementsUiTr)
            {
                _parentElementsUiTr = parentElementsUI.transform;
            }

            return _parentElementsUiTr;
        }
    }

    void Start()
    {
        SetParentElementsActive(false);
    }

    public void SetParentElementsActive(bool isActive)
    {
        parentElementsUI.SetActive(isActive);
        // Icons are reset to full alpha even when the panel is being hidden.
        MarkAsEnabled(touchImage);
        MarkAsEnabled(lookAtImage);
        MarkAsEnabled(talkToImage);
    }

    public void SetParentElementsActive(bool isActive, InteractiveElement currentElement)
    {
        // With a null element nothing happens and the panel keeps its current state.
        if (!currentElement)
        {
            return;
        }
        
        parentElementsUI.SetActive(isActive);

        // This overload only dims icons and never brightens them, so an icon dimmed for an earlier
        // element stays dim until the one-argument overload runs.
        if (!currentElement.interactWith)
        {
            MarkAsDisabled(touchImage);
        }

        if (!currentElement.lookAt)
        {
            MarkAsDisabled(lookAtImage);
        }

        if (!currentElement.talkTo)
        {
            MarkAsDisabled(talkToImage);
        }
    }

    public GameObject GetTouchIcon()
    {
        return touchImage.gameObject;
    }

    public GameObject GetTalkIcon()
    {
        return talkToImage.gameObject;
    }

    public GameObject GetLookAtIcon()
    {
        return lookAtImage.gameObject;
    }

    public GameObject GetCancelIcon()
    {
        return cancelGameObject;
    }

    static void MarkAsDisabled(Graphic image)
    {
        SetAlpha(image, 0.1f);
    }

    static void MarkAsEnabled(Graphic image)
    {
        SetAlpha(image, 1f);
    }

    /// <summary>
    /// Only the alpha changes; red, green and blue are kept.
    /// </summary>
    static void SetAlpha(Graphic image, float alpha)
    {
        var c = image.color;
        image.color = new Color(c.r, c.g, c.b, alpha);
    }

    /// <summary>
    /// Swaps the touch and cancel icons, putting cancel 5 units right of touch's old spot: touch at
    /// (0,0) and cancel at (20,0) become cancel at (5,0) and touch at (20,0).
    /// </summary>
    void ExchangeTouchAndCancelIconLocalPositions()
    {
        var cancelLocalPosition = cancelGameObject.transform.localPosition;
        var touchTr = touchImage.transform;
        var touchLocalPosition = touchTr.localPosition;
        cancelGameObject.transform.localPosition = touchLocalPosition + new Vector3(5f, 0f);
        touchTr.localPosition = cancelLocalPosition;
    }
}
