/*
 * Tracks interactive elements whose 2D trigger colliders overlap this object and picks the nearest
 * one inside a distance limit and a vertical band as the current interaction target. Trigger enter
 * and stay add elements to a shared list, exit removes them, and every change reruns a selection
 * pass. That pass marks each listed element as seen and flags only the chosen one as detected.
 * Other code reads the chosen element through the getter.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveSensor : MonoBehaviour
{
    // Values
    public float operativeDistance = 1;
    public float verticalOperativeDistance = 1.5f;
    public List<InteractiveElement> detectedElements = new List<InteractiveElement>();
    public InteractiveElement closestInteractiveElement = null;

    //Methods
    void UpdateDetectedObject()
    {
        // While the component is disabled, no Seen or Detected flags are updated and the target is
        // left as it was.
        if (!enabled) return;

        // If no element qualifies, minDist stays at 999, which exceeds the default
        // operativeDistance of 1, so the final check clears the target.
        float minDist = 999;
        for (int i = 0; i < detectedElements.Count; i++)
        {
            float dist = Vector3.Distance(this.transform.position, detectedElements[i].GetComponent<Collider2D>().bounds.center);
            detectedElements[i].Seen(true);

            // Example: with operativeDistance 1 and elements at 0.6 and 0.4 units, 0.6 becomes the
            // candidate first, then 0.4 replaces it because it is under both minDist and 1. Each
            // candidate must also lie within verticalOperativeDistance on the y axis.
            if (dist < minDist && dist < operativeDistance)
            {
                if (Mathf.Abs(detectedElements[i].GetComponent<Collider2D>().bounds.center.y - this.transform.position.y) < verticalOperativeDistance)
                {
                    minDist = dist;
                    if (detectedElements[i] != closestInteractiveElement)
                    {
                        closestInteractiveElement = detectedElements[i];
                    }
                }
            }
        }

        // This second pass runs only after the closest element is known, so every element gets a
        // Detected flag that matches the final choice. Elements whose GameObject has gone inactive
        // are dropped here.
        for (int i = 0; i < detectedElements.Count; i++)
        {
            if (detectedElements[i] == closestInteractiveElement)
            {
                detectedElements[i].Detected(true);
            }
            else
            {
                detectedElements[i].Detected(false);
            }

            if (!detectedElements[i].gameObject.activeInHierarchy)
            {
                detectedElements.RemoveAt(i);
            }
        }

        // Clears the target when nothing in range was found, because the first loop only ever
        // assigns closestInteractiveElement and never resets it.
        if (minDist > operativeDistance)
        {
            closestInteractiveElement = null;
        }
    }

    public InteractiveElement GetCurrentInteraciveElement()
    {
        return closestInteractiveElement;
    }

    /// <summary>
    /// Re-enabling the sensor re-evaluates the list at once instead of waiting for the next trigger
    /// callback.
    /// </summary>
    private void OnEnable()
    {
        UpdateDetectedObject();
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, "InteractiveSensor.png");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<InteractiveElement>() != null && other.gameObject.activeInHierarchy)
        {
            AddToDetectedList(other.GetComponent<InteractiveElement>());
        }
    }

    /// <summary>
    /// Stay repeats the add on every physics step. The Contains check keeps the list free of
    /// duplicates, and the selection pass reruns each step so the target follows changing
    /// distances.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.GetComponent<InteractiveElement>() != null && other.gameObject.activeInHierarchy)
        {
            AddToDetectedList(other.GetComponent<InteractiveElement>());
        }
    }

    /// <summary>
    /// The element is removed before selection reruns, so the pass neither picks it nor sets
    /// Seen(true) on it. Seen(false) is then applied last.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<InteractiveElement>() != null)
        {
            if (other.GetComponent<InteractiveElement>())
            {
                detectedElements.Remove(other.GetComponent<InteractiveElement>());
            }
            UpdateDetectedObject();
            other.GetComponent<InteractiveElement>().Seen(false);
        }
    }

    /// <summary>
    /// Adds an element only if it is not already listed, but always reruns selection.
    /// </summary>
    void AddToDetectedList(InteractiveElement detectedElement)
    {
        if (!detectedElements.Contains(detectedElement))
            detectedElements.Add(detectedElement);

        UpdateDetectedObject();
    }
}
