/*
 * Shows a shop item's price, buyer count, remaining sale time and package contents, plus either
 * its group-buying refund tiers or, for free-gift items, its gift list. The static Show stores the
 * item and a buy callback on the shared instance before calling OnShow, and Start reads that
 * stored item, so Show must have set it first. Start sets the enabled or disabled buttons, fills
 * the common goods info, then builds one of the two tier lists and hides the other scroll view.
 * The remaining-time label refreshes every second, and buying runs the stored callback before
 * closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 리펀드 설명 팝업
/// </summary>
public class RefundGoodsPopup : AbstractPopupUI<RefundGoodsPopup>
{
    public delegate void OnClickBuyDelegate();

    public UnityEngine.GameObject packageInfoRoot = null;
    public UnityEngine.GameObject goodsInfoRoot = null;
    public UILabel title = null;
    public UILabel desc = null;
    public UILabel goodsName = null;
    public ShopGoodsIcon shopIcon = null;
    public UnityEngine.GameObject packageBtn;
    public UILabel remainTime = null;
    public UILabel currentBuyer = null;
    public ShopGoodsPrice price = null;
    public UILabel packageName = null;
    public UIReuseScrollView packageScrollview = null;
    public UIReuseScrollView groupBuyingScrollView = null;
    public UIReuseScrollView freeGiftScrollView = null;
    public UnityEngine.GameObject enableButtons = null;
    public UnityEngine.GameObject disableButtons = null;

    ShopItemData goodsData;
    OnClickBuyDelegate onClickBuyDelegate;

    /// <summary>
    /// Shortcut to the stored item's id, used as the key for both group-buying refund lookups.
    /// </summary>
    private int goodsId
    {
        get
        {
            return goodsData.id;
        }
    }

    public static void Show(ShopItemData goodsData, OnClickBuyDelegate onClickBuyDelegate)
    {
        instance.Show_(goodsData, onClickBuyDelegate);
    }
    /// <summary>
    /// Stores the item and callback before OnShow so that Start and OnClickBuy can read them later.
    /// </summary>
    void Show_(ShopItemData goodsData, OnClickBuyDelegate onClickBuyDelegate)
    {
        this.goodsData = goodsData;
        this.onClickBuyDelegate = onClickBuyDelegate;

        base.OnShow();
    }

    void Start()
    {
        disableButtons.SetActive(goodsData.disable);
        // The enabled set takes the opposite of the disabled set's own state, so exactly one of
        // the two button groups ends up active.
        enableButtons.SetActive(!disableButtons.activeSelf);

        UpdateGoodsInfo();
        UpdatePackageInfo();

        // The buyer count comes from sales and is shown for both free-gift and group-buying items.
        currentBuyer.text = string.Format(Localization.Get("POPUP_SHOP_JOINT_BUYING_BUYUSERCOUNT"), goodsData.sales);

        if (goodsData.isFreeGift)
        {
            title.text = Localization.Get("SHOP_FREEGIFT_05");
            desc.text = Localization.Get("SHOP_FREEGIFT_03");

            UpdateFreeGiftInfo();
        }
        else
        {
            title.text = Localization.Get("POPUP_SHOP_JOINT_BUYING_TITLE");
            desc.text = Localization.Get("SHOP_JOINT_BUYING_NOTICE");

            UpdateGroupBuyingInfo();
        }
    }

    void UpdateGoodsInfo()
    {
        price.SetPrice(goodsData);
        goodsName.text = goodsData.name;
        shopIcon.Set(goodsData);
        packageBtn.SetActive(goodsData.isPackage);

        // Calls UpdateRemainTime at once (zero delay) and then once every second.
        InvokeRepeating("UpdateRemainTime", 0, 1);
    }

    void UpdateRemainTime()
    {
        string str = goodsData.salesPeriod.RemainTimeStr;

        // An empty remaining-time string clears the label instead of showing the format text with
        // a blank value.
        if (string.IsNullOrEmpty(str))
            remainTime.text = string.Empty;
        else
            remainTime.text = string.Format(Localization.Get("SHOP_JOINT_BUYING_TIME"), str);
    }

    /// <summary>
    /// 패키지 복주머니 정보 갱신
    /// </summary>
    void UpdatePackageInfo()
    {
        // Non-package items skip this view entirely; UpdateGoodsInfo has already hidden their
        // package button.
        if (!goodsData.isPackage) return;

        packageName.text = goodsData.name;

        // Package contents are looked up by goods.value, not by the shop item id; if no package is
        // found, the list is not initialised.
        PackageItemData packageData = Global.db.GetPackageItemData(goodsData.goods.value);
        if (packageData == null) return;

        List<RewardData> rewards = packageData.list;
        // The scroll view reuses its items, so this callback fills whichever item is shown at an
        // index from the captured rewards list.
        packageScrollview.Init(rewards.Count,
           (item, index) =>
           {
               PackageItemScrollItem pItem = item.GetContent<PackageItemScrollItem>();
               pItem.SetData(rewards[index], null, PACKAGE_SHOW_TYPE.GROUPBUYING, false);
           }
        );
    }

    void UpdateFreeGiftInfo()
    {
        // Free-gift mode hides the group-buying view, so only one tier list is visible.
        groupBuyingScrollView.gameObject.SetActive(false);

        List<FreeGiftGoodsData> rewards = goodsData.freeGiftList;
        freeGiftScrollView.Init(rewards.Count,
           (item, index) =>
           {
               FreeGiftScrollItem pItem = item.GetContent<FreeGiftScrollItem>();
               // Each gift row gets its own entry plus the current sales count.
               pItem.SetData(rewards[index], goodsData.sales);
           }
        );
    }

/// <summary>
    /// 공동구매 정보 갱신
    /// </summary>
    void UpdateGroupBuyingInfo()
    {
        // Group-buying mode hides the free-gift view, mirroring UpdateFreeGiftInfo.
        freeGiftScrollView.gameObject.SetActive(false);

        List<GroupBuyingRefundData> infos = Global.db.GetGroupBuyingRefundList(goodsId);

        int buyerNum = goodsData.sales;

        groupBuyingScrollView.Init(infos.Count,
           (item, index) =>
           {
               GroupBuyingScrollItem gItem = item.GetContent<GroupBuyingScrollItem>();
               GroupBuyingRefundData nextInfo = null;

               // Each tier row also gets the following tier, or null for the last one; with 3
               // tiers, index 2 gets a null next tier.
               if (infos.Count > index + 1)
                   nextInfo = infos[index + 1];

               gItem.SetData(infos[index], nextInfo, buyerNum);
           }
        );

        // CurrentRefundData 찾아서 리스트에서 보여주기.
        GroupBuyingRefundData currentInfo = Global.db.GetCurrentGroupBuyingRefund(goodsId, buyerNum);
        // Scrolls to the entry matching the tier that the db reports as current for this buyer
        // count; if nothing matches, no scroll happens. The loop does not break, so the last match
        // wins.
        for (int i = 0; i < infos.Count; ++i)
        {
            if (currentInfo == infos[i])
            {
                groupBuyingScrollView.MoveByIndex(i, 0.0f);
            }
        }
    }

    /// <summary>
    /// 내용물 보기(복주머니 정보)
    /// </summary>
    public void OnClickPackageInfo()
    {
        // Shows the package contents and hides the goods info; OnClickGoodsInfo does the reverse,
        // so only one panel is visible after either click.
        packageInfoRoot.SetActive(true);
        goodsInfoRoot.SetActive(false);
    }

    /// <summary>
    /// 상품정보 보기
    /// </summary>
    public void OnClickGoodsInfo()
    {
        packageInfoRoot.SetActive(false);
        goodsInfoRoot.SetActive(true);
    }

    /// <summary>
    /// 상품구매
    /// </summary>
    public void OnClickBuy()
    {
        // Runs the caller's buy action first, then closes the popup.
        onClickBuyDelegate();
        OnClose();
    }

    public void OnClickClose()
    {
        OnClose();
    }
}
