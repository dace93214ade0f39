/*
 * Result popup for special-equipment enhancement. It shows success or failure for a hero's
 * equipped piece or an inventory item and animates the upgrade-point gauge from old to new points.
 * On close it passes itself to the caller's delegate, which reads ResultEquipInfo, OldMyItem and
 * ResultMyItem. In the hero path on success, the OK button stays disabled until the animation
 * reports a level step or ends without a grade change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipSpecialEnhanceResult : PopupBase
{
	/// <summary>
	/// OnClickOK, which Cancel also uses, always passes false for bRetry.
	/// </summary>
	public delegate void OnDelegate(EquipSpecialEnhanceResult sender, bool bRetry);

	public GameObject SuccessPopup;
	public ItemIcon SuccessItemIcon;
	public UILabel SuccessItemName;

	public GameObject FailePopup;
	public ItemIcon FailItemIcon;
	public UILabel FailItemName;

	public UILabel optionDesc;
	public ProgressAnimation progressPoint;
	public UILabel lbPointPercent;  // 강화 수치를 % 로 표기
	public UILabel lbRankUpresult;
	private EquipSpecialEnhanceResult.OnDelegate mCloseDelegate;

	public UIButton buttonOk;

	private const float RANKUPSUCCESS_ANI_TIME = 3.0f;
	public GameObject RankUpSuccessResult;

	public UILabel heroItemLabel;

	private ItemData mItemData;
	private ItemData mResultItemData;

	private EquipmentInfo mResultEquipInfo;
	private MyItem mMyItem;
	private MyItem mResultMyItem;

	/// <summary>
	/// True when the result grade differs from the old one; OnEndProgress then switches to the
	/// result item's info instead of enabling OK.
	/// </summary>
	private bool bChangedGrade = false;

	public EquipmentInfo ResultEquipInfo { get { return mResultEquipInfo; } }
	public MyItem OldMyItem { get { return mMyItem; } }
	public MyItem ResultMyItem { get { return mResultMyItem; } }

	/// <summary>
	/// The inventory fields are nulled so the delegate sees only ResultEquipInfo. Missing ItemData
	/// returns early, leaving the popup shown with no content. The success cases read
	/// resultEquipInfo.UpgradePoint, so they need a non-null result.
	/// </summary>
	public void ShowTargetEquipResult(SPECIAL_EQUIP_RESULT result, EquipmentInfo oldEquipInfo, EquipmentInfo resultEquipInfo, OnDelegate onCloseDelegate)
	{
		Show();
		gameObject.SetActive(true);
		mCloseDelegate = onCloseDelegate;

		mMyItem = null;
		mResultMyItem = null;

		mItemData = oldEquipInfo.Data;
		if (mItemData == null)
			return;

		mResultEquipInfo = resultEquipInfo;
		if (mResultEquipInfo != null)
		{
			mResultItemData = mResultEquipInfo.Data;
			if (mResultItemData == null)
				return;

			bChangedGrade = (mItemData.grade != mResultItemData.grade) ? true : false;
		}
		else
		{
			mResultItemData = null;
			bChangedGrade = false;
		}

		SetOkButton(false);
		switch (result)
		{
			case SPECIAL_EQUIP_RESULT.SUCCESS:
			case SPECIAL_EQUIP_RESULT.SUCCESS_UPGRADE:	// 등급업

				ShowSuccessPopup(oldEquipInfo.UpgradePoint, resultEquipInfo.UpgradePoint);

				SetOptionDesc(oldEquipInfo.Data.GetSpecialEquipAbilityDesc(oldEquipInfo, null, -1));
				break;
			case SPECIAL_EQUIP_RESULT.FAIL:
				ShowFailPopup();
				SetOkButton(true);
				break;
		}
	}

	public void ShowInvenEquipResult(SPECIAL_EQUIP_RESULT result, MyItem oldMyItem, MyItem resultMyItem, OnDelegate onCloseDelegate)
	{
		Show();
		gameObject.SetActive(true);
		mResultEquipInfo = null;
		mCloseDelegate = onCloseDelegate;

		mMyItem = oldMyItem;

		mItemData = oldMyItem.Data;
		if (mItemData == null)
			return;

		mResultMyItem = resultMyItem;
		if (mResultMyItem != null)
		{
			mResultItemData = mResultMyItem.Data;
			if (mResultItemData == null)
				return;

			bChangedGrade = (mItemData.grade != mResultItemData.grade) ? true : false;
		}
		else
		{
			bChangedGrade = false;
		}

		switch (result)
		{
			case SPECIAL_EQUIP_RESULT.SUCCESS:
			case SPECIAL_EQUIP_RESULT.SUCCESS_UPGRADE:	// 등급업
				ShowSuccessPopup(mMyItem.enchantExp, mResultMyItem.enchantExp);
				SetOptionDesc(oldMyItem.Data.GetSpecialEquipAbilityDesc(null, oldMyItem, -1));
				break;
			case SPECIAL_EQUIP_RESULT.FAIL:
				ShowFailPopup();
				break;
		}
	}

	/// <summary>
	/// limitValue is the next grade's maxPoint, or 0 when the table has no next row. The callbacks
	/// let the animation drive the OK button and the grade swap.
	/// </summary>
	private void ShowSuccessPopup(int oldUpgradePoint, int resultUpgradePoint)
	{
		FailePopup.SetActive(false);
		SuccessPopup.SetActive(true);

		SetResultItemInfo(mItemData);

		int limitValue = 0;
		EquipSpecialEnhanceData nextData = Global.db.GetEquipSpecialNextEnhanceData(mItemData.itemType, mItemData.grade);
		if (nextData != null)
		{
			limitValue = nextData.maxPoint;
		}

		if (progressPoint)
		progressPoint.Show(mItemData.GetSpecialEquipGrade(), mResultItemData.GetSpecialEquipGrade(), Global.constant.EquipSpecialMaxEnhanceLevel, oldUpgradePoint, resultUpgradePoint, limitValue,
		OnIncreaseIndex,
		GetMaxValue,
		OnEndProgress, true);
	}

	/// <summary>
	/// The text depends on whether curIdx is still below the maximum enhance level. Each step also
	/// starts the rank-up effect and enables OK.
	/// </summary>
	public void OnIncreaseIndex(int curIdx)
	{
		if (lbRankUpresult)
		{
			if (Global.constant.EquipSpecialMaxEnhanceLevel > curIdx)
			{
				lbRankUpresult.text = Localization.Get("RANK_UP_RESULT_4");
			}
			else
			{
				lbRankUpresult.text = Localization.Get("RANK_UP_RESULT_5");
			}

		}

		SetRankUpSuccessResultEffect(true);
		SetOkButton(true);
	}

	/// <summary>
	/// Ignores its argument and returns the same maximum for every index.
	/// </summary>
	public int GetMaxValue(int param1)
	{
		return EquipmentInfo.GetMaxUpgradePoint();
	}

	private void ShowFailPopup()
	{
		FailePopup.SetActive(true);
		SuccessPopup.SetActive(false);

		FailItemIcon.Init(mItemData.Icon, mItemData.Icon_Alpha, mItemData.grade, 0, 0, false, false, true);
		FailItemName.text = mItemData.Name;
	}

	/// <summary>
	/// The hero label is shown only for hero-specific items and names the hero built from
	/// equip_hero.
	/// </summary>
	private void SetResultItemInfo(ItemData itemData)
	{
		SuccessItemIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade, 0, 0, false, false, true);
		SuccessItemName.text = itemData.Name;

		heroItemLabel.gameObject.SetActive(itemData.IsSpecialEquipForHero());
		if (heroItemLabel.gameObject.activeSelf)
		{
			heroItemLabel.text = string.Format(Localization.Get("SPECIAL_EQUIP_HERO"), HeroData.GetName(HeroData.ComputeHeroId(itemData.equip_hero, 1, -1, TIER.ONE)));
		}
	}

	public void OnEndProgress()
	{
		if (bChangedGrade)
		{
			SetResultItemInfo(mResultItemData);

			SetOptionDesc(mResultItemData.GetSpecialEquipAbilityDesc(mResultEquipInfo, mResultMyItem, -1));
		}
		else
		{
			SetOkButton(true);
		}
	}

	private void SetOkButton(bool enahble)
	{
		buttonOk.isEnabled = enahble;
	}

	/// <summary>
	/// The back button is disabled for RANKUPSUCCESS_ANI_TIME seconds. The coroutine is started by
	/// its name string, so the name must match the method below.
	/// </summary>
	private void SetRankUpSuccessResultEffect(bool visible)
	{
		if (RankUpSuccessResult == null)
			return;

		RankUpSuccessResult.SetActive(visible);

		if (visible)
		{
			SetEnabledBackButtonCancel(false);
			StartCoroutine("EndRankUpSuccessResultEffect");
		}
	}

	private IEnumerator EndRankUpSuccessResultEffect()
	{
		yield return new WaitForSeconds(RANKUPSUCCESS_ANI_TIME);
		SetEnabledBackButtonCancel(true);
		RankUpSuccessResult.SetActive(false);
	}

	/// <summary>
	/// The delegate runs before hiding, so callers apply the server result at dismissal; the back
	/// button routes here as well.
	/// </summary>
	public void OnClickOK()
	{
		if (mCloseDelegate != null)
		{
			mCloseDelegate(this, false);
		}

		this.gameObject.SetActive(false);
		Hide();
	}

	public override void OnClickCancel()
	{
		OnClickOK();
	}

	/// <summary>
	/// The scroll view is reset when present so a new description starts at the top.
	/// </summary>
	private void SetOptionDesc(string text)
	{
		optionDesc.text = text;

		UIDragScrollView scroll = optionDesc.GetComponent<UIDragScrollView>();
		if (scroll != null)
		{
			scroll.scrollView.ResetPosition(true);
		}
	}
}
