/*
 * Shows what a hero's tier evolution needs and what it gives: the material slots with owned and
 * required counts, the gold cost, the first new skill of the next grade, and the stat gains at
 * full level. Show loads the hero, its next-grade data and the evolution table, and keeps a copy
 * of the hero for the result scene before filling the panel. OnClickEvolution checks the
 * requirements in a fixed order and confirms through popups that call back by method name.
 * DoEvolution sends the material ISNs to the server, and UpgradeHeroTierOK switches to the result
 * scene. Every item-change event refreshes the material slots.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;



public class HeroInfoTierEvolutionPanel : MonoBehaviour
{
    public GameObject       nextSkill;
    public UILabel          nextSkillName;
    public EquipUpgradeMaterialSlot[] materialSlot;
    public UILabel          costLabel;
    public UIButton         cancelButton;
    public HeroChangeAbility[] ability;
	public GameObject tierEvolutionItemAlarm;

    private MyHeroInfo myHeroInfo;
    private HeroData nextHeroData;
    private HeroEvolutionTierData evolutionData;
	/// <summary>
	/// This copy is taken before evolving and is handed to the result scene as the hero's earlier
	/// state.
	/// </summary>
	private MyHeroInfo		prevHeroInfo;

	/// <summary>
	/// Items that can raise the tier; they are fetched in Show and listed by the selection popup.
	/// </summary>
	private List<MyItem> tierEvolutionItems;
	
    void Start()
    {
        // Any inventory change re-runs UpdateMaterial, found by its name, so the owned counts stay
        // current.
        Global.Event.addEventListener(CUSTOM_EVENT.ITEM_CHANGED, this.gameObject, "UpdateMaterial", 9999999);
    }

	
    /// <summary>
    /// Walks the slots and the material list with separate cursors and skips entries whose itemId
    /// is 0, so the filled slots are packed together. For example, materials [A, 0, B] across three
    /// slots give A in slot 0, B in slot 1, and slot 2 cleared.
    /// </summary>
    void UpdateMaterial()
    {
        if (evolutionData == null)
            return;
        int idx = 0;
        int cnt = evolutionData.materialDataList.Count;
        int materialSlotCount = materialSlot.Length;
        for (int i = 0; i < materialSlotCount; ++i)
        {
            EquipUpgradeMaterialSlot mSlot = materialSlot[i];
            GameObject slotRoot = mSlot.gameObject;
            // The slot's first child holds the item display. A ButtonShowPopupHeroMap is expected
            // somewhere under every slot.
            GameObject itemInfo = slotRoot.transform.GetChild(0).gameObject;
            ButtonShowPopupHeroMap btnHeroMap = slotRoot.GetComponentInChildren<ButtonShowPopupHeroMap>();
            if (evolutionData.materialDataList.Valid(idx))
            {
                var mData = evolutionData.materialDataList[idx++];
                while (mData != null && mData.itemId == 0 && idx < cnt)
                {
                    if (evolutionData.materialDataList.Valid(idx))
                        mData = evolutionData.materialDataList[idx++];
                }
                if (mData != null && mData.itemId != 0)
                {
                    itemInfo.SetActive(true);
                    btnHeroMap.Init(mData.itemId);
                    ItemData data = Global.db.GetItemData(mData.itemId);
                    if (data != null)
                    {
                        mSlot.Init( data.Icon, data.Icon_Alpha, data.grade, 0, 0, data.IsHeroMap(), false, true );
                        mSlot.ShowPlusImage(true);
                        UILabel lblInfo = slotRoot.GetComponentInChildren<UILabel>();
                        if (lblInfo != null)
                        {
                            int myItemCount = Global.me.inventory.GetItemCount(mData.itemId);
                            lblInfo.text = string.Format("{0}/{1}", myItemCount, mData.qty);
                            // Shows "owned/required", in red when fewer are owned than required
                            // and in green otherwise.
                            lblInfo.color = (mData.qty > myItemCount) ? Color.red : Color.green;
                        }
                        // Skips the reset below. Reaching the reset means the slot has no material
                        // or its item data is missing.
                        continue;
                    }
                }
            }
            mSlot.Init();
            mSlot.ShowPlusImage(false);
            itemInfo.SetActive(false);
            btnHeroMap.Init(0);
        }
    }
	
    /// <summary>
    /// The fields are set before UpdateMaterial and the other fill-ins because those read
    /// evolutionData, which must be non-null here for the cost label.
    /// </summary>
    public void Show(MyHeroInfo heroInfo)
    {
        this.myHeroInfo = heroInfo;
        this.nextHeroData = heroInfo.nextGradeData;
        this.evolutionData = Global.db.GetEvolutionTierData(heroInfo.HeroGroupId);
		this.prevHeroInfo = heroInfo.Copy(true, true, true);

        UpdateMaterial();
        costLabel.text = CommonUtil.GetRequiredCoin(this.evolutionData.enchantPrice);
        cancelButton.enabled = true;

        SetNewSkill(heroInfo.Data, this.nextHeroData);
        SetAbilityInfo(heroInfo);
		
		tierEvolutionItems = Global.me.inventory.GetAvailableTierEvolutionItems(heroInfo);

        // The alarm shows when at least one tier-evolution item is available.
        tierEvolutionItemAlarm.SetActive(tierEvolutionItems.Count > 0);
    }
	
    /// <summary>
    /// Checks in order: grade and awakening at maximum, level at maximum, equipment at maximum
    /// level, materials, then coin. The first failure shows its message, and if all pass a
    /// confirmation calls DoEvolution by name.
    /// </summary>
    public void OnClickEvolution()
    {
        if (!myHeroInfo.IsGradeMaxByTier1 || !myHeroInfo.IsAwakenGradeMax)
        {
            Global.popup.ShowOk(Localization.Get("TIER_UP_REQ_MASTERY"));
        }
        else if (!myHeroInfo.IsLevelMax)
        {
            Global.popup.ShowOk(Localization.Get("TIER_UP_REQ_LEVEL"));
        }
        else if (!myHeroInfo.IsMaxLevelEquipment())
        {
            Global.popup.ShowOk(string.Format(Localization.Get("TIER_UP_REQ_EQUIPMENT"), myHeroInfo.Data.Name));
        }
        else if (!this.evolutionData.EnableEvoultionCheckMaterial())
        {
            Global.popup.ShowOk(Localization.Get("HERO_TIER_ENCHANT_POPUP2"));
        }
        else if (this.evolutionData.enchantPrice > Global.me.Coin)
        {
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), this.gameObject, "MoveToGoldShop");
        }
        else
        {
            Global.popup.ShowOkCancel(Localization.Get("HERO_TIER_ENCHANT_POPUP1"), this.gameObject, "DoEvolution");
        }
    }

	public void OnClickUseTierEvolutionItem()
	{
		if (this.tierEvolutionItems != null && this.tierEvolutionItems.Count > 0)
		{
			var popup = Global.GetPrefab<SelectHeroMapPopup>();
			// The chosen index maps back into tierEvolutionItems; an index out of range passes a
			// null item to the confirmation popup. The selection popup closes after each choice.
			popup.SetDelegate_OnSelect((selected, chosenType, index) =>
			{
				MyItem item = tierEvolutionItems.Valid(index) ? tierEvolutionItems[index] : null;
				Global.GetPrefab<HeroRankupConfirmPopup>()
						.Show(myHeroInfo, item, tierEvolutionItems);
				popup.Close();
			});
			popup.Show(Localization.Get("POPUP_LB_TITLE_TIERUP"), this.tierEvolutionItems);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("POPUP_TIERUP_NO_USE_ITEM"));
		}
	}

    /// <summary>
    /// Joins one ISN per material entry, in list order, with commas (for example "111,222").
    /// Entries with itemId 0 are included too.
    /// </summary>
    void DoEvolution()
    {
        StringBuilder sb = new StringBuilder(128);
        for (int i = 0; i < this.evolutionData.materialDataList.Count; ++i)
        {
            if (sb.Length > 0)
                sb.Append(",");
            sb.Append(Global.me.inventory.GetItemISN(this.evolutionData.materialDataList[i].itemId));
        }

        Global.packetTransfer.UpgradeHeroTier(gameObject, this.myHeroInfo.HeroGroupId, sb.ToString());
    }

    public void OnEventChargeCoin()
    {
        Global.sceneMgr.MoveToGoldShop();
    }

    /// <summary>
    /// Switches to the hero result scene and, once that scene is available, hands it prevHeroInfo
    /// so it can show the earlier state.
    /// </summary>
    public void UpgradeHeroTierOK()
    {
        Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
		Global.sceneMgr.GetCurrentScene(scene =>
		{
			scene.SendMessage("ShowTierEvolution", prevHeroInfo);
		});
    }
	
    /// <summary>
    /// Finds the first skill in the next grade's list that is not in the current list, treating
    /// both lists as ending at the first 0. The inner loop also uses the next list's length for the
    /// current list. For example, current [10,20,0] and next [10,20,30] yield 30, and no new skill
    /// hides both widgets.
    /// </summary>
    private void SetNewSkill(HeroData curHeroData, HeroData nextHeroData)
    {
        if (nextHeroData == null)
        {
            Debug.LogError("SetNewSkill nextHeroData data is null", LogFilter.SYSTEM);
            return;
        }
        SkillData newSkillData = null;
        var newSkillLen = nextHeroData.skillIds.Length; 
        for (int i = 0; i < newSkillLen; ++i)
        {
            int newSkillId = nextHeroData.skillIds[i];
            if (newSkillId == 0)
                break;
            bool found = false;
            for (int j = 0; j < newSkillLen; ++j)
            {
                int skillId = curHeroData.skillIds[j];
                if (skillId == 0)
                    break;
                if (skillId == newSkillId)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                newSkillData = Global.db.GetSkillData(newSkillId);
                break;
            }
        }
        nextSkill.SetActive(newSkillData != null);
        nextSkillName.gameObject.SetActive(newSkillData != null);
        if (newSkillData != null)
        {
            UITexture nextSkillBG = nextSkill.GetComponentInChildren<UITexture>();
            if (nextSkillBG != null)
            {
                CommonUtil.SetExtendTexture(nextSkillBG, newSkillData.SkillIcon, SkillData.SkillIcon_Alpha);
            }
            nextSkillName.text = newSkillData.Name;
            SkillTooltip tooltip = nextSkill.GetComponentInChildren<SkillTooltip>();
            if (tooltip != null)
            {
                tooltip.SetData(newSkillData.skillId, SKILL_KIND.Normal);
            }
        }
    }

    /// <summary>
    /// Copies the hero, moves the copy to the next grade's hero id, and raises it to maximum level
    /// and maximum awaken grade. Both statuses are computed for the local player. Only stats that
    /// rise get a row, in a fixed order packed from index 0, after every row has been hidden.
    /// </summary>
    private void SetAbilityInfo(MyHeroInfo heroInfo)
    {
        MyHeroInfo copyOfHeroInfo = heroInfo.Copy(true, true, true);
        HeroData nextGradeHeroData = heroInfo.nextGradeData;
        if (nextGradeHeroData != null)
            copyOfHeroInfo.HeroId = nextGradeHeroData.heroId;

        copyOfHeroInfo.Level = copyOfHeroInfo.LevelMax;
        copyOfHeroInfo.AwakenGrade = Global.db.GetHeroMaxGradeFromHeroID(copyOfHeroInfo.HeroId);

        StatusData status = null;
        StatusData nextStatus = null;
        StatusData.GetHeroStatus(ref status, heroInfo, Global.me, CHARACTER_TYPE.Player);
        StatusData.GetHeroStatus(ref nextStatus, copyOfHeroInfo, Global.me, CHARACTER_TYPE.Player);
        CommonUtil.SetActive(ability, false);
        if (nextStatus != null)
        {
            int index = 0;
            int diff = 0;
            diff = nextStatus.FinalAtkPhysic - status.FinalAtkPhysic;
            if (diff > 0)
                ability[index++].Set("STAT_PHYSICAL_POWER", status.FinalAtkPhysic, nextStatus.FinalAtkPhysic);

            diff = nextStatus.FinalAtkEnergy - status.FinalAtkEnergy;
            if (diff > 0)
                ability[index++].Set("STAT_ENERGY_POWER", status.FinalAtkEnergy, nextStatus.FinalAtkEnergy);
            
            diff = nextStatus.FinalDefPhysic - status.FinalDefPhysic;
            if (diff > 0)
                ability[index++].Set("STAT_DEFENSE_POWER", status.FinalDefPhysic, nextStatus.FinalDefPhysic);

            diff = nextStatus.FinalDefEnergy - status.FinalDefEnergy;
            if (diff > 0)
                ability[index++].Set("STAT_ENERGY_DEF_POWER", status.FinalDefEnergy, nextStatus.FinalDefEnergy);

            diff = nextStatus.FinalHp - status.FinalHp;
            if (diff > 0)
                ability[index++].Set("STAT_HP", status.FinalHp, nextStatus.FinalHp);
        }
    }
}
