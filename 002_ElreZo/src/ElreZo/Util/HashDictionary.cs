/*
 * String-keyed store of arbitrary objects, where adding an existing key replaces its value and a
 * missing key reads as null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElreZo.Util
{
    public class HashDictionary
    {
        private Dictionary<string, object> props = new Dictionary<string, object>();
    
    
        public void Add(string key, object value)
        {
            props[key] = value;
        }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public int GetInteger(string key)
        {
            // Unboxes directly, so a missing key (null) or a value that is not an int throws
            // instead of giving a default.
            return (int) Get(key);
        }

        public GameObject GetGameObject(string key)
        {
            return Get(key) as GameObject;
        }

        public object Get(string key)
        {
            if (props.TryGetValue(key, out var o))
            {
                return o;
            }

            return null;
        }
    }
}
