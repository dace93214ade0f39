/*
 * One row of a bundle popup. SetData shows a goods item's title, description, sale badge and
 * price, stores the buy callback, and restarts a coroutine that calls Refresh once per second.
 * Refresh updates the new-item alarm. For free-type goods it also toggles the free countdown group
 * and the VIP marker. OnClickBuy passes the stored goods to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopBundleItem : MonoBehaviour
{
	public delegate void BuyDeleage(ShopItemData data);

    public UILabel title;
    public UILabel desc;
    public ShopGoodsPrice shopPrice;
    public GameObject alarm;
    public GameObject saleIcon;
    public GameObject freeTimeVip;
    public GameObject freeTimeGroup;
    public UILabel freeTimeLabel;

    private ShopItemData goodsData;
    private ShopBundleItem.BuyDeleage buyDelegate;

	public void SetData(ShopItemData goodsData, ShopBundleItem.BuyDeleage buyDelegate)
    {
        this.goodsData = goodsData;
        this.buyDelegate = buyDelegate;

        title.text = goodsData.name;
        desc.text = goodsData.desc;
        saleIcon.SetActive(goodsData.IsOnSale);

        shopPrice.Init(goodsData,null);

        // The coroutine is stopped by name before it is started again, so repeated SetData calls
        // do not stack several refresh loops.
        StopCoroutine("UpdateUI");
        StartCoroutine("UpdateUI");
    }

    System.Collections.IEnumerator UpdateUI()
    {
        var w = new WaitForSeconds(1.0f);
        while (true)
        {
            Refresh();
            yield return w;
        }
    }

    void Refresh()
    {
        UpdateAlarm();

        // Non-free goods only hide the free countdown, and their price stays as shopPrice.Init set
        // it.
        if (goodsData.isFreeType)
        {
            if (goodsData.isFreeNow)
            {
                freeTimeGroup.SetActive(false);
                shopPrice.SetPrice();
            }
            else
            {
                freeTimeGroup.SetActive(true);
                freeTimeLabel.text = goodsData.NextFreePurchaseTimeString;
                shopPrice.SetPrice();
                freeTimeVip.SetActive(Global.me.vipSystem.HasBenefit(ABILITY.VIPFreeDrawIntervalDown));
            }
        }
        else
        {
            freeTimeGroup.SetActive(false);
        }
    }

    public void OnClickBuy()
    {
        if (buyDelegate != null) buyDelegate.Invoke(goodsData);
    }

    public void UpdateAlarm()
    {
        if (alarm != null)
        {
            bool bEnableBuy = Global.me.myShop.HasNew(goodsData);
            // SetActive is called only when the alarm state actually changes.
            if (bEnableBuy != alarm.activeSelf)
                alarm.SetActive(bEnableBuy);
        }
    }
}
