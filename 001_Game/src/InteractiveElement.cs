/*
 * Makes a scene object interactive. It owns an interaction icon instance that it updates every
 * frame from its seen and detected flags, and it starts story node graphs for the talk, look and
 * interact actions. Start finds the UI parent child (named by parentUIObject) and the TalkPosition
 * child and spawns the icon prefab, so all three must exist. Using an inventory object matches its
 * id against objectsToUseHere and activates the matching cause-and-effect.
 */
using UnityEngine;

/// <summary>
/// Class that defines an Element which will be interactive and cause something.
/// </summary>
public class InteractiveElement : MonoBehaviour
{
    public string id;
    
    public string parentUIObject = "UIParent";
    public GameObject talkTo;
    public GameObject lookAt;
    public GameObject interactWith;
    public GameObject directAction;
    public InvetoryObjectToUse[] objectsToUseHere;
    public tk2dSprite interactionSprite;
    public GameObject _interactionIconGO;

    private GameObject UIParent;
    private GameObject talkPosition;

    private bool detected;
    private bool seen;
    private bool interacting;
    private InteractionIcon _interactionIcon;

    public void SetInteracting(bool interaction)
    {
        interacting = interaction;
    }

    public bool isInteracting()
    {
        return interacting;
    }

    private void Start()
    {
        UIParent = transform.Find(parentUIObject).gameObject;
        talkPosition = transform.Find("TalkPosition").gameObject;
        // The icon is instantiated without a parent, so it does not follow this object's active
        // state; OnEnable and OnDisable mirror it by hand.
        _interactionIcon = Instantiate(_interactionIconGO).GetComponentInChildren<InteractionIcon>();
        _interactionIcon.SetParentPositionUI(UIParent);
    }
    
    private void OnDisable()
    {
        // OnEnable and OnDisable can run before Start has created the icon, hence the null checks.
        if (_interactionIcon != null)
        {
            _interactionIcon.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (_interactionIcon != null)
        {
            _interactionIcon.gameObject.SetActive(true);
        }
    }

    public GameObject GetTalkPosition()
    {
        return talkPosition;
    }

    private void Update()
    {
        if (!interacting && SelectorsManager.InteractiveSensor != null &&
            SelectorsManager.InteractiveSensor.enabled &&
            _interactionIcon != null)
        {
            // Seen and detected shows the detected state with this id, and seen alone shows the
            // seen state. Detected without seen makes no call, so the icon keeps its last state.
            if (seen)
            {
                if (detected)
                {
                    _interactionIcon.SetDetected(id);
                }
                else
                {
                    _interactionIcon.SetSeen();
                }
            }
            else
            {
                if (!detected)
                {
                    _interactionIcon.SetNotSeen();
                }
            }
        }
        else
        {
            // The icon is hidden while interacting or while the interactive sensor is missing or
            // disabled.
            _interactionIcon.SetNotSeen();
        }
    }

    public void Detected(bool isDetected)
    {
        // On detection, the shared interaction panel is positioned on this element's UI parent;
        // the flag is stored in both branches.
        if (isDetected && SelectorsManager.InteractionElementsUI != null)
        {
            SelectorsManager.InteractionElementsUI.GetComponent<UIscreenPosition>().SetParentPosition(UIParent);
            detected = isDetected;
        }
        else
        {
            detected = isDetected;
        }
    }

    public void Seen(bool isSeen)
    {
        if (isSeen)
        {
            seen = true;
        }
        else
        {
            seen = false;
        }
    }


    public void StartTalkTo()
    {
        StoryNodesTool.StoryNodesExecutionManager.instance.StartStoryNodesExecution(talkTo);
    }

    public virtual void StartInteractWith()
    {
        StoryNodesTool.StoryNodesExecutionManager.instance.StartStoryNodesExecution(interactWith);
    }

    public void StartLookAt()
    {
        StoryNodesTool.StoryNodesExecutionManager.instance.StartStoryNodesExecution(lookAt);
    }

    /// <summary>
    /// Matching is by name and the first match wins. Its cause-and-effect is activated and true is
    /// returned; with no match or an empty array the result is false.
    /// </summary>
    public bool ObjectUsedWithElement(string objectId)
    {
        for (var i = 0; i < objectsToUseHere.Length; i++)
        {
            if (objectId == objectsToUseHere[i].name)
            {
                objectsToUseHere[i].causeAndEffect.gameObject.SetActive(true);
                return true;
            }
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        // Needs a Collider2D on this object; the icon is drawn at the collider's bounds centre.
        Gizmos.DrawIcon(GetComponent<Collider2D>().bounds.center, "InteractiveElement.png");
    }
}

/// <summary>
/// Serializable so the object-to-effect pairs can be edited in the inspector.
/// </summary>
[System.Serializable]
public class InvetoryObjectToUse
{
    public string name;
    public CauseAndEffect causeAndEffect;
}
