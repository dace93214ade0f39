// Stand-in for the Unity engine (UnityEngine): the player loop (lifecycle messages, coroutines, Invoke, destruction, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame, fixedStep;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
    }

    internal static class Engine {
        internal sealed class Invocation {
            internal readonly MonoBehaviour mb; internal readonly string method; internal float at; internal readonly float rate;
            internal Invocation(MonoBehaviour mb, string method, float at, float rate) { this.mb = mb; this.method = method; this.at = at; this.rate = rate; }
        }
        enum Phase { Fixed, Update, EndOfFrame }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static bool quit;
        internal static int fixedSteps;
        static int fillDepth;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToArray();

        internal static List<Object> FindAll(Type type) {
            var found = new List<Object>();
            foreach (GameObject go in Live()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        // --- components and activation
        internal static bool CanAdd(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters &&
            t != typeof(Transform) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);

        internal static Component AddComponent(GameObject go, Type type, bool fill) {
            if (type == typeof(Transform)) return go.tr;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.Find(req, false) == null && CanAdd(req)) AddComponent(go, req, fill);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isAsset) behaviours.Add(mb);
            if (c.GetType().Assembly != typeof(Engine).Assembly) EmptyCollections(c);
            List<GameObject> kids = fill ? Fill(c) : null;
            if (!go.isAsset && go.activeInHierarchy && fillDepth == 0) {
                if (kids != null) foreach (GameObject k in kids) if (k.self) ActivateTree(k);
                Activate(c);
            }
            return c;
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static IEnumerable<FieldInfo> Fields(Type t, Type stop) {
            for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Unity's serializer never leaves a serialized array or list of a script null: it starts empty (one of a type it can't
        // serialize isn't serialized, and stays null).
        // Nor a field of a [Serializable] class of the scripts: it holds a fresh one (nested up to Unity's 7 levels).
        static void EmptyCollections(Component c) => EmptyCollections(c, typeof(MonoBehaviour), 0);
        static void EmptyCollections(object o, Type stop, int depth) {
            foreach (FieldInfo f in Fields(o.GetType(), stop)) {
                Type ft = f.FieldType;
                if (!Serialized(f) || f.GetValue(o) != null || (ft.IsArray || ft.IsGenericType) && !Cloner.Serializable(ft)) continue;
                if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && ft.IsDefined(typeof(SerializableAttribute), false)
                         && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                         && ft.GetConstructor(Type.EmptyTypes) != null) {
                    object v = Activator.CreateInstance(ft);
                    f.SetValue(o, v);
                    EmptyCollections(v, typeof(object), depth + 1);
                }
            }
        }

        // A component the stand-in makes for a scene or placeholder gets a blank descendant for each empty object field.
        static List<GameObject> Fill(Component c) {
            var kids = new List<GameObject>();
            if (fillDepth >= 3 || c.GetType().Assembly == typeof(Engine).Assembly) return kids;
            fillDepth++;
            try {
                foreach (FieldInfo f in Fields(c.GetType(), typeof(MonoBehaviour))) {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(c) != null || ft.IsAssignableFrom(c.GetType())) continue;
                    if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && (CanAdd(ft) || ft == typeof(Transform)))) continue;
                    // Each sits under a blank holder of its own, as a widget sits in its own branch of a prefab,
                    // so that hiding a field's parent hides that branch and not the whole object.
                    var holder = new GameObject(f.Name + " holder", c.go.isAsset);
                    holder.tr.Attach(c.go.tr);
                    var kid = new GameObject(f.Name, c.go.isAsset) { placeholder = true };
                    kid.tr.Attach(holder.tr);
                    kids.Add(kid);
                    f.SetValue(c, ft == typeof(GameObject) ? kid : ft == typeof(Transform) ? kid.tr : (object)AddComponent(kid, ft, true));
                }
            } finally { fillDepth--; }
            return kids;
        }

        internal static void Activate(Component c) {
            if (c.destroyed) return;
            if (!c.awoken) {
                c.awoken = true;
                if (c is MonoBehaviour m) Call(m, "Awake");
            }
            if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivateTree(GameObject go) {
            foreach (Component c in go.components.ToArray()) { if (!go.activeInHierarchy) return; Activate(c); }
            foreach (Transform ch in go.tr.children.ToArray()) if (ch.go.self && go.activeInHierarchy) ActivateTree(ch.go);
        }

        static void DeactivateTree(GameObject go) {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) {
                    StopCoroutines(mb, x => true);
                    if (mb.enabled) Call(mb, "OnDisable");
                }
            foreach (Transform ch in go.tr.children.ToArray()) if (ch.go.self) DeactivateTree(ch.go);
        }

        internal static void ActiveChanged(GameObject go, bool was) {
            if (go.isAsset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !was) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        // --- destruction
        internal static void Destroy(Object obj, bool immediate) {
            if (obj == null) return;
            if (!immediate) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); return; }
            if (obj is GameObject go) {
                bool active = go.activeInHierarchy;
                go.tr.parentT?.children.Remove(go.tr);
                Teardown(go, active && !go.isAsset);
            } else if (obj is Transform) {
                Debug.LogError("Destroying the transform component is not permitted.");
            } else if (obj is Component c) {
                Teardown(c, !c.go.isAsset && c.go.activeInHierarchy);
                c.go.components.Remove(c);
            } else obj.destroyed = true;
        }

        static void Teardown(GameObject go, bool active) {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Teardown(c, active);
            foreach (Transform ch in go.tr.children.ToArray()) Teardown(ch.go, active && ch.go.self);
            go.destroyed = true;
        }

        static void Teardown(Component c, bool active) {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) {
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));
                if (active && mb.awoken && mb.enabled) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void FlushDestroy() {
            while (pendingDestroy.Count > 0) {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) Destroy(o, true);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // --- messages
        static MethodInfo[] Methods(Type t, string name) {
            if (methods.TryGetValue((t, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(object); b = b.BaseType)
                list.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters));
            return methods[(t, name)] = list.ToArray();
        }

        static MethodInfo Pick(MonoBehaviour mb, string name, object arg, bool hasArg) {
            MethodInfo[] ms = Methods(mb.GetType(), name);
            if (hasArg)
                foreach (MethodInfo m in ms) {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                }
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
            foreach (MethodInfo m in ms) if (!hasArg) return m;
            return null;
        }

        // Calls a method by name (private too); answers NoMethod when there is none. Exceptions are logged, as Unity does.
        internal static readonly object NoMethod = new object();
        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg) {
            MethodInfo m = Pick(mb, name, arg, hasArg);
            if (m == null) return NoMethod;
            int n = m.GetParameters().Length;
            object[] args = n == 0 ? null : new[] { hasArg ? arg : DefaultOf(m.GetParameters()[0].ParameterType) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
        static object DefaultOf(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static void Call(MonoBehaviour mb, string name) {
            if (Methods(mb.GetType(), name).Length == 0) return;
            if (Invoke(mb, name, null, false) is IEnumerator e) StartCoroutine(mb, e, null);
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast) {
            bool received = false;
            foreach (GameObject g in broadcast ? Tree(go) : new[] { go })
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) {
                        object r = Invoke(mb, name, arg, hasArg);
                        if (r == NoMethod) continue;
                        received = true;
                        if (r is IEnumerator e) StartCoroutine(mb, e, null);
                    }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        static IEnumerable<GameObject> Tree(GameObject go) {
            yield return go;
            foreach (Transform ch in go.tr.children.ToArray())
                if (ch.go.activeInHierarchy) foreach (GameObject g in Tree(ch.go)) yield return g;
        }

        internal static void Broadcast(string name, Func<MonoBehaviour, bool> when) {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && when(mb)) Call(mb, name);
        }

        // --- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method) {
            var c = new Coroutine { owner = mb, routine = routine, method = method };
            if (routine == null) { c.done = true; return c; }
            if (!mb.go.activeInHierarchy && !mb.go.isAsset) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which) {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb) && which(c)) c.done = true;
        }

        static void Advance(Coroutine c) {
            while (!c.done) {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved) {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                c.fixedStep = fixedSteps;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase) {
            switch (c.wait) {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && fixedSteps > c.fixedStep;
            }
            if (phase != Phase.Update) return false;
            switch (c.wait) {
                case WaitForSeconds _: return c.frame < Time.frameCount && Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                default: return c.frame < Time.frameCount;
            }
        }

        static void Resume(Phase phase) {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.owner.destroyed && Ready(c, phase)) Advance(c);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        // --- the frame
        static bool Running(MonoBehaviour mb) => mb.enabled && mb.go.activeInHierarchy;

        internal static void Step() {
            if (quit) return;
            Application.inFrame = true;
            StandIn.Player.WaitForTransfers();
            Time.Advance();
            StandIn.AndroidDevice.Deliver();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && !mb.started && mb.awoken && Running(mb)) { mb.started = true; Call(mb, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) {
                Time.fixedTime += Time.fixedDeltaTime;
                fixedSteps++;
                Broadcast("FixedUpdate", mb => mb.started && Running(mb));
                Resume(Phase.Fixed);
            }
            Broadcast("Update", mb => mb.started && Running(mb));
            foreach (Invocation i in invokes.ToArray()) {
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
                if (Invoke(i.mb, i.method, null, false) == NoMethod)
                    Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
            }
            Resume(Phase.Update);
            NavMeshAgent.Advance(Time.deltaTime);   // agents walk their paths, triggers meet what comes in, animations play on (Components.cs)
            Collider.Touch();
            Animation.Advance();
            Broadcast("LateUpdate", mb => mb.started && Running(mb));
            Resume(Phase.EndOfFrame);
            // Deferred Destroy calls take effect only here, after the end-of-frame coroutines have
            // resumed. In Unity they take effect before rendering, so before any WaitForEndOfFrame
            // coroutine runs.
            FlushDestroy();
            Application.inFrame = false;
            Application.LoadPending();
        }

        // --- scenes
        static string Key(string s) => s.Replace("_", "").ToLowerInvariant();

        // The MonoBehaviour classes of every loaded assembly (the game's scripts are Assembly-CSharp, as Unity names them).
        static IEnumerable<Type> Scripts() {
            try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types) if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) yield return t;
            }
        }
        internal static Type ScriptType(string name) => Scripts().FirstOrDefault(t => t.Name == name);

        internal static Type SceneType(string scene) {
            string withPrefix = Key("Scene" + scene), plain = Key(scene);
            Type fallback = null;
            foreach (Type t in Scripts()) {
                string k = Key(t.Name);
                if (k == withPrefix) return t;
                if (k == plain && k.StartsWith("scene")) fallback = t;
            }
            // A scene whose script's name goes on past the scene's ("mail" holds SceneMailBox), when only one does.
            if (fallback == null) {
                Type[] longer = Scripts().Where(t => Key(t.Name).StartsWith(withPrefix)).ToArray();
                if (longer.Length == 1) fallback = longer[0];
            }
            return fallback;
        }

        internal static void LoadScene(string scene, bool additive) {
            if (!additive) {
                foreach (GameObject go in Live())
                    if (go.tr.parentT == null && !go.keep) Destroy(go, true);
                FlushDestroy();
                Application.loadedLevelName = scene;
            }
            // Unlike Unity, which loads a scene from its scene asset, this stub builds the scene
            // from a script. The scene is a new GameObject carrying the MonoBehaviour found by
            // SceneType, which is one named Scene plus the scene name, ignoring underscores and
            // case. If no such script exists, the only result is a logged error.
            Type t = SceneType(scene);
            if (t == null) Debug.LogError("Scene '" + scene + "' couldn't be loaded: no MonoBehaviour named Scene" + scene + ".");
            // The root wakes (after the placeholders of its fields, as AddComponent wakes them) once the driver has laid the scene.
            GameObject root = t == null ? null : new GameObject(t.Name) { placeholder = true, self = false };
            StandIn.Player.OnSceneLoading(scene, root == null ? null : (MonoBehaviour)AddComponent(root, t, true));
            if (root != null) {
                root.self = true;
                foreach (Transform ch in root.tr.children.ToArray()) if (ch.go.self) ActivateTree(ch.go);
                foreach (Component c in root.components.ToArray()) Activate(c);
            }
            // OnLevelWasLoaded always receives 0 here, while Unity passes the index of the level
            // that was loaded.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && Methods(mb.GetType(), "OnLevelWasLoaded").Length > 0) Invoke(mb, "OnLevelWasLoaded", 0, true);
        }

        internal static void Reset() {
            foreach (GameObject go in Live()) if (go.tr.parentT == null) Teardown(go, false);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            quit = false; fixedSteps = 0;
            Application.Reset();
            Time.Reset();
            StandIn.AndroidDevice.Reset();
            Resources.cache.Clear();
            PlayerPrefs.Clear();
            Object.nextId = 0;
            Random.seed = 0;
        }
    }
}
