/*
 * Fills the current-item card of the upgrade screen: the ability list from the worn info, and the
 * icon and name by rank and hero, then scrolls back to the top; a null itemData leaves everything
 * unchanged.
 */
using UnityEngine;

public class EquipUpgradeCurrentItemInfo : MonoBehaviour
{
    public ItemIcon curItemIcon;

    public UILabel labelItemName;
    public AbilityListView abilityListView;

	public UIScrollView scrollView;

    public void Init(EquipmentData equipData, EquipmentInfo equipInfo, ItemData itemData, ItemData nextItemData, MyHeroInfo heroInfo)
    {
        if (itemData == null)
            return;

        abilityListView.SetData(equipInfo);

        EquipmentInfo.SetIcon(curItemIcon, labelItemName, itemData, equipData.equipRank, heroInfo);

		// 스크롤뷰위치 초기화 시킴.
		if (scrollView)
		{
			scrollView.ResetPosition();
		}
    }
}
