// Stand-in for NGUI: UICamera (event state and the click helper), buttons and event triggers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI event camera. No touches arrive by themselves headless: <see cref="Click"/> delivers a click to
/// an object the way a touch landing on it would.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    internal static readonly List<UICamera> list = new List<UICamera>();
    static readonly Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
    static readonly List<GameObject> mBackKeyListeners = new List<GameObject>();
    static float mTouchDisabledUntil;

    public static UICamera current;
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static GameObject genericEventHandler;
    public static Vector2 lastTouchPosition;
    public static Vector3 lastWorldPosition;
    public static bool entireCameraDisabled;
    public static bool entireCameraMultiTouchEnable;

    public EventType eventType = EventType.UI_3D;
    public int eventReceiverMask = -1;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool allowMultiTouch = true;
    public float rangeDistance = -1f;
    public bool firstCamera;
    bool mCollision = true;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    public static int touchCount
    {
        get { int n = 0; foreach (MouseOrTouch t in mTouches.Values) if (t.pressed != null) ++n; return n; }
    }

    /// <summary>Ids (0 and up) of the touches that are pressing something, in rising order.</summary>
    public static List<int> activePositiveTouchIDs
    {
        get
        {
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, MouseOrTouch> kv in mTouches) if (kv.Key >= 0 && kv.Value.pressed != null) ids.Add(kv.Key);
            ids.Sort();
            return ids;
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    public bool Is3DEventType() { return eventType == EventType.World_3D || eventType == EventType.UI_3D; }
    public void EnableCollision(bool enable) { mCollision = enable; }
    public bool IsCollisionEnabled() { return mCollision; }

    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch t;
        if (!mTouches.TryGetValue(id, out t)) mTouches[id] = t = new MouseOrTouch();
        return t;
    }

    public static void RemoveTouch(int id) { mTouches.Remove(id); }

    /// <summary>Headless there is no geometry to hit, so nothing is found under a screen point.</summary>
    public static bool Raycast(Vector3 inPos) { return false; }

    /// <summary>Clicks are refused for the given number of (unscaled) seconds.</summary>
    public static void DisableTouchEvent(float seconds) { mTouchDisabledUntil = RealTime.time + seconds; }

    public static void AddBackKeyEventListener(GameObject go, UICamera cam = null)
    {
        mBackKeyListeners.RemoveAll(g => g == null);
        if (go != null && !mBackKeyListeners.Contains(go)) mBackKeyListeners.Add(go);
    }

    /// <summary>
    /// Delivers a click to go as a landing touch would: hoveredObject, current, currentTouch and the last
    /// positions are set, then OnPress(true), OnPress(false) and OnClick are sent to its components (and to
    /// genericEventHandler). Refused (false) when the object is inactive, touches are disabled, its
    /// camera's collision is off, its button is disabled or its collider is off.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy || entireCameraDisabled || RealTime.time < mTouchDisabledUntil) return false;
        UICamera cam = null;
        foreach (UICamera c in list)
        {
            Camera camera = c.cachedCamera;
            if ((c.eventReceiverMask & (1 << go.layer)) != 0 && (camera == null || (camera.cullingMask & (1 << go.layer)) != 0)) { cam = c; break; }
        }
        if (cam != null && !cam.mCollision) return false;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) return false;
        Collider2D col = go.GetComponent<Collider2D>();
        if (col != null && !col.enabled) return false;

        MouseOrTouch touch = GetTouch(-1);
        touch.current = touch.pressed = go;
        touch.delta = Vector2.zero;
        lastWorldPosition = go.transform.position;
        Camera cc = cam != null ? cam.cachedCamera : null;
        if (cc != null) touch.pos = cc.WorldToScreenPoint(lastWorldPosition);
        lastTouchPosition = touch.pos;
        current = cam;
        currentTouch = touch;
        hoveredObject = go;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        UIButton.current = button;
        Notify(go, "OnClick", null);
        UIButton.current = null;
        touch.pressed = null;
        current = null;
        currentTouch = null;
        return true;
    }

    static void Notify(GameObject go, string func, object arg)
    {
        if (genericEventHandler != null && genericEventHandler != go) Send(genericEventHandler, func, arg);
        if (go.activeInHierarchy) Send(go, func, arg);
    }

    static void Send(GameObject go, string func, object arg)
    {
        if (arg == null) go.SendMessage(func, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(func, arg, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Runs onRelease when a press on its object ends.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        if (!pressed && enabled) EventDelegate.Execute(onRelease);
    }
}

/// <summary>Tints the widget on its object by state.</summary>
public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    [SerializeField] Color mDefault = Color.white;
    protected State mState = State.Normal;

    public Color defaultColor { get { return mDefault; } set { mDefault = value; if (mState == State.Normal) SetState(State.Normal, true); } }

    protected virtual void Awake()
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) mDefault = w.color;
    }

    public void SetState(State state, bool instant)
    {
        mState = state;
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefault;
    }

    public void UpdateColor(bool instant, State state) { SetState(state, instant); }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool skipPlaySound;
    public bool skipPlaySoundOnce;
    [SerializeField] string mNormalSprite;
    bool mIsEnabled = true;

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sp = GetComponent<UISprite>();
            if (sp != null && mState == State.Normal) sp.spriteName = value;
        }
    }

    /// <summary>Whether clicks land: the component is enabled, the flag is on and its collider (if any) is on.</summary>
    public bool isEnabled
    {
        get
        {
            Collider2D col = GetComponent<Collider2D>();
            return enabled && mIsEnabled && (col == null || col.enabled);
        }
        set
        {
            mIsEnabled = value;
            Collider2D col = GetComponent<Collider2D>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = prev;
    }
}

/// <summary>Restores its object's starting local position.</summary>
public class UIButtonOffset : MonoBehaviour
{
    Vector3 mPos;
    bool mStarted;

    void Start() { mPos = transform.localPosition; mStarted = true; }

    public void ResetTweenTarget() { if (mStarted) transform.localPosition = mPos; }
}

public class UIButtonScale : MonoBehaviour { }

public class UIPlaySound : MonoBehaviour { }
