/*
 * Skill upgrade tab for one hero. Show builds a list of upgrade rows from the hero's current
 * grade, puts the first tier 2 skill first, appends the awaken leader skill and binds the rows to
 * a reusable scroll view whose items report changes through OnCostChanged. OnCostChanged totals
 * the coin cost and joins the queued upgrade text that OnClickUpgrade checks and DoUpgrade sends.
 * The server reply goes to OnEnhanceSkillOk, which loads the new skills and resets every row.
 * Cancel clears queued levels; cancelling with nothing queued returns to the previous scene.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class HeroInfoSkill : MonoBehaviour {
    public UIReuseScrollView		scrollView;
    public GameObject				prefab;
    public HeroInfoSkillUpgradeSuccessPopup successPopup;
    public UILabel					costLabel;
    public UIButton					upgradeBtn;
    public PlaySFX					upgradeSfx;
	public GameObject guide;

    /// <summary>
    /// Sum of queued upgrade costs, set only by SetTotalCost.
    /// </summary>
    int totalCost = 0;
    /// <summary>
    /// Comma-joined upgrade text from every row; null or empty means nothing is queued.
    /// </summary>
    string upgradeSkillInfo;
    MyHeroInfo heroInfo;
    List<SkillUpgradeDesc> list;

    public void Show(MyHeroInfo heroInfo, bool show) {
        gameObject.SetActive(show);
        if(!show) return;
        this.heroInfo = heroInfo;

		HeroData heroData = Global.db.FindHeroData(heroInfo.HeroGroupId, heroInfo.Grade, heroInfo.Data.costumeId, heroInfo.TierGrade);
		if (heroData == null)
		{
			Debug.LogError(string.Format("[E] HeroInfoSkill heroData is null {0}, {1}, {2} {3}", heroInfo.HeroGroupId, heroInfo.Grade, heroInfo.Data.costumeId, heroInfo.TierGrade), LogFilter.SYSTEM);
			return;
		}

		// The max-grade data is used only to find the tier 2 skill id.
		HeroData maxHeroData = Global.db.FindHeroDataByEnd(heroInfo.HeroGroupId, heroInfo.Data.costumeId, TIER.NONE);
		if (maxHeroData == null)
		{
			Debug.LogError(string.Format("[E] HeroInfoSkill heroData is null {0}, {1}, {2}", heroInfo.HeroGroupId, Global.db.GetHeroMaxGradeFromGroupId(heroInfo.HeroGroupId), heroInfo.Data.costumeId), LogFilter.SYSTEM);
			return;
		}

		int[] firstSkillIds;
		Global.db.GetFirstSkillIds(heroData.groupId, heroData.costumeId, out firstSkillIds);

		list = new List<SkillUpgradeDesc>();
		int skillLen = heroData.skillIds.Length;
		bool isFirstTier2Skill = false;
		for (int i = 0; i < skillLen; i++)
		{
			int skillId = heroData.skillIds[i];
			// An empty skill slot in this grade falls back to the first skill id at the same
			// index; if that is also 0, the slot gets no row.
			if (skillId == 0)
			{
				skillId = firstSkillIds[i];
			}
			if (skillId == 0)
			{
				continue;
			}
			else
			{
				isFirstTier2Skill = (maxHeroData.tier2SkillId == skillId);
			}
			
			// A learned skill row uses the learned id and its required level; if that skill data
			// is missing, no row is added. An unlearned skill is added at the end with level 0,
			// even when it is the tier 2 skill.
			int learnedSkillId = heroInfo.GetLearnSkillId(skillId);
			if (learnedSkillId != 0)
			{
				SkillData data = Global.db.GetSkillData(learnedSkillId);
				if (data != null)
				{
					SkillUpgradeDesc skillDesc = new SkillUpgradeDesc(learnedSkillId, false, data.levelUpRequiredLevel, true, isFirstTier2Skill);
					if (isFirstTier2Skill)
					{
						// A learned tier 2 skill row is inserted at the front, so it shows first
						// in the list.
						list.Insert(0, skillDesc);
					}
					else
					{
						list.Add(skillDesc);
					}
				}
			}
			else
			{
				list.Add(new SkillUpgradeDesc(skillId, false, 0, false, isFirstTier2Skill));
			}
		}

		int awakenGrade = heroInfo.AwakenGrade;
		// Awaken grade 0 looks up grade 1 data for the leader skill id, but the row is marked
		// learned only when the hero's real awaken grade is above 0.
		if (awakenGrade == 0)
		{
			awakenGrade = 1;
		}
		HeroAwakeData awakeData = Global.db.GetHeroAwakenData(heroInfo.HeroGroupId, awakenGrade);
		if (awakeData != null)
		{
			list.Add(new SkillUpgradeDesc(awakeData.GetLeaderSkillId(heroInfo.Data), true, 0, heroInfo.AwakenGrade > 0, false));
		}
		
		scrollView.Init(list.Count, (item, index) =>
		                                {
			SkillListGridItem grid = item.GetContent<SkillListGridItem>();
			if (grid != null && index < list.Count)
			{
				grid.SetData(gameObject, heroInfo, list[index], OnCostChanged);
			}
		});
        scrollView.IsUpdateShowState = true;
        scrollView.ResetPosition(true);
		// Computes the starting cost and upgrade text once the rows are bound.
		OnCostChanged();
	}
	
	private SkillListGridItem GetTutorialItem()
	{
		UIListItem item = scrollView.GetItem(0);
		
		if (item != null)
		{
			SkillListGridItem grid = item.GetContent<SkillListGridItem>();
			return grid;
		}
		return null;
	}
	
	public void OnTutorialSkillUpgradeIncrease(TutorialComponent evt)
	{
		SkillListGridItem grid = GetTutorialItem();
		
		if (grid != null)
		{
			evt.cutoutTarget = grid.defaultPanel;
			evt.arrowTarget = grid.increaseBtn.transform;
			evt.onClickTarget = evt.arrowTarget.gameObject;
		}
	}
	
	public void OnTutorialSkillUpgrade(TutorialComponent evt)
	{
		evt.cutoutTarget = upgradeBtn.gameObject;
		evt.arrowTarget = upgradeBtn.transform;
		evt.onClickTarget = evt.arrowTarget.gameObject;
	}
    public void OnEnhanceSkillOk(string result) {
        List<int> oldSkillList = new List<int>();
        // The old ids are copied before LoadSkillJson changes the hero's skill list, so the log
        // receives both lists.
        oldSkillList.AddRange(heroInfo.mySkillList);

        JsonReader reader = new JsonReader(result);
        while(reader.Read()) {
            if(!JsonUtil.IsPropertyToken(reader)) continue;

            string property = JsonUtil.GetPropertyName(reader);
            if(property.Equals("skill")) {
                heroInfo.LoadSkillJson(reader);
            }
        }

		upgradeSkillInfo = null;
        SetTotalCost(0);

        Global.nmlog.SkillUpgrade(oldSkillList, heroInfo.mySkillList);
        
		ResetSkillUpgradeDesc();
		// Only items present in the scroll view's list are told about the upgrade.
		for (int listIdx = scrollView.mList.Count, i = 0; i < listIdx; ++i)
		{
			if (scrollView.mList[i] == null) continue;
			
			SkillListGridItem grid = scrollView.mList[i].GetContent<SkillListGridItem>();
			if (grid != null)
			{
				grid.OnUpgrade();
			}
		}
        if (upgradeSfx != null)
            upgradeSfx.Play();
    }

    public void OnClickUpgrade() {
        // With nothing queued, the message depends on EnableIncrease: SKILL_2 when some row can
        // still be raised, otherwise SKILL_3.
        if(totalCost == 0 || string.IsNullOrEmpty(upgradeSkillInfo)) {
			Global.popup.ShowOk(Localization.Get(EnableIncrease() ? "SKILL_2" : "SKILL_3"));
            return;
        }

        if(totalCost > Global.me.Coin) {
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop");
            return;
        }

        Global.popup.ShowOkCancel(Localization.Get("SKILL_1"), this.gameObject, "DoUpgrade");
    }

    void DoUpgrade() {
        Global.packetTransfer.EnhanceSkill(this.gameObject, heroInfo.HeroId, upgradeSkillInfo);
    }

    public void OnClickCancel() {
        // The cost is saved before the reset so a cancel with nothing queued can leave the scene.
        int tmp = totalCost;
        ResetSkillUpgradeDesc();

		for (int listIdx = scrollView.mList.Count, i = 0; i < listIdx; ++i)
		{
			if (scrollView.mList[i] == null) continue;

			SkillListGridItem grid = scrollView.mList[i].GetContent<SkillListGridItem>();
			if (grid != null)
			{
				grid.RestUpgrade();
			}
		}
		SetTotalCost(0);

        if(tmp == 0) {
			Global.sceneMgr.SwitchToPrevScene(true);
        }
    }

	/// <summary>
	/// True if any listed item has an increase button that is active in the hierarchy and enabled.
	/// </summary>
	public bool EnableIncrease()
	{
		for (int listIdx = scrollView.mList.Count, i = 0; i < listIdx; ++i)
		{
			if (scrollView.mList[i] == null) continue;
			
			SkillListGridItem grid = scrollView.mList[i].GetContent<SkillListGridItem>();
			if (grid != null && grid.increaseBtn.gameObject.activeInHierarchy && grid.increaseBtn.isEnabled)
			{
				return true;
			}
		}
		return false;
	}

    void TutorialNext() {
        Global.Tutorial.UI.Next(true);
    }

    /// <summary>
    /// Leader and tier rows add no cost and no text. Each other row adds its cost at the hero's
    /// level, and non-null texts are joined with commas; e.g. rows giving "a" and "b" give "a,b".
    /// With no texts the result is an empty string.
    /// </summary>
    void OnCostChanged() {
        int cost = 0;
		StringBuilder builder = new StringBuilder();
		int listLen = list.Count;
        for(int i=0; i<listLen; i++) {
            SkillUpgradeDesc desc = list[i];
            if(desc.isLeaderSkill || desc.isTierSkill) continue;

            cost += desc.GetUpgradeCost(heroInfo.Level);
			string upgradeInfo = desc.GetUpgradeInfo();
			if (upgradeInfo != null)
			{
				if (builder.Length > 0)
				{
					builder.Append(",");
				}
				builder.Append(upgradeInfo);
			}
        }
		upgradeSkillInfo = builder.ToString();
		SetTotalCost(cost);
    }

    void SetTotalCost(int _totalCost) {
        totalCost = _totalCost;
        if(costLabel != null) {
            // A zero or negative total shows "0" instead of a formatted coin amount.
            if(totalCost > 0) {
                costLabel.text = CommonUtil.GetRequiredCoin(totalCost);
            }
            else {
                costLabel.text = "0";
            }
        }
    }

    void ResetSkillUpgradeDesc() {
		int listLen = list.Count;
        for(int i=0; i<listLen; i++) {
            SkillUpgradeDesc desc = list[i];
            // Leader and tier rows are skipped, matching OnCostChanged, which never charges for
            // them.
            if(desc.isLeaderSkill || desc.isTierSkill) continue;

            // Each row goes back to the skill id the hero has learned (an unlearned one keeps its id), with no queued levels.
            int learnedSkillId = heroInfo.GetLearnSkillId(desc.skillId);
            if (learnedSkillId != 0) desc.skillId = learnedSkillId;
            desc.upgradeLevel = 0;
        }
    }
	
	#region Guide
	public void ShowGuide()
	{
		this.guide.SetActive(true);
	}
	
	public void CloseGuide()
	{
		this.guide.SetActive(false);
	}
	
	public void OnTutorialSelectSkillUpgrade(TutorialComponent com)
	{
		// This local list is the scroll view's item list, not the field of upgrade rows, so it
		// aims the arrow at the first item.
		var list = scrollView.mList;
		
		if (list.Valid(0))
		{
			SkillListGridItem item = list[0].GetContent<SkillListGridItem>();
			
			com.arrowTarget = item.increaseBtn.transform;
			com.onClickTarget = item.increaseBtn.gameObject;
		}
	}
	#endregion
}
