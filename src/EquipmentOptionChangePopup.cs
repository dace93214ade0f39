/*
 * Shows a scrolling list of random-option types with a price notice, and passes the chosen
 * RandomOptionData to the caller's delegate when Change is clicked. Each row's click handler
 * records its index and updates the highlight on every row in the scroll view's list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentOptionChangePopup : PopupBase
{
    public UIReuseScrollView scrollView;

    public UILabel notice;
    public UILabel consecutiveChangeBtn;

    public delegate void OnChangeDelegate(RandomOptionData optionData);

    private OnChangeDelegate onChangeDelegate;

    /// <summary>
    /// Index into list; each Show resets it to the first entry.
    /// </summary>
    private int selectedIndex;

    private List<RandomOptionData> list;

    public void Show(EquipmentData equipData, List<RandomOptionData> list, OnChangeDelegate d)
    {

        this.list = list;
        this.onChangeDelegate = d;

        this.consecutiveChangeBtn.text = string.Format(Localization.Get("BTN_APPLY_OPTION_AUTO"), Global.constant.EquipOptionConsecutiveChangeCount);

        selectedIndex = 0;

        if (list != null)
        {
            int count = list.Count;

            // The callback runs for each reused row, so the highlight is set again from
            // selectedIndex.
            scrollView.Init(count, (item, index) =>
            {
                var mList = list;

                if (mList.Valid(index))
                {
                    var option = item.GetContent<EquipmentOptionListItem>();

                    option.SetData(Ability.GetTypeName((ABILITY)(mList[index].type)), () =>
                    {
                        selectedIndex = index;

                        Global.audioMgr.PlaySFX("ui_click");

                        for (int i = 0, cnt = scrollView.mList.Count; i < cnt; ++i)
                        {
                            UIListItem listItem = scrollView.mList[i];

                            if (listItem == null) continue;

                            EquipmentOptionListItem mItem = listItem.GetContent<EquipmentOptionListItem>();

                            // Rows are matched by their list index, so only the clicked row stays
                            // highlighted.
                            mItem.SetSelected(index == listItem.Index);
                        }
                    });

                    option.SetSelected(index == selectedIndex);
                }
            });
        }

        scrollView.mList[0].GetContent<EquipmentOptionListItem>().SetSelected(true);

        // Shows 1000 in the notice when no equipment data is given.
        int price = 1000;
        if (equipData != null)
        {
            price = equipData.optionChangePrice;
        }

        notice.text = string.Format(Localization.Get("POPUP_APPLY_OPTION_TIP"), price);

        base.Show();
    }

    /// <summary>
    /// Passes the entry at selectedIndex to the delegate, then hides.
    /// </summary>
    public void OnClickChange()
    {
        if (onChangeDelegate != null)
        {
            onChangeDelegate(this.list[selectedIndex]);
        }

        base.Hide();
    }
}
