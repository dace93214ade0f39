/*
 * Shows the shield lab's dimension shop, keeps its goods list in step with a shared refresh timer,
 * and runs the buy flow for one selected goods entry. Show, the one-second UpdateTime coroutine
 * and SendBuyGoods each call Elapse on Global.me.shieldLabInfo.shopTimer. Each of them reloads the
 * list once CheckRemainTime reports that the period is over. Every reload ends in
 * OnDimensionShopDataUpdated, which rebuilds the scroll view from shopInfo. Selecting goods opens
 * a confirm popup at once, and the shop version read at that moment is compared again before the
 * buy request is sent.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ShieldDimensionShopPanel : MonoBehaviour
{
    public SceneShieldLab scene;
    public UIReuseScrollView scrollView;
    public UILabel lbRefreshRemainTime;
    public UIButton btnBuy;

    /// <summary>
    /// When true, the next Show reloads the goods list even if the timer has not run out; Show
    /// clears it after use.
    /// </summary>
    [HideInInspector]
    public bool refresh = true;

    /// <summary>
    /// Goods id of the current selection, where zero means none; only SelectShopItem assigns it.
    /// </summary>
    int selectedGoodsId;

    //구매 시점이랑 상점 정보의 version 비교하며 처리할 것(혹시 상점 갱신되었을 경우 대비)
    string shopVersion;

    #region Show
    public void Show(bool show)
    {
        gameObject.SetActive(show);
        if (false == show)
            return;

        // Elapse runs before CheckRemainTime so the check counts the time that passed while the
        // panel was hidden.
        Global.me.shieldLabInfo.shopTimer.Elapse();
        if (refresh || Global.me.shieldLabInfo.shopTimer.CheckRemainTime())
        {
            SendRefreshGoodsList();
        }
        refresh = false;

        // Tells listeners which lab panel is in use; the converter panel sends the same event with
        // 3.
        var e = new CustomEventObj(CUSTOM_EVENT.SHIELD_LAB_USE_EQUIP_CHANGED, null, null);
        e.arguments.Add("name", 4);
        Global.Event.dispatchEvent(e);

        // Passing zero clears the highlight and updates the buy button without opening the buy
        // popup.
        SelectShopItem(0);
    }

    /// <summary>
    /// Each activation restarts the countdown; StopAllCoroutines first keeps two one-second loops
    /// from running at once.
    /// </summary>
    void OnEnable()
    {
        ResetTimeSchedule();
    }
    void ResetTimeSchedule()
    {
        StopAllCoroutines();
        StartCoroutine("UpdateTime");
    }
    /// <summary>
    /// Once a second this advances the shared timer, shows its remaining time and reloads the goods
    /// when the period ends; Unity stops the loop when the object is disabled.
    /// </summary>
    IEnumerator UpdateTime()
    {
        WaitForSeconds w = new WaitForSeconds(1f);

        while (true)
        {
            if (Global.me.shieldLabInfo.shopTimer != null)
            {
                Global.me.shieldLabInfo.shopTimer.Elapse();
                lbRefreshRemainTime.text = Global.me.shieldLabInfo.shopTimer.RemainingTimeString;

                if (Global.me.shieldLabInfo.shopTimer.CheckRemainTime())
                {
                    SendRefreshGoodsList();
                }
            }

            yield return w;
        }
    }

    /// <summary>
    /// When the period is over the refresh is free; otherwise a cash popup offers an early refresh
    /// at GetDimensionShopRenewCash and names refreshGoodsListUseCash on this object as its
    /// callback.
    /// </summary>
    public void OnClickRefresh()
    {        
        if (Global.me.shieldLabInfo.shopTimer.CheckRemainTime())
        {
            SendRefreshGoodsList();
        }
        else
        {
            Global.GetPrefab<CashPopup>().Show(
                Localization.Get("LB_POPUP"),
                Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW"),
                Localization.Get("MACHINE_ITEMSTORE_RENEW_DIRECT"),
                PRICE_TYPE.CASH,
                Global.me.shieldLabInfo.GetDimensionShopRenewCash(),
                gameObject,
                "refreshGoodsListUseCash");            
        }        
    }

    /// <summary>
    /// Checks cash again at confirm time. With too little cash it offers the move to the cash shop
    /// and stops; otherwise a second popup must be accepted before ChangeShieldGoodsList sends the
    /// paid refresh.
    /// </summary>
    void refreshGoodsListUseCash()
    {
        int cash = Global.me.shieldLabInfo.GetDimensionShopRenewCash();
        if (Global.me.Cash < cash)
        {
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop", string.Empty);
            return;
        }

        // 다시 확인하시겠습니까?
        Global.popup.ShowOk(
            Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW_PRODUCT"), 
            Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW_PRODUCT_DESC"), 
            gameObject, "ChangeShieldGoodsList");
    }

    void ChangeShieldGoodsList()
    {
        Global.packetTransfer.ChangeShieldGoodsList(gameObject);
    }

    /// <summary>
    /// Named for the reply to the ChangeShieldGoodsList request sent with this object; the result
    /// string is not read, and the list is rebuilt from shopInfo.
    /// </summary>
    void ChangeShieldGoodsListOk(string result)
    {
        OnDimensionShopDataUpdated();        
    }

    /// <summary>
    /// Asks shieldLabInfo to update the shop data and rebuilds the list in the callback;
    /// ForceUpdateGoodsList does the same through the forced variant.
    /// </summary>
    void SendRefreshGoodsList()
    {
        Global.me.shieldLabInfo.UpdateDimensionShopData(gameObject, () => { OnDimensionShopDataUpdated(); });
    }
    void ForceUpdateGoodsList()
    {
        Global.me.shieldLabInfo.ForceUpdateDimensionShopData(gameObject, () => { OnDimensionShopDataUpdated(); });
    }
    /// <summary>
    /// Neither this method nor EnterShieldLabOk is called inside this class; EnterShieldLabOk
    /// rebuilds the list without reading its result string.
    /// </summary>
    void ForceUpdateDimensionShopData_internal()
    {
        Global.packetTransfer.EnterShieldLab(gameObject);
    }
    void EnterShieldLabOk(string result)
    {
        OnDimensionShopDataUpdated();
    }
    #endregion

    #region 상점정보
    void OnDimensionShopDataUpdated()
    {        
        // The selection is cleared before RemoveAll so the old row's highlight is reset while the
        // rows still exist.
        SelectShopItem(0);
        scrollView.RemoveAll();

        List<DimensionShopItemData> list = new List<DimensionShopItemData>();
        // Goods ids with no entry in dimensionShopItemDataTable are skipped, so list can be
        // shorter than storeItemList.
        for (int i = 0; i < Global.me.shieldLabInfo.shopInfo.storeItemList.Count; i++)
        {
            int goodsId = Global.me.shieldLabInfo.shopInfo.storeItemList[i];
            if (Global.db.dimensionShopItemDataTable.ContainsKey(goodsId))
            {
                list.Add(Global.db.dimensionShopItemDataTable[goodsId]);
            }
        }

        // The view shows at least dimensionShopMaxSlot rows. For example, 4 goods and 6 max slots
        // give 6 rows, and rows 4 and 5 are initialised with null data as empty slots.
        int count = Mathf.Max(list.Count, Global.db.dimensionShopMaxSlot);
        scrollView.Init(count, (item, index) =>
        {
            DimensionShopListItem ctrl = item.GetContent<DimensionShopListItem>();
            if (list.Count > index)
            {
                ctrl.Init(list[index], this, index, list[index].goodsId == selectedGoodsId);
            }
            else
            {
                ctrl.Init(null, this, index, false);
            }
        });
    }
    #endregion

    #region 상품선택
    public void OnClickShopItem(int goodsId)
    {
        if (goodsId == 0)
            return;

        SelectShopItem(goodsId);
    }
    
    /// <summary>
    /// Un-highlights the previous selection's row, stores the new id and refreshes the buy button.
    /// Any id above zero opens the purchase confirm popup at once, so tapping goods goes straight
    /// to buying.
    /// </summary>
    void SelectShopItem(int goodsId)
    {
        // Only the first row holding the old id is reset; rows whose item or content is null are
        // passed over.
        if (selectedGoodsId > 0)
        {
            for (int i = 0; i < scrollView.ItemCount; ++i)
            {
                UIListItem itm = scrollView.GetItem(i);
                if (null != itm)
                {
                    DimensionShopListItem ctrl = scrollView.GetItem(i).GetContent<DimensionShopListItem>();
                    if (null == ctrl)
                        continue;

                    if (ctrl.GoodsId == selectedGoodsId)
                    {
                        ctrl.SetState(false);
                        break;
                    }
                }
            }
        }
        selectedGoodsId = goodsId;
        
        if(btnBuy)
        {
            btnBuy.isEnabled = IsEnableBuy();
        }

        if(selectedGoodsId > 0)
        {
            OnClickBuy();
        }
    }

    /// <summary>
    /// Returns false for unknown goods or goods already bought. Otherwise it compares the player's
    /// balance in the price currency with priceTotal; for example, a GOLD price of 500 needs a Coin
    /// balance of at least 500. Price types not listed fall through to false.
    /// </summary>
    public bool IsEnableBuy()
    {
        DimensionShopItemData item = Global.db.GetDimensionShopItemData(selectedGoodsId);
        if(null == item)
        {
            return false;
        }

        // 구입을 했다면? 튕긴다.
        if(Global.me.shieldLabInfo.IsPurchaseItem(selectedGoodsId))
        {
            return false;
        }

        switch (item.priceType)
        {
            case PRICE_TYPE.CASH:
                {
                    return Global.me.Cash >= item.priceTotal;
                }
            case PRICE_TYPE.GOLD:
                {
                    return Global.me.Coin >= item.priceTotal;
                }
            case PRICE_TYPE.FRIENDSHIPPOINT:
                {
                    return Global.me.FriendshipPoint >= item.priceTotal;
                }
            case PRICE_TYPE.TROPHY:
                {
                    return Global.me.myPVP.trophy >= item.priceTotal;
                }
            // CHAOTIC and ANTIMATTER prices are both checked against ChaoticStone.
            case PRICE_TYPE.CHAOTIC:
            case PRICE_TYPE.ANTIMATTER: // 동일
                {
                    return Global.me.ChaoticStone >= item.priceTotal;
                }
            case PRICE_TYPE.ITEM:
                {
                    return Global.me.GetItemCount(item.priceItemcode) >= item.priceTotal;
                }
        }

        return false;
    }

    /// <summary>
    /// Stores the shop version seen when the confirm popup opens; SendBuyGoods compares it with the
    /// current version so that goods from a list replaced in between are not bought.
    /// </summary>
    public void OnClickBuy()
    {
        DimensionShopItemData item = Global.db.GetDimensionShopItemData(selectedGoodsId);
        if (item != null)
        {
            shopVersion = Global.me.shieldLabInfo.shopInfo.dimensionShopVersion;
            Global.popup.ShowOkCancel(string.Format(Localization.Get("SHOP_OKCANCEL"), item.name), gameObject, "SendBuyGoods", string.Empty);
        }
            
    }

    /// <summary>
    /// Runs when the confirm popup is accepted. If the refresh period ended meanwhile, it reloads
    /// the list instead of buying. If the version differs, it shows a renewed-goods notice. The buy
    /// request is sent only with a selection above zero.
    /// </summary>
    void SendBuyGoods()
    {
        if (Global.me.shieldLabInfo.shopTimer != null)
        {
            Global.me.shieldLabInfo.shopTimer.Elapse();
            if (Global.me.shieldLabInfo.shopTimer.CheckRemainTime())
            {
                SendRefreshGoodsList();
                return;
            }
        }

        if (shopVersion != Global.me.shieldLabInfo.shopInfo.dimensionShopVersion)
        {
            Global.popup.ShowOk(
                Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW_PRODUCT"),
                Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW_PRODUCT_DESC"));
            return;
        }

        if (selectedGoodsId > 0)
        {            
            Global.packetTransfer.BuyShieldGoods(gameObject, selectedGoodsId);
        }
    }

    /// <summary>
    /// Only this one result code forces a reload of the goods list; other results do nothing here.
    /// </summary>
    void BuyShieldGoodsFail(string result)
    {
        if("W0180031" == result) // 이미 구매한 아이템이면, 갱신
        {
            ForceUpdateGoodsList();
        }
    }

    void BuyShieldGoodsOk(string result)
    {
        // goods is read first because SelectShopItem(0) near the end clears selectedGoodsId, and
        // the log call still needs the goods that were bought.
        DimensionShopItemData goods = Global.db.GetDimensionShopItemData(selectedGoodsId);

        List<RewardData> rewardList;
        Global.me.shieldLabInfo.ParseShopBuyResult(result, out rewardList);
        if(rewardList.Count > 0)
        {
            // 대전차 영웅획득 처리
            foreach(RewardData r in rewardList)
            {
                if (r.type == REWARD_TYPE.HERO)
                {
                    int heroNo = r.value;
                    var data = Global.db.GetHeroData(heroNo);
                    // Every hero in the result whose grade reaches the gacha broadcast grade is
                    // announced in lobby chat.
                    if (data != null && data.grade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.GACHA))
                    {
                        ChatSystem.SendHeroLinkChat(CHAT_TYPE.GACHA,  r.value, 0, 0, CHAT_SERVER_TYPE.LOBBY);
                    }
                }
            }
            
            // A single hero switches to the hero result scene and becomes the lobby preview. A
            // single other reward shows ItemRewardPopup, with a MAIL_8 line when its option is
            // above zero. Several rewards use PackageItemRewardPopup.
            if (rewardList.Count == 1)
            {
                if (rewardList[0].type == REWARD_TYPE.HERO)
                {
                    var heroNo = rewardList[0].value;
                    if (heroNo != 0)
                    {
                        LobbyPreviewManager.PreviewHeroId = heroNo; // 로비 프리뷰 갱신
                        Global.sceneMgr.SwitchScene(SCENE.HeroResult,false);
                        Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
                        {
                            scene.SendMessage("Show", SceneHeroResult.RESULT.GotHero);
                        });
                    }
                }
                else
                {
                    ItemRewardPopup.Show(Localization.Get("POPUP_MACHINE_ITEMSTORE_BUY")
                                        , rewardList[0]
                                        , rewardList[0].option > 0 ? Localization.Get("MAIL_8") : string.Empty
                                        );
                }
            }
            else
            {
                PackageItemRewardPopup.Show(rewardList, null, null);
            }
        }

        // Recording the purchase makes IsEnableBuy return false for these goods, and each row
        // holding the id is switched to its bought state.
        Global.me.shieldLabInfo.AddPurchasItem(selectedGoodsId);

        // 구매완료한 곳은 처리
        for (int i = 0; i < scrollView.ItemCount; ++i)
        {
            UIListItem itm = scrollView.GetItem(i);
            if (null != itm)
            {
                DimensionShopListItem ctrl = itm.GetContent<DimensionShopListItem>();
                if (null == ctrl)
                    continue;

                if (ctrl.GoodsId == selectedGoodsId)
                {
                    ctrl.SetBuyState();
                }
            }
        }

        SelectShopItem(0);

        Global.nmlog.DimensionShopBuy(goods);
    }
    #endregion
}
