/*
 * Hacking time handler with no limit: it hides the timer object and ignores the game time,
 * callback and frame updates.
 */
using UnityEngine;

namespace Game.Terminal.Hacking.GameComponents
{
    public class InfiniteTime : IHackingTimeHandler
    {
        public void Initialize(Transform timeGameObject, float gameTime, ITimeCallbackHandler callbackHandler)
        {
            timeGameObject.gameObject.SetActive(false);
        }

        public void Update(float deltaTime)
        {
        }
    }
}
