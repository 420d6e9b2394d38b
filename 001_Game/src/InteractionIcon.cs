/*
 * Draws an interaction icon that follows a UI parent, with a label for a detected element. The Set
 * methods record one of three states and set the colour and label visibility. Update hides
 * everything for the first 1.5 seconds, then shows the icon for seen or detected and hides it for
 * notSeen. UpdatePosition moves the icon to its parent and keeps the label inside the screen
 * horizontally.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InteractionIcon : MonoBehaviour
{
    public Sprite icon1;
    public Sprite icon2;

    public enum iconState
    {
        seen,
        detected,
        notSeen
    }
    public Image iconImage;
    

    public TextMeshProUGUI text;

    private float counter;

    private Transform _parentUI;

    private iconState icon;

    private readonly Vector3[] _worldCorners = new Vector3[4];

    public void SetSeen()
    {
        icon = iconState.seen;
        text.gameObject.SetActive(false);

        iconImage.color = Color.white;
        // Seen uses white at half opacity, while notSeen keeps full opacity.
        iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 0.5f);
    }

    public void SetDetected(string id)
    {
        icon = iconState.detected;
        text.gameObject.SetActive(true);
        if (id.Contains("@"))
        {
            // Only the part before the first '@' is used as the localization key, so "door@2"
            // looks up "door".
            string[] charList = id.Split('@');
            text.text = LocalizationManager.GetLocalizedValue(charList[0]);
        }
        else
        {
            text.text = LocalizationManager.GetLocalizedValue(id);
        }

        iconImage.color = Color.yellow;
    }

    public void SetNotSeen()
    {
        icon = iconState.notSeen;
        text.gameObject.SetActive(false);
        iconImage.color = Color.white;
        iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 1f);
    }

    public void SetParentPositionUI(GameObject parent)
    {
        _parentUI = parent.transform;
        UpdatePosition();
    }

    void Update()
    {
        counter += Time.deltaTime;
        // The counter only grows, so the hiding covers just the first 1.5 seconds of updates.
        if (counter < 1.5f)
        {
            iconImage.enabled = false;
            text.gameObject.SetActive(false);
        }
        else if (icon == iconState.seen)
        {
            iconImage.enabled = true;
            iconImage.sprite = icon1;

            UpdatePosition();
        }
        else if (icon == iconState.detected)
        {
            iconImage.enabled = true;
            iconImage.sprite = icon1;

            UpdatePosition();
        }
        else if (icon == iconState.notSeen)
        {
            iconImage.enabled = false;
        }
    }

    private void UpdatePosition()
    {
        if (!_parentUI) {
            return;
        }
        
        Transform textTr = text.transform;
        transform.position = _parentUI.transform.position;
        if (!iconImage.enabled) return;
        Camera cam = SelectorsManager.MainCamera;
        float yMid = Screen.height/2f;
        // These are the world x positions of the screen's left and right edges at mid height, used
        // as the bounds for the label.
        Vector3 leftScreenPos = cam.ScreenToWorldPoint(new Vector3(0, yMid, 0));
        Vector3 rightScreenPos = cam.ScreenToWorldPoint(new Vector3(Screen.width, yMid, 0));;
        
        text.rectTransform.GetWorldCorners(_worldCorners);
        Vector3 leftCorner = _worldCorners[0];
        
        Vector3 textPos = textTr.position;

        // This is the distance from the label's pivot to its left edge; GetWorldCorners puts the
        // bottom-left corner at index 0.
        float halfWidth = textPos.x - leftCorner.x;
        
        // The label's pivot follows the icon's x but stays 0.5 world units inside each edge. With
        // edges at -8 and 8 and a half width of 2, an icon at 7 puts the label at 5.5.
        textPos.x = Mathf.Clamp(iconImage.transform.position.x, leftScreenPos.x + halfWidth + 0.5f, rightScreenPos.x - halfWidth - 0.5f);

        textTr.position = textPos;

    }
}
