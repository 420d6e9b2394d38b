
/// <summary>
/// Writes the current game status to file when launched.
/// </summary>
public class EffectSaveGameStatus : Effect
{
    public override void LaunchEffect()
    {
        SaveLoadManager.SaveCurrentStatusToFile();
    }
}
