/*
 * Base for sensors: subclasses write detected, readers poll it through CheckDetect, and
 * ResetDetected clears it back to false.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sensor : MonoBehaviour
{
    public bool detected = false;

    [HideInInspector]
    public List<GameObject> objectDetected = new List<GameObject>();



    public virtual bool CheckDetect()
    {
        return detected;
    }
    public virtual void ResetDetected()
    {
        detected = false;
    }
}
