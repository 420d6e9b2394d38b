using Game.Scripts.Combat.Data;
using Game.Scripts.Effect.CauseAndEffect.Effect;

public class EffectSaveGameStatus : Effect
{
    public override void LaunchEffect()
    {
        // Writes the current status to file.
        SaveLoadManager.SaveCurrentStatusToFile();
    }
}
