/*
 * Keeps this UI element at the on-screen projection of a target object, which becomes the player
 * character once the "FinisheInitLoad" event fires. Each Update projects the target through the
 * main camera. It then either clamps the point inside the central part of the screen or, for
 * interactive panels, lifts it by margin times the screen height.
 */
using UnityEngine;
using Outriders.Events;
using Game.Combat;

public class UIscreenPosition : MonoBehaviour
{
    public GameObject parentPosition;
    public float margin;
    public bool verticalSet = true;
    public bool horizontalSet = true;
    Vector3 screenPos = new Vector3();
    public bool interactivePanel = false;
    Vector3 pos;

    void Start()
    {
        EventQueue.instance.AddListener("FinisheInitLoad", InitFunction, false);
    }

    void InitFunction(Outriders.Events.Event selectionEvent)
    {
        parentPosition = SelectorsManager.PlayerCharacter.gameObject;
    }

    void Update()
    {
        if (parentPosition == null)
            return;

        CalculateScreenPos();

        if (!interactivePanel)
        {
            // Keeps the point 22% away from each edge; on a 1920x1080 screen x stays within
            // 422.4..1497.6 and y within 237.6..842.4.
            screenPos = new Vector3(Mathf.Clamp(screenPos.x, 0 + Screen.width* 0.22f, Screen.width - Screen.width* 0.22f),
                             Mathf.Clamp(screenPos.y, 0 + Screen.height* 0.22f, Screen.height - Screen.height* 0.22f),
                             1);
        }
        else
        {
            screenPos = new Vector3(screenPos.x, screenPos.y + margin * Screen.height, 1); 
        }

        Transform tr = transform;
        // Each axis is applied separately and is skipped on NaN; assigning a Vector2 sets z to 0.
        if (verticalSet && !float.IsNaN(tr.position.x) && !float.IsNaN(screenPos.y))
        {
            tr.position = new Vector2(tr.position.x, screenPos.y);
        }

        if (horizontalSet && !float.IsNaN(screenPos.x) && !float.IsNaN(tr.position.y))
        {
            tr.position = new Vector2(screenPos.x, tr.position.y);
        }
    }   
    public void SetParentPosition(GameObject newParentOb)
    {
        parentPosition = newParentOb;
        // Unlike Update, this snaps the element at once, and falls back to the origin when the
        // projection is NaN.
        if (parentPosition == null)
            return;
        CalculateScreenPos();
        if (!float.IsNaN(screenPos.x) && !float.IsNaN(screenPos.y))
        {
            transform.position = screenPos;
        }
        else
        {
            transform.position = Vector3.zero;
        }
    }
    private void CalculateScreenPos()
    {
        screenPos = SelectorsManager.MainCamera.WorldToScreenPoint(parentPosition.transform.position);
    }




}
