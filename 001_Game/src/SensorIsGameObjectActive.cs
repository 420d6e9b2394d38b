/*
 * Each frame checks that every listed GameObject is active in the hierarchy, or, with isNegated,
 * that every one is inactive. A parent being off therefore counts as inactive.
 */
using UnityEngine;

public class SensorIsGameObjectActive : Sensor
{
    public GameObject[] gameObjectsToDetect;

    public bool isNegated = false;



    void Update()
    {
        // The first object that breaks the rule sets detected to false and returns. An empty array
        // leaves detected unchanged.
        for (int i = 0; i < gameObjectsToDetect.Length; i++)
        {

            if (!isNegated)
            {
                if (gameObjectsToDetect[i].activeInHierarchy)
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
                if (!gameObjectsToDetect[i].activeInHierarchy)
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
