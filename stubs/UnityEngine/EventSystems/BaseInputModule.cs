// Stand-in for the Unity engine's BaseInputModule: the component beside an EventSystem that turns
// device input into UI events, run by the current system each frame.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the input modules; Process reads the device and sends events.</summary>
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();
    }
}
