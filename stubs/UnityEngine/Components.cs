// Stand-in for the Unity engine (UnityEngine): built-in components (camera, renderers, colliders, animation, audio, navigation); they keep their state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour {
        public static Camera main {
            get {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                    if (o is Camera c && c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera current => null;
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        float aspectValue;
        public float aspect { get => aspectValue > 0 ? aspectValue : (float)Screen.width / Screen.height; set => aspectValue = value; }
        public float[] layerCullDistances { get; set; } = new float[32];
        /// <summary>
        /// This draws nothing; Unity's Camera.Render renders the camera's view on the spot.
        /// </summary>
        public void Render() { }

        float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
        public Vector3 WorldToViewportPoint(Vector3 p) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(l.z);
            return h == 0f ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(l.x / (h * aspect) / 2 + 0.5f, l.y / h / 2 + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) {
            float h = HalfHeight(v.z);
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
        }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        public Ray ScreenPointToRay(Vector3 p) {
            Vector3 v = ScreenToViewportPoint(p);
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - transform.position);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float minDistance { get; set; } = 1f;
        public float panLevel { get; set; } = 1f;
        // Clips are silent placeholders of no length: only a looping source keeps playing.
        public bool isPlaying => playing && loop && clip != null;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public class Light : Behaviour {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public int cullingMask { get; set; } = -1;
    }

    // --- renderers
    public class Renderer : Component {
        Material mat;
        Material[] mats;
        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// Unity calls a renderer visible only while some camera sees it; here any enabled renderer
        /// on an active object counts as visible.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// With no material set, this makes and keeps a blank one named after the object, where
        /// Unity gives null.
        /// </summary>
        public Material sharedMaterial { get => mat ?? (mat = new Material((Shader)null) { name = name }); set => mat = value; }
        /// <summary>
        /// This gives the shared material itself, so edits reach it; Unity's material getter first
        /// makes this renderer its own copy.
        /// </summary>
        public Material material { get => sharedMaterial; set => mat = value; }
        public Material[] sharedMaterials { get => mats ?? (mats = new[] { sharedMaterial }); set => mats = value; }
        public Material[] materials { get => sharedMaterials; set => mats = value; }
        /// <summary>
        /// This is a zero-size box at the object's position; Unity's bounds enclose the drawn
        /// geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }
    public class TrailRenderer : Renderer {
        public bool autodestruct { get; set; }
        public float time { get; set; }
    }
    public class LineRenderer : Renderer {
        [NonSerialized] readonly List<Vector3> positions = new List<Vector3>();
        public void SetVertexCount(int count) {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Count) positions[index] = position; }
        public void SetColors(Color start, Color end) { }
        public void SetWidth(float start, float end) { }
    }
    public class TextMesh : Component {
        public string text { get; set; }
    }
    public class ParticleEmitter : Component { }

    public class ParticleSystem : Component {
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    // --- physics: nothing is ever hit by a ray; a trigger collider tells of the colliders that come into it
    public struct RaycastHit {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }
    public static class Physics {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
    }
    // Each frame after the agents walk (Touch), a trigger sends OnTriggerEnter(other) to its object when another object's
    // collider comes within it (a box about its center, at its object's scale; the other's radius counts), once a stay.
    public class Collider : Component {
        static readonly List<Collider> live = new List<Collider>();
        [NonSerialized] readonly List<Collider> inside = new List<Collider>();
        public Collider() { live.Add(this); }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual float Reach => 0f;
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        bool On => enabled && gameObject.activeInHierarchy;
        internal static void Touch() {
            live.RemoveAll(c => c.destroyed);
            foreach (Collider c in live.ToArray()) {
                // Only box triggers are tested, and only OnTriggerEnter is sent, to the trigger's
                // object alone. Unity tests every trigger shape, sends OnTriggerStay and
                // OnTriggerExit too, and messages both objects.
                if (!(c is BoxCollider t) || !t.isTrigger) continue;
                foreach (Collider o in live.ToArray()) {
                    bool within = t.On && !o.isTrigger && o.On && o.gameObject != t.gameObject && t.Holds(o);
                    if (!within) t.inside.Remove(o);
                    else if (!t.inside.Contains(o)) { t.inside.Add(o); t.gameObject.SendMessage("OnTriggerEnter", o, SendMessageOptions.DontRequireReceiver); }
                }
            }
        }
    }
    public class BoxCollider : Collider {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal bool Holds(Collider o) {
            // The box keeps to the world axes whatever the object's rotation, and the other
            // collider is a point at its object's position widened by its Reach. Unity rotates the
            // box and uses each collider's shape.
            Vector3 d = o.transform.position - transform.TransformPoint(center), half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return Mathf.Abs(d.x) <= half.x + o.Reach && Mathf.Abs(d.y) <= half.y + o.Reach && Mathf.Abs(d.z) <= half.z + o.Reach;
        }
    }
    public class SphereCollider : Collider { }
    public class MeshCollider : Collider { }
    public class CharacterController : Collider {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        internal override float Reach => radius;
    }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 center { get; set; }
    }
    public class Rigidbody : Component {
        public bool isKinematic { get; set; }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    // --- navigation: the whole world is walkable
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
    public struct NavMeshHit {
        public Vector3 position { get; internal set; }
        public float distance { get; internal set; }
    }
    public static class NavMesh {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
        /// <summary>
        /// This always reports no edge, at infinite distance; Unity returns true with the nearest
        /// navmesh edge.
        /// </summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask) {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity };
            return false;
        }
    }
    // An agent with a path walks straight to its destination at its speed, each frame after Update (Advance).
    public class NavMeshAgent : Behaviour {
        static readonly List<NavMeshAgent> live = new List<NavMeshAgent>();
        public NavMeshAgent() { live.Add(this); }
        internal static void Advance(float deltaTime) {
            live.RemoveAll(a => a.destroyed);
            foreach (NavMeshAgent a in live.ToArray())
                if (a.hasPath && a.enabled && a.gameObject.activeInHierarchy) a.Walk(deltaTime);
        }
        /// <summary>
        /// The agent moves straight and level at constant speed and turns at once, ignoring
        /// acceleration, angularSpeed and avoidance, unlike Unity's agent. With speed 3.5 and
        /// deltaTime 0.1 the step is 0.35, so a target 0.2 away is reached this frame and the path
        /// ends.
        /// </summary>
        void Walk(float deltaTime) {
            Vector3 to = destination - transform.position;
            to.y = 0f;
            float step = speed * deltaTime, left = to.magnitude;
            // With updatePosition off, the agent never moves; Unity still advances its simulated
            // position along the path.
            if (!updatePosition) return;
            if (updateRotation && left > 0.0001f) transform.rotation = Quaternion.LookRotation(to);
            if (left <= step) { transform.position = new Vector3(destination.x, transform.position.y, destination.z); hasPath = false; }
            else transform.position += to * (step / left);
        }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool pathPending => false;
        public bool hasPath { get; private set; }
        public Vector3 destination { get; private set; }
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        /// <summary>
        /// This is a straight-line distance with height included; Unity measures along the path.
        /// </summary>
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void ResetPath() => hasPath = false;
        /// <summary>
        /// This drops the path, so Resume has nothing to go on with; Unity's Stop halts the agent
        /// but keeps the path for Resume.
        /// </summary>
        public void Stop() => hasPath = false;
        public void Stop(bool stopUpdates) => hasPath = false;
        public void Resume() { }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasPath = false; return true; }
        public void Move(Vector3 offset) => transform.position += offset;
    }

    // --- animation
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public class AnimationEvent {
        public float time { get; set; }
        public string functionName { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
    }

    public class AnimationState {
        internal Animation owner;
        internal bool playing;
        internal float startedAt, eventsUpTo = -1f;
        float timeValue;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length => clip.length;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public float time {
            get => playing ? timeValue + (Time.time - startedAt) * speed : timeValue;
            set { timeValue = value; startedAt = Time.time; eventsUpTo = value > 0f ? value : -1f; }
        }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        internal bool Loops => (wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode) == WrapMode.Loop;
        internal bool Running => playing && (Loops || time < length);
        // The clip's events whose time the state passed since the last frame go to the scripts on the Animation's object.
        internal void FireEvents() {
            float from = eventsUpTo, to = time, len = length;
            eventsUpTo = to;
            if (clip.events.Count == 0 || len <= 0f) return;
            if (!Loops) to = Mathf.Min(to, len);
            // A looping clip goes round: its events fire once in each round the time passed.
            for (float round = Loops ? Mathf.Floor(Mathf.Max(from, 0f) / len) * len : 0f; round <= to; round += len) {
                foreach (AnimationEvent e in clip.events.ToArray())
                    if (round + e.time > from && round + e.time <= to && !owner.destroyed)
                        owner.gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                if (!Loops) break;
            }
        }
    }

    // Clips are blank placeholders: an Animation on a placeholder object makes a state for any name asked, of a fixed
    // length (a blank clip's). Each frame after Update (Advance) the playing clips fire their events and a queued clip
    // starts once nothing else plays.
    public class Animation : Behaviour, IEnumerable {
        internal const float BlankClipLength = 1f;
        static readonly List<Animation> live = new List<Animation>();
        string queued;
        public Animation() { live.Add(this); }
        internal static void Advance() {
            live.RemoveAll(a => a.destroyed);
            foreach (Animation a in live.ToArray()) {
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                foreach (AnimationState s in a.states.ToArray()) if (s.playing) s.FireEvents();
                if (a.queued != null && !a.isPlaying) { string q = a.queued; a.queued = null; a.Play(q); }
            }
        }
        [NonSerialized] readonly List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode { get; set; }
        public bool playAutomatically { get; set; } = true;
        public AnimationCullingType cullingType { get; set; }
        AnimationClip clipValue;
        public AnimationClip clip { get => clipValue ?? (gameObject.placeholder ? this[name]?.clip : null); set => clipValue = value; }
        public AnimationState this[string name] {
            get {
                foreach (AnimationState s in states) if (s.name == name) return s;
                if (name == null || !gameObject.placeholder) return null;
                var st = new AnimationState { owner = this, name = name, clip = new AnimationClip { name = name, length = BlankClipLength } };
                states.Add(st);
                return st;
            }
        }
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
        public bool isPlaying => states.Exists(s => s.Running);
        public bool IsPlaying(string name) => this[name]?.Running ?? false;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
        /// <summary>
        /// The mode is ignored: every state stops, as with PlayMode.StopAll in Unity.
        /// </summary>
        public bool Play(string name, PlayMode mode) {
            AnimationState s = this[name];
            if (s == null) return false;
            Stop();
            s.enabled = s.playing = true;
            s.time = 0f;
            s.weight = 1f;
            return true;
        }
        /// <summary>
        /// This switches at once with no blend; Unity fades over fadeLength.
        /// </summary>
        public void CrossFade(string name, float fadeLength) => Play(name);
        public AnimationState CrossFadeQueued(string name, float fadeLength) => PlayQueued(name);
        public AnimationState PlayQueued(string name) {
            if (!isPlaying) Play(name);
            else if (this[name] != null) queued = name;
            return this[name];
        }
        public void Stop() { queued = null; foreach (AnimationState s in states) { s.playing = s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Sample() { }
    }

    public class Animator : Behaviour { }
}
