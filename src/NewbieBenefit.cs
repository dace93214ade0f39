/*
 * Fills a popup describing one goods item from termAbilityData.goodsId, using localization keys
 * built from that id. It sets the shop icon only when shop data exists, fills the tooltip and then
 * shows the popup.
 */
using System.Text;

public class NewbieBenefit : PopupBase {
    public UILabel desc;
    public ShopGoodsIcon icon;
    public Tooltip tooltip;

    public void Show(TermAbilityData termAbilityData, OnDelegate onClose = null) {
        SetOnCloseDelegate(onClose);

        var goodsName = Localization.Get("GOODS_" + termAbilityData.goodsId);
        var info = new StringBuilder();
        info.Append(string.Format(Localization.Get("POPUP_PREVIEW_GOODS"), goodsName));
        // The extra description line is added only when its localization key exists.
        if (Localization.Exists("GOODS_ADDDESC_" + termAbilityData.goodsId))
            info.Append("\n").Append(Localization.Get("GOODS_ADDDESC_" + termAbilityData.goodsId));

        desc.text = info.ToString();
        ShopItemData shopItemData = Global.db.GetShopItemData(termAbilityData.goodsId);
        if (shopItemData != null)
            icon.Set(shopItemData, false);
        tooltip.SetData(goodsName, Localization.Get("GOODS_DESC_" + termAbilityData.goodsId));

        base.Show();
    }
}
