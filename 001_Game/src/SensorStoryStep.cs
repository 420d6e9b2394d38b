/*
 * Each frame asks StoryStepManager to check line_step in the chosen mode (equals, lessThan or
 * moreThan), and sets detected to !isNegated when that check passes.
 */
using UnityEngine;

public class SensorStoryStep : Sensor
{
    public bool isNegated = false;
    public enum StoryStepMode { equals, lessThan, moreThan }

    public StoryStepMode sensorStoryMode = StoryStepMode.equals;

    /// <summary>
    /// StoryStepManager interprets the format of line_step; this sensor passes it through
    /// unchanged.
    /// </summary>
    public string line_step;
    void Update()
    {
        if (sensorStoryMode == StoryStepMode.equals)
        {
            if (StoryStepManager.instance.CheckEqualsThan(line_step))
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
        else if (sensorStoryMode == StoryStepMode.lessThan)
        {
            if (StoryStepManager.instance.CheckLessThan(line_step))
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
        else if (sensorStoryMode == StoryStepMode.moreThan)
        {
            // moreThan maps to CheckGreaterThan. A failing check in any mode leaves detected as it
            // was.
            if (StoryStepManager.instance.CheckGreaterThan(line_step))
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
