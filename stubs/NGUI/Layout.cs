// Stand-in for NGUI: layout and scrolling (grid, scroll view, wrap content, centring, springs, follow target, drag and drop).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays out its active children in cells, line by line, sorted by onCustomSort when set.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public Comparison<Transform> onCustomSort;
    protected bool mReposition = true;

    protected virtual void Update()
    {
        if (mReposition) Reposition();
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf) list.Add(child);
        }
        if (onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public int GetIndex(Transform t) { return GetChildList().IndexOf(t); }

    public void AddChild(Transform t)
    {
        if (t == null) return;
        t.parent = transform;
        ResetPosition(GetChildList());
    }

    /// <summary>Lays the grid out without t (which stays a child).</summary>
    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }

    /// <summary>Detaches and destroys every child.</summary>
    public void ClearChildAll()
    {
        Transform t = transform;
        while (t.childCount > 0)
        {
            Transform child = t.GetChild(0);
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// In this stub this only lays out the children; NGUI's UIGrid.Reposition also calls its
    /// onReposition callback, which this stub has no field for.
    /// </summary>
    public virtual void Reposition() { ResetPosition(GetChildList()); }

    protected virtual void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0, y = 0, maxX = 0, maxY = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            // CellSnap is laid out row by row like Horizontal in this stub, unlike NGUI's UIGrid,
            // which leaves each child where it is and rounds its position to the nearest multiple
            // of cellWidth and cellHeight.
            Vector3 pos = arrangement == Arrangement.Vertical
                ? new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z)
                : new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            Place(t, pos);
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot == UIWidget.Pivot.TopLeft) return;
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        float w = (arrangement == Arrangement.Vertical ? maxY : maxX) * cellWidth;
        float h = (arrangement == Arrangement.Vertical ? maxX : maxY) * cellHeight;
        Vector3 shift = new Vector3(-po.x * w, (1f - po.y) * h, 0f);
        foreach (Transform t in list)
        {
            SpringPosition sp = t.GetComponent<SpringPosition>();
            if (sp != null && sp.enabled) sp.target += shift;
            else t.localPosition += shift;
        }
    }

    void Place(Transform t, Vector3 pos)
    {
        if (!animateSmoothly) { t.localPosition = pos; return; }
        SpringPosition sp = SpringPosition.Begin(t.gameObject, pos, 15f);
        sp.updateScrollView = true;
        sp.ignoreTimeScale = true;
    }
}

/// <summary>
/// A scroll view: it moves its own transform and offsets its panel's clip by the opposite amount, so its
/// children scroll under a fixed clip region. Touch input only comes through Press/Drag/Scroll.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public bool disableDragIfFits;
    public OnDragNotification onDragStarted;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected Bounds mBounds;
    protected bool mCalculatedBounds;
    protected float mScrollMoveOffset;
    bool mPressed;
    bool mDragStarted;
    bool mShouldMove = true;

    public UIPanel panel { get { return mPanel; } }
    public bool isDragging { get { return mPressed && mDragStarted; } }
    public bool isPressed { get { return mPressed; } }
    public Vector3 LocalPosition { get { return transform.localPosition; } }
    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

    /// <summary>Bounds of the child widgets in this object's space.</summary>
    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans, false);
            }
            return mBounds;
        }
    }

    public virtual void Awake()
    {
        mTrans = transform;
        mPanel = GetComponent<UIPanel>();
    }

    public virtual void Start() { }
    public virtual void OnDestroy() { }

    void LateUpdate() { OnFinishedLateUpate(); }

    /// <summary>Called at the end of every LateUpdate.</summary>
    public virtual void OnFinishedLateUpate() { }

    /// <summary>Called each time a SpringPanel moves this view.</summary>
    public virtual void OnUpdateBySpringPanel() { }

    public virtual void MoveRelative(Vector3 relative)
    {
        mTrans.localPosition += relative;
        if (mPanel != null) mPanel.clipOffset -= new Vector2(relative.x, relative.y);
        UpdateScrollbars(false);
    }

    /// <summary>Scrolls so that 0 shows the left / top edge of the content and 1 the right / bottom edge.</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Bounds b = bounds;
        if (mPanel == null || (b.extents.x == 0f && b.extents.y == 0f)) return;
        Vector4 cr = mPanel.finalClipRegion;
        float ax = Mathf.Lerp(b.min.x, b.max.x - cr.z, x) + cr.z * 0.5f;
        float ay = Mathf.Lerp(b.max.y, b.min.y + cr.w, y) - cr.w * 0.5f;
        Vector3 delta = new Vector3(canMoveHorizontally ? cr.x - ax : 0f, canMoveVertically ? cr.y - ay : 0f, 0f);
        mTrans.localPosition += delta;
        mPanel.clipOffset -= new Vector2(delta.x, delta.y);
        if (updateScrollbars) UpdateScrollbars(false);
    }

    public void ResetPosition() { ResetPosition(false); }

    /// <summary>Back to the content's start (by contentPivot); with useMoveOffset, then on by mScrollMoveOffset along the scroll direction, kept within the content.</summary>
    public void ResetPosition(bool useMoveOffset)
    {
        mCalculatedBounds = false;
        DisableSpring();
        Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(po.x, 1f - po.y, false);
        if (useMoveOffset && mScrollMoveOffset != 0f && mPanel != null)
        {
            MoveRelative(canMoveVertically ? new Vector3(0f, mScrollMoveOffset, 0f) : new Vector3(-mScrollMoveOffset, 0f, 0f));
            RestrictWithinBounds(true);
        }
        mScrollMoveOffset = 0f;
    }

    public virtual void ScrollByItemCount(int itemCount) { }

    public void ScrollByMoveOffset(float offset)
    {
        mScrollMoveOffset = offset;
        ResetPosition(true);
    }

    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        if (recalculateBounds) mCalculatedBounds = false;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>With disableDragIfFits, dragging is allowed only when the content is larger than the clip region.</summary>
    public void UpdateShouldMove()
    {
        if (!disableDragIfFits || mPanel == null) { mShouldMove = true; return; }
        Vector4 cr = mPanel.finalClipRegion;
        Bounds b = bounds;
        mShouldMove = (canMoveHorizontally && b.extents.x * 2f > cr.z) || (canMoveVertically && b.extents.y * 2f > cr.w);
    }

    public void Press(bool pressed)
    {
        if (!enabled) return;
        // On release this stub only pulls the content back inside the clip region; NGUI's
        // UIScrollView also keeps the content moving with the momentum of the drag.
        mPressed = pressed;
        if (pressed) { mDragStarted = false; DisableSpring(); UpdateShouldMove(); }
        else RestrictWithinBounds(false);
    }

    public void Drag()
    {
        if (!enabled || !mPressed || !mShouldMove) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        Vector2 d = UICamera.currentTouch != null ? UICamera.currentTouch.delta : Vector2.zero;
        MoveRelative(new Vector3(canMoveHorizontally ? d.x : 0f, canMoveVertically ? d.y : 0f, 0f));
    }

    /// <summary>A wheel step moves the content a tenth of the clip region.</summary>
    public void Scroll(float delta)
    {
        if (!enabled || delta == 0f || mPanel == null) return;
        Vector4 cr = mPanel.finalClipRegion;
        MoveRelative(canMoveVertically ? new Vector3(0f, -delta * cr.w * 0.1f, 0f) : new Vector3(delta * cr.z * 0.1f, 0f, 0f));
        RestrictWithinBounds(true);
    }

    void RestrictWithinBounds(bool instant)
    {
        if (mPanel == null) return;
        Bounds b = bounds;
        Vector3 offset = mPanel.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        if (offset.sqrMagnitude < 0.1f) return;
        if (instant) MoveRelative(offset);
        else SpringPanel.Begin(gameObject, mTrans.localPosition + offset, 13f);
    }
}

/// <summary>Passes presses, drags and wheel scrolls on its object to a scroll view (found in the parents when unset).</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
    public float addHeight;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(); }
    void OnScroll(float delta) { if (scrollView != null && enabled) scrollView.Scroll(delta); }
}

/// <summary>Keeps its active children in a row (scroll view horizontal) or column, itemSize apart, in their order along it.</summary>
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
    public List<Transform> mChildren = new List<Transform>();

    void Start() { SortBasedOnScrollMovement(); }

    public void SortBasedOnScrollMovement()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        bool horizontal = sv == null || sv.movement == UIScrollView.Movement.Horizontal;
        mChildren.Clear();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
            if (t.GetChild(i).gameObject.activeSelf) mChildren.Add(t.GetChild(i));
        if (horizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Vector3 p = mChildren[i].localPosition;
            // In this stub the children stay where this puts them; NGUI's UIWrapContent also moves
            // children from one end of the row or column to the other as the view scrolls, and
            // this stub never does that.
            mChildren[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, p.z) : new Vector3(0f, -i * itemSize, p.z);
        }
    }
}

/// <summary>Scrolls its scroll view so a child sits at the centre of the clip region, then calls onCenter.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    public float springStrength = 8f;

    public void CenterOn(Transform target, bool immediately)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIPanel panel = sv != null ? sv.panel : null;
        if (target == null || panel == null) return;
        Transform pt = panel.transform;
        Vector4 cr = panel.finalClipRegion;
        Vector3 local = pt.InverseTransformPoint(target.position);
        Vector3 offset = new Vector3(sv.canMoveHorizontally ? cr.x - local.x : 0f, sv.canMoveVertically ? cr.y - local.y : 0f, 0f);
        if (immediately) sv.MoveRelative(offset);
        else SpringPanel.Begin(panel.gameObject, pt.localPosition + offset, springStrength);
        if (onCenter != null) onCenter(target.gameObject);
    }
}

/// <summary>Moves a panel (and the scroll view on it) towards a target local position over frames.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;
    bool mMoving;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.mMoving = true;
        sp.enabled = true;
        return sp;
    }

    /// <summary>Puts the panel at pos at once, stopping any spring on it.</summary>
    public static void MoveImmediate(GameObject go, Vector3 pos)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp != null) sp.mMoving = false;
        MoveTo(go.transform, pos);
    }

    /// <summary>The share of the remaining distance a spring of this strength covers in dt seconds.</summary>
    internal static float SpringStep(float strength, float dt) { return 1f - (float)Math.Exp(-strength * dt); }

    static void MoveTo(Transform t, Vector3 pos)
    {
        Vector3 delta = pos - t.localPosition;
        t.localPosition = pos;
        UIPanel panel = t.GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(delta.x, delta.y);
        UIScrollView sv = t.GetComponent<UIScrollView>();
        if (sv != null) { sv.UpdateScrollbars(false); sv.OnUpdateBySpringPanel(); }
    }

    void Update()
    {
        if (!mMoving) return;
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, SpringStep(strength, RealTime.deltaTime));
        bool done = (pos - target).sqrMagnitude < 0.01f;
        MoveTo(transform, done ? target : pos);
        if (!done) return;
        mMoving = false;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}

/// <summary>Moves its object towards a target local position over frames.</summary>
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;
    public bool ignoreTimeScale;
    public bool updateScrollView;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, SpringPanel.SpringStep(strength, dt));
        bool done = (pos - target).sqrMagnitude < 0.0001f;
        transform.localPosition = done ? target : pos;
        if (!done) return;
        enabled = false;
        UIScrollView sv = updateScrollView ? NGUITools.FindInParents<UIScrollView>(gameObject) : null;
        if (sv != null) sv.UpdateScrollbars(true);
    }
}

/// <summary>Keeps its object over a world target: projected by the game camera, placed by the UI camera; onVisibleChanged tells when the target goes on or off screen.</summary>
public class UIFollowTarget : MonoBehaviour
{
    public delegate void OnVisibilityChange(bool isVisible);

    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    public float scalingFactor;
    public float defaultScale = 1f;
    public OnVisibilityChange onVisibleChanged;
    bool mVisible = true;

    void Start()
    {
        if (target != null && gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
        if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
    }

    void LateUpdate()
    {
        if (target == null || gameCamera == null || uiCamera == null) return;
        Vector3 vp = gameCamera.WorldToViewportPoint(target.position);
        bool visible = vp.z > 0f && vp.x >= 0f && vp.x <= 1f && vp.y >= 0f && vp.y <= 1f;
        if (visible)
        {
            transform.position = uiCamera.ViewportToWorldPoint(vp);
            Vector3 lp = transform.localPosition;
            transform.localPosition = new Vector3(lp.x, lp.y, 0f);
        }
        if (visible == mVisible) return;
        mVisible = visible;
        if (onVisibleChanged != null) onVisibleChanged(visible);
    }
}

/// <summary>
/// A draggable item. Drag messages (OnPress, OnDragStart, OnDrag, OnDragEnd) drive the hooks; with
/// cloneOnDrag, a copy of GetPrefab() under the same parent is what gets dragged.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold, BothDirection }

    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag;
    UIDragDropItem mDragged;

    protected virtual bool IsDraggable() { return true; }
    protected virtual GameObject GetPrefab() { return gameObject; }
    protected virtual void SetData(GameObject obj) { }
    protected virtual void OnCloned(GameObject prefab, GameObject clone) { }
    protected virtual void OnDragDropTry() { }
    protected virtual void OnDragDropStart() { }
    protected virtual void OnDragDropRelease(GameObject surface) { }

    void OnPress(bool pressed)
    {
        if (pressed && enabled && IsDraggable()) OnDragDropTry();
    }

    void OnDragStart()
    {
        if (!enabled || !IsDraggable()) return;
        mDragged = this;
        if (cloneOnDrag)
        {
            GameObject prefab = GetPrefab();
            GameObject clone = NGUITools.AddChild(transform.parent != null ? transform.parent.gameObject : null, prefab);
            clone.transform.position = transform.position;
            SetData(clone);
            mDragged = clone.GetComponent<UIDragDropItem>();
            if (mDragged == null) return;
            mDragged.OnCloned(prefab, clone);
        }
        mDragged.OnDragDropStart();
    }

    void OnDrag(Vector2 delta)
    {
        if (mDragged == null) return;
        if (restriction == Restriction.Horizontal) delta.y = 0f;
        else if (restriction == Restriction.Vertical) delta.x = 0f;
        mDragged.transform.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    void OnDragEnd()
    {
        if (mDragged == null) return;
        UIDragDropItem item = mDragged;
        mDragged = null;
        item.OnDragDropRelease(UICamera.hoveredObject);
    }
}
