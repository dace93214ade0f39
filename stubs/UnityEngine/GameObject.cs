// Stand-in for the Unity engine (UnityEngine): GameObject, the node that carries a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool self = true, keep, isAsset, placeholder, laid;   // laid: a placeholder holding all a driver laid (Player.Laid)

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset) {
            this.name = name;
            isAsset = asset;
            tr = new Transform { go = this };
            components.Add(tr);
            if (!asset) Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined just compares false in this stub, where Unity reports the tag
        /// as undefined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value) {
            if (value == self) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.ActiveChanged(this, was);
        }

        // --- components
        internal Component Find(Type t, bool autoAdd) {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            // When a placeholder (including its children, until it is laid) lacks the asked
            // component, the stub adds one that can be added and returns it. Unity's GetComponent
            // simply returns null.
            return autoAdd && placeholder && !laid && Engine.CanAdd(t) ? Engine.AddComponent(this, t, true) : null;
        }
        internal void Lay() { laid = true; foreach (Transform c in tr.children) c.go.Lay(); }
        internal void Collect<T>(List<T> into, bool children, bool inactive) {
            if (!inactive && !activeInHierarchy) return;
            foreach (Component c in components) if (!c.destroyed && c is T t) into.Add(t);
            if (children) foreach (Transform ch in tr.children.ToArray()) ch.gameObject.Collect(into, true, inactive);
        }
        public T GetComponent<T>() => (T)(object)Find(typeof(T), true);
        public Component GetComponent(Type type) => Find(type, true);
        public Component GetComponent(string type) {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            Type t = placeholder ? Engine.ScriptType(type) : null;   // a placeholder answers a script asked by name too
            return t != null ? Find(t, true) : null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }
        public T GetComponentInChildren<T>() {
            var l = new List<T>();
            Collect(l, true, false);
            return l.Count > 0 ? l[0] : placeholder ? GetComponent<T>() : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray();
        }
        public T[] GetComponentsInParent<T>(bool includeInactive) {
            var l = new List<T>();
            for (Transform t = tr; t != null; t = t.parent) t.gameObject.Collect(l, false, includeInactive);
            return l.ToArray();
        }
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T), false);
        public Component AddComponent(Type type) => Engine.AddComponent(this, type, false);
        public Component AddComponent(string className) {
            Type t = Engine.ScriptType(className);
            if (t == null) { Debug.LogError("AddComponent: the script class '" + className + "' couldn't be found."); return null; }
            return Engine.AddComponent(this, t, false);
        }

        // --- messages
        public void SendMessage(string method) => Engine.Send(this, method, null, false, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string method, object value) => Engine.Send(this, method, value, true, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string method, object value, SendMessageOptions options) => Engine.Send(this, method, value, true, options, false);
        public void SendMessage(string method, SendMessageOptions options) => Engine.Send(this, method, null, false, options, false);
        public void BroadcastMessage(string method, object value) => Engine.Send(this, method, value, true, SendMessageOptions.RequireReceiver, true);
        public void BroadcastMessage(string method, SendMessageOptions options) => Engine.Send(this, method, null, false, options, true);

        // --- Unity 4 shortcuts
        public Animation animation => GetComponent<Animation>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        // --- search
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in Engine.Live()) {
                if (!go.activeInHierarchy) continue;
                if (slash < 0) { if (go.name == path) return go; continue; }
                if (go.tr.parent != null || go.name != path.Substring(0, slash)) continue;
                Transform t = go.tr.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            var l = new List<GameObject>();
            foreach (GameObject go in Engine.Live()) if (go.activeInHierarchy && go.tag == tag) l.Add(go);
            return l.ToArray();
        }
    }
}
