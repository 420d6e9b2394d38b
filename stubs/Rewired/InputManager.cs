// Stand-in for Rewired's InputManager: the component of the "Rewired Input Manager" object. In
// Awake it loads the input configuration (the TextAsset Resources/Input/RewiredInput) and
// initializes ReInput; it survives scene loads, a second one destroys itself, and ReInput stops
// being ready when it is destroyed. It reads the devices each frame and each fixed step.
using Rewired.Data;
using UnityEngine;

namespace Rewired
{
    /// <summary>Initializes ReInput from the game's input configuration.</summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>The Resources path of the input configuration.</summary>
        public const string ConfigurationPath = "Input/RewiredInput";

        void Awake()
        {
            if (ReInput.isReady)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            var file = Resources.Load<TextAsset>(ConfigurationPath);
            if (file == null)
            {
                Debug.LogError("Rewired: the input configuration " + ConfigurationPath + " is missing.");
                return;
            }
            ReInput.Initialize(this, UserData.FromJson(file.text));
        }

        /// <summary>Input is read each frame and each fixed step, whether or not the game asks.</summary>
        void Update() { ReInput.Update(); }
        void FixedUpdate() { ReInput.Update(); }

        void OnDestroy()
        {
            ReInput.Shutdown(this);
        }
    }
}
