/*
 * Tracks named story lines with integer steps stored in GeneralSettings.currentGameStatus and
 * drives scene objects from them. SetStoryStep writes a value, raising a Story_Step_Updated event
 * when the line already exists, and then calls UpdateStoryObjects so each StoryObject shows or
 * hides by its line's range. The Check methods compare saved steps with "line_step" strings; each
 * rereads the status and overwrites the shared line and step fields.
 */
using UnityEngine.SceneManagement;
using Outriders;
using Outriders.Events;
using UnityEngine;

public class StoryStepManager : MonoBehaviour
{
    public const string EVENT_STORY_STEP_UPDATED = "Story_Step_Updated";

    /// <summary>
    /// Set in Awake, so the last manager to wake is the one reached through this field.
    /// </summary>
    public static StoryStepManager instance;
    public bool test;
    public StorySteps testingStorySteps;
    public CurrentInventory testingInventory;
    public StoryObject[] storyObjects;
    private StorySteps story_steps;
    private int step;
    private string line;

    public static bool SkipTestMode = false;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Only objects whose storyLine has a matching step entry are touched, and an object with no
    /// entry keeps its current active state. Both bounds are inclusive: a step of 3 against min 2
    /// and max 5 activates the object, and so does a step of 5.
    /// </summary>
    public void UpdateStoryObjects()
    {
        story_steps = GeneralSettings.currentGameStatus.story_steps;
        testingStorySteps = story_steps;
        test = false;
        for (int i = 0; i < storyObjects.Length; i++)
        {
            for (int j = 0; j < story_steps.steps.Count; j++)
            {
                if (story_steps.steps[j].name == storyObjects[i].storyLine)
                {
                    if (story_steps.steps[j].step <= storyObjects[i].maxValue && story_steps.steps[j].step >= storyObjects[i].minValue)
                    {
                        storyObjects[i].myObject.SetActive(true);
                    }
                    else
                    {
                        if (storyObjects[i] != null)
                        {
                            storyObjects[i].myObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public bool CheckGreaterThan(string line_step)
    {
        // Expects "name_number": "Forest_3" gives line "Forest" and step 3. A string with no '_'
        // throws on aux[1], a part that is not a number makes int.Parse throw, and text after a
        // second '_' is ignored.
        string[] aux = line_step.Split(new char[] { '_' });
        line = aux[0].ToString();
        step = int.Parse(aux[1]);
        story_steps = GeneralSettings.currentGameStatus.story_steps;
        for (int j = 0; j < story_steps.steps.Count; j++)
        {
            // True if any entry for the line is past the step, such as a saved 4 against
            // "Forest_3".
            if (story_steps.steps[j].name == line && story_steps.steps[j].step > step)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckEqualsThan(string line_step)
    {
        string[] aux = line_step.Split(new char[] { '_' });
        line = aux[0].ToString();
        step = int.Parse(aux[1]);
        story_steps = GeneralSettings.currentGameStatus.story_steps;
        for (int j = 0; j < story_steps.steps.Count; j++)
        {
            if (story_steps.steps[j].name == line && story_steps.steps[j].step == step)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckLessThan(string line_step)
    {
        string[] aux = line_step.Split(new char[] { '_' });
        line = aux[0].ToString();
        step = int.Parse(aux[1]);
        story_steps = GeneralSettings.currentGameStatus.story_steps;
        for (int j = 0; j < story_steps.steps.Count; j++)
        {
            if (story_steps.steps[j].name == line && story_steps.steps[j].step < step)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckBetween(string line_step_min, string line_step_max)
    {
        string[] auxMin = line_step_min.Split(new char[] { '_' });
        string[] auxMax = line_step_max.Split(new char[] { '_' });
        string lineMin = auxMin[0].ToString();
        int stepMin = int.Parse(auxMin[1]);
        string lineMax = auxMax[0].ToString();
        int stepMax = int.Parse(auxMax[1]);
        story_steps = GeneralSettings.currentGameStatus.story_steps;
        for (int j = 0; j < story_steps.steps.Count; j++)
        {
            // The two strings must name the same line to match, since a single entry's name is
            // compared with both; "Forest_2" and "Forest_5" accept saved steps 2 through 5.
            if (story_steps.steps[j].name == lineMin && story_steps.steps[j].name == lineMax && story_steps.steps[j].step <= stepMax && story_steps.steps[j].step >= stepMin)
            {
                return true;
            }
        }
        return false;
    }

    public void SetStoryStep(string storyLineName, int stepValue)
    {
        story_steps = GeneralSettings.currentGameStatus.story_steps;
        bool found = false;
        for (int j = 0; j < story_steps.steps.Count; j++)
        {
            if (story_steps.steps[j].name == storyLineName)
            {
                // The event carries the old and new values and is raised before the overwrite,
                // even when the two are equal.
                int previousValue = story_steps.steps[j].step;
                var payload = new Game.Events.StoryStepUpdated { storyLine = storyLineName, previousValue = previousValue, newValue = stepValue };
                var e = new Outriders.Events.Event(EVENT_STORY_STEP_UPDATED, payload);
                EventQueue.instance.NotifyEventAsync(e);

                story_steps.steps[j].step = stepValue;
                found = true;
            }
        }
        // A new line is added with no update event.
        if (!found)
        {
            story_steps.AddNewOne(storyLineName, stepValue);
        }
        GeneralSettings.currentGameStatus.story_steps = story_steps;
        UpdateStoryObjects();
    }

    public static Steps GetStoryStep(string storyLineName)
    {
        foreach (Steps step in GeneralSettings.currentGameStatus.story_steps.steps)
        {
            if (step.name == storyLineName)
            {
                return step;
            }
        }
        // An unknown line yields a fresh step-0 object that is not added to the saved list.
        return new Steps(storyLineName, 0);
    }
}
