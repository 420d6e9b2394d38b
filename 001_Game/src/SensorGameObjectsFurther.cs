/*
 * Each frame sets detected by whether two transforms are more than distance apart, inverted when
 * isNegated is set.
 */
using UnityEngine;

public class SensorGameObjectsFurther : Sensor
{
    public bool isNegated = false;

    public float distance;
    public Transform object1;
    public Transform object2;

    void Update()
    {
        // Only x and y are compared, and at exactly distance the objects count as not further.
        if (Vector2.Distance(object1.position, object2.position) > distance)
        {
            if (!isNegated)
            {
                detected = true;
            }
            else
            {
                detected = false;
            }
        }
        else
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
