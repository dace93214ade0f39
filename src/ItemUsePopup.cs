/*
 * Applies one exp potion item to any number of heroes, with a per-hero count chosen on each hero's
 * cell. Show builds one cell per owned hero, sorted by level, and resets the shared used count.
 * Cells report plus and minus clicks to OnItemCountChanged, which caps the total at the item's
 * stock, updates the remaining label and enables or disables buttons. OnClickUse asks for
 * confirmation, DoUseExpChips sends the counts, and OnUseExpPotionOk re-fetches the item, resets
 * the counts, passes each cell its result and shows any level-ups.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
public class ItemUsePopup : PopupBase
{
    private MyItem itemInfo;
    /// <summary>
    /// The isn is saved when the request is sent so that OnUseExpPotionOk can fetch the item again
    /// afterwards.
    /// </summary>
    private long expPotionISN;
    /// <summary>
    /// Starts at -1, a value the clamped setter never stores, so the first assignment of 0 always
    /// refreshes the label.
    /// </summary>
    private int usedItemCount = -1;

    public UIScrollView scrollView;
    public GameObject listItemPrefab;
    public UITexture chipIcon;
    public UILabel usedItemCountLabel;
    public UIButton useBtn;

    private UIGrid grid = null;

    /// <summary>
    /// The setter clamps negatives to 0 and does nothing when the value is unchanged. The label
    /// shows the remaining stock: itemCount 5 with 2 used shows "3", and with no item it shows "0".
    /// </summary>
    private int UsedItemCount
    {
        get { return usedItemCount; }
        set
        {
            if (usedItemCount != value)
            {
                if (value < 0)
                {
                    value = 0;
                }
                usedItemCount = value;

                if (itemInfo != null)
                {
                    usedItemCountLabel.text = (itemInfo.itemCount - usedItemCount).ToString();
                }
                else
                {
                    usedItemCountLabel.text = "0";
                }
            }
        }
    }
    
    public void Show(MyItem itemInfo)
    {
        this.itemInfo = itemInfo;

        // A null item is still stored, but the popup is not shown and no list is built.
        if (itemInfo == null)
        {
            return;
        }

        base.Show();

        CommonUtil.SetExtendTexture(chipIcon, itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha, false);
        useBtn.isEnabled = false;
        // Setting -1 first makes the next assignment a change, so the label refreshes to the full
        // stock even if the last session ended at 0.
        usedItemCount = -1;
        UsedItemCount = 0;
        InitList();
    }

    private void InitList()
    {
        List<MyHeroInfo> valuesList = new List<MyHeroInfo>();
        valuesList.AddRange(Global.me.myHeroes);

        // Heroes are sorted with CompareLevel, with true as its flag, before each is given a cell.
        valuesList.Sort(delegate(MyHeroInfo lhs, MyHeroInfo rhs)
            {
                return lhs.CompareLevel(rhs, true);
            });

        if (grid == null)
        {
            grid = scrollView.GetComponentInChildren<UIGrid>();
        }

        List<Transform> allCells = grid.GetChildList();
        int gridCellCount = allCells.Count;

        int valueCount = valuesList.Count;

        for (int i = gridCellCount; i < valueCount; i++)
        {
            GameObject cellObject = NGUITools.AddChild(grid.gameObject, listItemPrefab);
            grid.AddChild(cellObject.transform);
        }

        allCells = grid.GetChildList();
        gridCellCount = allCells.Count;

        for (int i = 0; i < gridCellCount; i++)
        {
            UIListItemItemUse cell = allCells[i].gameObject.GetComponent<UIListItemItemUse>();

            if (null == cell)
            {
                continue;
            }

            if (valueCount <= i)
            {
                grid.RemoveChild(cell.transform);
            }
            else
            {
                // Every cell shares the same item and reports its count changes through
                // OnItemCountChanged.
                cell.SetData(itemInfo, valuesList[i], OnItemCountChanged);
            }
        }

        // The scroll position is reset after the list is rebuilt.
        scrollView.ResetPosition(true);
    }

    public void OnClickUse()
    {
        // The confirmation names DoUseExpChips as the method to run on this gameObject.
        Global.popup.ShowOkCancel(Localization.Get("EXPCHIP_1"), gameObject, "DoUseExpChips", string.Empty);
    }

    public void DoUseExpChips()
    {
        StringBuilder builder = new StringBuilder();
        List<Transform> allCells = grid.GetChildList();
        int gridCellCount = allCells.Count;
        for (int i = 0; i < gridCellCount; i++)
        {
            UIListItemItemUse cell = allCells[i].gameObject.GetComponent<UIListItemItemUse>();

            // Heroes with a zero count are skipped. Two heroes taking 2 and 1 of isn 5001 give
            // "12-5001-2,15-5001-1", sent with UsedItemCount as the total.
            if (null == cell || cell.UseCount == 0)
            {
                continue;
            }

			if (builder.Length > 0)
			{
				builder.Append(",");
			}

			builder.Append(cell.heroInfo.HeroGroupId);
			builder.Append("-");
			builder.Append(itemInfo.isn);
			builder.Append("-");
			builder.Append(cell.UseCount);
        }

        expPotionISN = itemInfo.isn;
        Global.packetTransfer.UseItemExpPotion(gameObject, builder.ToString(), UsedItemCount, 0);
    }

    public void OnUseExpPotionOk(ExpPotionResult result)
    {
        // The item is fetched again by its saved isn. A null result makes every cell receive false
        // as its second OnResult argument.
        itemInfo = Global.me.inventory.GetItem(expPotionISN);
        UsedItemCount = 0;
        useBtn.isEnabled = false;

        List<Transform> allCells = grid.GetChildList();
        int gridCellCount = allCells.Count;
        for (int i = 0; i < gridCellCount; i++)
        {
            UIListItemItemUse cell = allCells[i].gameObject.GetComponent<UIListItemItemUse>();

            if (null == cell)
            {
                continue;
            }

            cell.OnResult(result.bestConditionBonusHero.Contains(cell.heroInfo.HeroGroupId), itemInfo != null);
        }

        // The level-up popup opens only when at least one hero levelled up.
        if (result.levelUpHeroList.Count > 0)
        {
            Global.GetPrefab<HeroLevelUpPopup>().Show(result.levelUpHeroList, null, 0);
        }
    }

    private bool OnItemCountChanged(bool increase)
    {
        if (itemInfo == null)
        {
            return false;
        }

        if (increase)
        {
            // This is the stock cap: with itemCount 3 and 3 used, an increase would make 4, so
            // false is returned and nothing changes.
            if (UsedItemCount + 1 > itemInfo.itemCount)
            {
                return false;
            }

            UsedItemCount += 1;
        }
        else
        {
            // Decreasing from 0 stays at 0 through the setter's clamp and still returns true.
            UsedItemCount -= 1;
        }

        // Once the total reaches the stock, every cell gets UpdateButtonEnable(false, true); below
        // it, every cell gets true.
        bool more = UsedItemCount >= itemInfo.itemCount;

        List<Transform> allCells = grid.GetChildList();
        int gridCellCount = allCells.Count;
        for (int i = 0; i < gridCellCount; i++)
        {
            UIListItemItemUse cell = allCells[i].gameObject.GetComponent<UIListItemItemUse>();

            if (null == cell)
            {
                continue;
            }
                        
            cell.UpdateButtonEnable(!more, true);
        }

        // The use button is enabled only while at least one item is assigned.
        useBtn.isEnabled = UsedItemCount > 0;
        return true;
    }
}
