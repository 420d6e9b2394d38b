/*
 * Subscribes to the event named eventToDetect on enable, and latches detected to true the first
 * time it fires.
 */
using Outriders.Events;
using UnityEngine;

public class SensorEventDetection : Sensor
{
    public string eventToDetect;



    private void OnEnable()
    {
        EventQueue.instance.AddListener(eventToDetect, this.EventDetected);
    }

    void EventDetected(Outriders.Events.Event myEvent)
    {
        detected = true;
    }
}
