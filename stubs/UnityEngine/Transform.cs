// Stand-in for the Unity engine (UnityEngine): Transform, the position/rotation/scale hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentT;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (ReferenceEquals(p, parentT)) return;
            // The hierarchy stays a tree: a parent that is this transform or one below it is refused, as in Unity.
            for (Transform a = p; a != null; a = a.parentT) if (ReferenceEquals(a, this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.ActiveChanged(go, was);
        }
        internal void Attach(Transform p) { parentT = p; p.children.Add(this); }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                Transform found = null;
                foreach (Transform c in t.children) if (c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        // --- world space
        public Vector3 position {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>
        /// This stub multiplies the parents' scales axis by axis and ignores their rotation, while
        /// Unity derives lossyScale from the world matrix, so the two differ under a rotated parent
        /// that is scaled unevenly.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentT == null ? m : Matrix4x4.Multiply(parentT.localToWorldMatrix, m);
            }
        }
        public Matrix4x4 worldToLocalMatrix {
            get {
                Quaternion ri = Quaternion.Inverse(localRotation);
                Vector3 s = localScale, t = ri * localPosition;
                Vector3 c0 = ri * Vector3.right, c1 = ri * Vector3.up, c2 = ri * Vector3.forward;
                var m = new Matrix4x4 {
                    m00 = Div(c0.x, s.x), m01 = Div(c1.x, s.x), m02 = Div(c2.x, s.x), m03 = -Div(t.x, s.x),
                    m10 = Div(c0.y, s.y), m11 = Div(c1.y, s.y), m12 = Div(c2.y, s.y), m13 = -Div(t.y, s.y),
                    m20 = Div(c0.z, s.z), m21 = Div(c1.z, s.z), m22 = Div(c2.z, s.z), m23 = -Div(t.z, s.z), m33 = 1 };
                return parentT == null ? m : Matrix4x4.Multiply(m, parentT.worldToLocalMatrix);
            }
        }
    }
}
