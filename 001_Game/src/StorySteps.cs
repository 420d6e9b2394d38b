/*
 * Serializable list of story lines and their step values, stored inside CurrentGameStatus.
 */
using System.Collections.Generic;

[System.Serializable]
public class StorySteps
{
    public List<Steps> steps;

    /// <summary>
    /// A line that is already present with a different value is updated in place and returned; a
    /// line that is not present is appended with its value.
    /// </summary>
    public Steps AddNewOne(string line, int stepValue)
    {
        var step = steps.Find(s => s.name == line);

        if (step != null && step.step != stepValue)
        {
            step.step = stepValue;
            return step;
        }

        var newStep = new Steps(line, stepValue);
        steps.Add(newStep);

        return newStep;
    }
}

[System.Serializable]
public class Steps
{
    public string name;
    public int step;

    public Steps(string name, int step)
    {
        this.step = step;
        this.name = name;       
    }
}
