/*
 * Keeps a global active flag and an optional spawning function, and finds the pool root object,
 * preferring one already in the scene over the loaded resource.
 */
using UnityEngine;

namespace Entities.Services.ObjectPool
{
    public static class ObjectPoolService
    {
        private static bool _active = true;

        private static System.Func<string, Vector3, GameObject> _stubedSpawning = null;

        public static void Enable()
        {
            _active = true;
            _stubedSpawning = null;
        }

        public static void Disable()
        {
            _stubedSpawning = null;
            _active = false;
        }

        public static void Stub(System.Func<string, Vector3, GameObject> stubedSpawning)
        {
            // Disable sets the function to null, so it has to run before the assignment or the
            // stub would be erased at once.
            Disable();
            _stubedSpawning = stubedSpawning;
        }

        public static GameObject InitializePools()
        {
            GameObject objectPoolManager = GameObject.Find("Pools");
            if (objectPoolManager)
            {
                return objectPoolManager;
            }
            else
            {
                // Returns the asset itself, not a scene instance, and null if no such resource
                // exists.
                var go = Resources.Load("Pools") as GameObject;
                return go;
            }
        }
    }
}
