/*
 * Base for effects run by CauseAndEffect. ExecuteEffect calls LaunchEffect at once; when
 * repeatEffectEvery is non-zero, Update then repeats it every repeatEffectEvery seconds until
 * SetExecuteRepeat(false). For example, a value of 2 launches immediately and then about every 2
 * s.
 */
using UnityEngine;
/// <summary>
///  Abstract class for create effects from the parent "CauseAndEffect"
/// </summary>
public abstract class Effect : MonoBehaviour
{

    public float repeatEffectEvery;

    private float currentTime;
    bool executeRepeat;

    // Use this for initialization
    void Start()
    {
        currentTime = 0;
    }

    public void SetExecuteRepeat(bool enabled)
    {
        executeRepeat = enabled;
    }

    void Update()
    {
        if (executeRepeat)
        { 
            currentTime += Time.deltaTime;          
            // Strictly greater, and the timer resets to 0 after launching, so any fraction of a
            // frame over the interval is dropped.
            if (currentTime > repeatEffectEvery)
            {
                LaunchEffect();
                currentTime = 0;
                // With a zero interval, a repeat switched on through SetExecuteRepeat(true) fires
                // once on the next update and then turns itself off.
                if(repeatEffectEvery == 0)
                {
                    executeRepeat = false;
                }
            }
            
        }
    }
    public virtual void ExecuteEffect()
    {
       LaunchEffect();
        if(repeatEffectEvery != 0)
        {
            executeRepeat = true;
        }
    }

    public abstract void LaunchEffect();
}
