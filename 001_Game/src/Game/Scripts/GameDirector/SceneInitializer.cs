/*
 * Makes sure each listed prefab exists in the scene by name, instantiating at the origin any whose
 * name no active GameObject carries. Each clone is renamed to the prefab name so later checks by
 * name find it.
 */
using UnityEngine;

namespace Game.Scripts.GameDirector
{
    public class SceneInitializer : MonoBehaviour
    {
        public GameObject[] dependencies;

        public void Perform()
        {
            foreach (GameObject dependency in dependencies)
            {
                bool notInitialized = !GameObject.Find(dependency.name);
                if (notInitialized)
                {
                    GameObject instantiated = Instantiate(dependency, Vector3.zero, Quaternion.identity);
                    instantiated.name = dependency.name;
                }
            }
        }
    }
}
