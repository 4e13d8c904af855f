// Stand-in for the Unity engine: Object, GameObject, Component, MonoBehaviour and the engine core behind them
// (messages, activation, coroutines, Invoke, deferred Destroy, Instantiate, scene building and loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        internal string mName = "";
        public virtual string name { get => mName; set => mName = value; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.mDestroyed, bn = (object)b == null || b.mDestroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && mDestroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0) => Engine.Destroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.mTransform.mParent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.mDontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal Transform mTransform;
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true, mTemplate, mDontDestroy;
        internal int mDepth;
        public GameObject(string name)
        {
            mName = name;
            mTransform = new Transform { mGameObject = this };
            mComponents.Add(mTransform);
            Engine.Register(this);
        }
        public Transform transform => mTransform;
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy
        {
            get { for (Transform t = mTransform; t != null; t = t.mParent) if (!t.mGameObject.mActiveSelf) return false; return true; }
        }
        internal bool IsTemplate { get { Transform t = mTransform; while (t.mParent != null) t = t.mParent; return t.mGameObject.mTemplate; } }
        internal string Path => mTransform.mParent == null ? mName : mTransform.mParent.mGameObject.Path + "/" + mName;
        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            Engine.Refresh(this);
        }
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in mComponents) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            foreach (Component c in mComponents) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            if (includeInactive || activeInHierarchy) Engine.Collect(this, l, includeInactive);
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
                if (t.mGameObject.activeInHierarchy) foreach (Component c in t.mGameObject.mComponents) if (c is T r) return r;
            return default;
        }
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, false, null);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, true, value);
        public static GameObject Find(string name) => Engine.Find(name);
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwoken, mStarted, mOnEnabled;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.mTransform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }
        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set { if (mEnabled != value) { mEnabled = value; Engine.RefreshComponent(this); } }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.mDone = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() { foreach (Engine.Invocation i in Engine.sInvokes) if (i.mOwner == this) i.mDone = true; }
        public void CancelInvoke(string methodName) { foreach (Engine.Invocation i in Engine.sInvokes) if (i.mOwner == this && i.mName == methodName) i.mDone = true; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal bool mDone;
        internal int mFrame;
        internal double mTime;
        internal Coroutine mWait;
    }

    internal static class Engine
    {
        internal class Invocation { internal MonoBehaviour mOwner; internal string mName; internal double mTime; internal float mRepeat; internal bool mDone; }
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static readonly List<Invocation> sInvokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> sMethods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static List<GameObject> sBuilt;
        internal static bool sLive;
        internal static int sBuilding, sFrame;
        internal static double sTime;
        internal static string sSceneName = "", sPendingScene;
        internal static bool Messaging => sLive && sBuilding == 0;

        internal static void Register(GameObject go)
        {
            sObjects.Add(go);
            sBuilt?.Add(go);
        }

        internal static void Reset()
        {
            foreach (GameObject go in sObjects) { go.mDestroyed = true; foreach (Component c in go.mComponents) c.mDestroyed = true; }
            sObjects.Clear(); sCoroutines.Clear(); sInvokes.Clear(); sDestroys.Clear(); sScenes.Clear();
            sBuilt = null; sLive = false; sBuilding = 0; sFrame = 0; sTime = 0; sSceneName = ""; sPendingScene = null;
        }

        // Messages: the most-derived method of that name, any visibility, with 0 or 1 parameter (more if optional; a typed word fills an enum).
        static MethodInfo Method(Type t, string name, bool hasArg)
        {
            if (sMethods.TryGetValue((t, name, hasArg), out MethodInfo m)) return m;
            for (Type b = t; b != null && m == null && b.Assembly != typeof(Engine).Assembly; b = b.BaseType) {
                foreach (MethodInfo mi in b.GetMethods(All | BindingFlags.Static)) {
                    int n = mi.GetParameters().Length;
                    if (mi.Name != name || (n > 1 && !mi.GetParameters()[1].IsOptional)) continue;
                    if (m == null || (n == 1) == hasArg) m = mi;
                }
            }
            return sMethods[(t, name, hasArg)] = m;
        }

        internal static bool Call(Component c, string name, bool hasArg = false, object arg = null)
        {
            if (!(c is MonoBehaviour)) return false;
            MethodInfo m = Method(c.GetType(), name, hasArg);
            if (m == null) return false;
            try {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = i > 0 ? Type.Missing : ps[0].ParameterType.IsEnum && arg is string word ? Enum.Parse(ps[0].ParameterType, word) : arg;
                m.Invoke(c, args);
            } catch (TargetInvocationException e) {
                LogException(e.InnerException);
            } catch (ArgumentException e) {
                LogException(e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            List<string> lines = new List<string>(e.ToString().Replace("\r", "").Split('\n'));
            lines.RemoveAll(l => l.Contains("System.Reflection.") || l.Contains("InvokeStub_"));
            Console.Out.WriteLine(string.Join("\n", lines.GetRange(0, Math.Min(lines.Count, 6))));
        }

        internal static void SendMessage(GameObject go, string name, bool hasArg, object arg)
        {
            if (!go.activeInHierarchy) return;
            bool found = false;
            foreach (Component c in go.mComponents.ToArray()) found |= Call(c, name, hasArg, arg);
            if (!found) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.mTransform.mChildren.ToArray()) Subtree(t.mGameObject, list);
        }

        internal static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            foreach (Component c in go.mComponents) if (c is T t) list.Add(t);
            foreach (Transform ch in go.mTransform.mChildren)
                if (includeInactive || ch.mGameObject.mActiveSelf) Collect(ch.mGameObject, list, includeInactive);
        }

        internal static GameObject Find(string name)
        {
            if (name == null) return null;
            foreach (GameObject go in sObjects) {
                if (go.mTransform.mParent != null || go.mDestroyed || !go.mActiveSelf || go.mTemplate) continue;
                GameObject r = FindIn(go, name);
                if (r != null) return r;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (go.mName == name || (name.Contains("/") && ("/" + go.Path).EndsWith(name.StartsWith("/") ? name : "/" + name))) return go;
            foreach (Transform t in go.mTransform.mChildren) {
                if (!t.mGameObject.mActiveSelf) continue;
                GameObject r = FindIn(t.mGameObject, name);
                if (r != null) return r;
            }
            return null;
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> l = new List<MonoBehaviour>();
            foreach (GameObject go in sObjects) foreach (Component c in go.mComponents) if (c is MonoBehaviour mb && mb.mOnEnabled) l.Add(mb);
            return l;
        }

        // Activation: Awake once, OnEnable/OnDisable as the component enters or leaves the active hierarchy.
        internal static void Refresh(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Subtree(root, list);
            foreach (GameObject go in list) {
                if (go.mDestroyed) continue;
                if (!go.activeInHierarchy) foreach (Component c in go.mComponents) if (c is MonoBehaviour mb) StopCoroutines(mb);
                foreach (Component c in go.mComponents.ToArray()) RefreshComponent(c);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (!(c is MonoBehaviour) || c.mDestroyed || !Messaging || c.mGameObject.IsTemplate) return;
            GameObject go = c.mGameObject;
            if (!c.mAwoken && go.activeInHierarchy) { c.mAwoken = true; Call(c, "Awake"); }
            bool want = ((Behaviour)c).mEnabled && go.activeInHierarchy && !c.mDestroyed;
            if (want && !c.mOnEnabled) { c.mOnEnabled = true; Call(c, "OnEnable"); }
            else if (!want && c.mOnEnabled) { c.mOnEnabled = false; Call(c, "OnDisable"); }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform)) return ToRect(go);
            if (typeof(Transform).IsAssignableFrom(type)) return go.mTransform;
            if (typeof(UI.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) ToRect(go);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = go;
            go.mComponents.Add(c);
            RefreshComponent(c);
            return c;
        }

        internal static RectTransform ToRect(GameObject go)
        {
            if (go.mTransform is RectTransform r) return r;
            Transform old = go.mTransform;
            RectTransform rt = new RectTransform { mGameObject = go, mParent = old.mParent, mLocalRotation = old.mLocalRotation, mLocalScale = old.mLocalScale };
            rt.mChildren.AddRange(old.mChildren);
            foreach (Transform ch in rt.mChildren) ch.mParent = rt;
            if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = rt;
            go.mComponents[go.mComponents.IndexOf(old)] = rt;
            go.mTransform = rt;
            rt.localPosition = old.mLocalPosition;
            old.mDestroyed = true;
            return rt;
        }

        // Coroutines.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.mGameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { mOwner = owner, mRoutine = routine };
            sCoroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.mRoutine.MoveNext(); } catch (Exception e) { LogException(e); more = false; }
            if (!more) { c.mDone = true; return; }
            object y = c.mRoutine.Current;
            // A yield of null, or of any type not handled below, resumes on the next frame; Unity
            // waits on some other yields, such as WaitForEndOfFrame or an AsyncOperation, before
            // resuming.
            c.mFrame = sFrame + 1; c.mTime = 0; c.mWait = null;
            if (y is WaitForSeconds w) c.mTime = sTime + w.mSeconds;
            else if (y is Coroutine sub) c.mWait = sub;
            else if (y is IEnumerator ie) c.mWait = StartCoroutine(c.mOwner, ie);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in sCoroutines) if (c.mOwner == (object)owner) c.mDone = true;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine c in sCoroutines.ToArray()) {
                if (c.mDone) continue;
                if (c.mOwner == null) { c.mDone = true; continue; }
                if (sFrame < c.mFrame || sTime + 1e-6 < c.mTime || (c.mWait != null && !c.mWait.mDone)) continue;
                Advance(c);
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }

        // Invoke.
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (Method(owner.GetType(), name, false) == null) {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            sInvokes.Add(new Invocation { mOwner = owner, mName = name, mTime = sTime + time, mRepeat = repeat });
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in sInvokes.ToArray()) {
                if (i.mDone) continue;
                if (i.mOwner == null) { i.mDone = true; continue; }
                if (sTime + 1e-6 < i.mTime) continue;
                if (i.mRepeat > 0) i.mTime += i.mRepeat; else i.mDone = true;
                Call(i.mOwner, i.mName);
            }
            sInvokes.RemoveAll(i => i.mDone);
        }

        // Destroy: deferred to the end of the frame (or after its delay).
        internal static void Destroy(Object o, float t)
        {
            if (o != null) sDestroys.Add(new KeyValuePair<Object, double>(o, sTime + t));
        }

        internal static void RunDestroys()
        {
            foreach (var d in sDestroys.ToArray()) {
                if (sTime + 1e-6 < d.Value) continue;
                sDestroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.mDestroyed) return;
            if (o is GameObject go) {
                List<GameObject> list = new List<GameObject>();
                Subtree(go, list);
                foreach (GameObject g in list)
                    foreach (Component c in g.mComponents.ToArray())
                        if (c.mOnEnabled) { c.mOnEnabled = false; Call(c, "OnDisable"); }
                foreach (GameObject g in list)
                    foreach (Component c in g.mComponents.ToArray())
                        if (c.mAwoken) Call(c, "OnDestroy");
                go.mTransform.mParent?.mChildren.Remove(go.mTransform);
                go.mTransform.mParent = null;
                foreach (GameObject g in list) { g.mDestroyed = true; foreach (Component c in g.mComponents) c.mDestroyed = true; }
                sObjects.RemoveAll(g => g.mDestroyed);
            } else if (o is Transform) {
                Debug.LogError("Destroying the transform component is not allowed.");
            } else if (o is Component c) {
                if (c.mOnEnabled) { c.mOnEnabled = false; Call(c, "OnDisable"); }
                if (c.mAwoken) Call(c, "OnDestroy");
                c.mGameObject.mComponents.Remove(c);
                c.mDestroyed = true;
            } else {
                o.mDestroyed = true;
            }
        }

        // Instantiate: deep clone, references into the original hierarchy point at the clones.
        internal static Object Instantiate(Object original)
        {
            // Only a GameObject or a Component is cloned here: any other Object fails the cast and
            // throws InvalidCastException, whereas Unity also clones assets such as materials and
            // ScriptableObjects.
            GameObject src = original as GameObject ?? ((Component)original).mGameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(src, map);
            foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
                if (kv.Key is Component c) CopyInto(kv.Value, c, map, typeof(Component));
            clone.mName = src.mName + "(Clone)";
            clone.mTransform.localPosition = src.mTransform.position;
            clone.mTransform.mLocalRotation = src.mTransform.rotation;
            Refresh(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.mName) { mActiveSelf = src.mActiveSelf };
            if (src.mTransform is RectTransform) ToRect(go);
            map[src] = go;
            map[src.mTransform] = go.mTransform;
            foreach (Component c in src.mComponents) {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.mGameObject = go;
                go.mComponents.Add(n);
                map[c] = n;
            }
            foreach (Transform t in src.mTransform.mChildren) {
                GameObject ch = CloneTree(t.mGameObject, map);
                ch.mTransform.mParent = go.mTransform;
                go.mTransform.mChildren.Add(ch.mTransform);
            }
            return go;
        }

        static bool IsEngine(Type t) => t.Assembly == typeof(Engine).Assembly;

        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializes(f.FieldType);

        static bool Serializes(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializes(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializes(t.GetGenericArguments()[0]);
            if (t.IsValueType) return IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
            && !IsEngine(t) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;

        // Fields declared by the engine are all copied; the project's only as Unity serialises them.
        static void CopyInto(object dst, object src, Dictionary<Object, Object> map, Type stop)
        {
            for (Type t = src.GetType(); t != stop && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All)) {
                    if (f.IsStatic || f.IsLiteral || (IsEngine(t) ? f.IsDefined(typeof(NonSerializedAttribute), false) : !IsSerialized(f))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Delegate d) {
                Delegate r = null;
                foreach (Delegate one in d.GetInvocationList())
                    r = Delegate.Combine(r, one.Target is Object tg && map.TryGetValue(tg, out Object nt) ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
                return r;
            }
            if (v is Array a) {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if (v is IDictionary) return Activator.CreateInstance(t, v);
            if (IsEngine(t) || IsSerializableClass(t)) {
                object n = Activator.CreateInstance(t, true);
                CopyInto(n, v, map, typeof(object));
                return n;
            }
            return v;
        }

        // Scene building: no messages while the builder runs; then null serialised fields are filled as the
        // serialiser leaves them (Object fields the inspector shows get a blank placeholder), then Awake/OnEnable.
        internal static void Build(Action builder, GameObject template)
        {
            List<GameObject> built = sBuilt = new List<GameObject>();
            sBuilding++;
            try {
                builder?.Invoke();
                if (template != null) Subtree(template, built);
                for (int i = 0; i < built.Count; i++)
                    foreach (Component c in built[i].mComponents.ToArray()) if (!IsEngine(c.GetType())) Fill(c);
                // Unity adds no camera to a scene that lacks one; here one is created at z -10, so
                // Camera.main finds a camera after any scene build.
                if (template == null && Camera.main == null) new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            } finally {
                sBuilding--;
                sBuilt = null;
            }
            if (template != null) return;
            Canvas.DriveRoots();
            foreach (GameObject go in built) if (!go.mDestroyed) foreach (Component c in go.mComponents.ToArray()) RefreshComponent(c);
        }

        static void Fill(Component c)
        {
            for (Type t = c.GetType(); !IsEngine(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All)) {
                    if (!IsSerialized(f)) continue;
                    object v = f.GetValue(c);
                    if (v == null) f.SetValue(c, Blank(f.FieldType, f.Name, f.IsDefined(typeof(HideInInspector), false) ? null : c.mGameObject, 0));
                    else FillNested(v, 0);
                }
        }

        static object Blank(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t)) {
                // Unity's serialiser leaves an unassigned Object field null; here, unless the
                // field is hidden from the inspector or the owner is already two placeholder
                // levels deep, a GameObject or Component field gets a new child object named after
                // the field, and another Object type gets a fresh instance with that name.
                if (owner == null || t.IsAbstract || owner.mDepth >= 2) return null;
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
                    GameObject child = new GameObject(name) { mDepth = owner.mDepth + 1 };
                    if (owner.mTransform is RectTransform) ToRect(child);
                    child.mTransform.SetParent(owner.mTransform, false);
                    return t == typeof(GameObject) ? child : child.AddComponent(t);
                }
                if (t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null) return null;
                Object o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            if (IsSerializableClass(t) && depth < 7) {
                object o = Activator.CreateInstance(t, true);
                FillNested(o, depth + 1);
                return o;
            }
            return null;
        }

        static void FillNested(object v, int depth)
        {
            if (depth > 7) return;
            if (v is IList l) {
                Type et = v.GetType().IsArray ? v.GetType().GetElementType() : v.GetType().GetGenericArguments()[0];
                if (!IsSerializableClass(et)) return;
                for (int i = 0; i < l.Count; i++) if (l[i] == null) l[i] = Blank(et, null, null, depth); else FillNested(l[i], depth + 1);
            } else if (IsSerializableClass(v.GetType())) {
                for (Type t = v.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(All)) {
                        if (!IsSerialized(f)) continue;
                        object fv = f.GetValue(v);
                        if (fv == null) f.SetValue(v, Blank(f.FieldType, f.Name, null, depth));
                        else FillNested(fv, depth + 1);
                    }
            }
        }

        internal static void LoadScene(string name)
        {
            if (!sScenes.ContainsKey(name)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            sPendingScene = name;
        }

        // On quit every object is destroyed, as Unity does (OnDisable, OnDestroy).
        internal static void UnloadAll(bool keepKept = false)
        {
            foreach (GameObject go in sObjects.ToArray())
                if (!go.mDestroyed && go.mTransform.mParent == null && !(keepKept && go.mDontDestroy) && !go.mTemplate) DestroyNow(go);
        }

        internal static void LoadNow(string name)
        {
            Scene old = SceneManager.GetActiveScene();
            UnloadAll(true);
            sSceneName = name;
            Build(sScenes[name], null);
            SceneManager.RaiseActiveSceneChanged(old, SceneManager.GetActiveScene());
        }
    }
}
