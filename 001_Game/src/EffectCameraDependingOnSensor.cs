/*
 * Switches the camera to its sensor-following state. It first sets moving on the
 * DependingOnSensorsState child. It then enters that state, or calls CameraToPositionSensors(0) on
 * it when it is already current.
 */
using UnityEngine;
/// <summary>
/// Efecto para que la camara funcione con el foco de los sensores
/// </summary>
public class EffectCameraDependingOnSensor : Effect
{
    public override void LaunchEffect()
    {
        CameraStatesManager cameraStatesManager = SelectorsManager.CameraStatesManager;
        cameraStatesManager.GetComponentInChildren<DependingOnSensorsState>().moving = true;
        // The current state is matched by its exact name string.
        if (cameraStatesManager.currentStateName != "DependingOnSensorsState")
        {
            cameraStatesManager.GoToDependingOnSensorsState();
        } else
        {
            cameraStatesManager.GetComponentInChildren<DependingOnSensorsState>().CameraToPositionSensors(0);

        }
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
       
    }
}
