/*
 * When launched, calls Unity's SendMessage on a referenced GameObject, passing the configured
 * method name and one Object argument; if no target is assigned, it logs an error and returns.
 */
using UnityEngine;

namespace Game.CauseEffect
{
    public class EffectSendMessage : Effect
    {
        public GameObject gameObjectReference;
        public string message;
        public Object value;

        public override void LaunchEffect()
        {
            if (!this.gameObjectReference)
            {
                Debug.LogError($"Missing gameObject for effect {this.GetType()} with name {this.name}");
                return;
            }

            // SendMessage calls the named method on every MonoBehaviour on that object.
            this.gameObjectReference.SendMessage(this.message, this.value);
        }
    }
}
