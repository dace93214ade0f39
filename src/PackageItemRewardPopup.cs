/*
 * Shows rewards from a package in a fixed row of icon slots, with an optional description, and
 * plays a sound when it opens. Slot i gets items[i] and its tooltip text. Slots past the list's
 * count are reset with empty tooltips, and items past the slot count are not shown. goodsData is
 * kept for a coroutine that rewrites the remaining-time label every second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PackageItemRewardPopup : AbstractPopupUI<PackageItemRewardPopup>
{
    public ItemIcon[] itemIcons;
    public UILabel descLabel;
    public GameObject remainRoot;
    public UILabel remainLabel;

    /// <summary>
    /// Read only by UpdateGroupBuying, and Show defaults it to null.
    /// </summary>
    ShopItemData goodsData;

    public static void Show(List<RewardData> items, string desc = null, ShopItemData goodsData = null)
    {
        instance.Show_(items, desc, goodsData);
    }

    void Show_(List<RewardData> items, string desc, ShopItemData goodsData)
    {
        this.goodsData = goodsData;

        OnShow();

        Global.audioMgr.PlaySFX("ui_costume-01");

        for(int i = 0 ; i < itemIcons.Length ; ++i)
        {
            // The tooltip sits on the icon's parent and may be absent, so each use is
            // null-checked.
            Tooltip tooltip = itemIcons[i].transform.parent.GetComponent<Tooltip>();

            if(i < items.Count)
            {
                itemIcons[i].Init(items[i]);

                if(tooltip != null)
                {
                    tooltip.SetData(items[i].name, items[i].desc);
                }
            }
            else
            {
                itemIcons[i].Init();
                if(tooltip != null)
                {
                    tooltip.SetData(string.Empty, string.Empty);
                }
            }
        }

        // The label is optional, and a null or empty desc hides it instead of showing blank text.
        if(descLabel != null)
        {
            if(string.IsNullOrEmpty(desc) == true)
            {
                descLabel.gameObject.SetActive(false);
            }
            else
            {
                descLabel.gameObject.SetActive(true);
                descLabel.text = desc;
            }
        }

        if(remainRoot != null)
        {
            remainRoot.SetActive(false);
            if(remainRoot.activeSelf == true)
            {
                StartCoroutine(UpdateGroupBuying());
            }
        }
    }
    /// <summary>
    /// Loops until the coroutine is stopped or its object is deactivated, reusing one
    /// WaitForSeconds, and it needs a non-null goodsData with a salesPeriod on every tick.
    /// </summary>
    IEnumerator UpdateGroupBuying()
    {
        WaitForSeconds s = new WaitForSeconds(1f);

        while(true)
        {
            remainLabel.text = string.Format(Localization.Get("SHOP_JOINT_BUYING_GETGOODS_1"), goodsData.salesPeriod.RemainTimeStr);
            yield return s;
        }
    }
}
