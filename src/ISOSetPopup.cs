/*
 * Lists the rows of Global.db.iso8SetTable in a reusable scroll view, filtered by a category that
 * the user cycles with the next and previous buttons. Each cycle step, and each Show, calls
 * UpdateUI. UpdateUI relabels the category, rebuilds listISOSet from the table and re-initialises
 * the scroll view against that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ISOSetPopup : PopupBase
{
    private List<ISO8Set> listISOSet = new List<ISO8Set>();
    private CATEGORY category = CATEGORY.ALL;

    /// <summary>
    /// MIN and MAX only mark the ends for wrapping and are never selected; ALL through SET8 are the
    /// selectable values.
    /// </summary>
    private enum CATEGORY
    {
        MIN = 0,
        ALL,
        SET3,
        SET4,
        SET6,
        SET8,
        MAX
    }

    public UIReuseScrollView scrollView;
    public UILabel selectCategoryLabel;

    public void OnClickNext()
    {
        category = (CATEGORY)((int)category + 1);
        // Wraps forward: the step after SET8 reaches MAX, which becomes ALL.
        if (category == CATEGORY.MAX) category = CATEGORY.ALL;
        UpdateUI();
    }

    public void OnClickPre()
    {
        category = (CATEGORY)((int)category - 1);
        // Wraps back: the step before ALL reaches MIN, which becomes SET8.
        if (category == CATEGORY.MIN) category = CATEGORY.SET8;
        UpdateUI();
    }

    public override void Show()
    {
        UpdateUI();
        base.Show();
    }

    bool IsVisibleItem(ISO8Set set)
    {
        switch (category)
        {
            case CATEGORY.SET3:
                return (set.itemCount == 3);
            case CATEGORY.SET4:
                return (set.itemCount == 4);
            case CATEGORY.SET6:
                return (set.itemCount == 6);
            case CATEGORY.SET8:
                return (set.itemCount == 8);
            default:
                return true;
        }
    }

	void UpdateCategory()
	{
		if (selectCategoryLabel == null) return;
		// ALL maps to 0, so its key is ISO8_SET_00; SET3 gives ISO8_SET_01 and SET8 gives
		// ISO8_SET_04.
		int category_ = (int)category - 1;
        selectCategoryLabel.text = Localization.Get(string.Format("ISO8_SET_{0:00}", category_));
	}

    private void UpdateUI()
    {
        UpdateCategory();

        listISOSet.Clear();
        foreach (var pair in Global.db.iso8SetTable)
        {
            if (IsVisibleItem(pair.Value)) listISOSet.Add(pair.Value);
        }

        // Sorts by item count and then by setID, so under ALL the 3-item sets come first.
        listISOSet.Sort((ISO8Set a, ISO8Set b) =>
            {
                if (a.itemCount > b.itemCount) return 1;
                if (a.itemCount < b.itemCount) return -1;
                if (a.setID > b.setID) return 1;
                if (a.setID < b.setID) return -1;
                return 0;
            }
        );

        // The callback reads listISOSet by index, so the list must stay unchanged until the next
        // UpdateUI.
        scrollView.Init(listISOSet.Count, (item, index) =>
            {
                var tmp = item.GetContent<ISOSetItem>();
                if (tmp) tmp.SetData(listISOSet[index]);
            }
        );
    }
}
