// Stand-in for EZObjectPools' EZObjectPool: instances of its template, made on Awake or when asked
// for, handed out active at a position and taken back when they are deactivated (PooledObject);
// destroyed ones leave the pool.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    /// <summary>A pool of instances of a template.</summary>
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject Template;
        public int PoolSize;
        /// <summary>Makes another instance when all are out, beyond PoolSize.</summary>
        public bool AutoResize;
        /// <summary>Makes the PoolSize instances on Awake rather than when first asked for.</summary>
        public bool InstantiateOnAwake;
        /// <summary>Every instance the pool made, out or not.</summary>
        public List<GameObject> ObjectList = new List<GameObject>();

        readonly List<GameObject> available = new List<GameObject>();

        void Awake()
        {
            if (InstantiateOnAwake)
                while (ObjectList.Count < PoolSize) AddObject();
        }

        void AddObject()
        {
            var go = Instantiate(Template, transform);
            go.AddComponent<PooledObject>().ParentPool = this;
            ObjectList.Add(go);
            go.SetActive(false);
            Return(go);
        }

        internal void Return(GameObject go)
        {
            if (!available.Contains(go)) available.Add(go);
        }

        /// <summary>Activates a free instance at the position; false when none is free and the pool may not grow.</summary>
        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            ObjectList.RemoveAll(go => go == null);
            available.RemoveAll(go => go == null);
            if (available.Count == 0 && (AutoResize || ObjectList.Count < PoolSize)) AddObject();
            if (available.Count == 0)
            {
                obj = null;
                return false;
            }
            obj = available[0];
            available.RemoveAt(0);
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }

        public bool TryGetNextObject(Vector3 pos, Quaternion rot) { return TryGetNextObject(pos, rot, out _); }

        /// <summary>Destroys every instance and empties the pool.</summary>
        public void DeletePool()
        {
            foreach (var go in ObjectList.ToArray()) Destroy(go);
            ObjectList.Clear();
            available.Clear();
        }
    }
}
