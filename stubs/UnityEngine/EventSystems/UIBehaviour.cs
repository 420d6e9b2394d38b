// Stand-in for the Unity engine's UIBehaviour: the base of the UI components, with its lifecycle
// methods open to overriding.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of every UI component.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        /// <summary>True while the component is enabled on an active object.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
