/*
 * Shows a package's rewards in preview mode next to its original and sale prices, and greys out
 * and strikes through each reward that PackageItemData.IsExcludeItem flags. The static Show
 * forwards to the shared instance's Show_, which stores the buy callback that OnClickBuy later
 * runs after closing.
 */
using UnityEngine;
using System;

public class PackageItemExcludePopup : AbstractPopupUI<PackageItemExcludePopup>
{
    public UILabel originPrice;
    public UILabel salePrice;
    public UIReuseScrollView scrollview;

    public delegate void OnClickBuyDelegate();

    OnClickBuyDelegate onClickBuyDelegate;
    public static void Show( OnClickBuyDelegate onClickBuyDelegate, ShopItemData shopItemData )
    {
        instance.Show_( onClickBuyDelegate, shopItemData);
    }

    public void Show_( OnClickBuyDelegate onClickBuyDelegate, ShopItemData shopItemData )
    {
        OnShow();

        this.onClickBuyDelegate = onClickBuyDelegate;

        PackageItemData packageItem = Global.db.GetPackageItemData(shopItemData.goods.value);

        if(packageItem == null)
        {
            return;
        }

        // The scroll view is told only the row count; the lambda captures this list and builds
        // each row from its index.
        var list = packageItem.list as System.Collections.Generic.List<RewardData>;

        scrollview.Init(list.Count, (item, index)=>
        {
            PackageItemScrollItem model = item.GetContent<PackageItemScrollItem>();
            // A null hero callback is passed, so a hero button shown on these rows does nothing
            // when clicked.
            model.SetData(list[index], null, PACKAGE_SHOW_TYPE.PREVIEW, PackageItemData.IsExcludeItem(list[index]));
        });

        originPrice.text  = CommonUtil.GetNumFromLanguage(shopItemData.originPrice);
        salePrice.text = CommonUtil.GetNumFromLanguage(shopItemData.price);
    }

    public void OnClickBuy()
    {
        OnClose();
        onClickBuyDelegate();
    }
}
