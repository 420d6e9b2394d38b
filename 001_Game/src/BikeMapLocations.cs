/// <summary>
/// Holds one bike-map destination: the button object name used as the lookup key, its step rules
/// tried in array order, and the title key passed to localization.
/// </summary>
public class BikeMapLocations
{
    public readonly string gameObjectName;
    public readonly StepLocation[] stepLocation;
    public readonly string locationTitle;

    public BikeMapLocations(string gameObjectName, StepLocation[] stepLocation, string locationTitle)
    {
        this.stepLocation = stepLocation;
        this.locationTitle = locationTitle;
        this.gameObjectName = gameObjectName;
    }
}

/// <summary>
/// Pairs one story step with a scene name or an effect_-prefixed cause-and-effect id.
/// </summary>
public class StepLocation
{
    public readonly Steps storyStep;
    public readonly string locationNameToLoad;

    public StepLocation(Steps storyStep, string locationNameToLoad)
    {
        this.storyStep = storyStep;
        this.locationNameToLoad = locationNameToLoad;
    }
}
