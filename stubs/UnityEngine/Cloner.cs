// Stand-in for the Unity engine (UnityEngine): Instantiate, a deep copy of an object tree whose inner references point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Cloner {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) {
                // This copies field by field with MemberwiseClone, so reference fields stay shared
                // with the original, whereas Unity gives the clone its own copy of that data.
                var copy = (Object)memberwise.Invoke(original, null);
                copy.id = ++Object.nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            root.name = src.name + "(Clone)";
            if (position.HasValue) { root.tr.localPosition = position.Value; root.tr.localRotation = rotation.Value; }
            if (root.self) Engine.ActivateTree(root);
            return map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map) {
            var dst = new GameObject(src.name) { self = src.self, tag = src.tag, layer = src.layer, placeholder = src.placeholder, laid = src.laid };
            map[src] = dst;
            map[src.tr] = dst.tr;
            dst.tr.localPosition = src.tr.localPosition;
            dst.tr.localRotation = src.tr.localRotation;
            dst.tr.localScale = src.tr.localScale;
            foreach (Component c in src.components) {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = dst;
                dst.components.Add(nc);
                if (nc is MonoBehaviour mb) Engine.behaviours.Add(mb);
                map[c] = nc;
            }
            foreach (Transform ch in src.tr.children) Copy(ch.go, map).tr.Attach(dst.tr);
            return dst;
        }

        // Engine components keep all their state; script components keep their serialized fields, as Unity's serializer does.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
            bool engine = src.GetType().Assembly == typeof(Cloner).Assembly;
            foreach (FieldInfo f in Engine.Fields(src.GetType(), typeof(MonoBehaviour))) {
                if (f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Object)) continue;
                if (engine ? f.IsStatic || f.IsNotSerialized : !Engine.Serialized(f)) continue;
                object v = f.GetValue(src);
                if (engine) f.SetValue(dst, v is Object o && map.TryGetValue(o, out Object m) ? m : v);
                else if (Serializable(f.FieldType)) f.SetValue(dst, Value(v, map, 0));
            }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        internal static bool Serializable(Type t) {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct passes here, so a script's struct field is copied even without
            // [Serializable]. Unity keeps only its own structs and ones marked [Serializable],
            // leaving others at their defaults in a clone.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) ||
                   (t.IsSerializable && t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t));
        }

        static object Value(object v, Dictionary<Object, Object> map, int depth) {
            switch (v) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a: {
                    Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, depth + 1), i);
                    return n;
                }
                case IList l when v.GetType().IsGenericType: {
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) n.Add(Value(e, map, depth + 1));
                    return n;
                }
            }
            Type t = v.GetType();
            if (t.IsValueType || depth > 8 || !Serializable(t)) return v;
            object copy = memberwise.Invoke(v, null);
            foreach (FieldInfo f in Engine.Fields(t, null))
                if (Engine.Serialized(f) && Serializable(f.FieldType)) f.SetValue(copy, Value(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
