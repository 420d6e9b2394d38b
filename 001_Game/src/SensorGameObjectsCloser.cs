/*
 * Each frame sets detected by whether two transforms are within distance of each other, inverted
 * when isNegated is set.
 */
using UnityEngine;

public class SensorGameObjectsCloser : Sensor
{
    public bool isNegated = false;

    public float distance;
    public Transform object1;
    public Transform object2;

    void Update()
    {
        // Vector2.Distance drops z, and the test is strict: at exactly distance, the objects count
        // as not closer.
        if(Vector2.Distance(object1.position, object2.position) < distance)
        {
            if (!isNegated)
            {
                detected = true;
            }
            else
            {
                detected = false;
            }
        } else
        {
            if (!isNegated)
            {
                detected = false;
            }
            else
            {
                detected = true;
            }
        }
    }
}
