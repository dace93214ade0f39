/*
 * Shows one shop slot. With no item it shows a locked placeholder and its unlock level; otherwise
 * it shows the item's icon, name, quantity, price, sold-out state, chip marker and grade stars.
 * Init first makes every child BoxCollider2D drag the scroll view, then fills the slot. OnClickBuy
 * checks the balance of the price's currency before passing the goods id to
 * ShieldDimensionShopPanel. SetBuyState greys the slot out once the item is bought, and OnEnable
 * rewrites the price text whenever the slot is shown again.
 */
using UnityEngine;


public class DimensionShopListItem : cUIScrollListBase {
	public GameObject activeObj;
	public GameObject inActiveObj;
	public UILabel lbName;
	public UITexture texture;
	public UILabel lbCount;
	public UISprite spritePriceType;
	public UILabel lbPrice;
	public GameObject objSoldOut;
	public GameObject objPrice;
	public UILabel lbOpenLevel;
    public UISprite spriteBiometrics;  //생체 암호화된 칩
    public GameObject gradeObj;    // 각성 단계

    /// <summary>
    /// Both sprite names are set once, by the first UpdateGradeInfo call that finds a star sprite,
    /// and reused on every later call.
    /// </summary>
    string gradeSpriteName = null;
    string awakenSpriteName = null;     // 각성일 때 사용되는 등급 스프라이트 이름.

    ShieldDimensionShopPanel shopPanel;
    int openLevel;
    public  DimensionShopItemData shopItemData;
    int itemID;

    public int GoodsId
    {
        get
        {
            if(shopItemData == null)
            {
                return 0;
            }
            return shopItemData.goodsId;
        }
    }

    void ClearSlot()
    {
		shopItemData = null;
		if(activeObj)
		{
			activeObj.SetActive(false);
		}
		if(inActiveObj)
		{
			inActiveObj.SetActive(true);
		}
	}

    public void Init(DimensionShopItemData shopItemData, ShieldDimensionShopPanel shopPanel, int index, bool isSelected = false)
    {
        // Colliders without a UIDragScrollView get one so dragging on the slot scrolls the list;
        // colliders that already have one are left unchanged, and the scroll view is looked up on
        // this same object.
        BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D>(true);
        foreach (BoxCollider2D col in colliders)
        {
            UIDragScrollView drag = col.gameObject.GetComponent<UIDragScrollView>();
            if (null == drag)
            {
                drag = col.gameObject.AddComponent<UIDragScrollView>();
                if (drag)
                {
                    drag.scrollView = GetComponent<UIScrollView>();
                }
            }
        }

        // An empty slot switches to the inactive look and shows the level that opens it; an open
        // level of 0 gives an empty label. openLevel is kept for OnClickBuy's lock message.
        if (shopItemData == null)
        {
            ClearSlot();
            if (lbOpenLevel)
            {
                openLevel = Global.db.GetOpenLevelDimensionShopSlot(index);
                lbOpenLevel.text = openLevel == 0 ? string.Empty : string.Format(Localization.Get("MACHINE_ITEMSTORE_REQMACHINELEVEL"), openLevel);
            }
            return;
        }

		if(activeObj)
		{
			activeObj.SetActive(true);
		}
		if(inActiveObj)
		{
			inActiveObj.SetActive(false);
		}

        this.shopPanel = shopPanel;
		this.shopItemData = shopItemData;
        // The bought state comes from shieldLabInfo by goods id, so calling Init again reflects
        // purchases made since.
        bool alreadyBuy = Global.me.shieldLabInfo.IsPurchaseItem(shopItemData.goodsId);
		if(objSoldOut) {
			objSoldOut.SetActive(alreadyBuy);
		}
		if(objPrice) {
			objPrice.SetActive(!alreadyBuy);
		}
        ItemData itemData = Global.db.GetItemData(shopItemData.itemId);
        // Without item data the slot keeps its price and sold-out state but gets no icon, name or
        // grade, and itemID keeps its previous value.
        if (itemData == null)
        {
            return;
        }

        if (alreadyBuy)
        {
            CommonUtil.SetGreyscaleTexture(texture, itemData.Icon, itemData.Icon_Alpha);
        }
        else
        {
            CommonUtil.SetExtendTexture(texture, itemData.Icon, itemData.Icon_Alpha, false);
        }

        if (lbName)
        {
            lbName.text = shopItemData.name;
        }
        if (lbCount)
        {
            // The quantity label is hidden for ISO8-type items, but its text is still set.
            lbCount.gameObject.SetActive(itemData.IsISO8Type() == false);
            lbCount.text = shopItemData.itemQty.ToString();
        }
		if(spritePriceType) {
			spritePriceType.spriteName = CommonUtil.GetPriceTypeSpriteName(shopItemData.priceRewardType);
		}
		if(lbPrice) {
			lbPrice.text = CommonUtil.GetRequiredPrice(shopItemData.priceType, shopItemData.priceTotal, shopItemData.priceItemcode);
		}
        if (spriteBiometrics)
        {
            spriteBiometrics.gameObject.SetActive(itemData.IsHeroMap());
        }

        if (gradeObj)
        {
            // Stars appear only for items that display a grade; a grade of 0 hides gradeObj.
            int grade = itemData.DisplayGradeStar() ? itemData.grade : 0;
            UpdateGradeInfo(grade);
        }
        itemID = itemData.itemID;
    }

    private void OnEnable()
    {
        if (lbPrice)
        {
            if (shopItemData != null)
            {
                lbPrice.text = CommonUtil.GetRequiredPrice(shopItemData.priceType, shopItemData.priceTotal, shopItemData.priceItemcode);
            }
        }
    }

    public void SetBuyState()
    {
        if (objSoldOut)
        {
            objSoldOut.SetActive(true);
        }
        if (objPrice)
        {
            objPrice.SetActive(false);
        }

        if (shopItemData != null)
        {
            ItemData itemData = Global.db.GetItemData(shopItemData.itemId);

            if (texture && itemData != null)
            {
                // 현재 구입불가로 색변경 되는 아이템은 - _alpha 짜리 텍스쳐임. ItemData에서는 ~/item 폴더의 텍스쳐 리턴함.
                // 주의바람.
                CommonUtil.SetGreyscaleTexture(texture, itemData.Icon, itemData.Icon_Alpha);
            }
        }
    }

	public void OnClickBuy()
    {
        if (shopItemData != null)
        {
            if (Global.me.shieldLabInfo.IsPurchaseItem(shopItemData.goodsId))
            {
                return;
            }

            // Only CASH, GOLD and ANTIMATTER balances are checked; any other price type goes
            // straight to the panel. Short cash or gold offers a move to the matching shop through
            // Global.Root.
            switch (shopItemData.priceRewardType)
            {
                case REWARD_TYPE.CASH:
                    if (Global.me.Cash < shopItemData.priceTotal)
                    {
                        Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop");
                        return;
                    }
                    break;
                case REWARD_TYPE.GOLD:
                    if (Global.me.Coin < shopItemData.priceTotal)
                    {
                        Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop");
                        return;
                    }
                    break;
                case REWARD_TYPE.ANTIMATTER:
                    if (Global.me.shieldLabInfo.Antimatter < shopItemData.priceTotal)
                    {
                        Global.popup.ShowOk(Localization.Get("POPUP_MACHINE_ITEMSTORE_ENOUGHANTIMMATER"));
                        return;
                    }
                    break;
            }

            // The purchase is handled by the panel; this slot is not marked sold here, since
            // SetBuyState does that.
            shopPanel.OnClickShopItem(GoodsId);
            SetState(true);
        }
        else
        {
            // A null item means a locked slot, and the message shows openLevel from the last empty
            // Init.
            Global.popup.ShowOk(string.Format(Localization.Get("POPUP_MACHINE_ITEMSTORE_SLOTLOCK"), openLevel));
        }
		
    }

	public void SetState(bool select)
	{
	}

	void UpdateGradeInfo(int grade)
	{
        // Grades above 6 count as awakening stars: grade 8 activates child stars 0 to 7 if that
        // many exist, with the first 2 using the awakened sprite and the rest the normal one.
        int awakeningGrade = grade > 6 ? grade - 6 : 0;
        if (gradeObj == null)
        {
            return;
        }

        gradeObj.SetActive(grade > 0);

        if (gradeObj.activeSelf == false)
        {
            return;
        }

        for (int i = 0, n = gradeObj.transform.childCount; i < n; ++i)
        {
            Transform child = gradeObj.transform.GetChild(i);

            if (child == null)
            {
                continue;
            }
            child.gameObject.SetActive(grade > i);

            UISprite sprite = child.GetComponent<UISprite>();

            if (sprite != null)
            {
                if(string.IsNullOrEmpty(gradeSpriteName))
                {
                    // The first star's sprite name becomes the base name; its "_red" variant is
                    // used for awakening if the atlas has it, otherwise the base name is reused.
                    gradeSpriteName = sprite.spriteName;
                    string newSpriteName = sprite.spriteName + "_red";
                    if(sprite.atlas.GetSprite(newSpriteName) != null)
                    {
                        awakenSpriteName = newSpriteName;
                    }
                    else
                    {
                        awakenSpriteName = gradeSpriteName;
                    }
                }
                sprite.spriteName = (i < awakeningGrade) ? awakenSpriteName : gradeSpriteName;
            }
        }

    }

    public void ShowTooltip()
    {
        // The tooltip shows how many of this item the player owns, using itemID from the last Init
        // that found item data.
        int count = Global.me.inventory.GetItemCount(itemID);
        Global.tooltip.Show(string.Format(Localization.Get("MACHINE_ITEMSTORE_TIP"), count), string.Empty, transform.position.x, transform.position.y);
    }

    public void HideTooltip()
    {
        Global.tooltip.Hide();
    }
}
