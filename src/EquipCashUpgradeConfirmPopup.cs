/*
 * Shows how far one equipment item can be ranked up with cash and what that costs, then sends the
 * upgrade request. OnClickUpgrade reuses the listener, group id and equipment stored by Show.
 */
using UnityEngine;

public class EquipCashUpgradeConfirmPopup : PopupBase {
    public UILabel costLabel;
    public UILabel infoLabel;

    private GameObject listener;
    private int heroGroupId;
    private EquipmentData equipData;

    public void OnClickUpgrade() {
        Global.packetTransfer.EquipMaxUpgrade(listener, heroGroupId, equipData.equipType, true);
        base.Hide();
    }

    public void Show(GameObject listener, int heroGroupId, EquipmentData equipData) {
        this.listener = listener;
        this.equipData = equipData;
        this.heroGroupId = heroGroupId;

        // 총 캐시
        var heroData = Global.me.GetHeroByGroupId(heroGroupId);
        var heroLevel = (heroData != null) ? heroData.Level : 0;
        var price = 0;
        var curRank = equipData.equipRank;
        var maxRank = Global.constant.ActiveEnchantPointMinRank - 1;
        var curEquipData = equipData;
        // Stops at the first rank that does not exist, needs a higher hero level, or costs more
        // than the player's Cash. Each step is charged at the price of the rank being left.
        // Example: rank 3 with prices 100 and 150 and 200 cash reaches rank 4 for 100, then stops
        // because 250 exceeds 200.
        for (int nextRank = equipData.equipRank + 1; nextRank <= maxRank; nextRank++) {
            var nextData = Global.db.GetEquipmentDataWithRank(equipData.equipItemId, nextRank);
            if (nextData == null) {
                break;
            }

            if (nextData.equipLevel > heroLevel) {
                break;
            }

            if (price + curEquipData.rankUpCashPrice > Global.me.Cash) {
                break;
            }

            price += curEquipData.rankUpCashPrice;
            curRank = nextData.equipRank;
            curEquipData = nextData;
        }

        this.infoLabel.text = string.Format(Localization.Get("POPUP_EQUIP_ENCHANT_AVAILABLE_RANK"), curRank);
        this.costLabel.text = price.ToString();

        this.Show();
    }

}
