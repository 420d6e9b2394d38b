using System;
using UnityEngine;

public class SensorWaitingRandomTime : Sensor
{
    public bool isNegated = false;

    public float minTime = 0.0f;
    public float maxTime = 0.0f;
    private float timeToWait = 0.0f;
    private float currentTime = 0.0f;

    /// <summary>
    /// A new wait is drawn each time the sensor is enabled. detected is reset here, so an
    /// earlier result does not survive a re-enable.
    /// </summary>
    private void OnEnable()
    {
        currentTime = 0f;
        detected = isNegated;
        timeToWait = UnityEngine.Random.Range(minTime,maxTime);
    }



    void Update()
    {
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
