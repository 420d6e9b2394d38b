using UnityEngine;

namespace Start.Prefabs
{
    /// <summary>
    /// What every gameplay scene holds beside its director for the jobs that stop or cover play:
    /// the pause menu, the quests and their notifier, "load_last_game", the cause and effect
    /// that the game over's modal enables once closed, which loads the last save, and the
    /// full-screen cinematic's sprite and camera state.
    /// </summary>
    public static class Overlays
    {
        public static void Build(GameObject director)
        {
            var quests = Quests.Index();
            PauseMenu.Build(director, quests);
            Quests.Notifier(quests);
            Scenes.RastRoom.CauseEffect("load_last_game", typeof(EffectLoadLastGame));
            Cinematics.Sprite();
        }
    }
}
