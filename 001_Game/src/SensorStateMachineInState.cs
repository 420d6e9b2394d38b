/*
 * Each frame sets detected by whether the given state machine's current state name equals state,
 * inverted when isNegated is set.
 */
using ElreZo.StateMachine;
using UnityEngine;

public class SensorStateMachineInState : Sensor
{
    public bool isNegated = false;
    public StateMachineMB fsm;
    public string state;



    void OnEnable()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        string currentStateName = fsm.currentStateName;

        // The match is an exact, case-sensitive string comparison, so state must be spelled
        // exactly as the machine reports it.
        if (state == currentStateName)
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
