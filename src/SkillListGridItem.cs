/*
 * A scroll-list row for one hero skill that shows its icon, name, type, element badge and level,
 * plus a pending upgrade count the player raises or lowers with buttons. SetData fills the row
 * from a SkillUpgradeDesc and ends by calling UpdateUI. UpdateUI looks up the skill row at
 * originalSkillId plus the pending level, shows that row's level and gold cost, rebuilds the
 * tooltip and can call the onCostChanged callback. The desc is held by reference and its
 * upgradeLevel is changed in place, so GetUpgradeCostTotal and GetUpgradeSkillInfo read whatever
 * the add and remove buttons left there. OnUpgrade refills the row once the hero has learned a
 * higher skill id.
 */
using UnityEngine;

public class SkillListGridItem : cUIScrollListBase
{
	public delegate void OnCostChanged();

	public UITexture icon;

	public UILabel iconLevel;

	public GameObject levelBox;

	public UILabel skillName;

	public UILabel skillType;

	public UILabel upgradeCost;

	public UISprite skillElement;

	public UILabel skillElementName;

	public UIButton increaseBtn;

	public GameObject upgradeParticle;

	public GameObject defaultPanel;

	public GameObject disablePanel;

	public GameObject costPanel;

	public UILabel skillUpgradeNeedLevel;

	public GameObject newTier;

	private string tooltipText;

	private GameObject eventTarget;

	private MyHeroInfo heroInfo;

	private int originalSkillId;

	private bool isLeaderSkill;

	private SkillListGridItem.OnCostChanged onCostChanged;

	private SkillUpgradeDesc skillUpgradeDesc;

	/// <summary>
	/// Switches the upgrade particle off whenever the row is disabled, so a reused row does not
	/// start with it showing.
	/// </summary>
	private void OnDisable()
	{
		if (upgradeParticle != null)
		{
			upgradeParticle.SetActive(false);
		}
	}

	/// <summary>
	/// All inputs are stored before the skill lookup, so after an early return for a missing skill
	/// row, RestUpgrade and the add and remove handlers still act on the new desc while the visible
	/// widgets keep their old content.
	/// </summary>
	public void SetData(GameObject eventTarget, MyHeroInfo heroInfo, SkillUpgradeDesc skillUpgradeDesc, SkillListGridItem.OnCostChanged onCostChanged)
	{
		this.skillUpgradeDesc = skillUpgradeDesc;
		this.eventTarget = eventTarget;
		this.heroInfo = heroInfo;
		this.originalSkillId = skillUpgradeDesc.skillId;
		this.onCostChanged = onCostChanged;
		this.isLeaderSkill = skillUpgradeDesc.isLeaderSkill;
		SkillData skillData = Global.db.GetSkillData(skillUpgradeDesc.skillId, false, false);
		if (skillData == null)
		{
			return;
		}
		CommonUtil.SetExtendTexture(this.icon, skillData.SkillIcon, SkillData.SkillIcon_Alpha, false);
		this.skillName.text = skillData.Name;
		// Leader skills show a fixed localized label in place of the skill's own type text.
		this.skillType.text = ((!this.isLeaderSkill) ? skillData.SkillTypeText : Localization.Get("COMMON_LEADERSKILL"));
		// Unowned skills get the disable panel and no level box; UpdateUI and SetTooltipText later
		// branch on disablePanel.activeSelf, so this must run before them.
		this.disablePanel.SetActive(!skillUpgradeDesc.own);
		this.levelBox.SetActive(skillUpgradeDesc.own);
		this.SetSkillElementSign(skillData.skillElement, skillData.attackType);
		if (this.newTier)
		{
			// The badge marks the skill equal to tier2SkillId of the hero data found for the
			// hero's group and costume with TIER.NONE.
			HeroData heroData = Global.db.FindHeroDataByEnd(heroInfo.HeroGroupId, heroInfo.Data.costumeId, TIER.NONE);
			this.newTier.SetActive(heroData.tier2SkillId == skillUpgradeDesc.skillId);
		}
		// Probes at least one level ahead: an upgradeLevel of 0 or below checks id+1, and an
		// upgradeLevel of 3 checks id+3. The increase button appears only when that row exists and
		// the skill is owned, is not a leader skill and has levelUpEnable set.
		int probeLevel = (skillUpgradeDesc.upgradeLevel <= 0) ? 1 : skillUpgradeDesc.upgradeLevel;
		SkillData probedSkillData = Global.db.GetSkillData(skillUpgradeDesc.skillId + probeLevel, false, true);
		if (skillUpgradeDesc.own && probedSkillData != null && !this.isLeaderSkill && skillData.levelUpEnable)
		{
			if (this.increaseBtn != null)
			{
				this.increaseBtn.gameObject.SetActive(true);
			}
			this.skillUpgradeNeedLevel.gameObject.SetActive(false);
		}
		else
		{
			if (this.increaseBtn != null)
			{
				this.increaseBtn.gameObject.SetActive(false);
			}
			// No requirement text is shown at MAX_LEVEL or for an owned skill that can't level up;
			// otherwise the label says how to unlock the skill.
			if (skillData.skillLevel >= SkillData.MAX_LEVEL || (!skillData.levelUpEnable && skillUpgradeDesc.own))
			{
				this.skillUpgradeNeedLevel.gameObject.SetActive(false);
			}
			else
			{
				this.skillUpgradeNeedLevel.gameObject.SetActive(true);
				if (this.isLeaderSkill)
				{
					// Leader skills name the awaken level that grants them; other skills name
					// either the tier-up requirement for the tier-2 skill or the learn grade.
					this.skillUpgradeNeedLevel.text = string.Format(Localization.Get("LEADERSKILL_LEARN_AWAKEN"), this.GetLeaderSkillAwakenLevel(heroInfo, skillData.skillId));
				}
				else
				{
					int skillLearnGrade = this.GetSkillLearnGrade(heroInfo, skillData.skillId);
					HeroData heroData = Global.db.FindHeroDataByEnd(heroInfo.HeroGroupId, heroInfo.Data.costumeId, TIER.NONE);
					if (skillData.skillId == heroData.tier2SkillId)
					{
						this.skillUpgradeNeedLevel.text = Localization.Get("TIER_UP_SKILL_REQUIRE");
					}
					else
					{
						this.skillUpgradeNeedLevel.text = string.Format(Localization.Get("SKILLINFO_6"), skillLearnGrade);
					}
				}
			}
		}
		// updateCost is false here, so filling the row never fires onCostChanged.
		this.UpdateUI(skillUpgradeDesc.skillId, skillUpgradeDesc.upgradeLevel, this.isLeaderSkill, false);
	}

	/// <summary>
	/// Returns false without touching any widget when the row at currentSkillId + level is missing,
	/// or, for level &gt; 0, needs a hero level above heroInfo.Level; OnClickAddUpgrade uses that
	/// false to undo its increment. For example, level 3 on skill 1000 reads row 1003 and shows its
	/// skillLevel in the highlight colour and its levelUpGold, while level 0 shows the base row in
	/// white with the cost panel hidden.
	/// </summary>
	private bool UpdateUI(int currentSkillId, int level, bool isLeaderSkill, bool updateCost = false)
	{
		if (level == 0)
		{
			SkillData skillData = Global.db.GetSkillData(currentSkillId, false, true);
			if (skillData == null)
			{
				return false;
			}
			this.iconLevel.text = string.Format(Localization.Get("COMMON_LV"), skillData.skillLevel);
			this.iconLevel.color = Color.white;
			if (this.costPanel != null)
			{
				this.costPanel.SetActive(false);
			}
			this.SetTooltipText(skillData, isLeaderSkill);
			if (updateCost && this.onCostChanged != null)
			{
				this.onCostChanged();
			}
		}
		else
		{
			SkillData skillData = Global.db.GetSkillData(currentSkillId + level, false, true);
			if (skillData == null || skillData.levelUpRequiredLevel > heroInfo.Level)
			{
				return false;
			}
			int levelUpGold = skillData.levelUpGold;
			this.iconLevel.text = string.Format(Localization.Get("COMMON_LV"), skillData.skillLevel);
			this.iconLevel.color = NGUIMath.HexToColor(16646655u);
			if (this.costPanel != null)
			{
				// The cost panel shows only for owned skills (disable panel off) whose step costs
				// more than zero gold; the cost label is written either way.
				this.costPanel.SetActive(!this.disablePanel.activeSelf && levelUpGold > 0);
			}
			this.upgradeCost.text = CommonUtil.GetRequiredCoin(levelUpGold, false);
			this.SetTooltipText(skillData, isLeaderSkill);
			if (updateCost && this.onCostChanged != null)
			{
				this.onCostChanged();
			}
		}
		return true;
	}

	/// <summary>
	/// Builds the tooltip from GetDesc, using the leader or the active kind, then appends one red
	/// italic NGUI-markup line explaining what blocks the skill. For an owned skill this is a
	/// hero-level requirement, and only for a non-leader skill above the hero's level. For an
	/// unowned skill it is the grade or tier requirement, or the awaken level for a leader skill.
	/// </summary>
	private void SetTooltipText(SkillData skillData, bool isLeaderSkill)
	{
		this.tooltipText = skillData.GetDesc((!isLeaderSkill) ? SKILL_KIND.ACTIVE : SKILL_KIND.LEADER, true, true, true);
		if (!this.disablePanel.activeSelf)
		{
			if (!isLeaderSkill && heroInfo.Level < skillData.levelUpRequiredLevel)
			{
				// A skill with zero cooltime gets one extra newline before the note.
				if (skillData.cooltime == 0)
				{
					this.tooltipText += "\n";
				}
				this.tooltipText = this.tooltipText + "\n[i][ff0000]" + string.Format(Localization.Get("SKILLINFO_4"), skillData.levelUpRequiredLevel) + "[-][/i]";
			}
		}
		else if (!isLeaderSkill)
		{
			if (skillData.cooltime == 0)
			{
				this.tooltipText += "\n";
			}
			int skillLearnGrade = this.GetSkillLearnGrade(heroInfo, skillData.skillId);
			HeroData heroData = Global.db.FindHeroDataByEnd(heroInfo.HeroGroupId, heroInfo.Data.costumeId, TIER.NONE);
			if (skillData.skillId == heroData.tier2SkillId)
			{
				this.tooltipText = this.tooltipText + "\n[i][ff0000]" + Localization.Get("TIER_UP_SKILL_REQUIRE") + "[-][/i]";
			}
			else
			{
				this.tooltipText = this.tooltipText + "\n[i][ff0000]" + string.Format(Localization.Get("SKILLINFO_6"), skillLearnGrade) + "[-][/i]";
			}
		}
		else
		{
			if (skillData.cooltime == 0)
			{
				this.tooltipText += "\n";
			}
			this.tooltipText = this.tooltipText + "\n[i][ff0000]" + string.Format(Localization.Get("SKILLINFO_7"), this.GetLeaderSkillAwakenLevel(heroInfo, skillData.skillId)) + "[-][/i]";
		}
	}

	/// <summary>
	/// On press, shows the tooltip titled with the skill name at the row's position, 293 wide and
	/// anchored MiddleRight; on release, hides it.
	/// </summary>
	public void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			Global.tooltip.Show(this.skillName.text, this.tooltipText, base.transform.position.x, base.transform.position.y, 293f, TextAnchor.MiddleRight, 0f, 0, null, 22);
		}
		else
		{
			Global.tooltip.Hide();
		}
	}

	/// <summary>
	/// Keeps the tooltip attached to the row while the list is dragged.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		Global.tooltip.SetPosition(base.transform.position.x, base.transform.position.y, 293f, TextAnchor.MiddleRight);
	}

	/// <summary>
	/// Walks grades 1 to the group's maximum and returns the grade of the first hero data whose
	/// skillIds contains skillId. A 0 entry ends that grade's list. If no grade matches or a grade
	/// has no data, the maximum grade is returned; with a maximum of 5 and the skill first listed
	/// at grade 3, the result is 3.
	/// </summary>
	private int GetSkillLearnGrade(MyHeroInfo heroInfo, int skillId)
	{
		int heroMaxGradeFromGroupId = Global.db.GetHeroMaxGradeFromGroupId(heroInfo.HeroGroupId);
		for (int i = 1; i <= heroMaxGradeFromGroupId; i++)
		{
			HeroData heroData = Global.db.FindHeroData(heroInfo.HeroGroupId, i, heroInfo.Data.costumeId, heroInfo.TierGrade);
			if (heroData == null)
			{
				return heroMaxGradeFromGroupId;
			}
			int skillCount = heroData.skillIds.Length;
			for (int j = 0; j < skillCount; j++)
			{
				if (heroData.skillIds[j] == skillId)
				{
					return heroData.grade;
				}
				if (heroData.skillIds[j] == 0)
				{
					break;
				}
			}
		}
		return heroMaxGradeFromGroupId;
	}

	/// <summary>
	/// Checks awaken levels from 1 up to AwakenLevelMax − 1 and returns the first whose leader
	/// skill for the hero's data is skillId. It returns AwakenLevelMax when none matches or the
	/// awaken data runs out.
	/// </summary>
	private int GetLeaderSkillAwakenLevel(MyHeroInfo heroInfo, int skillId)
	{
		int awakenLevelMax = Global.constant.AwakenLevelMax;
		for (int i = 1; i < awakenLevelMax; i++)
		{
			HeroAwakeData heroAwakenData = Global.db.GetHeroAwakenData(heroInfo.HeroGroupId, i);
			if (heroAwakenData == null)
			{
				break;
			}
			if (heroAwakenData.GetLeaderSkillId(heroInfo.Data) == skillId)
			{
				return i;
			}
		}
		return awakenLevelMax;
	}

	/// <summary>
	/// Clears the pending levels and redraws the base skill without firing onCostChanged.
	/// </summary>
	public void RestUpgrade()
	{
		this.skillUpgradeDesc.upgradeLevel = 0;
		this.UpdateUI(this.originalSkillId, this.skillUpgradeDesc.upgradeLevel, this.isLeaderSkill, false);
	}

	/// <summary>
	/// Opens the upgrade popup for the base skill; a successful result string is forwarded to
	/// eventTarget as the "OnEnhanceSkillOk" message.
	/// </summary>
	public void OnClickShowUpgradePopup()
	{
		if (this.heroInfo != null)
		{
			Global.GetPrefab<SkillUpgradePopup>().Show(this.heroInfo, this.originalSkillId, delegate(string result)
			{
				this.eventTarget.SendMessage("OnEnhanceSkillOk", result);
			});
		}
	}

	/// <summary>
	/// Refuses with a popup below requiredHeroLevel. Otherwise it increments first and lets
	/// UpdateUI try that level; if the row is missing or locked, it decrements back, so
	/// upgradeLevel stays at the last level actually shown.
	/// </summary>
	public void OnClickAddUpgrade()
	{
		if (this.heroInfo.Level < this.skillUpgradeDesc.requiredHeroLevel)
		{
			Global.popup.ShowOk(string.Format(Localization.Get("SKILL_NOTENOUGH_LEVEL"), this.skillUpgradeDesc.requiredHeroLevel), null, string.Empty, NGUIText.Alignment.Automatic);
		}
		else if (!this.UpdateUI(this.originalSkillId, ++this.skillUpgradeDesc.upgradeLevel, false, true))
		{
			this.skillUpgradeDesc.upgradeLevel--;
		}
	}

	/// <summary>
	/// Clamps at 0; at level 0, UpdateUI redraws the base skill and still fires onCostChanged.
	/// </summary>
	public void OnClickRemoveUpgrade()
	{
		if (--this.skillUpgradeDesc.upgradeLevel < 0)
		{
			this.skillUpgradeDesc.upgradeLevel = 0;
		}
		this.UpdateUI(this.originalSkillId, this.skillUpgradeDesc.upgradeLevel, false, true);
	}

	/// <summary>
	/// The badge is hidden for the None and Debuff attack types. Element None takes the physical or
	/// energy look from the attack type, and every other listed element sets its own sprite, label
	/// and colour. A visible badge is sized to the label's printed width plus 10.
	/// </summary>
	private void SetSkillElementSign(SKILL_ELEMENT element, ATTACKTYPE attackType)
	{
		this.skillElement.gameObject.SetActive(attackType != ATTACKTYPE.None && attackType != ATTACKTYPE.Debuff);
		switch (element)
		{
		case SKILL_ELEMENT.None:
			if (attackType != ATTACKTYPE.None && attackType != ATTACKTYPE.Debuff)
			{
				if (attackType == ATTACKTYPE.Physical)
				{
					this.skillElement.spriteName = "skill_element_physic";
					this.skillElementName.text = Localization.Get("LB_ATTACK_TYPE_1");
					this.skillElementName.color = CommonColor.GetColor(202, 202, 202);
				}
				else
				{
					this.skillElement.spriteName = "skill_element_energy";
					this.skillElementName.text = Localization.Get("LB_ATTACK_TYPE_2");
					this.skillElementName.color = CommonColor.GetColor(133, 252, 254);
				}
			}
			break;
		case SKILL_ELEMENT.Fire:
			this.skillElement.spriteName = "skill_element_fire";
			this.skillElementName.text = Localization.Get("LB_SKILL_ELEMENT_1");
			this.skillElementName.color = CommonColor.GetColor(254, 111, 111);
			break;
		case SKILL_ELEMENT.Cold:
			this.skillElement.spriteName = "skill_element_cold";
			this.skillElementName.text = Localization.Get("LB_SKILL_ELEMENT_2");
			this.skillElementName.color = CommonColor.GetColor(93, 188, 255);
			break;
		case SKILL_ELEMENT.Lighting:
			this.skillElement.spriteName = "skill_element_lightning";
			this.skillElementName.text = Localization.Get("LB_SKILL_ELEMENT_3");
			this.skillElementName.color = CommonColor.GetColor(239, 208, 0);
			break;
		case SKILL_ELEMENT.Poison:
			this.skillElement.spriteName = "skill_element_poison";
			this.skillElementName.text = Localization.Get("LB_SKILL_ELEMENT_4");
			this.skillElementName.color = CommonColor.GetColor(186, 255, 0);
			break;
		case SKILL_ELEMENT.Mind:
			this.skillElement.spriteName = "skill_element_mind";
			this.skillElementName.text = Localization.Get("LB_SKILL_ELEMENT_5");
			this.skillElementName.color = CommonColor.GetColor(217, 109, 255);
			break;
		}
		if (this.skillElement.gameObject.activeSelf)
		{
			this.skillElement.width = (int)CommonUtil.CalculatePrintedSize(this.skillElementName).x + 10;
		}
	}

	/// <summary>
	/// Sums levelUpGold of rows id+1 to id+upgradeLevel, skipping rows that need a higher hero
	/// level. Each pass first checks the previously read row (the base row on the first pass) and
	/// stops if it is missing or not levelUpEnable. For example, two pending levels costing 100 and
	/// 250 give 350.
	/// </summary>
	public int GetUpgradeCostTotal()
	{
		if (this.skillUpgradeDesc.upgradeLevel == 0)
		{
			return 0;
		}
		int total = 0;
		SkillData skillData = Global.db.GetSkillData(this.originalSkillId, false, true);
		for (int i = 1; i <= this.skillUpgradeDesc.upgradeLevel; i++)
		{
			if (skillData == null || !skillData.levelUpEnable)
			{
				break;
			}
			skillData = Global.db.GetSkillData(this.originalSkillId + i, false, true);
			if (skillData != null && skillData.levelUpRequiredLevel <= this.heroInfo.Level)
			{
				total += skillData.levelUpGold;
			}
		}
		return total;
	}

	/// <summary>
	/// For example, base 1000 with two pending levels gives "1000-1002"; it gives null when nothing
	/// is pending.
	/// </summary>
	public string GetUpgradeSkillInfo()
	{
		if (this.skillUpgradeDesc.upgradeLevel == 0)
		{
			return null;
		}
		return string.Format("{0}-{1}", this.originalSkillId, this.originalSkillId + this.skillUpgradeDesc.upgradeLevel);
	}

	/// <summary>
	/// Acts only when the hero's learned id for this skill is above the stored base. It plays the
	/// particle when the icon is visible, then reruns SetData, which reloads originalSkillId from
	/// the same desc.
	/// </summary>
	public void OnUpgrade()
	{
		int learnSkillId = this.heroInfo.GetLearnSkillId(this.originalSkillId);
		if (learnSkillId > this.originalSkillId)
		{
			if (this.icon.isVisible)
			{
				this.upgradeParticle.SetActive(true);
				CommonUtil.PlayLegacyParticle(this.upgradeParticle);
			}
			this.SetData(this.eventTarget, this.heroInfo, this.skillUpgradeDesc, this.onCostChanged);
		}
	}

	/// <summary>
	/// Gold for the single step `level` above the base; it is 0 for a level below 1 or a missing
	/// row.
	/// </summary>
	private int GetUpgradeCost(int level)
	{
		if (level < 1)
		{
			return 0;
		}
		SkillData skillData = Global.db.GetSkillData(this.originalSkillId + level, false, true);
		if (skillData != null)
		{
			return skillData.levelUpGold;
		}
		return 0;
	}

	/// <summary>
	/// When the scroll list hides this row, the first child ParticleSystem found is switched off.
	/// </summary>
	public override void OnChangedShowState(bool isShow)
	{
		if (!isShow)
		{
			ParticleSystem particle = base.gameObject.GetComponentInChildren<ParticleSystem>();
			if (particle != null)
			{
				particle.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Does the same when the row is moved to a different index, so an effect does not carry over
	/// to the other skill.
	/// </summary>
	public override void OnLateChangeIndex(bool isIndexChanged)
	{
		if (isIndexChanged)
		{
			ParticleSystem particle = base.gameObject.GetComponentInChildren<ParticleSystem>();
			if (particle != null)
			{
				particle.gameObject.SetActive(false);
			}
		}
	}
}
