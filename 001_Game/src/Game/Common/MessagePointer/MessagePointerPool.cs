/*
 * Takes a free object from a child pool, placed at the given position, and starts its message;
 * returns null when the pool has none free. The inner call keeps the position the pool already
 * set.
 */
using System;

using EZObjectPools;

using UnityEngine;

namespace Game.Common.MessagePointer
{
    public class MessagePointerPool : MonoBehaviour
    {
        private EZObjectPool pool;

        private void Awake()
        {
            pool = GetComponentInChildren<EZObjectPool>(true);
        }

        public MessagePointer SpawnWith(string text, Vector3 position, float keepTime = .5f, float fadeTime = 1f, Action onHideCallback = null)
        {
            var success = pool.TryGetNextObject(position, Quaternion.identity, out var nextObject);
            
            if(!success)
                return null;

            var messagePointer = nextObject.GetComponent<MessagePointer>();
            
            messagePointer.SpawnWith(text, keepTime, fadeTime, onHideCallback);
            
            return messagePointer;
        }
    }
}
