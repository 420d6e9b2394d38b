// Stand-in for the Unity engine's EventSystem: the current system, the selected object with the
// select and deselect events it sends, and the input module it runs each frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Keeps the UI's selected object; the first enabled system is the current one.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> _systems = new List<EventSystem>();
        GameObject _selected;
        bool _selecting;
        BaseInputModule _module;

        public static EventSystem current
        {
            get
            {
                _systems.RemoveAll(s => s == null);
                return _systems.Count > 0 ? _systems[0] : null;
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject { get { return _selected; } }
        internal bool alreadySelecting { get { return _selecting; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        /// <summary>Deselects the old object and selects the new one, sending each its event.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            if (selected == _selected) return;
            _selecting = true;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.deselectHandler);
            _selected = selected;
            ExecuteEvents.Execute(_selected, pointer, ExecuteEvents.selectHandler);
            _selecting = false;
        }

        protected override void OnEnable() { _systems.Add(this); }
        protected override void OnDisable() { _systems.Remove(this); _module = null; }

        /// <summary>The current system runs its input module; a module that becomes active selects the first object if nothing is selected.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            var module = GetComponent<BaseInputModule>();
            if (module != _module)
            {
                _module = module;
                if (module != null && _selected == null) SetSelectedGameObject(firstSelectedGameObject);
            }
            if (module != null && module.isActiveAndEnabled) module.Process();
        }
    }
}
