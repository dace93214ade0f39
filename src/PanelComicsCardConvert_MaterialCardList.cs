/*
 * Builds the scrollable list of material cards for the convert screen. Init loads cards from
 * GetUneqipCards using the target card's grade, sorts them, drops the target itself and rebuilds
 * the reusable scroll view. selectedMaterialCards is the selection state shared by the cell-fill
 * delegate and Select/Unselect. Clicking a cell only unselects locally; a card is marked selected
 * only when OnMaterialCardList_Selected is called. SetParent must run before any click, since the
 * click handler dereferences parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region [Define]
public class PanelComicsCardConvert_MaterialCardList : MonoBehaviour
#endregion
{
    #region [Variable]
    public UIReuseScrollView scrollView;
    
    private SceneComicsCardConvert parent;
    /// <summary>
    /// Minimum number of cells built. With 3 cards the view still gets 8 cells, and cells 3 to 7
    /// are empty placeholders.
    /// </summary>
    private readonly int DEFAULT_SLOT = 8;
    /// <summary>
    /// Stays null until Init succeeds once, so GetAutoSelectCandidateList returns an empty list
    /// before that.
    /// </summary>
    private List<MyItem> materialCards;		// 재료카드(스크롤뷰)
    private List<MyItem> selectedMaterialCards = new List<MyItem>();	// 선택된 재료카드(스크롤뷰)
    #endregion
    #region [MonoBehaviour] 
    #endregion
    #region [API]
    public void SetParent(SceneComicsCardConvert parent)
    {
        this.parent = parent;
    }
    
    /// <summary>
    /// A null target or target.Data leaves the list and the selection untouched. Otherwise all
    /// selection is discarded and rebuilt from scratch.
    /// </summary>
    public void Init(MyItem targetItem, bool resetScrollViewPosition)
    {
        if (targetItem == null || targetItem.Data == null)
        {
            return;
        }

        // 스크롤뷰 헤드인덱스 변경되지 않도록 백업
        float headLocalPosY = scrollView.LocalPosition.y;
        // Read before RemoveAll, which rebuilds the view and would lose the current head index and
        // offset.
        int headIndex = scrollView.HeadIndex;

        int grade = targetItem.Data.grade;
        materialCards = Global.me.myComicsCard.GetUneqipCards(grade);
        ComicsCardSystem.Sort(materialCards, ComicsCardSystem.SORT_ORDER.GRADE_FIRST, false, false);
        // Removed after sorting, so the remaining cards keep the sorted order. The match is by
        // reference.
        materialCards.RemoveAll(d => d == targetItem);		// '변환대상카드'는 제외

        scrollView.RemoveAll();
        // Cleared because every cell is rebuilt. Cells come back unhighlighted unless Select is
        // called again.
        selectedMaterialCards.Clear();
        // NOTE: 최소 2줄 보여준다.
        int count = materialCards.Count > DEFAULT_SLOT ? materialCards.Count : DEFAULT_SLOT;
        scrollView.Init(
            count,
            delegate(UIListItem listItem, int i)
            {
                ComicsCard comicsCard = listItem.GetContent<ComicsCard>();
                if (i < materialCards.Count)
                {
                    comicsCard.SetData(
                        i,
                        materialCards[i],
                        delegate(int index, MyItem item)
                        {
                            // show is true when the tapped card was not highlighted. On a deselect
                            // the local state is cleared here first, and the parent is told either
                            // way.
                            bool show = !comicsCard.IsSelected;
                            
                            if (show == false)
                            {
                                Unselect(item);
                            }

                            parent.OnMaterialCardList_Clicked(item, show);
                        },
                        showGrade: false,
                        showQuality: true
                    );
                    comicsCard.SetTooltipPosition(70, TextAnchor.MiddleRight);
                    // Reapplies the highlight when a cell is filled for a card that Select
                    // recorded but that had no visible cell at the time.
                    if (selectedMaterialCards.Contains(materialCards[i]))
                    {
                        comicsCard.SetSelected(true);
                    }
                }
                else
                {
                    // Indexes past the last card become empty cells with no click handler.
                    comicsCard.SetData(i, null, null);
                }
            },
            null,
            false
        );

        if (!resetScrollViewPosition)
        {
            scrollView.MoveByIndex(headIndex, headLocalPosY);
        }
    }

    /// <summary>
    /// Returns the first count cards in sorted order and skips null entries. Asking for 6 with 4
    /// cards yields at most 4. Cards already selected are not excluded.
    /// </summary>
    public List<MyItem> GetAutoSelectCandidateList(int count)
    {
        List<MyItem> list = new List<MyItem>();
        
        if (materialCards == null)
        {
            return list;
        }

        if (materialCards.Count < count)
        {
            count = materialCards.Count;
        }
        for (int i = 0; i < count; i++)
        {
            if (materialCards[i] == null)
            {
                continue;
            }
            list.Add(materialCards[i]);
        }
        return list;
    }
    #endregion
    #region [Network]
    #endregion
    #region [Callback]
    public void OnMaterialCardList_Selected(MyItem item)
    {
        Select(item);
    }

    public void OnConvertInfo_Unselected(MyItem item)
    {
        Unselect(item);
    }
    #endregion
    #region [Tween]
    #endregion
    #region [Biz] 
    /// <summary>
    /// The card is recorded even when no cell shows it. GetComicsCard returns null in that case,
    /// and the fill delegate applies the highlight later.
    /// </summary>
    private void Select(MyItem item)
    {
        selectedMaterialCards.Add(item);
        
        ComicsCard comicsCard = GetComicsCard(item);
        if (comicsCard == null)
        {
            return;
        }
        comicsCard.SetSelected(true);
    }
    
    private void Unselect(MyItem item)
    {
        selectedMaterialCards.Remove(item);

        ComicsCard comicsCard = GetComicsCard(item);
        if (comicsCard == null)
        {
            return;
        }
        comicsCard.SetSelected(false);
    }

    /// <summary>
    /// Scans the realized cells in scrollView.mList and matches by MyItem reference. Returns null
    /// if the list is null or no cell holds the item.
    /// </summary>
    private ComicsCard GetComicsCard(MyItem item)
    {
        ComicsCard comicsCard = null;
        List<UIListItem> list = scrollView.mList;
        if (list == null)
        {
            return comicsCard;
        }
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            UIListItem listItem = list[i];
            if (listItem == null)
            {
                continue;
            }
            ComicsCard NewComicsCard = listItem.GetContent<ComicsCard>();
            if (NewComicsCard == null)
            {
                continue;
            }
            if (NewComicsCard.MyItem == item)
            {
                comicsCard = NewComicsCard;
                break;
            }
        }
        return comicsCard;
    }
    #endregion
}
