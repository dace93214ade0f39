/*
 * Fills the rank-up requirements card: the result item, the changed abilities, the hero level,
 * coin, cash and antimatter costs, the upgrade-point progress, and one material per slot in
 * materialIcons. It does nothing if the preview hero is missing and hides itself when there is no
 * next rank. The last step chooses between an auto-upgrade notice and the upgrade button.
 */
using UnityEngine;

public class EquipUpgradeRequiredInfo : MonoBehaviour
{
    public UILabel labelHeroLevel;

    public UILabel labelPrice;

    public ItemIcon resultItemIcon;
    public UILabel resultItemName;

    public EquipUpgradeMaterialSlot[] materialIcons;
    public UISprite materialPanel;

	public AbilityListView abilityListView;

    public UILabel labelCashPrice;

	public GameObject objAntimatter;
	public UILabel lbAntimatter;

    public GameObject objPoint;
    public UIProgressBar progressPoint;
    public UILabel lbPointPercent;

	public GameObject autoUpgradeNotice;
	public UIButton upgradeButton;

    public void Init(EquipmentData nextEquipData, ItemData curItemData, ItemData resultItemData, bool isNextRank, int upgradePoint)
    {
		MyHeroInfo myHero = Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
		if (myHero == null)
		{
			return;
		}

        if (isNextRank == false)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        EquipmentInfo.SetIcon(resultItemIcon, resultItemName, resultItemData, nextEquipData.equipRank, myHero);

        // The last flag tells the ability list whether the next rank has an option group.
        abilityListView.SetChangedData(curItemData.abilities, resultItemData.abilities, nextEquipData.optionGroup > 0);

        if (labelHeroLevel)
        {
            // The requirement line is wrapped in the NotEnough colour while the hero's level is
            // below nextEquipData.equipLevel, otherwise in the Required colour, and closed with
            // [-].
            labelHeroLevel.text = string.Format("{0}{1}[-]", ((myHero.Level < nextEquipData.equipLevel) ? CommonColor.NotEnough : CommonColor.Required), string.Format(Localization.Get("HERO_INFO_EQUIPRANKUP_REQUIRE_LEVEL"), myHero.Level, nextEquipData.equipLevel));
        }

        if (labelPrice)
        {
            labelPrice.text = CommonUtil.GetRequiredCoin(nextEquipData.rankUpPrice, false);
        }

        // 승급시 요구되는 캐시
        if (labelCashPrice)
        {
            // The cash cost comes from the current item's equipment row, unlike coin and
            // antimatter, which come from the next rank.
            EquipmentData curItemEquipmentData = Global.db.GetEquipmentData(curItemData.itemID);

            labelCashPrice.text = CommonUtil.GetRequiredCash(curItemEquipmentData.rankUpCashPrice, false);

        }

		if (objAntimatter != null)
		{
			objAntimatter.SetActive(nextEquipData.IsRequiredAntimatter());
		}

		if (lbAntimatter != null)
		{
			lbAntimatter.text = CommonUtil.GetRequiredAntimatter(nextEquipData.rankUpAntimatter);
		}

        // 승급시 진행도
        if (objPoint != null)
        {
            objPoint.SetActive(nextEquipData.IsRequiredPoint());
        }

        if (progressPoint != null)
        {
            // Fraction of the maximum upgrade point, so the bar runs from 0 to 1 as upgradePoint
            // approaches EquipmentInfo.GetMaxUpgradePoint().
            progressPoint.value = (float)upgradePoint / (float)EquipmentInfo.GetMaxUpgradePoint();
        }

        if (lbPointPercent != null)
        {
            // At or above 1000000, the label shows the max-gauge text instead of a percentage.
            if (upgradePoint >= 1000000)
            {
                lbPointPercent.text = Localization.Get("RANK_UP_MAXGAGE");
            }
            else
            {
                lbPointPercent.text = EquipmentInfo.GetDecimalPointPercentString(upgradePoint);
            }
        }
        
        // 필요 재료

        int tableIndex = 0;
        // tableIndex walks listMaterial across the icons and skips entries whose itemId is 0. With
        // ids [0, 5, 0, 7] and three icons, the first icon skips to 5 (tableIndex 2), the second
        // skips to 7 (tableIndex 4), and the third finds the table used up and shows an empty plus
        // slot.
        int materialDataCountInNextEquipData = nextEquipData.listMaterial.Length;

        for (int iconIndex = 0, iconCount = materialIcons.Length; iconIndex < iconCount; ++iconIndex)
        {
            EquipUpgradeMaterialSlot itemIcon = materialIcons[iconIndex];

			GameObject goParent = itemIcon.gameObject;

			// The slot's first child is the item picture, which is hidden for empty slots.
			GameObject goItemIcon = goParent.transform.GetChild(0).gameObject;
			ButtonShowPopupHeroMap showHeroMap = goParent.GetComponentInChildren<ButtonShowPopupHeroMap>();			

			if (tableIndex < materialDataCountInNextEquipData)
			{
				MaterialData materialData = nextEquipData.listMaterial[tableIndex++];

				while (materialData.itemId == 0 && tableIndex < materialDataCountInNextEquipData)
				{
					if (tableIndex < materialDataCountInNextEquipData)
					{
						materialData = nextEquipData.listMaterial[tableIndex++];
					}
				}

				// 재료를 결국 못 찾은 경우.
				if(materialData.itemId == 0)
				{
					itemIcon.Init();
					itemIcon.ShowPlusImage(true);
					goItemIcon.SetActive(false);

					if (showHeroMap != null)
					{
						showHeroMap.Init(0);
					}
				}
				else
				{
					goItemIcon.SetActive(true);

					if (showHeroMap != null)
					{
						showHeroMap.Init(materialData.itemId);
					}

					ItemData itemData = Global.db.GetItemData(materialData.itemId);

					if (itemData != null)
					{
						itemIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade);
						itemIcon.ShowPlusImage(false);
						UILabel qtyLabel = goParent.GetComponentInChildren<UILabel>();
						if (qtyLabel != null)
						{
							int curr = Global.me.inventory.GetItemCount(materialData.itemId);
							qtyLabel.text = string.Format("{0}/{1}", curr, materialData.quantity);
							// Red while fewer are owned than needed, green otherwise.
							Color c = (materialData.quantity > curr) ? Color.red : Color.green;
							qtyLabel.color = c;
						}
					}
					else
					{
						itemIcon.Init();
						itemIcon.ShowPlusImage(true);
						goItemIcon.SetActive(false);

						if (showHeroMap != null)
						{
							showHeroMap.Init(0);
						}
					}
				}
			}
			else
			{
				itemIcon.Init();
				itemIcon.ShowPlusImage(true);
				goItemIcon.SetActive(false);

				if (showHeroMap != null)
				{
					showHeroMap.Init(0);
				}
			}
        }

        // Auto upgrade is suppressed during the ENCHANT_ITEM tutorial step, so the upgrade button
        // stays shown there.
        bool isAuto = nextEquipData.autoLevelUp && !Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.ENCHANT_ITEM);
		autoUpgradeNotice.SetActive(isAuto);
		upgradeButton.gameObject.SetActive(!isAuto);
    }
}
