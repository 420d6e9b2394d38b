/*
 * Hacking-game timer: Initialize takes a transform, a game time and a finish callback, and Update
 * advances the timer by delta time.
 */
using UnityEngine;

namespace Game.Terminal.Hacking.GameComponents
{
    public interface IHackingTimeHandler
    {
        void Initialize(Transform timeGameObject, float gameTime, ITimeCallbackHandler onFinished);

        void Update(float deltaTime);
    }
}
