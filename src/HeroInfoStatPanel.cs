/*
 * Fills a hero detail panel with stat rows, an experience bar, the name, grade and class icon, and
 * the equipment and ISO-8 slots. The hero can be the local player's or another user's whose data
 * is passed in. SetData stores the hero and optional user data first, because UpdateStatus and the
 * Player property read those fields, and then fills the slots. SetDataForCostume instead shows the
 * selected costume's stats with uniform percentage bonuses, while the grade and experience still
 * come from the equipped hero. PlayBestConditionExp shows the best-condition experience bonus, and
 * a timed Invoke hides it again.
 */
using System.Collections.Generic;

using UnityEngine;


public class HeroInfoStatPanel : MonoBehaviour
{
	/// <summary>
	/// Each index in this list is also the slot index passed to the hero's wear lookups, so the
	/// slot order here must match the hero's equip-slot order.
	/// </summary>
	public List<EquipSlot> equipSlotList = new List<EquipSlot>();
	/// <summary>
	/// Only the first ISO8Deck.SLOT_LENGTH entries are filled, and any extra entries are left
	/// untouched.
	/// </summary>
	public List<HeroInfoEquipSlot> iso8SlotList = new List<HeroInfoEquipSlot>();
	public HeroGrade heroGrade;
	
	public UILabel nameLabel;
	public UILabel nameCostumeLabel;
	public UILabel lvLabel;
    public UILabel expLabel;
	public UILabel classLabel;
	public UISlider expSlider;
	public HeroClassIcon classIcon;
	public List<UILabel> statLabelList;					// 파워 라벨들
	public List<UILabel> valueLabelList;				// 파워 수치들
	public GameObject bestConditionExpBonus;			// 베스트컨디션 적용시 경험치 추가 보정치 표기
	public BestCondition bestCondition;
	public GameObject uniformSkill;
	public UILabel uniformSkillAbility;
	/// <summary>
	/// Fetched once in Awake from bestConditionExpBonus. It stays null when that object has no
	/// Animation, and then a fixed two-second delay is used instead of the clip length.
	/// </summary>
	private Animation bestConditionExpBonusAnim;

	public Tooltip expToolTip;

	public GameObject newTier;
	
	private MyHeroInfo heroInfo;
	/// <summary>
	/// Null when showing the local player's own hero. When set, status is computed for that user
	/// and every slot alarm is turned off.
	/// </summary>
	private UserInfoData userInfoData;

	/// <summary>
	/// Status calculations use the viewed user's data when it is present, and the local player
	/// otherwise.
	/// </summary>
	private IPlayer Player
	{
		get { return userInfoData != null ? userInfoData : Global.me; }
	}
	
	void Awake()
	{
		if (bestConditionExpBonus != null)
		{
			bestConditionExpBonusAnim = bestConditionExpBonus.GetComponent<Animation>();
		}
	}

	/// <summary>
	/// Overload for the player's own hero: it passes the local inventory and null user data, so
	/// isMy becomes true in the main overload.
	/// </summary>
	public void SetData(MyHeroInfo heroInfo, bool refreshBestCondition = true)
	{
		SetData(heroInfo, Global.me.inventory, null, refreshBestCondition);
	}

    /// <summary>
    /// A null hero resets the best-condition widget to level 0 and not in best condition.
    /// </summary>
    public void SetDataBestCondition(MyHeroInfo heroInfo)
    {
        if (bestCondition != null)
        {
			if(heroInfo != null)
            	bestCondition.SetData(heroInfo.Level, heroInfo.IsBestCondition(), true);
			else
				bestCondition.SetData(0, false, true);
        }
    }
	
	private void UpdateExpTooltip()
	{
		if (heroInfo == null)
			return;
		if (expToolTip == null)
			return;
		
		// Heroes on a new tier get a different help text; the tooltip's second text is always
		// empty here.
		expToolTip.SetData(Localization.Get(heroInfo.IsNewTier ? "SYS_HELP_LIMIT_LV_2" : "SYS_HELP_LIMIT_LV"), string.Empty);
		
	}
	
	public void SetData(MyHeroInfo heroInfo, MyInventory inventory, UserInfoData userInfoData, bool refreshBestCondition = true)
	{
		// The bonus indicator is hidden only when a different hero is shown, so refreshing the
		// same hero does not cut off a bonus animation that is playing.
		if(this.heroInfo != heroInfo && bestConditionExpBonus != null)
			bestConditionExpBonus.SetActive(false);
		// These fields must be set before UpdateStatus runs, because it reads heroInfo and the
		// Player property.
		this.heroInfo = heroInfo;
		this.userInfoData = userInfoData;
		
		UpdateStatus();
		
		// 제식/코스튬
		classLabel.text = heroInfo.Data.ClassTypeName;
		
		// 클래스 정보
		classIcon.SetData(heroInfo);
        
		// 베스트 컨디션
		if(refreshBestCondition)
			SetDataBestCondition(heroInfo);
		
        // 장비
		bool isMy = userInfoData == null;
        if (equipSlotList != null)
        {
            int count = equipSlotList.Count;
            if (count > 0)
            {
                for (int index = 0; index < count; index++)
                {
					int refineryLv = 0;
                    EquipSlot equipSlot = equipSlotList[index];
					// The wear type and the worn item both come from the hero, keyed by the same
					// slot index.
					ITEM_TYPE itemTypeForWear = heroInfo.GetItemTypeForWearWithEquipSlot(index);
					EquipmentInfo item = heroInfo.GetEquipmentForWearWithEquipSlot(index);
                    if (item != null)
                    {
						// Special equipment always gets refinery level 0. Other items take
						// equipRank from the equipment table, or 0 when no entry is found, and
						// that value also feeds the alarm check below.
						if(itemTypeForWear == ITEM_TYPE.EquipSpecial)
						{
							equipSlot.SetData(item, 0, heroInfo);
						}
						else
						{
	                        EquipmentData info = Global.db.GetEquipmentData(item.ItemId);
							refineryLv = info != null ? info.equipRank : 0;
	                        equipSlot.SetData(item, refineryLv, heroInfo);
						}
                    }
                    else
                    {
                        equipSlot.InitData();
                    }
					// The lock applies whether or not an item is worn: the special slot stays
					// locked while the hero's level is below the configured level.
					if(itemTypeForWear == ITEM_TYPE.EquipSpecial)
					{
						int specialLevel = Global.constant.SPECIAL_ITEM_EQUIP_LEVEL;
						equipSlot.SetLock(heroInfo.Level < specialLevel, specialLevel);
					}
					// Empty slots pass a null item to HasAlarm, and for other users' heroes the
					// alarm is always false.
					equipSlot.Alarm = isMy && EquipmentInfo.HasAlarm(item, heroInfo, refineryLv, itemTypeForWear);
					equipSlot.My = isMy;
                }
            }
        }
		// iso슬록
		if (iso8SlotList != null)
		{
			int count = iso8SlotList.Count;
			if (count > 0)
			{
				int slotCount = ISO8Deck.SLOT_LENGTH;
				for (int index = 0; index < count; index++)
				{
					HeroInfoEquipSlot equipSlot = iso8SlotList[index];
					if(index < slotCount)
					{
						// The stored value is looked up in the passed inventory, and a miss is
						// treated as an empty slot.
						long isn = heroInfo.GetISO8(index); // id or isn
						MyItem myItem = inventory.GetItem(isn);
						if (myItem != null) {
							equipSlot.SetData(myItem.itemId, myItem.EnchantLv, false, myItem);
						} else {
							equipSlot.InitData();
							// An empty slot is first locked with its unlock level from the
							// database, then unlocked if the hero has unlocked more than index
							// slots; for example, UnlockISO8 = 2 unlocks slots 0 and 1 only.
							equipSlot.SetLock(true, Global.db.GetLvUnlockISO8(index));
							if(heroInfo.UnlockISO8 > index)
							{
								equipSlot.SetLock(false, 0);
								HeroList.Desc heroDesc = Global.heroList.GetHeroDesc(heroInfo.HeroGroupId, false);
								// Heroes whose list entry has iso set to false get no alarm.
								// Otherwise the alarm is raised only for the player's own hero
								// holding at least one item in the ISO type range.
								if(heroDesc != null && false == heroDesc.iso)
								{
									equipSlot.Alarm = false;
								}
								else
								{
									if (isMy && inventory.GetItemCountRange(ITEM_TYPE.IsoStart, ITEM_TYPE.IsoEnd, false) > 0)
										equipSlot.Alarm = true;	
								}
							}
						}
						equipSlot.My = isMy;
					}
				}
			}
		}

		this.heroGrade.alignCenter = false;
		this.heroGrade.SetGrade(heroInfo.Grade, heroInfo.AwakenGrade);
		
		UpdateExpTooltip();

		// newTier is optional; Unity's implicit bool conversion on the object skips this when it
		// is unassigned or destroyed.
		if(newTier)
		{
			newTier.SetActive(heroInfo.IsNewTier);
		}
	}
	
	/// <summary>
	/// Costume preview: the stats, names and class come from the selected costume hero, and the
	/// grade and experience from the equipped hero. heroInfo becomes the selected hero afterwards,
	/// so the tooltip and the button handlers act on it. The equipment and ISO-8 slots are not
	/// touched.
	/// </summary>
	public void SetDataForCostume(MyHeroInfo equippedHeroInfo, MyHeroInfo selectedHeroInfo, MyInventory inventory)
	{
		UpdateStatusForCostume(equippedHeroInfo, selectedHeroInfo);
		heroInfo = selectedHeroInfo;

		// 제식/코스튬
		classLabel.text = selectedHeroInfo.Data.ClassTypeName;

		// 클래스 정보
		classIcon.SetData(selectedHeroInfo);
		
		this.heroGrade.alignCenter = false;
		this.heroGrade.SetGrade(equippedHeroInfo.Grade, equippedHeroInfo.AwakenGrade);

		UpdateExpTooltip();

		if(newTier)
		{
			newTier.SetActive(heroInfo.IsNewTier);
		}
	}
	
	private void UpdateStatusForCostume(MyHeroInfo equippedHeroInfo, MyHeroInfo selectedHeroInfo)
	{
		// If either hero is null, an error popup is shown and every label keeps its old content.
		if (equippedHeroInfo == null || selectedHeroInfo == null)
		{
			Debug.LogErrorPopup("HeroInfoStatPanel.UpdateStatusForCostume null!");	// 조기 종료.
			return;
		}
			
			
		StatusData status = null;
		StatusData.GetHeroStatus(ref status, selectedHeroInfo, this.Player, CHARACTER_TYPE.Player);
		if (status == null)
			return;
		
		
		// Only Uniform-type equipment is applied to a fresh status, so its factors hold the
		// uniform bonus alone.
		StatusData uniformStatus = new StatusData(false);
		foreach (EquipmentInfo item in selectedHeroInfo.equipments)
		{
			if (item.itemType == ITEM_TYPE.Uniform)
			{
				StatusData.ApplyEquipStatus(item, ref uniformStatus);
			}
		}
		
		// Each factor becomes a whole percentage, truncated toward zero: a factor of 1.25 gives
		// 25, and 0.75 gives -25.
		int phyPercent = (int)((uniformStatus.factor.physicalAttackPower - 1.0f) * 100);
		int eneryPercent = (int)((uniformStatus.factor.energyAttackPower - 1.0f) * 100);
		int phyDefPercent = (int)((uniformStatus.factor.physicalDefensePower - 1.0f) * 100);
		int eneryDefPercent = (int)((uniformStatus.factor.energyDefensePower - 1.0f) * 100);
		int hpPercent = (int)((uniformStatus.factor.hp - 1.0f) * 100);

		// Always writes five rows, whatever the hero's main attack type, so both label lists need
		// at least five entries; rows after the fifth are hidden.
		int labelIndex = 0;
		int end = statLabelList.Count;

		statLabelList[labelIndex].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormatForCostumeRoom(status.FinalAtkPhysic, phyPercent));
		statLabelList[labelIndex].SetText(Localization.Get("STAT_ENERGY_POWER"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormatForCostumeRoom(status.FinalAtkEnergy, eneryPercent));

		statLabelList[labelIndex].SetText(Localization.Get("STAT_DEFENSE_POWER"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormatForCostumeRoom(status.FinalDefPhysic, phyDefPercent));
		statLabelList[labelIndex].SetText(Localization.Get("STAT_ENERGY_DEF_POWER"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormatForCostumeRoom(status.FinalDefEnergy, eneryDefPercent));

		statLabelList[labelIndex].SetText(Localization.Get("STAT_HP"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormatForCostumeRoom(status.FinalHp, hpPercent));

		for (int index = labelIndex; index < end; ++index)
		{
			statLabelList[index].gameObject.SetActive(false);
			valueLabelList[index].gameObject.SetActive(false);
		}

		nameLabel.text = selectedHeroInfo.Name;
		nameCostumeLabel.text = selectedHeroInfo.NameOfCostume;
		// For example, Exp 30 of ExpMax 120 gives a slider value of 0.25 and the label "25%". At
		// maximum level the label shows the max-level text instead.
		expSlider.value = (float)equippedHeroInfo.Exp / equippedHeroInfo.ExpMax;
	    if (equippedHeroInfo.Level == equippedHeroInfo.LevelMax)
	   		expLabel.text = Localization.Get("LB_MAX_LV");
	   	else
	        expLabel.text = string.Format("{0}%", (int)(expSlider.value * 100));
		if(lvLabel != null)
			lvLabel.text = string.Format("{0} / {1}", equippedHeroInfo.Level, equippedHeroInfo.LevelMax);
		
		// The uniform skill block is shown only when the selected hero has one, and its
		// description is blank when no skill data is found.
		if (uniformSkill != null)
		{
			uniformSkill.SetActive(selectedHeroInfo.HasUniformSkill());
            if (uniformSkill.activeSelf == true)
    			{
					SkillData skillData = Global.db.GetSkillData(selectedHeroInfo.GetUniformSkill());
					if (skillData != null)
						uniformSkillAbility.text = skillData.GetDesc(SKILL_KIND.UniformSkill, true, true, true);
					else
						uniformSkillAbility.text = string.Empty;
    			}
		}
	}
	
	/// <summary>
	/// Hides every row, then writes rows from index 0: one attack row for Physic or Energy and two
	/// for All, then physical defense, energy defense and HP. Each value is formatted from the
	/// final status and the base status. Nothing happens when heroInfo is null.
	/// </summary>
	private void UpdateStatus()
	{
		if (heroInfo == null)
			return;
			
		
		StatusData status = null;
		StatusData.GetHeroStatus(ref status, heroInfo, this.Player, CHARACTER_TYPE.Player);
		
		// 베이스 스텟
		StatusData statusBase = null;
		StatusData.GetHeroBaseStatus(heroInfo, ref statusBase);
		
		int labelIndex = 0;
		int end = statLabelList.Count;
		
		for (int index = 0; index < end; ++index)
		{
			statLabelList[index].gameObject.SetActive(false);
			valueLabelList[index].gameObject.SetActive(false);
		}
		
		// A mainAtk outside these three cases writes no attack row, so physical defense lands in
		// row 0.
		switch (heroInfo.Data.mainAtk)
		{
		case HeroData.MAIN_ATK.Physic:
			statLabelList[labelIndex].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
			valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalAtkPhysic, statusBase.FinalAtkPhysic));
			break;

		case HeroData.MAIN_ATK.Energy:
			statLabelList[labelIndex].SetText(Localization.Get("STAT_ENERGY_POWER"));
			valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalAtkEnergy, statusBase.FinalAtkEnergy));
			break;

		case HeroData.MAIN_ATK.All:
			statLabelList[labelIndex].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
			valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalAtkPhysic, statusBase.FinalAtkPhysic));
		    statLabelList[labelIndex].SetText(Localization.Get("STAT_ENERGY_POWER"));
			valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalAtkEnergy, statusBase.FinalAtkEnergy));
			break;
		}
		
		statLabelList[labelIndex].SetText(Localization.Get("STAT_DEFENSE_POWER"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalDefPhysic, statusBase.FinalDefPhysic));
		statLabelList[labelIndex].SetText(Localization.Get("STAT_ENERGY_DEF_POWER"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalDefEnergy, statusBase.FinalDefEnergy));

		statLabelList[labelIndex].SetText(Localization.Get("STAT_HP"));
		valueLabelList[labelIndex++].SetText(CommonUtil.GetStatTextFormat(status.FinalHp, statusBase.FinalHp));

		expSlider.value = (float)heroInfo.Exp / heroInfo.ExpMax;
	    if (heroInfo.Level == heroInfo.LevelMax)
	   		expLabel.text = Localization.Get("LB_MAX_LV");
	   	else
	        expLabel.text = string.Format("{0}%", (int)(expSlider.value * 100));
		
		nameLabel.text = heroInfo.Name;
		nameCostumeLabel.text = heroInfo.NameOfCostume;
		if(lvLabel != null)
			lvLabel.text = string.Format("{0} / {1}", heroInfo.Level, heroInfo.LevelMax);
	}

    /// <summary>
    /// The check always uses the local player's inventory, even when another user's hero is shown.
    /// </summary>
    public void OnClickShowExpPotion()
    {
        if(Global.me.inventory.EnableUseExpPosion(heroInfo))
        {
            Global.GetPrefab<HeroExpPotionPopup>()
                .Show(heroInfo);
        }
    }
	
	// 영웅 정보 모두 보기
	public void OnClickMoreInfo()
	{
		// The user data is passed on so the popup can show another user's hero.
		MoreInfoPopup.Show(heroInfo, this.userInfoData);
	}
	
	/// <summary>
	/// Shows the bonus, restarts its animation from the beginning and schedules a hide after the
	/// clip length, or after two seconds when there is no Animation.
	/// </summary>
	public void PlayBestConditionExp()
	{
		if (bestConditionExpBonus != null)
		{
			bestConditionExpBonus.SetActive(true);
		}
		
		if (bestConditionExpBonusAnim != null)
		{
			bestConditionExpBonusAnim.Rewind();
			bestConditionExpBonusAnim.Play();
			// Invoke finds the method by its name string, so renaming HideBestConditionExpBonus
			// stops the hide from firing.
			Invoke("HideBestConditionExpBonus", bestConditionExpBonusAnim.clip.length);
		}
		else
		{
			Invoke("HideBestConditionExpBonus", 2.0f);
		}
	}
	
	private void HideBestConditionExpBonus()
	{
		if (bestConditionExpBonus != null)
			bestConditionExpBonus.SetActive(false);
	}

    /// <summary>
    /// Builds a one-item list holding a single exp potion with a fixed item id and opens the potion
    /// popup with it in place of the inventory.
    /// </summary>
    public void OnTutorialHeroExp()
	{
        List<MyItem> itemList = new List<MyItem>();
        
        MyItem item = new MyItem();
        item.itemType = ITEM_TYPE.ConsumableExpPotion;
        item.itemId = 3006;
        item.itemCount = 1;
        itemList.Add(item);

        Global.GetPrefab<HeroExpPotionPopup>()
                .Show(heroInfo, itemList);
	}
}
