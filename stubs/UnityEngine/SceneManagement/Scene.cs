// Stand-in for the Unity engine's Scene: the name and build index of a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string _name;
        readonly int _buildIndex;
        readonly bool _valid;

        internal Scene(string name, int buildIndex)
        {
            _name = name;
            _buildIndex = buildIndex;
            _valid = true;
        }

        public string name { get { return _name; } }
        public int buildIndex { get { return _valid ? _buildIndex : -1; } }
        public bool isLoaded { get { return _valid; } }
        public string path { get { return _valid ? "Assets/Scenes/" + _name + ".unity" : null; } }
        public bool IsValid() { return _valid; }

        public GameObject[] GetRootGameObjects()
        {
            var list = new System.Collections.Generic.List<GameObject>();
            foreach (var go in Runtime.SceneObjects()) if (go.transform.parent == null && go.scene == this) list.Add(go);
            return list.ToArray();
        }

        /// <summary>
        /// Equal when validity and name match, so a reloaded scene equals its earlier load; Unity
        /// compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) { return a._valid == b._valid && a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return (_name ?? string.Empty).GetHashCode(); }
    }
}
