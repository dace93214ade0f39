/*
 * Shows one hero's level-up results: the hero icon, the new level, and a scrolling list of the
 * skill upgrades and equipment upgrades unlocked by going from oldLevel to the current level.
 * SetData clears the shared list, fills it through AddUpgradeSkill and then
 * AddNewEquipmentUpgrade, and binds it to the scroll view, so skill rows come before equipment
 * rows. HasChangesByLevelUp runs the same two scans without building rows and answers whether any
 * row would appear, so callers can skip heroes whose panel would be empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroLevelUpPanel : cUIScrollListBase
{
	public UIReuseScrollView scrollView;

	public GameObject listItemPrefab;

	public UITexture	heroIcon;
	public UILabel		currentLevel;

	/// <summary>
	/// Rows for the scroll view, rebuilt on every SetData call and read by index from the item
	/// binding delegate.
	/// </summary>
	private List<ListItemEx> list = new List<ListItemEx>();

	public void SetData(HeroLevelUpInfo levelUpInfo, float localPosX, UIReuseScrollView parentScrollView)
	{
		// On bad input the panel is left in whatever state it was in; nothing is hidden or
		// cleared.
		if (levelUpInfo == null || levelUpInfo.heroInfo == null)
		{
			Debug.LogErrorPopup("HeroLevelUpInfo null!");
			return;
		}

		gameObject.SetActive(true);
		transform.SetLocalPositionX(localPosX);
		CommonUtil.SetCharacterTexture(heroIcon, levelUpInfo.heroInfo.Data);

		// Both the row list and the scroll view are emptied first, so a reused panel never keeps
		// rows from the previous hero.
		list.Clear();
		scrollView.RemoveAll();
		AddUpgradeSkill(levelUpInfo);
		AddNewEquipmentUpgrade(levelUpInfo);
		SetLevel(levelUpInfo.heroInfo.Level);

		// The binder runs for each visible item with its list index; Valid guards against indexes
		// outside the current list.
		scrollView.Init(list.Count, delegate (UIListItem item, int index) {
			HeroLevelUpListItem heroLevelUpListItem = item.GetContent<HeroLevelUpListItem>();
			if (heroLevelUpListItem != null && list.Valid(index))
			{
				ListItemEx listItemEx = list[index];
				// Each ListItemEx carries exactly one of the two fields, so the skill branch and
				// the equipment branch never both apply.
				if (listItemEx.skillData != null)
				{
					// The text shows the step into the unlocked level, for example skillLevel 4
					// gives 3 to 4.
					heroLevelUpListItem.SetData(
						string.Format(Localization.Get("HERO_LEVELUP_SKILL"), listItemEx.skillData.skillLevel-1, listItemEx.skillData.skillLevel),
						listItemEx.skillData.SkillIcon, SkillData.SkillIcon_Alpha, listItemEx.skillData);
					heroLevelUpListItem.SetScrollView(parentScrollView, scrollView);
				}
				else if (listItemEx.equipItemData != null)
				{
					Texture icon = listItemEx.equipItemData.Icon;
					Texture icon_alpha = listItemEx.equipItemData.Icon_Alpha;
					string iname = listItemEx.equipItemData.Name;
					
					// If the hero wears uniform equipment, a matching uniform entry replaces the
					// default icon, alpha and name through the ref arguments.
					EquipmentInfo e = levelUpInfo.heroInfo.GetUniformEquipmentInfo();
					if (e != null)
					{
						UniformEquipmentData ueData = UniformEquipmentData.GetUniformEquipmentData(e.ItemId, listItemEx.equipItemData.itemType, ref icon, ref icon_alpha);
						if (ueData != null)
							iname = UniformEquipmentData.GetUnirformEquipmentName(ueData.nameNo, EquipmentData.Rank(listItemEx.equipItemData.itemID));
					}
					heroLevelUpListItem.SetData(
						string.Format(Localization.Get("HERO_LEVELUP_EQUIP"), iname),
						icon, icon_alpha);
					heroLevelUpListItem.SetScrollView(parentScrollView, scrollView);
				}
			}
		});
		
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Mirrors AddUpgradeSkill and AddNewEquipmentUpgrade but returns on the first hit, so its
	/// answer matches whether SetData would build a non-empty list.
	/// </summary>
	public static bool HasChangesByLevelUp(HeroLevelUpInfo levelUpInfo)
	{
		int oldLevel = levelUpInfo.oldLevel;
		int curLevel = levelUpInfo.heroInfo.Level;

		// Scanning stops at the first zero skill id; entries after it are ignored.
		for (int i = 0, count = levelUpInfo.heroInfo.mySkillList.Count; i < count; ++i)
		{
			int skillId = levelUpInfo.heroInfo.mySkillList[i];
			if (skillId == 0)
				break;

			SkillData skillData = Global.db.GetSkillData(skillId);
			if (skillData == null || skillData.levelUpEnable == false)
				continue;

			// Checks levels from MAX_LEVEL down to the current level and stops at the first
			// missing or disabled one; a level counts when its required hero level lies in
			// (oldLevel, curLevel], e.g. old 10 and new 12 accept 11 or 12 but not 10.
			for (int j = SkillData.MAX_LEVEL, endIdx = skillData.skillLevel; j >= endIdx; --j)
			{
				skillData = Global.db.GetSkillData(SkillData.SkillIdExceptLevel(skillId) + j);
				if (skillData == null || skillData.levelUpEnable == false)
					break;
				else if (skillData.levelUpRequiredLevel > oldLevel && skillData.levelUpRequiredLevel <= curLevel)
					return true;
			}
		}
		
		// Same equipment scan as AddNewEquipmentUpgrade; see there for the rank walk.
		for (int i = 0, count = levelUpInfo.heroInfo.equipments.Count; i < count; ++i)
		{
			EquipmentInfo equipInfo = levelUpInfo.heroInfo.equipments[i];
			if (equipInfo == null)
				continue;

			// 레밸업이 허용된 모든 갑옷에 대해...
			if (equipInfo.CanUpgrade() == false)
				continue;
				
			EquipmentData curEquipData = Global.db.GetEquipmentData(equipInfo.ItemId);
			if (curEquipData == null)
			{
				Debug.LogError("HasLevelUpReward curEquipData is null, " + equipInfo.ItemId, LogFilter.SYSTEM);
				continue;
			}

			// 자기보다 상위 단계상의 갑옷 정보 중에서,
			EquipmentData prevEquipData = curEquipData;
			int rank = curEquipData.equipRank;
			while (prevEquipData != null)
			{
				// 이전 레벨이면 넘어간다.
				if (prevEquipData.equipLevel <= oldLevel)
					break;
				
				// 다음 레벨보다 높으면 넘어간다.
				if (prevEquipData.equipLevel > curLevel)
					break;
					
				// 선행 단계의 갑옷이 이 갑옷으로 레벨업이 가능하다면, 보상을 표시한다.
				if (prevEquipData.autoLevelUp == true)
				{
					return true;
				}

				prevEquipData = Global.db.GetEquipmentDataWithRank(equipInfo.ItemId, --rank);
			}
		}
		
		return false;
	}

	private void SetLevel(int curLevel)
	{
		currentLevel.text = string.Format(Localization.Get("HERO_LV_UP_LEVEL"), curLevel);
	}

	private void AddList(SkillData skillData)
	{
		if (skillData != null)
			list.Add(new ListItemEx(skillData));
	}
	
	private void AddList(ItemData itemData)
	{
		if (itemData != null)
			list.Add(new ListItemEx(itemData));
	}
	
	/// <summary>
	/// Adds at most one row per skill: the highest skill level whose required hero level was
	/// crossed by this level-up.
	/// </summary>
	private void AddUpgradeSkill(HeroLevelUpInfo levelUpInfo)
	{
		int oldLevel = levelUpInfo.oldLevel;
		int curLevel = levelUpInfo.heroInfo.Level;

		for (int i = 0, count = levelUpInfo.heroInfo.mySkillList.Count; i < count; ++i)
		{
			// A zero id ends the list, matching HasChangesByLevelUp.
			int skillId = levelUpInfo.heroInfo.mySkillList[i];
			if (skillId == 0)
				break;

			SkillData skillData = Global.db.GetSkillData(skillId);
			if (skillData == null || skillData.levelUpEnable == false)
				continue;

			for (int j = SkillData.MAX_LEVEL, endIdx = skillData.skillLevel; j >= endIdx; --j)
			{
				// The level is added to the level-stripped id, so each j addresses the same skill
				// at level j.
				skillData = Global.db.GetSkillData(SkillData.SkillIdExceptLevel(skillId) + j);
				if (skillData == null || skillData.levelUpEnable == false)
					break;
				else if (skillData.levelUpRequiredLevel > oldLevel && skillData.levelUpRequiredLevel <= curLevel)
				{
					AddList(skillData);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Adds at most one row per upgradable equipment, using the equipment's own item data rather
	/// than the rank entry that matched.
	/// </summary>
	private void AddNewEquipmentUpgrade(HeroLevelUpInfo levelUpInfo)
	{
		int oldLevel = levelUpInfo.oldLevel;
		int curLevel = levelUpInfo.heroInfo.Level;

		for (int i = 0, count = levelUpInfo.heroInfo.equipments.Count; i < count; ++i)
		{
			EquipmentInfo equipInfo = levelUpInfo.heroInfo.equipments[i];
			if (equipInfo == null)
				continue;

			// 레밸업이 허용된 모든 갑옷에 대해...
			if (equipInfo.CanUpgrade() == false)
				continue;
				
			EquipmentData curEquipData = Global.db.GetEquipmentData(equipInfo.ItemId);
			if (curEquipData == null)
				continue;

			// 자기보다 상위 단계상의 갑옷 정보 중에서,
			EquipmentData prevEquipData = curEquipData;
			// Walks from the current rank down through lower ranks while the rank's equipLevel
			// stays inside (oldLevel, curLevel]; the first rank marked autoLevelUp adds the row,
			// and leaving the range or a missing rank ends the walk.
			int rank = curEquipData.equipRank;
			while (prevEquipData != null)
			{
				// 이전 레벨이면 넘어간다.
				if (prevEquipData.equipLevel <= oldLevel)
					break;
				
				// 다음 레벨보다 높으면 넘어간다.
				if (prevEquipData.equipLevel > curLevel)
					break;
					
				// 선행 단계의 갑옷이 이 갑옷으로 레벨업이 가능하다면, 보상을 표시한다.
				if (prevEquipData.autoLevelUp == true)
				{
					AddList(equipInfo.Data);
					break;
				}

				prevEquipData = Global.db.GetEquipmentDataWithRank(equipInfo.ItemId, --rank);
			}
		}
	}

	/// <summary>
	/// A row holds a skill or an equipment item; each constructor sets one field and nulls the
	/// other.
	/// </summary>
	private struct ListItemEx
	{
		public SkillData skillData;
		public ItemData equipItemData;

		public ListItemEx(SkillData s)
		{
			skillData = s;
			equipItemData = null;
		}

		public ListItemEx(ItemData e)
		{
			skillData = null;
			equipItemData = e;
		}
	}
}
