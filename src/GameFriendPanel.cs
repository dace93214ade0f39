/*
 * Base friend panel. It loads the in-game friend list on Start and on each later enable, sorts it
 * by level or by last login, and binds it to a reusable scroll view. UpdateAllGive reschedules
 * itself every second, keeping the give-all button enabled only while some friend with a nickname
 * has a give timer that allows a gift. OnDisable and each UpdateUI cancel those invokes.
 * Subclasses override UpdateList, UpdateUI and GiveBuddyPointAll to use another friend source.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class GameFriendPanel : MonoBehaviour 
{
	public UIReuseScrollView scrollView;
	public UISprite		   sprSortLevel;
	public UISprite		   sprSortLoginTime;
	public UIButton		   allGiveBtn;
	public UILabel			friendNum;
	public Transform buddyPointIcon;
	public GameObject		   weChatInviteBtn;

	/// <summary>
	/// Both orders start descending; a flag flips only when its sort button is pressed while that
	/// sort is already selected.
	/// </summary>
	private bool sortLevelAsc = false;
	private bool sortLoginTimeAsc = false;
	protected List<UserData> userList = new List<UserData>();
	bool IsStarted = false;

	/// <summary>
	/// true sorts by level, false by login time.
	/// </summary>
	bool sortLevel = true;

	protected virtual void Start()
	{
		UpdateList();
		IsStarted = true;
	}
	
	void OnEnable()
	{
		if (IsStarted)
		{
			UpdateList();
		}
	}
	
	void OnDisable()
	{
		CancelInvoke();
	}
	
	protected virtual void UpdateList()
	{
		userList.Clear();
		// Disabled while loading; UpdateUI sets it again once the data arrives.
		allGiveBtn.isEnabled = false;
		Global.userMgr.GetUserList(USER_STATE.FRIEND, delegate (List<UserData> friendUsers)
		{
			userList.AddRange(friendUsers);
			UpdateUI();
		});
	}
	
	protected virtual void UpdateUI()
	{
		Sort();
		scrollView.Init(userList.Count, delegate(UIListItem item, int index) {

			if (Extensions.Valid(userList, index))
			{
				GameFriendScrollItem content = item.GetContent<GameFriendScrollItem>();
				if (content != null)
				{
					content.SetData(userList[index], delegate (UserData user)
					                {
										OnRemoveUser(user);
					                },
					                delegate(string text) {
										UpdateAllGive_internal();
					                }
					);
				}
			}
		}, null, false);
		
		// Cancels the pending self-invoke before UpdateAllGive schedules a new one, so only one
		// one-second loop runs.
		CancelInvoke();
		UpdateAllGive();
		UpdateFriendNum();
	}
	
	void UpdateFriendNum()
	{
		if( null != friendNum )
		{
			friendNum.text = string.Format("{0} / {1}", userList.Count, Global.constant.FriendMax);
		}
	}
	
	void OnRemoveUser(UserData user)
	{
		// Removes the user from the manager and from the local list, then removes only the
		// matching scroll row, so the rest of the view is not rebuilt.
		Global.userMgr.RemoveUser(user);
		userList.Remove(user);		
		UpdateFriendNum();

		List<UIListItem> itemList = scrollView.mList;		
		for (int i = itemList.Count, num = 0; num < i; ++num)
		{
			UIListItem item = itemList[num];
			GameFriendScrollItem gfItem = item.GetContent<GameFriendScrollItem>();
			if (gfItem.User.userId == user.userId)
			{
				scrollView.RemoveItem(item);
				break;
			}
		}
	}
	
	protected void Sort()
	{
		if (sortLevel) {
			SortLevel();
		}
		else {
			SortLoginTime();	
		}
	}

	public void SortLevel()
	{
		// Example, descending: levels 3, 10, 7 sort to 10, 7, 3; pressing the level button again
		// flips this to 3, 7, 10.
		userList.Sort( delegate( UserData lhs, UserData rhs ) {
			int diff = lhs.ShieldLevel.CompareTo( rhs.ShieldLevel );
			
			if (!sortLevelAsc)
				diff = -diff;
			
			return diff;
		});
	}
	
	public void SortLoginTime()
	{
		userList.Sort( delegate( UserData lhs, UserData rhs ) {
			int diff = lhs.LoginTime.CompareTo( rhs.LoginTime );
			
			if (!sortLoginTimeAsc)
				diff = -diff;
			
			return diff;
		});
	}
	
	public void OnClickSortLevel()
	{
		// The first press on a sort only switches to it and keeps its last direction; later
		// presses flip the direction and the arrow sprite.
		if (sortLevel)
		{
			sortLevelAsc = !sortLevelAsc; 
			sprSortLevel.flip = sortLevelAsc ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
		}
		else
		{
			sortLevel = true;
		}
		Sort();
		scrollView.Refresh();
	}
	
	public void OnClickSortLoginTime()
	{
		if (!sortLevel)
		{
			sortLoginTimeAsc = !sortLoginTimeAsc;
			sprSortLoginTime.flip = sortLoginTimeAsc ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
		}
		else
		{
			sortLevel = false;
		}
		Sort();
		scrollView.Refresh();
	}

	public void OnClickGiveBuddyPointAll()
	{
		// Nothing happens when no friend can receive a gift; at or above the friendship point max
		// a different confirmation is shown, and either popup calls GiveBuddyPointAll on confirm.
		if( !EnableAllPoint() ) return;
		if (Global.me.FriendshipPoint >= Global.constant.FriendshipPointMax)
		{
			Global.popup.ShowOkCancel( string.Format(Localization.Get("FRIEND_13"), Global.constant.FriendshipPointMax ), gameObject, "GiveBuddyPointAll", string.Empty );
		}
		else
		{
			Global.popup.ShowOkCancel( Localization.Get("FRIEND_05"), gameObject, "GiveBuddyPointAll", string.Empty );		
		}
	}
	
	public virtual void GiveBuddyPointAll()
	{
		Global.packetTransfer.GiveBuddyPoint( gameObject, -1 );
	}

	private void EarnBuddyPoint(int point) 
	{
		EarnBuddyPointtAlarmUI.Show(point, 0, buddyPointIcon.position);
	}

	public void GiveBuddyPointOk( string text )
	{
		// A positive ePt value is shown through the earn alarm at the buddy point icon.
		int ePt = JsonUtil.GetValueInt(text, "ePt");
		if (ePt > 0) {
			EarnBuddyPoint(ePt);
		}
		UpdateAllGive_internal();
	}

	public void UpdateAllGive()
	{
		UpdateAllGive_internal();
		// Re-arms itself every second until CancelInvoke runs.
		base.Invoke("UpdateAllGive", 1f);
	}

	public void UpdateAllGive_internal()
	{
		allGiveBtn.isEnabled = EnableAllPoint();
	}

	public int GetAllEarningPoint()
	{

		// Adds one FRIEND_POINT_SEND for each friend with a nickname whose give timer allows a
		// gift; for example, 3 such friends and a value of 10 give 30.
		int defaultEarn = Global.constant.FRIEND_POINT_SEND;

		int ret = 0;
		
		for( int i =0; i<userList.Count; i++ )
		{
			UserData user = userList[i];

			if (string.IsNullOrEmpty(user.nick))
				continue;

			if( !user.nextGivenTimer.CheckRemainTime() )
				continue;

			ret += (defaultEarn);
		}

		return ret;
	}

	public bool EnableAllPoint()
	{
		for( int i =0; i<userList.Count; i++ )
		{
			UserData user = userList[i];
			
			// Rows without a nickname never count toward enabling give-all.
			if (string.IsNullOrEmpty(user.nick))
				continue;

			if( !user.nextGivenTimer.CheckRemainTime() )
				continue;

			return true;

		}

		return false;
	}
}
