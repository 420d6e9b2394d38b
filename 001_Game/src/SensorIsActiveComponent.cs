/*
 * Each frame checks that every listed component is enabled, or, with isNegated, that every one is
 * disabled.
 */
using UnityEngine;

public class SensorIsActiveComponent : Sensor
{
    public MonoBehaviour[] componentsToDetect;

    public bool isNegated = false;



    void Update()
    {
        // The first component that breaks the rule sets detected to false and returns. An empty
        // array leaves detected as it was.
        for (int i = 0; i < componentsToDetect.Length; i++)
        {

            if (!isNegated)
            {
                if (componentsToDetect[i].enabled)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                    return;
                }
            }
            else
            {
                if (!componentsToDetect[i].enabled)
                {
                    detected = true;
                }
                else
                {
                    detected = false;
                    return;
                }
            }
        }
    }
}
