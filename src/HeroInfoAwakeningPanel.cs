/*
 * Runs the awakening popup. Show fills the current and next hero cards, two material slots, the
 * cost, the next leader skill and the stat gains, and stores the next awakening data.
 * OnClickAwakening checks materials and coin, then a confirm popup calls DoAwaken by name to send
 * the request, and OnEventAwakenOk opens the result scene. OnClickUseAwakeningItem instead closes
 * this panel for a selection popup that reopens it on cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInfoAwakeningPanel : PopupBase {
	public HeroCard curHeroCard;
	public HeroCard nextHeroCard;
	public EquipSlot materialSlot1;
	public EquipSlot materialSlot2;
	public UILabel materialSlot1Name;
	public UILabel materialSlot2Name;
	public UILabel materialSlot1Count;
	public UILabel materialSlot2Count;
	public UILabel costLabel;
	public GameObject nextSkill;
	public UILabel nextSkillName;
	public UILabel nextSkillLevel;
	public UITexture nextSkillIcon;
	public HeroChangeAbility[] ability;
	public GameObject awakeningItemAlarm;

	private MyHeroInfo myHeroInfo;
	private HeroAwakeData nextAwakenData = null;
	private List<MyItem> awakeningItems;

	/// <summary>
	/// Leaving early still shows the panel, with cards and materials from the last use and
	/// nextAwakenData cleared.
	/// </summary>
	public void Show(MyHeroInfo heroInfo)
	{
		base.Show();

		myHeroInfo = heroInfo;
		nextAwakenData = null;

		// 이미 각성이 최대치
		if (heroInfo.AwakenGrade >= Global.constant.AwakenLevelMax)
			return;


		// 현재 진화단계 보다 높은 각성을 할 수 없습니다!
		if (heroInfo.AwakenGrade >= heroInfo.Grade)
			return;

		curHeroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, false);
		nextHeroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade + 1, false);

		SkillData nextSkillData = null;
		// If this lookup returns null, the material and cost labels keep their old text, the skill
		// section hides, and OnClickAwakening does nothing.
		nextAwakenData = Global.db.GetHeroAwakenData(heroInfo.HeroGroupId, heroInfo.AwakenGrade + 1);
		if (nextAwakenData != null)
		{
			materialSlot1.SetData(nextAwakenData.heroMapId);
			materialSlot1Count.text = CommonUtil.GetRequiredItemCount(nextAwakenData.heroMapId, nextAwakenData.heroMapCount);
			materialSlot1Name.text = Global.db.GetItemName(nextAwakenData.heroMapId);
			materialSlot2.SetData(nextAwakenData.awakeningItemId);
			materialSlot2Count.text = CommonUtil.GetRequiredItemCount(nextAwakenData.awakeningItemId, nextAwakenData.awakeningItemCount);
			materialSlot2Name.text = Global.db.GetItemName(nextAwakenData.awakeningItemId);
			costLabel.text = CommonUtil.GetRequiredCoin(nextAwakenData.cost);
			nextSkillData = Global.db.GetSkillData(nextAwakenData.GetLeaderSkillId(heroInfo.Data));
		}

		nextSkill.SetActive(nextSkillData != null);
		if (nextSkillData != null)
		{
			CommonUtil.SetExtendTexture(nextSkillIcon, nextSkillData.SkillIcon, SkillData.SkillIcon_Alpha);
			nextSkillName.text = nextSkillData.Name;
			nextSkillLevel.text = string.Format(Localization.Get("COMMON_LV"), nextSkillData.skillLevel);

			SkillTooltip tooltip = nextSkill.GetComponentInChildren<SkillTooltip>();
			if (tooltip != null)
				tooltip.SetData(nextSkillData.skillId, SKILL_KIND.LeaderSkill);
		}
		
		SetAbilityInfo(heroInfo);

		// Stored for OnClickUseAwakeningItem; the alarm shows when at least one usable awakening
		// item exists.
		awakeningItems = Global.me.inventory.GetAvailableAwakeningItems(heroInfo);
		awakeningItemAlarm.SetActive(awakeningItems.Count > 0);
	}

	public void OnClickAwakening()
	{
		// Error 처리.
		if (nextAwakenData == null)
			return;

		// Both material checks show the same message. The coin check instead offers a confirm that
		// targets MoveToGoldShop on this object.
		int heroMapCount = Global.me.inventory.GetItemCount(nextAwakenData.heroMapId);
		if (nextAwakenData.heroMapCount > heroMapCount)
		{
			Global.popup.ShowOk(Localization.Get("SYS_AWAKE_2"));
			return;
		}

		int awakeningItemCount = Global.me.inventory.GetItemCount(nextAwakenData.awakeningItemId);
		if (nextAwakenData.awakeningItemCount > awakeningItemCount)
		{
			Global.popup.ShowOk(Localization.Get("SYS_AWAKE_2"));	// 각성 재료가 부족합니다!
			return;
		}

		if (nextAwakenData.cost > Global.me.Coin)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), gameObject, "MoveToGoldShop");
			return;
		}

		// On confirm the popup calls DoAwaken by name on this object, so renaming that method
		// breaks the flow.
		Global.popup.ShowOkCancel(Localization.Get("SYS_17"), gameObject, "DoAwaken");
	}

	public void OnClickUseAwakeningItem()
	{
		if (awakeningItems != null && awakeningItems.Count > 0)
		{
			SelectHeroMapPopup popup = Global.GetPrefab<SelectHeroMapPopup>();
			popup.SetDelegate_OnSelect((selected, chosenType, index) =>
			{
				// The index is range-checked, so an out-of-range choice opens the confirm popup
				// with no item.
				MyItem awakeningItem = awakeningItems.Valid(index) ? awakeningItems[index] : null;
				Global.GetPrefab<HeroRankupConfirmPopup>().Show(myHeroInfo, awakeningItem, awakeningItems);
				popup.Close();
			});

			popup.SetDelegate_OnCancel(() =>
			{
				// Cancel reopens the panel for the same hero, because this panel is closed just
				// below.
				Global.GetPrefab<HeroInfoAwakeningPanel>().Show(myHeroInfo);
			});

			popup.Show(Localization.Get("POPUP_LB_TITLE_MASTERYUP"), awakeningItems);
			Close();
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("POPUP_MASTERYUP_NO_USE_ITEM"));
		}
	}

	private void DoAwaken()
	{
		// Sends the instance numbers of the held hero map and awakening item, plus the hero group,
		// with this object as the reply target.
		long heroMapISN = Global.me.inventory.GetItemISN(nextAwakenData.heroMapId);
		long awakeningItemISN = Global.me.inventory.GetItemISN(nextAwakenData.awakeningItemId);
		Global.packetTransfer.Awaken(gameObject, heroMapISN, awakeningItemISN, myHeroInfo.HeroGroupId);
	}

	public void OnEventAwakenOk(MyHeroInfo newHeroInfo)
	{
		Hide();

		Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
		// Once the result scene is current, it is told to show the Awaken result.
		Global.sceneMgr.GetCurrentScene(
			(scene) => scene.SendMessage("Show", SceneHeroResult.RESULT.Awaken)
		);
		
	}

	/// <summary>
	/// Kinds 0 and 1 get their own icons, any other kind uses a third one, and the label shows the
	/// change from the old value to the new one.
	/// </summary>
	private void SetAbilityInfo(GameObject obj, int abilityKind, int oldValue, int newValue)
	{
		obj.SetActive(true);
		UISprite icon = obj.GetComponentInChildren<UISprite>();
		if (icon != null)
		{
			switch (abilityKind)
			{
			case 0:
				icon.spriteName = "evolution_08";
				break;
			case 1:
				icon.spriteName = "evolution_07";
				break;
			default:
				icon.spriteName = "evolution_09";
				break;
			}
		}

		UILabel value = obj.GetComponentInChildren<UILabel>();
		if (value != null)
			value.text = CommonUtil.FormatValueChanged(oldValue, newValue);
	}

	private void SetAbilityInfo(MyHeroInfo heroInfo)
	{
		// Raises AwakenGrade on a copy and computes both statuses with the same arguments, so any
		// difference comes from the single grade step.
		MyHeroInfo nextAwakenHeroInfo = heroInfo.Copy(true, true, true);
		++nextAwakenHeroInfo.AwakenGrade;
		
		StatusData oldStatus = null;
		StatusData newStatus = null;

		StatusData.GetHeroStatus(ref oldStatus, heroInfo, Global.me, CHARACTER_TYPE.Player, false, false);
		StatusData.GetHeroStatus(ref newStatus, nextAwakenHeroInfo, Global.me, CHARACTER_TYPE.Player, false, false);

		// All rows are hidden first. Each stat that rises takes the next free row in order, so if
		// only defense and HP rise they fill rows 0 and 1; stats that fall or stay the same are
		// not shown.
		CommonUtil.SetActive(ability, false);

		int index = 0;
		int attackPhysic = newStatus.FinalAtkPhysic - oldStatus.FinalAtkPhysic;
		if (attackPhysic > 0)
			ability[index++].Set("STAT_PHYSICAL_POWER", oldStatus.FinalAtkPhysic, newStatus.FinalAtkPhysic);

		int attackEnergy = newStatus.FinalAtkEnergy - oldStatus.FinalAtkEnergy;
		if (attackEnergy > 0)
			ability[index++].Set("STAT_ENERGY_POWER", oldStatus.FinalAtkEnergy, newStatus.FinalAtkEnergy);

		int defencePhysic = newStatus.FinalDefPhysic - oldStatus.FinalDefPhysic;
		if (defencePhysic > 0)
			ability[index++].Set("STAT_DEFENSE_POWER", oldStatus.FinalDefPhysic, newStatus.FinalDefPhysic);

		int defenceEnergy = newStatus.FinalDefEnergy - oldStatus.FinalDefEnergy;
		if (defenceEnergy > 0)
			ability[index++].Set("STAT_ENERGY_DEF_POWER", oldStatus.FinalDefEnergy, newStatus.FinalDefEnergy);

		int health = newStatus.FinalHp - oldStatus.FinalHp;
		if (health > 0)
			ability[index++].Set("STAT_HP", oldStatus.FinalHp, newStatus.FinalHp);
	}

	public void AwakenTutorialEnd()
	{
		Global.me.RevertDummyHero();
	}
}
