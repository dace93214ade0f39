using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIGrid 에서 달라진 점
/// 1. 가로슬라이드시, 각라인의 길이가 다를경우, sprint 클릭시대상아이템으로 스크롤되게함.
/// 2. 특정라인의 아이템 최대갯수를 변경할수 있음. ex) ViewTypeChangeDlgForHero
/// 3. ScrollToItem (index) 할수 있음
/// 4. 현재 가로슬라이드만 테스트 됨.
/// </summary>
public class UICustomGrid  : UIGrid
{
    /// <summary>
    /// scrollview 스크롤
    /// </summary>
    public UIScrollView scrollView;

    /// <summary>
    /// 몇번째 라인인지
    /// 최대갯수 지정 리스트
    /// </summary>
    public class MaxPerLineChange
    {
        /// <summary>
        /// A 1-based line number and the item count allowed from that line on.
        /// </summary>
        public int lineNumber;
        public int maxPerLine;

        public MaxPerLineChange (int _lineNumber, int _maxPerLine)
        {
            lineNumber = _lineNumber;
            maxPerLine = _maxPerLine;
        }
    }
    /// <summary>
    /// Read in list order while laying out, so entries must be added in rising line order.
    /// </summary>
    protected List<MaxPerLineChange> maxPerLineChangeList;

	/// <summary>
	/// 옵션설정 재 초기화
	/// </summary>
    public void ClearMaxPerLineChange()
    {
        if (maxPerLineChangeList != null)
        {
            maxPerLineChangeList.Clear();
        }
    }

	/// <summary>
	/// 옵션 설정. index=1 이면 grid의 maxPerLine 지정값 변경됨
	/// index >= 2는 리스트에 라인과 각 라인당 최대갯수 지정
	/// </summary>
    public void AddMaxPerLineChange(int _dataIndex, int _maxPerLine)
    {
        // Line 1 can't be in the list because layout starts on line 1 and checks only from line 2
        // on, so it sets the base maxPerLine instead.
        if (_dataIndex == 1)
        {
            maxPerLine = _maxPerLine;
            return;
        }

        if (maxPerLineChangeList == null)
        {
            maxPerLineChangeList = new List<MaxPerLineChange>();
        }

        maxPerLineChangeList.Add(new MaxPerLineChange(_dataIndex, _maxPerLine));
    }

	/// <summary>
	/// 새로운 아이템 추가
	/// </summary>
	public GameObject AddChildWithPrefab(GameObject prefab)
    {
        if (prefab != null)
        {
            // Scale is reset after AddChild, since reparenting can keep the prefab's world scale.
            GameObject go = Object.Instantiate(prefab) as GameObject;
            if (go != null)
            {
                AddChild(go.transform);
                go.transform.localScale = Vector3.one;
                NGUITools.SetLayer(go, gameObject.layer);
            }
            return go;
        }
        return null;
    }

	/// <summary>
	/// 각 아이템 크기에 맞춰 순서대로 위치함.
	/// maxPerLine은 maxPerLineChangeList로 지정가능.
	/// ex) maxPerLineChangeList.Add(new MaxPerLineChange(1, 1)); -> 첫번째 라인의 maxPerLine을 1로 지정함.
	/// </summary>
	protected override void ResetPosition (List<Transform> list)
    {
        // Lays out items with each one's own cell size. A line break adds only the size of the
        // item that ends the line.
        mReposition = false;
        Transform myTrans = transform;

        float x = 0f;
        float y = 0f;

        int maxPerLine = this.maxPerLine;
        int gridLine = 1;
        int indexInMaxPerLineList = 0;
        // If the items should be repositioned horizontally, position them left to right from top to bottom.
        // If the items should be layed out vertically, -y = top to bottom

        // Re-position each child
        int perLine = 1;    // 라인당 몇개인지 카운팅
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            Transform t = list[i];
            
            UICustomGridItem item = t.gameObject.GetComponent<UICustomGridItem>();
            float cellWidth = (item != null)? item.CellWidth() : this.cellWidth;
            float cellHeight = (item != null) ? item.CellHeight() : this.cellHeight;
            float cellOffsetX = (item != null) ? item.CellOffsetX() : 0f;
            float cellOffsetY = (item != null) ? item.CellOffsetY() : 0f;

            float depth = t.localPosition.z;
            // The item is placed at its cell centre plus its offset, with y growing downward.
            Vector3 pos = new Vector3(x + cellWidth * 0.5f + cellOffsetX, -y - cellHeight * 0.5f - cellOffsetY, depth);

            // Advance the position
            if (maxPerLine < ++perLine)
            {
                // The line step uses the size of the item that ended the line. Within a line
                // nothing moves forward, so items in the same line share a position.
                if (arrangement == Arrangement.Vertical) y += cellHeight;
                else if (arrangement == Arrangement.Horizontal) x += cellWidth;
                
                perLine = 1;
                ++gridLine;
                // Only the next list entry is checked, so a line number skipped in the list stops
                // later entries from taking effect.
                if (maxPerLineChangeList != null && maxPerLineChangeList.Valid(indexInMaxPerLineList) && maxPerLineChangeList[indexInMaxPerLineList].lineNumber == gridLine)
                {
                    maxPerLine = maxPerLineChangeList[indexInMaxPerLineList].maxPerLine;
                    indexInMaxPerLineList += 1;
                }
            }

            if (animateSmoothly && Application.isPlaying)
            {
                SpringPosition sp = SpringPosition.Begin(t.gameObject, pos, 15f);
                sp.updateScrollView = true;
                sp.ignoreTimeScale = true;
            }
            else
            {
                t.localPosition = pos;
            }
        }

        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);

            // The pivot shift uses only the position of the last line, not its size.
            float fx = Mathf.Lerp(0f, x, po.x);
            float fy = Mathf.Lerp(-y, 0f, po.y);

            // Reposition all children to always have the widget in the top-left corner
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                SpringPosition sp = t.GetComponent<SpringPosition>();

                if (sp != null)
                {
                    sp.target.x -= fx;
                    sp.target.y -= fy;
                }
                else
                {
                    Vector3 pos = t.localPosition;
                    pos.x -= fx;
                    pos.y -= fy;
                    t.localPosition = pos;
                }
            }
        }
    }

    /// <summary>
    /// Re-lays the grid first so positions match the current item sizes.
    /// </summary>
    public void ScrollToItem(int gridItemIndex)
    {
        if (arrangement == Arrangement.Vertical)         
        {
            Refresh();
            float fTargetPosY = GetListItemPosY(gridItemIndex);
            scrollView.ScrollByMoveOffset(fTargetPosY);
        }
        else if (arrangement == Arrangement.Horizontal)
        {
            Refresh();
            float fTargetPosX = GetListItemPosX(gridItemIndex);
            scrollView.ScrollByMoveOffset(fTargetPosX);
        }
    }
    
    public void Refresh() // NGUI 버그로 인하여 무조건 리프레시 해줘야 함.
    {
        ResetPosition(GetChildList());
    }

    public void FoldAll()
    {
        List<Transform> childList = GetChildList();
        for (int i = 0, imax = childList.Count; i < imax; ++i)
        {
            Transform t = childList[i];
            UICustomGridItem item = t.gameObject.GetComponent<UICustomGridItem>();
            if (item != null)
            {
                item.Fold();
            }
        }

        ResetPosition(childList);
    }

    /// <summary>
    /// The offset of item index: the sum of heights for vertical, or the tallest height for
    /// horizontal.
    /// </summary>
    public float GetListItemPosY(int gridItemIndex)
    {
        float fTargetPosY = 0f;
        List<Transform> childList = GetChildList();
        for (int i = 0, imax = childList.Count; i < imax; ++i)
        {
            // Indices at or past the count simply sum every item.
            if (i >= gridItemIndex)         // 지정한 index보다 크면 더이상 진행할 필요 없음.
                break;

            Transform t = childList[i];
            UICustomGridItem item = t.gameObject.GetComponent<UICustomGridItem>();
            float cellHeight = (item != null) ? item.CellHeight() : this.cellHeight;

            if (arrangement == Arrangement.Horizontal)
            {
                fTargetPosY = Mathf.Max(cellHeight, fTargetPosY);                
            }
            else if (arrangement == Arrangement.Vertical)
            {
                fTargetPosY += cellHeight;
            }
        }
        return fTargetPosY;
    }
    public float GetListItemPosX(int gridItemIndex)
    {
        float fTargetPosX = 0f;
        List<Transform> childList = GetChildList();
        for (int i = 0, imax = childList.Count; i < imax; ++i)
        {
            if (i >= gridItemIndex)         // 지정한 index보다 크면 더이상 진행할 필요 없음.
                break;

            Transform t = childList[i];
            UICustomGridItem item = t.gameObject.GetComponent<UICustomGridItem>();
            float cellWidth = (item != null) ? item.CellWidth() : this.cellWidth;

            if (arrangement == Arrangement.Horizontal)
            {
                fTargetPosX += cellWidth;

            }
            else if (arrangement == Arrangement.Vertical)
            {
                fTargetPosX = Mathf.Max(cellWidth, fTargetPosX);
            }
        }
        return fTargetPosX;
    }
}
