/*
 * Loads save profile 1, then loads the scene named in the game status, read after that load, with
 * a fade-blur transition.
 */
using Game.Scene;

public class EffectLoadLastGame : Effect
{
    public override void LaunchEffect()
    {
        SaveLoadManager.LoadFromProfile(1);
        Management.Load(GeneralSettings.currentGameStatus.active_scene, "", Management.TransitionType.FadeBlur);
    }

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }
}
