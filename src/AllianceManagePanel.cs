/*
 * Fills an alliance summary view from an AllianceInfo: name, member count, master, level, notice,
 * flag, experience progress, war trophies, the current level's abilities and a sorted member list.
 * Show is the entry point. It stores the alliance, which Refresh reuses to rebuild everything
 * after closing any open popup. The manage button appears only for the player's own alliance.
 * Whether a manage popup is assigned decides which list-item component fills the ability rows.
 */
using System;
using UnityEngine;


public class AllianceManagePanel : MonoBehaviour
{
	public UILabel allianceName ;
	public UILabel allianceExp ;
	public UILabel allianceLevel ;
	public UILabel allianceNotice ;
	public UILabel memberCount ;
	public UILabel masterName ;
	public UISprite nationalFlag ;
	public UIProgressBar allianceExpProgress ;
	public UIButton manageButton ;
	public UIReuseScrollView currentAbilityListScrollView ;
	public AllianceAbilityPopup abilityPopup ;
	public AllianceManagePopup managePopup ;
	public GameObject trophy;
	public UILabel trophyLabel;

	public UIReuseScrollView memberScrollView;

	/// <summary>
	/// Set by Show and read later by Refresh, OnClickShowAbility and both list builders, so Show
	/// must run before any of them.
	/// </summary>
	AllianceInfo alliance ;

	public void Show(AllianceInfo alliance)
    {
		gameObject.SetActive(true) ;
		this.alliance = alliance ;

		allianceName.text = alliance.name ;
		memberCount.text = string.Format("{0} / {1}", alliance.currentNum, alliance.maxNum) ;
		masterName.text = alliance.masterName ;
		allianceLevel.text = string.Format(Localization.Get("COMMON_LV"), alliance.level) ;
		allianceNotice.text = alliance.notice ;
		nationalFlag.spriteName = alliance.NationalFlagSprite;

		// The experience widgets are optional. When AllianceLevelData has no entry for this level,
		// the bar and text keep their previous values.
		if (allianceExp != null)
		{
			AllianceLevelData allianceLevelData = AllianceLevelData.Get(alliance.level) ;
			if (allianceLevelData != null)
			{
				if (alliance.IsMaxLevel)
				{
					allianceExpProgress.value = 1f ;
					allianceExp.text = Localization.Get("LB_MAX_LV") ;
				}
				else
				{
					// Fraction of the way to the next level. For example, 250 of 1000 gives 0.25,
					// shown as "25%". The int cast truncates, so 0.999 shows as 99%.
					allianceExpProgress.value = (float)alliance.exp / allianceLevelData.expToLevelUp ;
					int exp = (int)(allianceExpProgress.value * 100) ;
					allianceExp.text = string.Format("{0}%", exp) ;
				}
			}
		}

		if (manageButton != null)
		{
			if (Global.me.myAlliance.IsMyAlliance(alliance))
			{
				manageButton.gameObject.SetActive(true) ;
			}
			else
			{
				manageButton.gameObject.SetActive(false) ;
			}
		}

		// The trophy badge and its count are shown only when the trophy count is positive.
		if(trophy)
		{
			trophy.SetActive(alliance.warTropy>0);
			if(trophy.activeSelf)
			{
				trophyLabel.text = alliance.warTropy.ToString();
			}
		}

		UpdateAbilityList() ;
		InitMemberList () ;
	}
	bool IsManaged()
	{
		return managePopup!=null;
	}
	void HidePopup()
	{
		if (abilityPopup != null && abilityPopup.gameObject.activeSelf)
			abilityPopup.Hide() ;

		if (managePopup != null && managePopup.gameObject.activeSelf)
			managePopup.Hide() ;
	}
	public void Refresh()
	{
		HidePopup() ;
		Show(alliance) ;
	}
	public void Hide()
	{
		HidePopup() ;
		gameObject.SetActive(false) ;
	}
	public void OnClickShowAbility()
	{
		if (alliance != null)
		{
			abilityPopup.Show(alliance.level) ;
		}
	}
	public void OnClickManage()
	{
		managePopup.Show(alliance, gameObject) ;
	}
	void UpdateAbilityList()
	{
		currentAbilityListScrollView.RemoveAll() ;

		AllianceLevelData data = AllianceLevelData.Get(alliance.level) ;
		if (data != null)
		{
			// Rows are filled on demand by index. With a manage popup assigned the rows use the
			// detailed ability item, otherwise the icon item.
			currentAbilityListScrollView.Init(data.abilityList.Count, (item, index) =>
				{
					if (data.abilityList.Valid(index) == true)
					{
						if (IsManaged())
						{
							AllianceAbilityListItem allianceAbilityListItem = item.GetContent<AllianceAbilityListItem>() ;
							if (allianceAbilityListItem != null)
							{
								allianceAbilityListItem.SetData(data.abilityList[index]) ;
							}
						}
						else
						{
							AllianceAbilityIconListItem allianceAbilityIconListItem = item.GetContent<AllianceAbilityIconListItem>() ;
							if (allianceAbilityIconListItem != null)
							{
								allianceAbilityIconListItem.SetData(data.abilityList[index]) ;
							}
						}
					}
				}, null, false) ;
		}

		currentAbilityListScrollView.ResetPosition(true) ;
	}
	void InitMemberList()
	{
		memberScrollView.RemoveAll () ;

		// The scroll view has already been emptied, so a null alliance or member list leaves the
		// member list blank.
		if (alliance == null || alliance.memberList == null)
			return ;

		// Sorts memberList in place. The grade comparison is negated and then negated again on
		// return, so members end in ascending allianceGrade order. Ties go by LoginTime
		// descending, then ShieldLevel descending.
		alliance.memberList.Sort(
			(lhs,rhs) =>
			{
				int comparison = lhs.allianceGrade.CompareTo(rhs.allianceGrade)*-1;
				if(comparison==0)
				{
					comparison = lhs.LoginTime.CompareTo(rhs.LoginTime);
					if(comparison==0)
					{
						comparison = lhs.ShieldLevel.CompareTo(rhs.ShieldLevel);
					}
				}
				return -comparison;
			});

		memberScrollView.Init (alliance.memberList.Count, 
		                       (item, index) => 
		{
			if(alliance.memberList.Valid(index))
			{ 
				AllianceMemberListItem listitem  = item.GetContent<AllianceMemberListItem>();
				// Each row gets this panel's GameObject as its event target, so join decisions
				// made in a row can send Refresh back here.
				listitem.SetData (gameObject, alliance.memberList[index], AllianceMemberListItem.Kind.ForList);
			}
		});
	}
}
