/*
 * Shows an alliance's member list, or its list of join applicants, in a reusable scroll view,
 * along with the player's contribution progress. Show resets the sort buttons and clears the list,
 * then fills memberList. Members come straight from the alliance data, while applicants are
 * fetched from the server and added when the reply arrives. Each sort handler reorders memberList
 * in place and rebuilds the scroll view through InitMemberList. Because the list is shared, any
 * later sort works on whatever the last Show or reply put there.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceMemberPanel : MonoBehaviour
{
	public UILabel memberCount;
	public UIReuseScrollView scrollView;
	public AllianceMenuPopup menuPopup;
	public SortButton sortByLevelButton;
	public SortButton sortByGradeButton;
	public SortButton sortByLoginTimeButton;
	public SortButton sortByContributionButton;	
	public UISlider sliderContributionAccum;
	public UILabel labelSliderContributionAccum;

	/// <summary>
	/// Kept so that Refresh can call Show again with the same arguments.
	/// </summary>
	AllianceInfo alliance;
	AllianceMemberListItem.Kind kind;
	/// <summary>
	/// The one list that every sort reorders and that the scroll view reads by index; it is cleared
	/// on each Show.
	/// </summary>
	List<UserData> memberList = new List<UserData>();
	
	/// <summary>
	/// With a null alliance, the method stores the null and returns before activating the panel, so
	/// the panel keeps whatever it showed before.
	/// </summary>
	public void Show(AllianceInfo alliance, AllianceMemberListItem.Kind kind)
	{
		HidePopup();
		
		this.alliance = alliance;
		if (alliance == null)
		{
			return;
		}
		
		this.kind = kind;
		
		gameObject.SetActive(true);
		sortByLevelButton.SetData(false);
		sortByGradeButton.SetData(false);
		sortByLoginTimeButton.SetData(false);
		sortByContributionButton.SetData(false);
		
		memberList.Clear();
		scrollView.RemoveAll();

		// Applicants are not held locally, so the count stays blank and the list stays empty until
		// the server reply reaches GetAllianceAwaiterListOk.
		if (kind == AllianceMemberListItem.Kind.ForJoin)
		{
			memberCount.text = string.Empty;
			Global.packetTransfer.GetAllianceAwaiterList(gameObject, alliance.id);
		}
		else
		{
			memberList.AddRange(alliance.memberList);
			memberCount.text = string.Format("{0} / {1}", alliance.currentNum, alliance.maxNum);
			// The member view opens sorted by daily contribution, highest first, and rows are told
			// to show contribution.
			OnClickSortByContribution(false);
		}
		
		int total = Global.me.allianceContributionAccum;
		int maxNum = AllianceExpRewardData.GetContributionAccumForNextReward(total);
		
		if (sliderContributionAccum != null)
		{
			// The slider shows progress toward the next contribution reward. For example, total
			// 150 and maxNum 400 give a fill of 0.375. When maxNum is zero or less, the slider is
			// shown full and the label shows only the total.
			if (maxNum > 0)
			{
				sliderContributionAccum.value = (float)total / maxNum;
			}
			else
			{
				sliderContributionAccum.value = 1f;
			}
		}
		
		if (labelSliderContributionAccum != null)
		{
			if (maxNum > 0)
			{
				labelSliderContributionAccum.text = string.Format(Localization.Get("ALLIANCE_43"), total, maxNum);
			}
			else
			{
				labelSliderContributionAccum.text = total.ToString();
			}
		}
	}
   
	private void HidePopup()
	{
		if (menuPopup != null && menuPopup.gameObject.activeSelf)
		{
			menuPopup.Hide();
		}
	}

	public void Hide()
	{
		HidePopup();
		gameObject.SetActive(false);
	}
	
	public void Refresh()
	{
		HidePopup();
		Show(alliance, kind);
	}
	
	public void OnClickSortByLevel(bool ascending)
	{
		// When levels differ, the result is flipped for descending order. Ties return early, so
		// the fallback keys (higher daily contribution, then grade, then login time) keep the same
		// order whatever the ascending flag is.
		memberList.Sort((UserData lhs, UserData rhs) =>
		{
			int ret = lhs.ShieldLevel.CompareTo(rhs.ShieldLevel);
			if (ret == 0)
			{
				ret = rhs.allianceContributionDaily.CompareTo(lhs.allianceContributionDaily);
				if (ret == 0)
				{
					ret = lhs.allianceGrade.CompareTo(rhs.allianceGrade);
					if (ret == 0)
					{
						ret = lhs.LoginTime.CompareTo(rhs.LoginTime);
					}
				}				
				return ret;
			}
			if (ascending)
			{
				return ret;
			}
			
			return -ret;
		});
		
		InitMemberList(kind);
	}
	
	public void OnClickSortLoginTime(bool ascending)
	{
		memberList.Sort((UserData lhs, UserData rhs) =>
		{
			int ret = lhs.LoginTime.CompareTo(rhs.LoginTime);
			if (ret == 0)
			{
				ret = rhs.allianceContributionDaily.CompareTo(lhs.allianceContributionDaily);
				if (ret == 0)
				{
					ret = lhs.allianceGrade.CompareTo(rhs.allianceGrade);
					if (ret == 0)
					{
						ret = rhs.ShieldLevel.CompareTo(lhs.ShieldLevel);
					}
				}
				return ret;
			}
			if (ascending)
			{
				return ret;
			}
			
			return -ret;
		});
		
		InitMemberList(kind);
	}
	
	public void OnClickSortByGrade(bool ascending)
	{
		// The primary key compares rhs to lhs, so ascending=true puts higher grade values first.
		// With grades 1 and 3, ret is 1 and 3 comes first; with false, as used for applicants, 1
		// comes first.
		memberList.Sort((UserData lhs, UserData rhs) =>
		{
			int ret = rhs.allianceGrade.CompareTo(lhs.allianceGrade);
			if (ret == 0)
			{
				ret = rhs.allianceContributionDaily.CompareTo(lhs.allianceContributionDaily);
				if (ret == 0)
				{
					ret = lhs.LoginTime.CompareTo(rhs.LoginTime);
					if (ret == 0)
					{
						ret = rhs.ShieldLevel.CompareTo(lhs.ShieldLevel);
					}
				}
				return ret;
			}
			if (ascending)
			{
				return ret;
			}
			
			return -ret;
		});
		
		InitMemberList(kind);
	}
	
	public void OnClickSortByContribution(bool ascending)
	{
		// Passing false negates the primary result, so higher daily contribution comes first.
		// Equal contributions fall back to grade, then login time, then higher level first, and
		// this does not depend on the flag.
		memberList.Sort((UserData lhs, UserData rhs) =>
		{
			int ret = lhs.allianceContributionDaily.CompareTo(rhs.allianceContributionDaily);
			if (ret == 0)
			{
				ret = lhs.allianceGrade.CompareTo(rhs.allianceGrade);
				if (ret == 0)
				{
					ret = lhs.LoginTime.CompareTo(rhs.LoginTime);
					if (ret == 0)
					{
						ret = rhs.ShieldLevel.CompareTo(lhs.ShieldLevel);
					}
				}
				return ret;
			}
			if (ascending)
			{
				return ret;
			}
			
			return -ret;
		});
		
		InitMemberList(kind, true);
	}
	
	public void OnClickShowContributionReward()
	{
		AllianceContributionRewardPopup.Show();
	}
	
	/// <summary>
	/// An empty list returns before Init, so the scroll view stays as Show's RemoveAll left it. The
	/// parameter shadows the field, and the flag is passed on to every row.
	/// </summary>
	void InitMemberList(AllianceMemberListItem.Kind kind, bool sortByContribution = false)
	{
		if (memberList.Count == 0)
		{
			return;
		}
		
		List<UserData> _memberList = memberList;

		scrollView.Init(_memberList.Count, delegate (UIListItem item, int index) {
			// The row callback checks the index against the captured list before reading it, so an
			// out-of-range index leaves the row untouched.
			if (_memberList.Valid(index))
			{
				AllianceMemberListItem content = item.GetContent<AllianceMemberListItem>();
				content.SetData(gameObject, _memberList[index], kind, menuPopup, sortByContribution);
			}
		});
	}
    
	/// <summary>
	/// Handles the applicant-list reply requested in Show's ForJoin branch. The count is shown
	/// against the configured receive limit rather than the alliance size, and the list opens in
	/// grade order with lower grade values first.
	/// </summary>
	void GetAllianceAwaiterListOk()
	{
		if(alliance.awaiterList != null)
		{
			memberList.AddRange(alliance.awaiterList);
		}
		else
		{
			memberList.Clear();
		}
		memberCount.text = string.Format("{0} / {1}", memberList.Count, Global.constant.ALLIANCE_RECEIVE_MAX);
		OnClickSortByGrade(false);
	}	
}
