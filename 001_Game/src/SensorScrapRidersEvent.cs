/*
 * Listens on Start for the event whose name is the chosen enum member's text, such as
 * CameraPositionSensor, and latches detected to true when it fires.
 */
using Outriders.Events;
using UnityEngine;

public class SensorScrapRidersEvent : Sensor
{
    public enum EventToDetect { CameraPositionSensor, FinisheInitLoad, InventorySelectionChange, closedImportantNotification }

    public EventToDetect eventToDetect = EventToDetect.CameraPositionSensor;



    private void Start()
    {
        EventQueue.instance.AddListener(eventToDetect.ToString(), delegate (Outriders.Events.Event myEvent) {
                detected = true;
            }
        );
    }
}
