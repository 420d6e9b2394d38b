/*
 * Compares a named character's current life with a threshold every frame, and sets detected when
 * the chosen comparison holds.
 */
using UnityEngine;

public class SensorCharacterLife : Sensor
{
    public bool isNegated = false;
    public float life;
    public string charName;

    public enum LifeCompare
    {
        lessThan,
        greaterThan,
        equals,
    }

    public LifeCompare compareType;

    /// <summary>
    /// The character is looked up by name on each enable, so one that appears later is found only
    /// after the sensor is re-enabled.
    /// </summary>
    GameCharacter myChar;

    void OnEnable(){
        myChar = SelectorsManager.GetGameCharacterByName(charName);
    }

    void Update(){
        // detected changes only when the comparison holds. With life 50 and lessThan, a current
        // life of 30 sets it, and a later 60 leaves it set.
        if(compareType == LifeCompare.lessThan){
            if(myChar.GetCurrentLife() < life)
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
        }
        else if(compareType == LifeCompare.greaterThan)
        {
            if (myChar.GetCurrentLife() > life)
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
        }
        else if(compareType == LifeCompare.equals)
        {
            if (myChar.GetCurrentLife() == life)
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
        } 
    }
}
