/*
 * Counts scaled time since the sensor was last enabled, and once timeToWait has passed, sets
 * detected to !isNegated.
 */
using UnityEngine;

public class SensorWaitingTime : Sensor
{
    public bool isNegated = false;
    
    public float timeToWait = 0.0f;
    private float currentTime = 0.0f;

    
    private void OnEnable()
    {
        currentTime = 0f;
        detected = false;
    }

    void Update()
    {
        // Time.deltaTime follows Time.timeScale, so the wait stalls while the time scale is 0.
        // With timeToWait at 0, the first Update already passes.
        currentTime += Time.deltaTime;
        if (currentTime >= timeToWait)
        {
            if (!isNegated)
            {
                detected = true;
                return;
            }
            else
            {
                detected = false;
                return;
            }
        }
    }

    
}
