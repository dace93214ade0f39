/*
 * Lays out child transforms in lines of fixed cellWidth by cellHeight and keeps its own cached
 * list of children, so it can activate only the items that fall inside the parent panel's clip
 * region. Start sets mStarted, lays out, then resets the scroll view; before Start, Reposition
 * only raises repositionNow, which Update handles on a later frame. After positioning, Reposition
 * applies any pending ScrollTo fraction through UpdateScroll, which moves the scroll view and
 * offsets its clip region, and then refreshes the scroll view's bounds. The destroy helpers do
 * nothing while usePrefabPool is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//
// UIGrid 컴포넌트 수정
// 항목이 -Y 위치에서 Scroll이 동작하지 않는 문제 수정
//



/// <summary>
/// Very basic positioning script -- attach to an empty GameObject that has some child objects.
/// All child objects will be arranged in a grid (horizontally or vertically) with the desired distance between them.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Grid")]
public class UIGridOld : MonoBehaviour
{
    public enum Arrangement : int
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>
    /// Zero means no wrapping: every item goes on one line, advanced by the running pos in the
    /// unsorted layout.
    /// </summary>
    public int maxPerLine;
    public bool repositionNow;
    public bool sorted;
    public bool hideInactive = true;
    public bool inactiveInvisible = true;
    /// <summary>
    /// Mirrors the visible index range so it counts from the end of the list, and starts the
    /// unsorted layout from the bottom of the clip region.
    /// </summary>
    public bool reverseY = false;

    //! prefab pool로 관리하는 경우 destroy pop시 완료됨 이벤트를 이용해서 RepositionNow를 사용해 재배치하자
    [HideInInspector]
    public bool usePrefabPool = false;

    /// <summary>
    /// Half-open range [firstIndex_, lastIndex_) of childrenList_ that was last made visible. It is
    /// reset to 0 whenever the list or the layout changes, so the next UpdateVisibility applies the
    /// range again.
    /// </summary>
    protected int firstIndex_;
    protected int lastIndex_;
    /// <summary>
    /// Filled from the transform's children on the first unsorted Reposition that finds it empty.
    /// After that it changes through Add, AddFront, MoveToFront, Sort, DeleteItem, the clear
    /// methods and Reposition's removal of destroyed entries, so a child parented any other way is
    /// not picked up.
    /// </summary>
    List<Transform> childrenList_ = new List<Transform>();
    bool mStarted = false;
    /// <summary>
    /// Pending scroll fraction; a negative value means nothing is pending. UpdateScroll sets it
    /// back to -1 once the fraction has been applied.
    /// </summary>
    private float scrollTo_ = -1.0f;
    /// <summary>
    /// Scroll view position recorded by ResetScrollPosition, which UpdateScroll offsets from. Start
    /// runs Reposition before ResetScrollPosition, so a ScrollTo issued before Start is applied
    /// from Vector3.zero.
    /// </summary>
    private Vector3 panelInitialPos_ = Vector3.zero;


    void Start()
    {
        mStarted = true;
        Reposition();
        ResetScrollPosition();
    }

    /// <summary>
    /// Position the grid's contents when save is clicked.
    /// </summary>

    protected virtual void Update()
    {
        // Layout requested before Start, or by ScrollTo or Sort, runs here once for each time the
        // flag is raised.
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }

        if (inactiveInvisible)
        {
            // This runs every frame, but UpdateVisibility only activates or deactivates objects
            // when the computed range has changed.
            UpdateVisibility();
        }
    }

    protected virtual void UpdateVisibility()
    {
        if (childrenList_.Count == 0) return;

        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null)
        {
            int firstIndex;
            int lastIndex;

            if (arrangement == Arrangement.Vertical)
            {
                firstIndex = Mathf.Max(0, Mathf.FloorToInt(-panel.baseClipRegion.y / cellHeight));
                lastIndex = Mathf.Min(firstIndex + Mathf.FloorToInt(panel.baseClipRegion.w / cellHeight) + 2, childrenList_.Count);
            }
            else
            {
                firstIndex = Mathf.Max(0, Mathf.FloorToInt(panel.baseClipRegion.x / cellWidth));
                lastIndex = Mathf.Min(firstIndex + Mathf.FloorToInt(panel.baseClipRegion.z / cellWidth) + 2, childrenList_.Count);
            }

            if (maxPerLine > 0)
            {
                firstIndex = Mathf.Min(firstIndex * maxPerLine, childrenList_.Count);
                lastIndex = Mathf.Min(lastIndex * maxPerLine, childrenList_.Count);
            }

            // With 20 items, the range [4, 9) becomes [11, 16).
            if (reverseY)
            {
                int tempIndex = firstIndex;
                firstIndex = childrenList_.Count - lastIndex;
                lastIndex = childrenList_.Count - tempIndex;
            }

            if (firstIndex_ != firstIndex || lastIndex_ != lastIndex)
            {
                for (int i = 0; i < childrenList_.Count; i++)
                {
                    if (childrenList_[i].gameObject.activeSelf)
                    {
                        // Items leaving the range get OnVisible(false) and are then deactivated.
                        // Items entering the range are activated first and then get
                        // OnVisible(true).
                        if (i < firstIndex || i >= lastIndex)
                        {
                            childrenList_[i].gameObject.SendMessage("OnVisible", false, SendMessageOptions.DontRequireReceiver);
                            childrenList_[i].gameObject.SetActive(false);
                        }
                    }
                }

                firstIndex_ = firstIndex;
                lastIndex_ = lastIndex;

                for (int i = firstIndex_; i < lastIndex_; i++)
                {
                    if (!childrenList_[i].gameObject.activeSelf)
                    {
                        childrenList_[i].gameObject.SetActive(true);
                        childrenList_[i].gameObject.SendMessage("OnVisible", true, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sort based on the name.
    /// </summary>

    public static int SortByName(Transform a, Transform b) { return String.Compare(a.name, b.name); }

    /// <summary>
    /// Recalculate the position of all elements within the grid, sorting them alphabetically if necessary.
    /// </summary>

    public virtual void Reposition()
    {
        // Transforms may not be ready before Start, so the layout is deferred to Update.
        if (!mStarted)
        {
            repositionNow = true;
            return;
        }

        // Resets the visible range so the next UpdateVisibility recomputes it against the new
        // positions.
        firstIndex_ = lastIndex_ = 0;

        Transform myTrans = transform;
        int x = 0;
        int y = 0;

        // The sorted path reads the transform's children each time and orders them by name. It
        // does not touch childrenList_.
        if (sorted)
        {
            List<Transform> list = new List<Transform>();

            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t;
                t = myTrans.GetChild(i);

                if (t)
                {
                    if (hideInactive == false || NGUITools.GetActive(t.gameObject))
                    {
                        list.Add(t);
                    }
                }
            }

            list.Sort(SortByName);

            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                Transform t = list[i];

                if ((NGUITools.GetActive(t.gameObject) == false) && (hideInactive == true))
                {
                    continue;
                }

                float depth = t.localPosition.z;

                // Horizontal fills x across and then wraps downward; vertical swaps the axes. For
                // example, with maxPerLine 3 the sixth item has x 2 and y 1: horizontal places it
                // at (2*cellWidth, -cellHeight), vertical at (cellWidth, -2*cellHeight).
                t.localPosition = (arrangement == Arrangement.Horizontal) ?
                    new Vector3(cellWidth * x, -cellHeight * y, depth) :
                    new Vector3(cellWidth * y, -cellHeight * x, depth);

                // With maxPerLine 0 this never wraps, so every item stays on row y 0.
                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    ++y;
                }

            }
        }
        else
        {
            if (childrenList_.Count == 0)
            {
                // Cache all children
                for (int i = 0; i < myTrans.childCount; ++i)
                {
                    Transform orginal = myTrans.GetChild(i);

                    if ((NGUITools.GetActive(orginal.gameObject) == false) && (hideInactive == true))
                    {
                        continue;
                    }

                    childrenList_.Add(orginal);

                    // Cached children start hidden so that UpdateVisibility activates only those
                    // in range.
                    if (inactiveInvisible)
                    {
                        orginal.gameObject.SetActive(false);
                    }
                }
            }

            //! ngui 2.5.2 업데이트로 clip region 자체 변경으로 변경
            float pos;
            // If the clip height is at most the height of all rows but one, the first item starts
            // at -(count-1)*cellHeight+4; otherwise its position comes from the clip's y and
            // height. For example, 10 items with cellHeight 100 and a clip height of 500 give pos
            // -896, and since pos rises by cellHeight per item, the tenth item ends at 4.
            if (reverseY)
            {
                pos = 0.0f;
                UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
                if (panel.baseClipRegion.w <= (childrenList_.Count - 1) * cellHeight)
                {
                    pos = -(childrenList_.Count - 1) * cellHeight + 4;
                }
                else
                {
                    pos = -panel.baseClipRegion.y - panel.baseClipRegion.w + cellHeight + 4;
                }
            }
            else
            {
                pos = 0.0f;
            }

            // Re-position all cached children
            for (int i = 0; i < childrenList_.Count; )
            {
                Transform orginal = childrenList_[i];

                // Destroyed entries are dropped without advancing i, so the next entry moves into
                // slot i.
                if (null == orginal)
                {
                    childrenList_.RemoveAt(i);
                }
                else
                {
                    float depth = orginal.localPosition.z;
                    // Horizontal with maxPerLine > 0 uses the x and y counters; otherwise
                    // horizontal uses pos for x. Vertical always takes x from the counter and y
                    // from pos, so it fills a row across and then moves pos down by one row.
                    orginal.localPosition = (arrangement == Arrangement.Horizontal) ?
                        new Vector3((maxPerLine > 0) ? cellWidth * x : pos, -cellHeight * y, depth) :
                        new Vector3(cellWidth * x, pos, depth);

                    // A single line: pos moves one cell per item, in the opposite direction when
                    // reverseY is set.
                    if (maxPerLine == 0)
                    {
                        if (arrangement == Arrangement.Horizontal)
                        {
                            if (reverseY)
                            {
                                pos -= cellWidth;
                            }
                            else
                            {
                                pos += cellWidth;
                            }
                        }
                        else
                        {
                            if (reverseY)
                            {
                                pos += cellHeight;
                            }
                            else
                            {
                                pos -= cellHeight;
                            }
                        }
                    }
                    else if (++x >= maxPerLine && maxPerLine > 0)
                    {
                        if (reverseY)
                        {
                            pos += cellHeight;
                        }
                        else
                        {
                            pos -= cellHeight;
                        }

                        x = 0;
                        ++y;
                    }
                    ++i;
                }
            }
        }

        // Runs after the layout so the scroll range is computed from the final item count.
        UpdateScroll();

        // Notify the drag panel to recalculate its bounds.
        UIScrollView drag = NGUITools.FindInParents<UIScrollView>(gameObject);

        if (drag != null)
        {
            drag.UpdateScrollbars(true);

            // resize 이슈 수정 4.23
            drag.UpdateShouldMove();
            drag.DisableSpring();
        }
    }

    /// <summary>
    /// Destroys cached children with a deferred Destroy, unless they are pooled, and then empties
    /// the cache. Children that were never cached stay in place.
    /// </summary>
    public virtual void Clear()
    {
        // Cache all children
        for (int i = 0; i < childrenList_.Count; ++i)
        {
            DestroyChild(childrenList_[i].gameObject);
        }

        childrenList_.Clear();
        firstIndex_ = lastIndex_ = 0;
    }

    private void ClearChildren()
    {
        // Children are copied into a list first so that destroying them does not disturb the
        // enumeration of transform.
        List<GameObject> childrenList = new List<GameObject>();

        // Cache all children
        foreach (Transform child in transform)
        {
            childrenList.Add(child.gameObject);
        }

        foreach (GameObject g in childrenList)
        {
            DestroyChildImmediate(g);
        }
    }

    /// <summary>
    /// Clear the list immediately.
    /// </summary>

    public void ClearImmediate()
    {
        // Cache all children
        for (int i = 0; i < childrenList_.Count; ++i)
        {
            DestroyChildImmediate(childrenList_[i].gameObject);
        }

        childrenList_.Clear();
        firstIndex_ = lastIndex_ = 0;

        // Then destroys every child still under the transform, including any that were never
        // cached.
        ClearChildren();
    }

    /// <summary>
    /// While usePrefabPool is set, the object is left alive for the pool, yet callers still remove
    /// it from childrenList_.
    /// </summary>
    protected void DestroyChild(GameObject child, bool Immediate = false)
    {
        if (usePrefabPool == false)
        {
            if (Immediate)
            {
                DestroyImmediate(child);
            }
            else
            {
                Destroy(child);
            }
        }
    }

    protected void DestroyChildImmediate(GameObject child)
    {
        if (usePrefabPool == false)
        {
            DestroyImmediate(child);
        }
    }

    /// <summary>
    /// Hides the cached children and resets the visible range, so after the next Update lays them
    /// out in the new order, UpdateVisibility reactivates only those in range.
    /// </summary>
    public void Sort(System.Comparison<Transform> comparison)
    {
        firstIndex_ = lastIndex_ = 0;

        if (inactiveInvisible)
        {
            foreach (Transform t in childrenList_)
            {
                t.gameObject.SetActive(false);
            }
        }

        childrenList_.Sort(comparison);

        repositionNow = true;
    }

    /// <summary>
    /// Parents the clone with zero position and unit scale and appends it to the cache. Its
    /// position in the grid is set only by a later Reposition.
    /// </summary>
    public GameObject Add(GameObject prefab)
    {
        GameObject go = Instantiate(prefab) as GameObject;

        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        childrenList_.Add(go.transform);

        return go;
    }

    public GameObject AddFront(GameObject prefab)
    {
        GameObject go = Instantiate(prefab) as GameObject;

        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // Inserting at 0 shifts every other item down one slot at the next layout.
        childrenList_.Insert(0, go.transform);

        return go;
    }

    /// <summary>
    /// Only reorders the cache; positions change at the next Reposition.
    /// </summary>
    public GameObject MoveToFront(int index)
    {
        Transform t = childrenList_[index];

        childrenList_.RemoveAt(index);
        childrenList_.Insert(0, t);

        return t.gameObject;
    }

    /// <summary>
    /// Counts cached items, including those hidden by culling.
    /// </summary>
    public virtual int GetItemCount()
    {
        return childrenList_.Count;
    }

    /// <summary>
    /// While culling is on, this counts only the items currently in the visible range.
    /// </summary>
    public int GetActivatedItemCount()
    {
        int count = 0;

        for (int i = 0; i < childrenList_.Count; i++)
        {
            if (childrenList_[i].gameObject.activeSelf)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// The fraction runs from 0 (start) to 1 (end) and is clamped in UpdateScroll. It takes effect
    /// on the Reposition that Update runs next.
    /// </summary>
    public void ScrollTo(float delta)
    {
        scrollTo_ = delta;
        repositionNow = true;
    }

    public void ResetScroll()
    {
        // Reads the current fraction and applies it again, which fits the view to the current
        // content size. If the content has shrunk, the fraction can exceed 1 and is clamped to the
        // end.
        ScrollTo(GetScrollDelta());
    }

    public void ResetScrollPosition()
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView != null)
        {
            if (!reverseY)
            {
                // 수직수평 겸용으로 사용하는 스크롤뷰에서는 동작하지 않도록 함
                scrollView.ResetPosition(true);
            }

            // Recorded even when reverseY skips the reset, and used as the base for UpdateScroll.
            panelInitialPos_ = scrollView.transform.localPosition;
        }
    }

    /// <summary>
    /// Divides the clip offset by the scrollable range, which is the content length minus the clip
    /// size. For example, in a vertical grid 12 items with maxPerLine 5 make ceil(2.4)=3 lines; at
    /// cellHeight 100 that is 300, minus a clip height of 200 leaves 100, and a clip y of -50
    /// returns 0.5. Returns 0 when the content fits inside the clip.
    /// </summary>
    public float GetScrollDelta()
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

        if (scrollView == null)
        {
            return 0;
        }

        Vector4 clampedCenter = scrollView.panel.baseClipRegion;

        if (arrangement == Arrangement.Vertical)
        {
            float diff;

            if (maxPerLine == 0)
            {
                diff = (GetItemCount() * cellHeight);
            }
            else
            {
                diff = (Mathf.Ceil((float)GetItemCount() / (float)maxPerLine) * cellHeight);
            }

            diff -= clampedCenter.w;

            if (diff > 0)
            {
                return (clampedCenter.y / -diff);
            }
        }
        else
        {
            float diff;

            if (maxPerLine == 0)
            {
                diff = (GetItemCount() * cellWidth);
            }
            else
            {
                diff = (Mathf.Ceil((float)GetItemCount() / (float)maxPerLine) * cellWidth);
            }

            diff -= clampedCenter.z;

            if (diff > 0)
            {
                // Horizontal reads the clip x.
                return (clampedCenter.x / -diff);
            }
        }

        return 0;
    }

    /// <summary>
    /// Does the reverse of GetScrollDelta: it sets the clip offset to -delta*diff and moves the
    /// scroll view the opposite way from panelInitialPos_. For example, diff 100 and delta 0.5 give
    /// a clip y of -50 and a view y of the initial value plus 50.
    /// </summary>
    protected void UpdateScroll()
    {
        if (scrollTo_ < 0) return;

        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

        if (scrollView == null)
        {
            return;
        }

        float delta = Mathf.Clamp01(scrollTo_);

        // Cleared before use, so each ScrollTo is applied once.
        scrollTo_ = -1;
        Vector4 clampedCenter = scrollView.panel.baseClipRegion;
        Vector3 relativePos = panelInitialPos_;
        int itemCount = GetItemCount();

        if (arrangement == Arrangement.Vertical)
        {
            float diff;

            if (maxPerLine == 0)
            {
                diff = (itemCount * cellHeight);
            }
            else
            {
                diff = (Mathf.Ceil((float)itemCount / (float)maxPerLine) * cellHeight);
            }

            diff -= clampedCenter.w;

            if (diff > 0f)
            {
                clampedCenter.y = (delta * -diff);
            }
            else
            {
                // When the content fits, the offset goes back to the start.
                clampedCenter.y = 0f;
            }

            relativePos.y += -clampedCenter.y;
        }
        else
        {
            float diff;

            if (maxPerLine == 0)
            {
                diff = (itemCount * cellWidth);
            }
            else
            {
                diff = (Mathf.Ceil((float)itemCount / (float)maxPerLine) * cellWidth);
            }

            diff -= clampedCenter.z;

            if (diff > 0f)
            {
                clampedCenter.x = (delta * -diff);
            }
            else
            {
                clampedCenter.x = 0f;
            }

            relativePos.x += -clampedCenter.x;
        }

        scrollView.transform.localPosition = relativePos;
        scrollView.panel.baseClipRegion = clampedCenter;
        scrollView.DisableSpring();
        scrollView.UpdateScrollbars(true);
    }

    public virtual GameObject GetItem(int idx)
    {
        // Returns null for any index outside the cache instead of throwing.
        if (idx < 0)
        {
            return null;
        }

        if (childrenList_.Count <= idx)
        {
            return null;
        }

        return childrenList_[idx].gameObject;
    }

    /// <summary>
    /// Destroys only the first cached match. An object that is not in the cache is left alone, but
    /// ResetScroll still runs and queues a layout for the next Update.
    /// </summary>
    public void DeleteItem(GameObject obj, bool Immediate = false)
    {
        for (int i = 0; i < childrenList_.Count; ++i)
        {
            if (childrenList_[i].gameObject == obj)
            {
                DestroyChild(obj, Immediate);
                childrenList_.RemoveAt(i);
                break;
            }
        }

        ResetScroll();
    }
}
