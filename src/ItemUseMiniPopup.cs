/*
 * Lets the player feed exp potions to one hero from a short potion list and sends everything used
 * in a single request when the popup closes. Show stores the hero and the use callback, clears the
 * tally and rebuilds the grid of potion cells sorted by item id. A click on a filled cell moves
 * the shared highlight onto it. A use checks stock and hero level, reports the potion's useValue
 * to the caller and records the count per item isn in dicUseItem. Closing with no uses just hides;
 * otherwise the tally goes out as "heroGroup-isn-count" triples, and OnUseItemOk clears it and
 * hides.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ItemUseMiniPopup : PopupBase
{
    private OnUseItem onCallBackUseItem;
    /// <summary>
    /// Maps an item isn to the use count last recorded for it. It is cleared in Show and in
    /// OnUseItemOk, and its entries are what OnCloseClick sends.
    /// </summary>
    private Dictionary<long, int> dicUseItem = new Dictionary<long, int>();
	
	public UIScrollView scrollView;
	public GameObject listItemPrefab;
	public UISprite spriteSelect;
    public UILabel lbDesc;

    private PlaySFX playSfx;
    private UIGrid grid = null;
    private MyHeroInfo heroInfo = null;

    public void Show(MyHeroInfo heroInfo, OnUseItem onCallBackUseItem)
    {
        this.heroInfo = heroInfo;
        this.onCallBackUseItem = onCallBackUseItem;
        // Cleared before the popup opens so uses from an earlier opening are not sent again on
        // close.
        dicUseItem.Clear();
        base.Show();

        // The grid is looked up once and then reused, along with its existing cells, on later Show
        // calls.
        if (grid == null)
        {
            grid = scrollView.GetComponentInChildren<UIGrid>();
        }

        InitList();
        spriteSelect.gameObject.SetActive(false);

        // The text depends on the total exp potion count, so with none it shows the lack message
        // above a list of empty cells.
        if (Global.me.inventory.GetItemCount(ITEM_TYPE.ConsumableExpPotion, false, false) < 1)
        {
            lbDesc.text = Localization.Get("SYS_ITEM_LACK");
        }
        else
        {
            lbDesc.text = Localization.Get("LB_DESC_EXPPOTION");
        }
    }

    private void InitList()
    {
        List<Transform> allCells = grid.GetChildList();
        int gridCellCount = allCells.Count;

        List<MyItem> valuesList = new List<MyItem>();
        Global.me.inventory.GetItemList(ref valuesList, ITEM_TYPE.ConsumableExpPotion, false);
        valuesList.Sort(delegate(MyItem s1, MyItem s2) { return s1.itemId.CompareTo(s2.itemId); });

        // At least three cells are always shown. With one potion type valueCount is 3, so cell 0
        // gets the potion and cells 1 and 2 get empty data; with five types there are five cells.
        int valueCount = Mathf.Max(3, valuesList.Count);

        // Only cells the reused grid lacks are added: 3 existing and 5 needed adds 2. The drag
        // script is pointed at the scroll view so that dragging a cell scrolls the list.
        for (int i = gridCellCount; i < valueCount; i++)
        {
            GameObject cellObject = NGUITools.AddChild(grid.gameObject, listItemPrefab);
            UIDragScrollView dragScrollView = cellObject.GetComponent<UIDragScrollView>();

            if (dragScrollView)
            {
                dragScrollView.scrollView = scrollView;
            }

            grid.AddChild(cellObject.transform);
        }

        // Read again so the loop below also covers the cells just added.
        allCells = grid.GetChildList();
        gridCellCount = allCells.Count;

        for (int i = 0; i < gridCellCount; i++)
        {
            UIListItemItemUseMini cell = allCells[i].gameObject.GetComponent<UIListItemItemUseMini>();

            if (null == cell)
            {
                continue;
            }

            // Cells left from a longer earlier list, beyond valueCount, are taken out of the grid.
            if (valueCount <= i)
            {
                grid.RemoveChild(cell.transform);
            }
            else
            {
                if (valuesList.Count <= i)
                {
                    cell.SetData(null, null, null);
                }
                else
                {
                    cell.SetData(valuesList[i],
                    (listItem)=>
                    {
                        // There is one shared highlight sprite, so reparenting and centring it
                        // under the clicked cell leaves exactly one cell marked.
                        spriteSelect.gameObject.SetActive(true);
                        spriteSelect.transform.parent = listItem.transform;
                        spriteSelect.transform.localPosition = Vector3.zero;                        
                    },
                    (listItem, itemInfo) =>
                    {
                        // Stock is checked before max level. On either failure a tooltip is shown
                        // and false is returned, with no callback, sound or tally entry.
                        if (itemInfo.itemCount == listItem.useCount)
                        {
                            Global.tooltip.Show(
                                Localization.Get("SYS_ITEM_EMPTY"), string.Empty,
                                0.0f, 0.0f, 0.0f, TextAnchor.MiddleCenter,
                                2.0f, 0, null,
                                SCREEN_FAIL_TYPE.ERROR_POPPER);
                            return false;
                        }

                        int nextUseCount = listItem.useCount + 1;

                        if (heroInfo.LevelMax == heroInfo.Level)
                        {
                            Global.tooltip.Show(
                                Localization.Get("SYS_HERO_ISMAXLV"), string.Empty,
                                0.0f, 0.0f, 0.0f, TextAnchor.MiddleCenter,
                                2.0f, 0, null,
                                SCREEN_FAIL_TYPE.ERROR_POPPER);
                            return false;
                        }

                        // The exp value goes to the caller before the tally is updated, and only
                        // after both checks pass.
                        onCallBackUseItem(itemInfo.Data.useValue);

                        if (playSfx != null)
                        {
                            playSfx.Play();
                        }

                        // Stores the cell's useCount plus one, overwriting rather than adding, so
                        // each entry holds one count per isn.
                        if (dicUseItem.ContainsKey(itemInfo.isn))
                        {
                            dicUseItem[itemInfo.isn] = nextUseCount;
                        }
                        else
                        {
                            dicUseItem.Add(itemInfo.isn, nextUseCount);
                        }

                        return true;
                    });
                }
            }
        }
    }

	public override void OnClickCancel()
	{
		OnCloseClick();
	}

    public void OnCloseClick()
    {
        // With nothing used, the popup closes without any request.
        if (dicUseItem.Count == 0)
        {
            Hide();
            return;
        }

        StringBuilder builder = new StringBuilder();

		// Builds comma-joined triples in dictionary order. For example, group 7 using isn 1001
		// twice and isn 1002 once gives "7-1001-2,7-1002-1" with a total of 3.
		var it = dicUseItem.GetEnumerator();
		int totalUseCount = 0;
		while (it.MoveNext())
		{
			if (builder.Length > 0)
			{
				builder.Append(",");
			}

			builder.Append(this.heroInfo.HeroGroupId);
			builder.Append("-");
			builder.Append(it.Current.Key);
			builder.Append("-");
			builder.Append(it.Current.Value);
			totalUseCount += it.Current.Value;
		}

		// This path does not call Hide, so the popup and its tally stay as they are after the
		// request is sent.
		Global.packetTransfer.UseItemExpPotion(gameObject, builder.ToString(), totalUseCount, 1);
    }

    private void OnUseItemOk(string result)
    {
        // The tally is cleared before hiding so that a later close cannot send the same uses
        // again.
        dicUseItem.Clear();
        Hide();
    }

    protected override void Awake()
    {
        base.Awake();
        // The component may be absent; the use handler checks it for null before playing.
        playSfx = GetComponent<PlaySFX>();
    }

    public delegate void OnUseItem(int addExp);
}
