// Stand-in for the Unity engine's player loop: the objects of the running scenes, the lifecycle
// messages in the engine's order, coroutines, Invoke, Destroy at the end of the frame and
// Instantiate's copy of a hierarchy. EngineLoop is its public face.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> awaiting = new List<Component>();
        static readonly HashSet<Component> awakened = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly HashSet<Behaviour> enabledCalled = new HashSet<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>While a scene is being built (or before the engine starts), lifecycle calls wait.</summary>
        internal static int loading = 1;

        /// <summary>
        /// Above zero while the engine runs the game's code (a frame, the start's hooks and scene
        /// loads). What the start or a test builds between frames wakes at the next frame, so a
        /// prefab it registers with AddResource before then never wakes, as an asset does not.
        /// </summary>
        internal static int running;

        /// <summary>Components of other parts of the engine that run each frame (physics, tweens).</summary>
        internal static event Action BeforeFixedUpdate, AfterFixedUpdate, BeforeUpdate, AfterUpdate, EndOfFrame;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.isAsset) go.destroyed = true;
            foreach (var c in awakened) c.destroyed = true;
            objects.Clear(); awaiting.Clear(); awakened.Clear(); started.Clear(); enabledCalled.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void MarkAsset(GameObject go)
        {
            foreach (var g in GameObject.Descendants(go, true))
            {
                g.isAsset = true;
                foreach (var c in g.components) awaiting.Remove(c);
            }
        }

        // ---- lifecycle -------------------------------------------------------------------

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message on a component, as SendMessage does; a returned IEnumerator from Start runs as a coroutine.</summary>
        internal static object CallMessage(Object c, string name, object arg)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException is EngineException) throw e.InnerException;
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Call(Component c, string name)
        {
            if (c.destroyed) return;
            var result = CallMessage(c, name, null);
            if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (loading > 0 || running == 0) { awaiting.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (c.destroyed || awakened.Contains(c)) return;
            awakened.Add(c);
            Call(c, "Awake");
            if (c is Behaviour b && b.enabledValue && c.gameObject.activeInHierarchy && !b.destroyed) CallEnable(b);
        }

        static void CallEnable(Behaviour b)
        {
            if (enabledCalled.Add(b)) Call(b, "OnEnable");
        }

        static void CallDisable(Behaviour b)
        {
            if (enabledCalled.Remove(b)) Call(b, "OnDisable");
        }

        /// <summary>Runs Awake and OnEnable of what was built while loading, object by object.</summary>
        internal static void AwakenWaiting()
        {
            if (loading > 0) return;
            while (awaiting.Count > 0)
            {
                var batch = awaiting.ToArray();
                awaiting.Clear();
                foreach (var c in batch)
                {
                    if (c.destroyed || c.gameObject.isAsset) continue;
                    if (c.gameObject.activeInHierarchy) Awaken(c);
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (loading > 0 || go.isAsset) return;
            foreach (var g in GameObject.Descendants(go, true).ToArray())
            {
                if (active && !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (active)
                    {
                        if (!awakened.Contains(c)) { if (running > 0) Awaken(c); else if (!awaiting.Contains(c)) awaiting.Add(c); }
                        else if (c is Behaviour b && b.enabledValue) CallEnable(b);
                    }
                    else if (c is Behaviour b)
                    {
                        CallDisable(b);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (loading > 0 || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (!awakened.Contains(b)) { if (running > 0) Awaken(b); else if (!awaiting.Contains(b)) awaiting.Add(b); return; }
            if (value) CallEnable(b); else CallDisable(b);
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && awakened.Contains(c) && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabledValue);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c is MonoBehaviour mb && Runs(mb)) list.Add(mb);
            }
            return list;
        }

        /// <summary>Sends a message with its argument to every running behaviour, as the player does for application events.</summary>
        internal static void SendToAll(string name, object arg)
        {
            running++;
            try { foreach (var mb in Behaviours()) if (Runs(mb)) CallMessage(mb, name, arg); }
            finally { running--; }
        }

        static void RunStarts()
        {
            foreach (var mb in Behaviours())
                if (Runs(mb) && started.Add(mb)) Call(mb, "Start");
        }

        /// <summary>Sends a message to every awake behaviour of an active object, enabled or not, as the physics does for its contacts.</summary>
        internal static void Broadcast(GameObject go, string name, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && awakened.Contains(mb) && go.activeInHierarchy) CallMessage(mb, name, arg);
        }

        // ---- the frame -------------------------------------------------------------------

        internal static void Frame()
        {
            running++;
            try { RunFrame(); }
            finally { running--; }
        }

        static void RunFrame()
        {
            AwakenWaiting();
            Time.BeginFrame();
            RunStarts();
            while (Time.TakeFixedStep())
            {
                RunStarts();
                BeforeFixedUpdate?.Invoke();
                foreach (var mb in Behaviours()) if (Runs(mb)) Call(mb, "FixedUpdate");
                AfterFixedUpdate?.Invoke();
                StepCoroutines(Coroutine.Phase.FixedUpdate);
            }
            Time.EndFixedSteps();
            RunStarts();
            BeforeUpdate?.Invoke();
            foreach (var mb in Behaviours()) if (Runs(mb)) Call(mb, "Update");
            RunInvokes();
            StepCoroutines(Coroutine.Phase.Update);
            AfterUpdate?.Invoke();
            foreach (var mb in Behaviours()) if (Runs(mb)) Call(mb, "LateUpdate");
            StepCoroutines(Coroutine.Phase.EndOfFrame);
            EndOfFrame?.Invoke();
            RunDestroys();
            AwakenWaiting();
        }

        // ---- coroutines ------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy && loading == 0)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void StepCoroutines(Coroutine.Phase phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.phase != phase) continue;
                if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (c.startedFrame == Time.frameCount && phase == Coroutine.Phase.Update) continue;
                if (c.IsWaiting()) continue;
                Advance(c);
            }
        }

        /// <summary>Runs the coroutine until its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            while (true)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    if (e is EngineException) throw;
                    Debug.LogException(e);
                    c.done = true; coroutines.Remove(c); return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.Wait(y);
                return;
            }
        }

        // ---- Invoke ----------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + Mathf.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.time > Time.time) continue;
                if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
                if (i.target.isActiveAndEnabled || i.repeat <= 0f) CallMessage(i.target, i.method, null);
            }
        }

        // ---- Destroy ---------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        static void RunDestroys()
        {
            foreach (var kv in destroyQueue.ToArray())
            {
                if (kv.Key > Time.time) continue;
                destroyQueue.Remove(kv);
                DestroyNow(kv.Value);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            // A ScriptableObject or other plain Object is only marked destroyed below, with no
            // OnDisable or OnDestroy, while Unity sends both to a destroyed ScriptableObject.
            if (obj is GameObject go)
            {
                // As in the engine, the hierarchy is disabled and told of its end from the root down
                // before any of it goes, so an OnDestroy still finds the objects below and above it.
                var all = new List<GameObject>();
                Collect(go, all);
                var components = all.SelectMany(g => g.components.ToArray()).ToList();
                foreach (var c in components) if (c is Behaviour b) CallDisable(b);
                foreach (var c in components) if (awakened.Remove(c)) Call(c, "OnDestroy");
                foreach (var c in components) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>The object and all below it, each before its children.</summary>
        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, all);
        }

        /// <summary>Disables the component, tells it of its end (once: a hierarchy's are told first) and forgets it.</summary>
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b) CallDisable(b);
            if (awakened.Remove(c)) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            c.destroyed = true;
            awakened.Remove(c); started.Remove(c); awaiting.Remove(c);
        }

        // ---- Instantiate -----------------------------------------------------------------

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var copyGo = (GameObject)Instantiate(comp.gameObject, parent, worldSpace, position, rotation);
                int index = comp.gameObject.components.IndexOf(comp);
                return copyGo.components[index];
            }
            if (!(original is GameObject src))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    CallMessage(copy, "Awake", null);
                    CallMessage(copy, "OnEnable", null);
                }
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject result;
            try
            {
                result = CloneObject(src, map);
                result.name = src.name + "(Clone)";
                foreach (var kv in map) if (kv.Key is Component from && from.GetType() != typeof(Transform)) CopyFields(from, kv.Value, map);
                var t = result.transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent != null && worldSpace)
                {
                    t.position = src.transform.position;
                    t.rotation = src.transform.rotation;
                }
            }
            finally { loading--; }
            foreach (var copy in map.Values)
            {
                if (!(copy is Component c) || !awaiting.Remove(c)) continue;
                if (c.gameObject.activeInHierarchy) Awaken(c);
            }
            return result;
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            if (src.transform.GetType() != typeof(Transform)) go.AddComponentInternal(src.transform.GetType());
            map[src.transform] = go.transform;
            var st = src.transform;
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = go.AddComponentInternal(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
                ComponentAdded(copy);
            }
            foreach (var child in st.children)
            {
                var cc = CloneObject(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        /// <summary>Sets the object's serialized arrays and lists that are null to empty ones, as the engine's serializer leaves a new object.</summary>
        internal static void EmptySerializedCollections(object o)
        {
            for (var type = o.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(o) != null) continue;
                    if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(f.FieldType));
                }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            var t = f.FieldType;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Fields of other generic types are skipped, while Unity also serializes fields of
            // concrete generic serializable types.
            if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>) && !typeof(Events.UnityEventBase).IsAssignableFrom(t)) return false;
            // Interface fields are never treated as serialized, and SerializeReference is not
            // checked, while Unity serializes such fields when they carry SerializeReference.
            if (t.IsInterface || t.IsPointer) return false;
            return true;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object) && type != typeof(object) && type != typeof(Transform); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) && !(from is Object && type.Namespace == "UnityEngine" && !(from is MonoBehaviour))) continue;
                    if (type.Namespace == "UnityEngine" && (f.Name == "gameObjectValue" || f.Name == "destroyed")) continue;
                    if (CopyValue(f.GetValue(from), map, depth, out var v)) f.SetValue(to, v);
                }
            }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object o) { result = map.TryGetValue(o, out var c) ? c : o; return true; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (depth > 10) return false;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, depth + 1, out var e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1, out var e) ? e : null);
                result = copy;
                return true;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
            {
                try { result = Activator.CreateInstance(t, v); } catch (MissingMethodException) { }
                return true;
            }
            if (!t.IsSerializable && !t.IsDefined(typeof(SerializableAttribute))) return false;
            if (t.IsValueType) { var boxed = v; var copyS = Activator.CreateInstance(t); CopyFields(boxed, copyS, map, depth + 1); result = copyS; return true; }
            object inst;
            try { inst = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { inst = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, inst, map, depth + 1);
            result = inst;
            return true;
        }
    }

    /// <summary>An error the engine itself raises through the game's code (a missing scene), never swallowed by a message call.</summary>
    public class EngineException : Exception
    {
        public EngineException(string message) : base(message) { }
    }
}
