/*
 * Lists the unequipped cards in a reusable scroll view, with a combo box and a quality-sort
 * toggle. The combo box picks ascending or descending grade order, or limits the list to one
 * grade. Each change of setting calls Init(false), which refetches, filters and sorts the cards
 * and rebuilds the view at the same scroll position. Init(true) sets up the combo box once and
 * resets the settings to ascending grade order. Tapping a card stores the current sort settings in
 * SceneComicsCardDetail.START_OPTION and switches to the detail scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

#region [Define]
public class PanelComicsCard_CardList : MonoBehaviour
#endregion
{
    #region [Variable]
    public UIReuseScrollView scrollView;			// 카드 리스트(스크롤뷰)
    public UILabel cardQty;							// 총 보유 숫자(텍스트)
	public ComboBox filter;							// 콤보박스
	
	/// <summary>
	/// Minimum cells, two rows of six. Ten cards still produce 12 cells.
	/// </summary>
	private readonly int DEFAULT_SLOT = 12;
    private ComicsCardSystem.SORT_ORDER sortOrder = ComicsCardSystem.SORT_ORDER.GRADE_FIRST;
    
	// NOTE: 인덱스 중요.
    private enum SortGrade
    {
        /// <summary>
        /// OnComboChanged casts the combo index directly to this enum, so the members must match
        /// the order of the items added in InitFilter.
        /// </summary>
        Asc = 0,
        Desc,
        Grade1,
        Grade2,
        Grade3,
        Grade4,
        Grade5,
        Grade6
    }
    /// <summary>
    /// Holds the combo choice. Any value other than Asc sorts descending, including the
    /// single-grade filters.
    /// </summary>
    private SortGrade gradeSortDesc;
    /// <summary>
    /// Flipped on each quality-sort tap. It starts false, so the first tap sets it to true.
    /// </summary>
    private bool qualitySortDesc;
    #endregion

    #region [API]
	public void OnComboChanged(int idx)
	{
		gradeSortDesc = (SortGrade)idx;
        sortOrder = ComicsCardSystem.SORT_ORDER.GRADE_FIRST;
		Init(false);
	}

	private void InitFilter()
	{
		// The item-count check keeps repeated resets from adding the handler and the eight items
		// again.
		if(filter.GetItemCount() == 0)
		{
            filter.SetOnChanged(this.OnComboChanged);
			filter.AddItem(Localization.Get("BTN_GRADESORT_ASC"));		// Asc
			filter.AddItem(Localization.Get("BTN_GRADESORT_DESC"));	    // Desc
            filter.AddItem(Localization.Get("GRADE_NAME_1"));  // Grade1
            filter.AddItem(Localization.Get("GRADE_NAME_2"));  // Grade2
            filter.AddItem(Localization.Get("GRADE_NAME_3"));  // Grade3
            filter.AddItem(Localization.Get("GRADE_NAME_4"));  // Grade4
            filter.AddItem(Localization.Get("GRADE_NAME_5"));  // Grade5
            filter.AddItem(Localization.Get("GRADE_NAME_6"));  // Grade6
		}

		filter.Close();
	}

    // 퀄리티 순 소팅
    public void OnClickQualitySort()
    {
        qualitySortDesc = !qualitySortDesc;
        sortOrder = ComicsCardSystem.SORT_ORDER.QUALITY_FIRST;
        Init(false);
    }

	private List<MyItem> GetCardList() {
		// Fetches the full list with argument 0. Filtering by grade happens below.
		List<MyItem> cards = Global.me.myComicsCard.GetUneqipCards(0);

		if(gradeSortDesc < SortGrade.Grade1) {		// 전체
			return cards;
		} else {				// 단일등급
			List<MyItem> filteredCards = new List<MyItem>();
			// For example, Grade3 has value 4, so the grade is 4 - 2 + 1 = 3.
			int grade = gradeSortDesc - SortGrade.Grade1 + 1;
			int cardsCount = cards.Count;
			for (int i = 0; i < cardsCount; i++)
			{
				if (cards[i].Grade == grade)
				{
					filteredCards.Add(cards[i]);
				}
			}
			return filteredCards;
		}
	}
	
    public void Init(bool resetScrollViewPosition)
    {
		if(resetScrollViewPosition)
		{
			InitFilter();
			gradeSortDesc = SortGrade.Asc;
			filter.Select((int)gradeSortDesc);
            sortOrder = ComicsCardSystem.SORT_ORDER.GRADE_FIRST;
		}
        List<MyItem> cards = GetCardList();
        // The sort order comes from the last control used. The combo box selects GRADE_FIRST, and
        // the quality button selects QUALITY_FIRST.
        ComicsCardSystem.Sort(cards, sortOrder, gradeSortDesc == SortGrade.Asc ? false : true, qualitySortDesc);
		
        if(scrollView != null)
        {
            // 스크롤뷰 헤드인덱스 변경되지 않도록 백업
            float headLocalPosY = scrollView.LocalPosition.y;
            // Captured before RemoveAll so that Init(false) can restore the same scroll position
            // after the rebuild.
            int headIndex = scrollView.HeadIndex;

            // 스크롤뷰 재설정
			scrollView.RemoveAll();
            // NOTE: 최소 2줄( 6장 * 2 = 12 )은 보여준다.
            int count = cards.Count > DEFAULT_SLOT ? cards.Count : DEFAULT_SLOT;
            scrollView.Init(
                count,
                delegate(UIListItem listItem, int i)
				{
                    ComicsCard card = listItem.GetContent<ComicsCard>();
					if (i < cards.Count)
                    {
						card.SetData(
                            i,
                            cards[i],
							delegate(int index, MyItem item)
							{
                                // The tap passes the current sort settings to the detail scene.
                                SceneComicsCardDetail.START_OPTION = new SceneComicsCardDetail.StartOption(item, true, false, 0, sortOrder, gradeSortDesc != SortGrade.Asc, qualitySortDesc);
                                Global.sceneMgr.SwitchScene(SCENE.ComicsCardDetail, false);
							},
                            showGrade: false,
                            showQuality: true
						);
                        // Six cards per row. Columns 0 to 3 show the tooltip to the left and
                        // columns 4 and 5 to the right, so i = 10 gives column 4 and a right-side
                        // tooltip.
                        int seq = i % 6;
                        if (seq < 4)
                        {
                            card.SetTooltipPosition(30, TextAnchor.MiddleLeft);
                        }
                        else
                        {
                            card.SetTooltipPosition(70, TextAnchor.MiddleRight);
                        }
					}
                    else
                    {
                        card.SetData(i, null, null);
                    }
				},
				null,
				false
			);

            // 스크롤뷰 위치 원복
            if (resetScrollViewPosition == false)
            {
                scrollView.MoveByIndex(headIndex, headLocalPosY);
            }
        }
        // Shows the number of cards after filtering, not the padded cell count.
        cardQty.text = string.Format(Localization.Get("CARD_QTY"), cards.Count);
    }
    #endregion

}
