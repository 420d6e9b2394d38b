/*
 * Fires a list of Effect components once when its sensor condition becomes true, or false when
 * inverse is set. Each Update combines the sensors with AND or OR into sensorDetected. The once
 * flag latches after firing, and rearms only when the condition no longer holds; rearming also
 * stops every effect's repeating. Firing broadcasts "CauseEffectLaunched" through
 * CauseEffectEventManager, runs the effects in array order, and can then deactivate the GameObject
 * and reset the sensors.
 */
using UnityEngine;
using UnityEngine.Events;


public class CauseAndEffect : MonoBehaviour
{
    public string id;
    //Sensores
    public Sensor[] mySensors;
    //Efectos
    public bool autoDisableAfterEffect = false;
    public bool autoResetAfterEffect = true;
    //si son un OR o un AND
    public enum typeSensors
    {
        AND,
        OR
    }
    public typeSensors sensorType;
    public bool inverse;

    /// <summary>
    /// True while armed; cleared on firing so effects run a single time per activation of the
    /// condition.
    /// </summary>
    bool once = true;
    public Effect[] effects;

    bool sensorDetected = false;
    // Use this for initialization

    private void OnEnable()
    {
        // Re-enabling rearms the trigger, including after autoDisableAfterEffect has switched the
        // object off.
        once = true;
        sensorDetected = false;
    }

    void CheckSensors()
    {
        sensorDetected = false;
        // With no sensors the condition counts as met, so a non-inverse instance fires on its
        // first update.
        if (mySensors.Length == 0)
        {
            sensorDetected = true;
            return;
        }

        for (int i = 0; i < mySensors.Length; i++)
        {
            // AND stops at the first failing sensor with false and ends true only if all pass; OR
            // stops at the first passing sensor, leaving false when none pass.
            if (sensorType == typeSensors.AND)
            {
                if (!mySensors[i].CheckDetect())
                {
                    sensorDetected = false;
                    return;
                }             
                else
                {
                    sensorDetected = true;
                }
            } else
            {
                if (mySensors[i].CheckDetect())
                {
                    sensorDetected = true;
                    return;
                }
            } 
        }
    }
    // Update is called once per frame
    void Update()
    {       

        CheckSensors();

        if (sensorDetected && once && !inverse)
        {
            once = false;
            Effect();
        }
        if(!sensorDetected && once && inverse)
        {
            once = false;
            Effect();
        }
        // && binds tighter than ||, so this is true exactly when the trigger condition is not met;
        // the trigger then rearms and all repeats are stopped.
        if (sensorDetected && inverse || !sensorDetected && !inverse)
            {
            once = true;
            for (int i = 0; i < effects.Length; i++)
                {

                    effects[i].SetExecuteRepeat(false);
                }
            }

        }

    void Effect()
    {
        Debug.Log("Launched" + id + "//" +gameObject.name);
        CustomEvent cevent = new CustomEvent( gameObject,null);
        CauseEffectEventManager.TriggerEvent("CauseEffectLaunched", cevent);
        for (int i = 0; i < effects.Length; i++)
        {
            Debug.Log("Effect:" + effects[i]);
            effects[i].ExecuteEffect();
        }
        // Deactivating stops this Update, so the sensors below are still reset before the next
        // enable.
        if (autoDisableAfterEffect)
            gameObject.SetActive(false);
        
        // Clears each sensor's detected state after firing (on by default), so the sensors start
        // over before the next evaluation.
        if(autoResetAfterEffect)
        {
            for (int i = 0; i < mySensors.Length; i++)
            {
                mySensors[i].ResetDetected();
            }
        }
    }
}
