// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled, which
// calls its OnEnable and OnDisable while its object is active.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                Runtime.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return !destroyed && enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
