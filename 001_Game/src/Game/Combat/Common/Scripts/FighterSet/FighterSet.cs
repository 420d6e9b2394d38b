/*
 * Keeps a scene-wide set of character Selectors that combat code reads through a static instance,
 * removing dead ones every frame. The instance getter builds a GameObject with this component when
 * none is registered, and Awake registers the first component and destroys later ones. A scene
 * unload clears the static; destroying the registered component or quitting the application
 * installs a NullFighterSet instead, which reports zero counts and ignores Add and Remove. The
 * execution order of -200 runs Awake ahead of scripts with the default order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Combat.Common.Scripts.FighterSet
{
    [DefaultExecutionOrder(-200)]
    public class FighterSet : MonoBehaviour, IFighterSet
    {
        /// <summary>
        /// A HashSet, so adding a selector that is already present returns false and changes
        /// nothing.
        /// </summary>
        private HashSet<Selector> hashSet { get; } = new HashSet<Selector>();

        private static IFighterSet _instance;
        
        /// <summary>
        /// AddComponent runs Awake at once, so the new component has registered itself before it is
        /// returned. Once a NullFighterSet is installed, _instance is not null and the getter
        /// returns it until a scene unload clears it.
        /// </summary>
        public static IFighterSet instance {
            get {
                if (_instance == null)
                {
                    var newGameObject = new GameObject("FighterSet");
                    var fighterSet = newGameObject.AddComponent<FighterSet>();
                    return fighterSet;
                }
                
                return _instance;
            }
        }

        public bool debug;

        public int Count => hashSet.Count;
        /// <summary>
        /// Scans the whole set on every read, counting entries whose IsPlayer is false.
        /// </summary>
        public int NpcCount => hashSet.Count(selector => selector.IsPlayer == false);

        private void Awake()
        {
            // Only the first component becomes the instance; any later one destroys its own
            // GameObject.
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            LogMessage("Creating Instance");
            _instance = this;                        
            // The handler is static and unsubscribes itself on the first scene unload.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void Start()
        {
            if (_instance != this) return;
            
            GeneralSettings.playingPlatform.AddApplicationQuitListener(OnApplicationGoingToQuit);
        }

        private void OnDestroy()
        {
            // Keeps a destroyed duplicate from replacing the registered instance.
            if (_instance != this) return;
            
            LogMessage("OnDestroy FighterSet instance, creating null object");
            CreateNullObject();
            GeneralSettings.playingPlatform.RemoveApplicationQuitListener(OnApplicationGoingToQuit);
        }
        
        static void OnSceneUnloaded(UnityEngine.SceneManagement.Scene unloadedScene)
        {
            Debug.Log("<color=orange>[FIGHTER SET]</color> SCENE UNLOADED, Setting instance to null");

            SceneManager.sceneUnloaded -= OnSceneUnloaded;

            // Setting null rather than a NullFighterSet lets the next instance read build a fresh
            // FighterSet.
            _instance = null;
        }

        private void OnApplicationGoingToQuit()
        {
            LogMessage("Running on application quit, setting null object as instance");
            CreateNullObject();
        }

        /// <summary>
        /// Swapped in so callers that reach instance during teardown get a do-nothing set, and the
        /// stored selectors are dropped.
        /// </summary>
        private void CreateNullObject()
        {
            _instance = new NullFighterSet();
            hashSet.Clear();
        }

        private void Update()
        {
            SanityTask();
        }

        public void Add(Selector selector)
        {
            // Null selectors and selectors whose IsCharacter is false are ignored.
            if (selector == null) return;

            if (selector.IsCharacter == false) return;

            var added = hashSet.Add(selector);

            if (added == true)
            {
                LogMessage($"Added a fighter {selector.gameObject.name} to FighterSet");
            }
            else
            {
                LogMessage($"Not added {selector.gameObject.name} to FighterSet");
            }
        }

        public void Remove(Selector selector)
        {
            LogMessage($"Remove request of {selector}");

            if (selector == null)
            {
                LogMessage("Null selector received to remove");
                return;
            }

            var removed = hashSet.Remove(selector);

            if (removed)
            {
                LogMessage($"Removed the fighter {selector.gameObject} from FighterSet");
            }
            else
            {
                LogMessage($"Not removed the fighter {selector.gameObject} from FighterSet");
            }
        }

        public IEnumerable<Selector> Each()
        {
            return hashSet;
        }

        private void SanityTask()
        {
            // ElementAtOrDefault enumerates the set up to index i on each pass, so the cost of the
            // sweep grows with the square of the set size; each dead entry found is handed to
            // Remove.
            for (int i = hashSet.Count - 1; i >= 0; i--)
            {
               var item = hashSet.ElementAtOrDefault(i);

               if ( item != null && item.IsDead)
               {
                   LogMessage($"[SANITY] Deleted a dead fighter {item.gameObject.name}");
                   Remove(item);
               }
            }
        }

        /// <summary>
        /// The body is empty, so messages passed here are discarded.
        /// </summary>
        private void LogMessage(string message)
        {
        }
    }

    internal class NullFighterSet : IFighterSet
    {
        public int Count => 0;
        public int NpcCount => 0;

        public void Add(Selector selector){}
        public void Remove(Selector selector){}
        public IEnumerable<Selector> Each(){return null;}
    }
}
