/*
 * A popup that lists rewards in a reusable scroll view, lets the player pick one, and hands the
 * pick to the select delegate inherited from SelectHeroPopup. It fills mItemList in one of two
 * modes: from the random-pick table for an id, or from the player's own items converted to
 * RewardData. Cell clicks arrive through OnClick_SelectHeroListItem, which moves the highlight,
 * stores mSelectedIndex and mSelectedItem, and calls RefreshUI to update the preview, labels and
 * Select button. OnClickSelect asks for confirmation in random-pick mode and goes straight on in
 * own-item mode; either way DoSelectHeroItem calls the delegate and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectHeroMapPopup : SelectHeroPopup
{
    /// <summary>
    /// Records which source filled mItemList; it decides the description source, the count label
    /// and whether confirmation is asked.
    /// </summary>
    enum MODE
    {
        SelectInRandomPickList,
        SelectInMyItemList,
    }

    public UILabel labelTitle;
    public UIReuseScrollView scrollView;				/// 스크롤뷰
    public UILabel labelItemName;						/// 선택된 아이템 명
    public UILabel labelItemDesc;						/// 선택된 아이템 설명
    public UILabel labelItemCount;						/// 선택된 아이템 보유 수량
    public SelectHeroListItem selectedPreview;			/// 선택된 아이템 
    public UIButton btnCancel;                          /// 취소 버튼
    public UIButton btnSelect;							/// 선택버튼

    List<RewardData> mItemList;
    RewardData mSelectedItem;
    /// <summary>
    /// Stays -1 until a cell is clicked; OnClick_SelectHeroListItem checks it to know whether an
    /// old highlight must be cleared.
    /// </summary>
    int mSelectedIndex = -1;

    /// <summary>
    /// The own-item list exactly as passed in, read through mSelectedIndex for item descriptions in
    /// own-item mode.
    /// </summary>
    List<MyItem> mMyItemList;

    MODE mMode = MODE.SelectInRandomPickList;

    /// <summary>
    /// Clears the random-pick table in Global.db when the popup is destroyed, except while the
    /// application is quitting (Global.isQuit).
    /// </summary>
    void OnDestroy()
    {
        if (Global.isQuit == true) return;

        Global.db.ClearRandomPickTable();
    }

    #region private Method
    public void SetEnableBtnSelect(bool enabled)
    {
        if (btnSelect != null)          btnSelect.isEnabled = enabled;
    }

    #endregion

    #region public Method

    /// <summary>
    /// Random-pick mode: the list comes from Global.db.GetRandomPickList, and chosenType is later
    /// passed back to the delegate unchanged.
    /// </summary>
    public override void Show(string title, int randomPickId, ItemSelectChosenType chosenType)
    {
        base.Show();

        if (labelTitle != null)
            labelTitle.text = title;

        mChosenType = chosenType;
        mSelectedItem = null;

        mItemList = Global.db.GetRandomPickList(randomPickId);

        mMode = MODE.SelectInRandomPickList;

        InitItemList();

        RefreshUI();
    }

    /// <summary>
    /// Own-item mode: each non-null MyItem becomes a RewardData built from its count and id, and
    /// null entries are skipped. The chosen type is always Etc.
    /// </summary>
    public void Show(string title, List<MyItem> list)
    {
        base.Show();

        if (labelTitle != null)
            labelTitle.text = title;

        mChosenType = ItemSelectChosenType.Etc;
        mSelectedItem = null;

        mItemList = new List<RewardData>();
        if (list != null)
        {
            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                MyItem inven = list[i];
                if (inven == null) continue;

                mItemList.Add(new RewardData(100, inven.itemCount, inven.itemId));
            }
        }
        mMyItemList = list;

        mMode = MODE.SelectInMyItemList;

        InitItemList();

        RefreshUI();
    }

    /// <summary>
    /// With no pick, this shows the prompt text and an empty preview and disables Select. Otherwise
    /// it fills the name, description, preview and count from the pick and enables Select.
    /// </summary>
    void RefreshUI()
    {
        //디폴트 값
        if (mSelectedItem == null)
        {
            if (labelItemName != null)
                labelItemName.text = string.Empty;

            if (labelItemDesc != null)
                labelItemDesc.text = Localization.Get("SELECT_TICKET_MSG");

            if (selectedPreview != null)
                selectedPreview.InitData();

            if (labelItemCount != null)
                labelItemCount.text = string.Empty;

			SetEnableBtnSelect(false);
		}
		else
        {
            if (labelItemName != null)
                labelItemName.text = mSelectedItem.name;

            if (labelItemDesc != null)
            {
                if (mMode == MODE.SelectInMyItemList)
                {
                    // Own-item descriptions use the localization key ITEM_DESC_ followed by the
                    // item id; for example, item 5012 reads ITEM_DESC_5012. If the index is out of
                    // range, the previous text stays.
                    if (mMyItemList != null && mMyItemList.Valid(mSelectedIndex))
                    {
                        labelItemDesc.text = Localization.Get(string.Format("ITEM_DESC_{0}", mMyItemList[mSelectedIndex].itemId));
                    }
                }
                else
                {
                    // In random-pick mode a hero reward gets an empty description.
                    if (mSelectedItem.type == REWARD_TYPE.HERO) labelItemDesc.text = string.Empty;
                    else labelItemDesc.text = mSelectedItem.desc;
                }
            }

            if (selectedPreview != null)
            {
                selectedPreview.InitData();
                // The preview shows a count only in random-pick mode. Passing no event target
                // means clicking the preview does nothing.
                selectedPreview.SetData(mSelectedItem, null, 0, true, mMode == MODE.SelectInRandomPickList);
            }

            if (labelItemCount != null)
            {
                if (mMode == MODE.SelectInMyItemList)
                {
                    labelItemCount.gameObject.SetActive(false);
                }
                else
                {
                    // Shows how many items with the reward's value the inventory holds, formatted
                    // with LB_SELL_OWNCOUNT.
                    int count = Global.me.inventory.GetItemCount(mSelectedItem.value);
                    labelItemCount.text = string.Format(Localization.Get("LB_SELL_OWNCOUNT"), count);
                }
            }

            SetEnableBtnSelect(true);
        }
    }

    /// <summary>
    /// Hides the scroll view when the list is empty. For each index the cell callback resets the
    /// cell, binds it with this popup as the click target, and re-applies the highlight when the
    /// index equals mSelectedIndex, so the highlight follows the data index rather than the cell.
    /// </summary>
    void InitItemList()
    {
        if (mItemList != null)
        {
            scrollView.gameObject.SetActive(mItemList.Count > 0);
            if (mItemList.Count > 0)
            {
                scrollView.Init(mItemList.Count, (UIListItem item, int index) =>
                {
                    SelectHeroListItem content = item.GetContent<SelectHeroListItem>();
                    // Indices past the end of the list leave the cell as it was.
                    if (index < mItemList.Count)
                    {
                        content.InitData();
                        content.SetData(mItemList[index], gameObject, index, true);

                        if (mSelectedIndex == index)
                        {
                            content.SetVisibleSelected(true);
                        }
                    }
                },null,false);
            }
        }
    }
    #endregion

    #region Click Event
    /// <summary>
    /// Does nothing when nothing is picked. The confirmation popup calls DoSelectHeroItem on this
    /// object by name when OK is pressed.
    /// </summary>
    public void OnClickSelect()
	{
		if(mSelectedItem != null)
        {
            if (mMode == MODE.SelectInMyItemList)
            {
                DoSelectHeroItem();
            }
            else
            {
                Global.popup.ShowOkCancel(
                    string.Format(Localization.Get("SELECT_TICKET_GET"), mSelectedItem.name),
                    gameObject, "DoSelectHeroItem", string.Empty);
            }
		}
	}

    /// <summary>
    /// Passes the pick, the chosen type and the list index to the delegate, then closes even when
    /// no delegate is set.
    /// </summary>
    public void DoSelectHeroItem()
    {
		if(mOnSelectDelegate != null)
        {
            mOnSelectDelegate(mSelectedItem, mChosenType, mSelectedIndex);
        }
        Close();
    }

    /// <summary>
    /// Calls the cancel delegate if one is set, then closes.
    /// </summary>
    public override void OnClickCancel()
    {
		if(mOnCancelDelegate != null) mOnCancelDelegate();
        Close();
    }

    public void SelectItem(int index, bool selected)
    {
        UIListItem item = scrollView.GetItem(mSelectedIndex);
        if (item != null)
        {
            SelectItem(item.GetContent<SelectHeroListItem>(), selected);
        }
    }

    public void SelectItem(SelectHeroListItem content, bool selected)
    {
        if (content != null)
            content.SetVisibleSelected(selected);
    }

    /// <summary>
    /// Clears the old highlight before storing the new index. The index comes from the cell's
    /// ListItem, not from DataIndex.
    /// </summary>
    public void OnClick_SelectHeroListItem(SelectHeroListItem content)
    {
        if(mSelectedIndex >= 0) SelectItem(mSelectedIndex, false);

        mSelectedIndex = content.ListItem.Index;
        mSelectedItem = content.RewardData;

        SelectItem(content, true);

        RefreshUI();
    }
    #endregion
}
