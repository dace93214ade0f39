// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with Unity's null semantics.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        internal static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
        public override int GetHashCode() => id;

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, so the call behaves the same either way;
        /// Unity refuses to destroy assets unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.Destroy(obj, true);
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type type) {
            foreach (Object o in Engine.FindAll(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) {
            List<Object> found = Engine.FindAll(type);
            Object[] arr = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(arr);
            return arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
    }
}
