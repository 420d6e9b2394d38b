using UnityEngine;

namespace Game.Terminal.Content.UberCity.AIRS.Labyrinth.Scripts
{
    /// <summary>
    /// Marks the labyrinth scene's loading label; the terminal finds that child by this name and
    /// shows it while the scene changes.
    /// </summary>
    public class LoadingLabel : MonoBehaviour
    {
    }
}
