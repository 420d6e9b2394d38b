/*
 * Base for components that read and store the value of one GameParameter. Values are typed as
 * object so each subclass picks its type, and playerPrefKey is the parameter's string form.
 */
using Game.Initialization;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.Elements
{
    public abstract class PropertySaver : MonoBehaviour
    {
        protected string playerPrefKey => referencingParameter.ToString();
        public GameParameter referencingParameter;
        public abstract object GetValue();
        public abstract void Save(object value);
    }
}
