/*
 * Popup that previews a hero's evolution to its next grade. Show fills the current and next hero
 * cards, the required hero map item and its count, the coin cost, the first new skill and the stat
 * gains. Evolving checks the item count, then coins, then asks for confirmation before DoEvolution
 * sends the request; OnEvolutionOk then hides the popup and opens the result scene. The item count
 * label is refreshed on every ITEM_CHANGED event. The evolution item path closes this panel for a
 * selection popup, and cancelling there reopens it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoEvolutionPanel : PopupBase {

	public HeroCard curHeroCard;
	public HeroCard nextHeroCard;
	public GameObject nextSkill;
	public UILabel nextSkillName;
	public EquipSlot heroMapSlot;
	public UILabel heroMapName;
	public UILabel heroMapCount;
	public UILabel costLabel;
	public UIButton cancelButton;
	public HeroChangeAbility[] ability;
	public GameObject evolutionItemAlarm;

	/// <summary>
	/// Hero passed to Show; later evolution requests and the item popup callbacks use it.
	/// </summary>
	private MyHeroInfo myHeroInfo;
	private HeroData nextHeroData;
	private List<MyItem> evolutionItems;
	
	void Start () {
		Global.Event.addEventListener(CUSTOM_EVENT.ITEM_CHANGED, this.gameObject, "UpdateHeroMapCount", 9999999);
	}

	void UpdateHeroMapCount()
	{
		// The event can arrive before Show has set nextHeroData, so the label is only updated once
		// a next grade is known.
		if (nextHeroData != null)
		{
			heroMapCount.text = CommonUtil.GetRequiredItemCount(nextHeroData.heroMapId, nextHeroData.heroMapCount);
		}
	}

	public void Show(MyHeroInfo heroInfo)
	{
		base.Show ();

		myHeroInfo = heroInfo;
		curHeroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, false);
		curHeroCard.Clickable = false;
		nextHeroData = heroInfo.nextGradeData;
		nextHeroCard.SetData(nextHeroData, heroInfo.Level, heroInfo.AwakenGrade, false, HeroCard.Type.Default);
		nextHeroCard.Clickable = false;
		heroMapSlot.SetData(nextHeroData.heroMapId);
		UpdateHeroMapCount();
		costLabel.text = CommonUtil.GetRequiredCoin(nextHeroData.evolvePrice);
		
		heroMapName.text =  Global.db.GetItemName(nextHeroData.heroMapId);

		cancelButton.enabled = true;

		SetNewSkill(heroInfo.Data, nextHeroData);
		SetAbilityInfo(heroInfo);

		// The alarm marker is shown only when the inventory has at least one evolution item usable
		// for this hero.
		evolutionItems = Global.me.inventory.GetAvailableEvolutionItems(heroInfo);
		evolutionItemAlarm.SetActive(evolutionItems.Count > 0);
	}

	public void OnClickEvolution()
	{
		// Checks run in order: too few hero map items stops first, then too few coins offers the
		// gold shop, and only then the evolution confirmation is shown.
		int haveCount = Global.me.inventory.GetItemCount(nextHeroData.heroMapId);
		if (haveCount < nextHeroData.heroMapCount)
		{
			Global.popup.ShowOk(Localization.Get("SYS_2"));
			return;
		}
		
		if (nextHeroData.evolvePrice > Global.me.Coin)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), gameObject, "MoveToGoldShop");
			return;
		}

		Global.popup.ShowOkCancel(Localization.Get("SYS_15"), gameObject, "DoEvolution");
	}

	public void OnClickUseEvolutionItem()
	{
		if (evolutionItems != null && evolutionItems.Count > 0)
		{
			// item
			SelectHeroMapPopup popup = Global.GetPrefab<SelectHeroMapPopup>();
			popup.SetDelegate_OnSelect((selected, chosenType, index) => 
			                      {
				
				// An index outside the list passes a null item to the confirmation popup.
				MyItem m =  evolutionItems.Valid(index) ?  evolutionItems[index] : null;
				
				Global.GetPrefab<HeroRankupConfirmPopup>().Show(myHeroInfo, m, evolutionItems);
				popup.Close();
			});

			popup.SetDelegate_OnCancel(() =>
			                           {
				// This panel closes right after opening the selection popup, so cancelling there
				// opens it again for the same hero.
				Global.GetPrefab<HeroInfoEvolutionPanel>().Show(myHeroInfo);
			});

			popup.Show(Localization.Get("POPUP_LB_TITLE_RANKUP"), evolutionItems);
			Close();
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("POPUP_RANKUP_NO_USE_ITEM"));
		}
	}

	void DoEvolution()
	{
		// The request is sent with the inventory ISN of the required hero map item and the hero's
		// ids.
		long isn = Global.me.inventory.GetItemISN(nextHeroData.heroMapId);
		Global.packetTransfer.Evolution(gameObject, isn, myHeroInfo.HeroId, myHeroInfo.HeroGroupId);
	}

	public void OnEventChargeCoin()
	{
		Global.sceneMgr.MoveToGoldShop();
	}

	public void OnEvolutionOk(MyHeroInfo newHeroInfo)
	{
		this.Hide();

		Global.sceneMgr.SwitchScene(SCENE.HeroResult);
		Global.sceneMgr.GetCurrentScene( scene => {
			scene.SendMessage("Show", SceneHeroResult.RESULT.Evolution);
		});
	}

	/// <summary>
	/// Picks the first skill id in the next grade that the current grade lacks; a zero id ends
	/// either list. Example: current {101, 102, 0} and next {101, 102, 205, 0} give 205. If every
	/// next-grade skill is already present, the new skill block is hidden.
	/// </summary>
	private void SetNewSkill(HeroData curHeroData, HeroData nextHeroData) {
		SkillData skill = null;
		for(int i=0; i<nextHeroData.skillIds.Length; i++) {
			if(nextHeroData.skillIds[i] == 0) break;
			bool sameSkill = false;
			for(int j=0; j<curHeroData.skillIds.Length; j++) {
				if(curHeroData.skillIds[j] == 0) break;
				if(curHeroData.skillIds[j] == nextHeroData.skillIds[i]) {
					sameSkill = true;
				}
			}
			if(!sameSkill) {
				skill = Global.db.GetSkillData(nextHeroData.skillIds[i]);
				break;
			}
		}

		nextSkill.SetActive(skill != null);
		if(skill != null) {
			UITexture iconSprite = nextSkill.GetComponentInChildren<UITexture>();
			if(iconSprite != null) {
				CommonUtil.SetExtendTexture(iconSprite, skill.SkillIcon, SkillData.SkillIcon_Alpha);
			}
			nextSkillName.text = skill.Name;
			SkillTooltip infoBtn = nextSkill.GetComponentInChildren<SkillTooltip>();
			if(infoBtn != null) {
                infoBtn.SetData(skill.skillId, SKILL_KIND.Normal);
			}
		}
	}

	private void SetAbilityInfo(MyHeroInfo heroInfo)
	{
        // The copy gets the next grade's hero id, so the same status calculation yields the before
        // and after values.
        MyHeroInfo clone = heroInfo.Copy(true);
		HeroData nextHeroData = heroInfo.nextGradeData;
		if (nextHeroData != null)
		{
			clone.HeroId = nextHeroData.heroId;
		}

		StatusData beforeStatus = null;
		StatusData afterStatus = null;
        StatusData.GetHeroStatus(ref beforeStatus, heroInfo, Global.me, CHARACTER_TYPE.Player);
        StatusData.GetHeroStatus(ref afterStatus,  clone,    Global.me, CHARACTER_TYPE.Player);

        // All rows are hidden first, then only stats that rise fill rows in this fixed order.
        // Example: physical attack 100 to 120, energy attack unchanged, defense 50 to 55 fills row
        // 0 with physical and row 1 with defense, and the rest stay hidden. Up to five rows can be
        // used.
        CommonUtil.SetActive(ability, false);
        int i = 0;
		int physicalIncrease = afterStatus.FinalAtkPhysic - beforeStatus.FinalAtkPhysic;
		if (physicalIncrease > 0)
            ability[i++].Set(            "STAT_PHYSICAL_POWER",  beforeStatus.FinalAtkPhysic, afterStatus.FinalAtkPhysic);

		int energyIncrease = afterStatus.FinalAtkEnergy - beforeStatus.FinalAtkEnergy;
		if (energyIncrease > 0)
            ability[i++].Set( "STAT_ENERGY_POWER",    beforeStatus.FinalAtkEnergy, afterStatus.FinalAtkEnergy);

		int defense = afterStatus.FinalDefPhysic - beforeStatus.FinalDefPhysic;
		if (defense > 0)
            ability[i++].Set(            "STAT_DEFENSE_POWER",   beforeStatus.FinalDefPhysic, afterStatus.FinalDefPhysic);

		int energyDef = afterStatus.FinalDefEnergy - beforeStatus.FinalDefEnergy;
		if (energyDef > 0)
            ability[i++].Set("STAT_ENERGY_DEF_POWER", beforeStatus.FinalDefEnergy, afterStatus.FinalDefEnergy);

		int hp = afterStatus.FinalHp - beforeStatus.FinalHp;
		if (hp > 0)
            ability[i++].Set(            "STAT_HP",              beforeStatus.FinalHp, afterStatus.FinalHp);
	}

	public void EvolveTutorialEnd()
	{
		Global.me.RevertDummyHero();
	}
}
