/*
 * A popup that raises one skill by a single level. Show opens it, and SetData builds a
 * SkillUpgradeDesc, shows the current and next skill, the gold cost and any hero-level
 * requirement. OnClickUpgrade checks the stored requirement text, then the player's coins, and
 * only then sends EnhanceSkill. The reply arrives at OnEnhanceSkillOk on this GameObject, which
 * hides the popup and passes the result to the callback given to Show.
 */
using UnityEngine;

public class SkillUpgradePopup : PopupBase
{
	public delegate void OnEnhanceSkillOkDelegate(string result);

	public HeroInfoSkillItem cur;

	public HeroInfoSkillItem next;

	public UILabel lbCost;

	public UILabel lbFailReason;

	private SkillUpgradePopup.OnEnhanceSkillOkDelegate delegateOnEnhanceSkillOk;

	private MyHeroInfo heroInfo;

	private SkillUpgradeDesc curDesc;

	private string upgradeSkillInfo;

	private int totalCost;

	private string failPopupText = string.Empty;

	public void Show(MyHeroInfo heroInfo, int skillId, SkillUpgradePopup.OnEnhanceSkillOkDelegate _delegateOnEnhanceSkillOk)
	{
		base.Show();
		// The callback is stored before SetData, which may hide the popup when no next level
		// exists.
		this.delegateOnEnhanceSkillOk = _delegateOnEnhanceSkillOk;
		this.SetData(heroInfo, skillId);
	}

	private void SetData(MyHeroInfo _heroInfo, int _curSkillId)
	{
		this.heroInfo = _heroInfo;
		this.curDesc = SkillUpgradeDesc.MakeSkillUpgradeDesc(this.heroInfo, _curSkillId);
		if (this.curDesc == null)
		{
			return;
		}
		// upgradeLevel is set to 1 before the next-level, cost and info calls read the desc.
		this.curDesc.upgradeLevel = 1;
		SkillData nextLevelSkillData = this.curDesc.GetNextLevelSkillData();
		if (nextLevelSkillData == null)
		{
			// With no next level to show, the popup closes at once.
			this.Hide();
			return;
		}
		if (this.cur != null)
		{
			this.cur.SetData(_curSkillId, this.curDesc.own);
		}
		if (this.next != null)
		{
			this.next.SetData(nextLevelSkillData.skillId, this.curDesc.own);
		}
		this.totalCost = this.curDesc.GetUpgradeCost(this.heroInfo.Level, true);
		this.upgradeSkillInfo = this.curDesc.GetUpgradeInfo();
		// Reset on each SetData so a requirement from an earlier skill cannot block this one.
		this.failPopupText = string.Empty;
		if (this.lbCost != null)
		{
			if (this.totalCost > 0)
			{
				// A zero or negative cost shows a plain "0" in place of the formatted coin text.
				this.lbCost.text = CommonUtil.GetRequiredCoin(this.totalCost, false);
			}
			else
			{
				this.lbCost.text = "0";
			}
		}
		if (this.lbFailReason != null)
		{
			// failPopupText holds the popup message and lbFailReason holds the inline text. Both
			// are set only while lbFailReason exists, so without that label no requirement blocks
			// OnClickUpgrade.
			if (nextLevelSkillData.levelUpRequiredLevel > this.heroInfo.Level)
			{
				this.lbFailReason.gameObject.SetActive(true);
				this.failPopupText = string.Format(Localization.Get("POPUP_HERO_INFO_REQUIRE_SKILLRANKUP"), nextLevelSkillData.levelUpRequiredLevel);
				this.lbFailReason.text = string.Format(Localization.Get("HERO_INFO_SKILLRANKUP_REQUIRE_LEVEL"), nextLevelSkillData.levelUpRequiredLevel);
			}
			else
			{
				this.lbFailReason.gameObject.SetActive(false);
				this.lbFailReason.text = string.Empty;
			}
		}
	}

	public void OnClickUpgrade()
	{
		if (!string.IsNullOrEmpty(this.failPopupText))
		{
			Global.popup.ShowOk(this.failPopupText, null, string.Empty, NGUIText.Alignment.Automatic);
		}
		else if (this.totalCost > Global.me.Coin)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop", string.Empty);
		}
		else
		{
			// This GameObject is the reply target for the packet, which is how OnEnhanceSkillOk
			// gets called.
			Global.packetTransfer.EnhanceSkill(base.gameObject, this.heroInfo.HeroId, this.upgradeSkillInfo);
		}
	}

	public void OnEnhanceSkillOk(string result)
	{
		this.Hide();
		if (this.delegateOnEnhanceSkillOk != null)
		{
			this.delegateOnEnhanceSkillOk(result);
		}
	}

	/// <summary>
	/// Closes through the cancel path and reverts the dummy hero.
	/// </summary>
	public void TutorialEnd()
	{
		base.OnClickCancel();
		Global.me.RevertDummyHero();
	}
}
