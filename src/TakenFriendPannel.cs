/*
 * Lists friends who can be taken along, lets the player pick one, and shows the pick's nickname
 * and hero. UpdateList clears the list and asks for SNS friends and game friends, and
 * OnReceiveUserList merges both replies. Once both are in, and only if UserManager.IsTaken rejects
 * the merged list, up to three takeable recommended users are added; UpdateUI then sorts, may
 * preselect, and binds the reuse scroll view. takenUser is the shared selection: OnSelected
 * toggles it, and UpdateSelectUser drops it when it is no longer listed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TakenFriendPannel : MonoBehaviour
{
	public UIReuseScrollView scrollview;
	public UILabel selectNick;
	public GameObject scrollviewRightAnchor;
	public UIWidget scrollviewBg;
	public UISprite arrowSprite;
	public BoxCollider2D collider;

	private bool isStarted = false;
	private List<UserData> userList_ = new List<UserData>();
	private UserData takenUser = null;
	private bool isExtend = false;

	private bool snsUserReceived = false;
	private bool userReceived = false;

	[HideInInspector]
	public Vector3 listItemScale = Vector3.one;

	public long TakenUserId
	{
		get { return takenUser == null ? 0 : takenUser.userId; }
	}

	void Start()
	{
		isStarted = true;
		selectNick.text = Localization.Get("FRIEND_07");
		UpdateList(true);

		// 해상도 변경 버그 수정.
		Global.Event.addEventListener(CUSTOM_EVENT.RESOLUTION_CHANGED, this.gameObject, "OnResolutionChanged", 9999999);
	}

	void OnEnable()
	{
		// The first load happens in Start; each later enable reloads without forcing a selection.
		if(isStarted)
		{
			UpdateList(false);
		}
	}
	
	void UpdateList(bool forceSelect = false)
	{
		userList_.Clear();
		userReceived = false;
		snsUserReceived = false;

		Global.userMgr.GetSNSUserList((List<UserData> friendUsers) => {
			OnReceiveUserList(friendUsers, true, forceSelect);
		});

		Global.userMgr.GetUserList(USER_STATE.FRIEND, (List<UserData> friendUsers) => {
			OnReceiveUserList(friendUsers, false, forceSelect);
		});
	}

	void OnReceiveUserList(List<UserData> friendUsers, bool snsUser, bool forceSelect)
	{
		if(snsUser)
		{
			snsUserReceived = true;
		}
		else
		{
			userReceived = true;
		}

		userList_.AddRange(friendUsers);

		// Each reply sets its own flag and appends to userList_, so the rest runs once both lists
		// are in, whichever arrives first.
		if(userReceived == false || snsUserReceived == false)
		{
			return;
		}

		if(UserManager.IsTaken(userList_))
		{
			UpdateUI(forceSelect);
		}
		else
		{
			Global.userMgr.GetUserList(USER_STATE.RECOMMANDED,
			                           (List<UserData> users) => {

				int count = 0;

				// Recommended users are ranked by hero level from high to low, with ties broken by
				// lower userId; e.g. level 50 id 9, level 50 id 3 and level 40 id 7 come out as id
				// 3, id 9, id 7. Non-takeable users are skipped without counting toward the three.
				users.Sort((lhs, rhs) => {
					if(lhs.HeroLevel != rhs.HeroLevel)
						return rhs.HeroLevel.CompareTo(lhs.HeroLevel);

					return lhs.userId.CompareTo(rhs.userId);
				});

				foreach(UserData user in users)
				{
					if(user.IsTaken)
					{
						userList_.Add(user);
						
						++count;
						if(count >= 3)
						{
							break;
						}
					}
				}

				UpdateUI(forceSelect);
			});
		}
	}

	void UpdateUI(bool forceSelect)
	{
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_STAGE_NORMAL))
			Global.Tutorial.UI.EnableCollision(false);

		Sort();

		// Preselects the first entry only when asked to, when that entry is takeable (after Sort
		// this means some entry is), and when the stage 2 tutorial step is cleared.
		if(forceSelect &&
			userList_.Count > 0 &&
			userList_[0].IsTaken &&
		   Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_2))
		{
			takenUser = userList_[0];
		}

		// UpdateSelectUser
		UpdateSelectUser();

		scrollview.Init(userList_.Count,
		                (item, index) => {
			
			item.Target.transform.localScale = listItemScale;

			if (userList_.Valid(index) == true)
			{
				var ItemComponent = item.GetContent<TakenFriendScrollItem>();
				if (ItemComponent != null)
				{
					ItemComponent.SetData(userList_[index], (user) => { OnSelected(user);}, userList_[index] == takenUser);
				}
			}
		}, null, false);
	}

	void Sort()
	{
		// 정렬 (Taken On 부터 내림차순)
		userList_.Sort((lhs, rhs) => {
			if(lhs.IsTaken != rhs.IsTaken)
				return rhs.IsTaken.CompareTo(lhs.IsTaken);

			return rhs.HeroLevel.CompareTo(lhs.HeroLevel);
		});
	}

	void OnSelected(UserData user)
	{
		if (takenUser == user)
		{
			takenUser = null;
		}
		else
		{
			takenUser = user;
		}
		
		UpdateSelectUser();
		scrollview.Refresh();
	}

	int GetSelectIndex()
	{
		for (int i = 0, count = userList_.Count; i < count; i++)
		{
			if (userList_[i] == takenUser)
				return i;
		}

		return -1;
	}

	void UpdateSelectUser()
	{
		// Drops a selection whose user is no longer in the list, for example after the list is
		// rebuilt, and falls back to the FRIEND_07 prompt.
		if(takenUser == null || !userList_.Contains(takenUser))
		{
			selectNick.text = Localization.Get("FRIEND_07");
			takenUser = null;
		}
		else
		{
			selectNick.text = string.Format(Localization.Get("FRIEND_11"),
			                                takenUser.nick,
			                                takenUser.heroName);
		}
	}

	public void ResetTakenUser()
	{
		takenUser = null;
	}

	public void OnTakenError()
	{
		if(takenUser != null)
		{
			takenUser.OnTakenError();
			UpdateList();
		}
	}

	public void OnClickExtend()
	{
		SetExtend(!isExtend);
	}

	void SetExtend(bool extend)
	{
		if (isExtend == extend)
			return;

		// 방패 방향 처리
		isExtend = extend;

		arrowSprite.cachedTransform.SetLocalScaleX(isExtend ? -1f : 1f);

		
		// The collapsed width is 172 and the extended width is 172 + 1330 = 1502. The collider
		// takes the same width and is centred at width / 2 with integer division (86 or 751), so
		// it spans from the local origin to the right.
		int width = 172;
		
		if(isExtend)
		{
			width += 1330;
		}
		
		scrollviewBg.width = width;
		UIRect rectScroll = scrollview.gameObject.GetComponent<UIRect>();
		rectScroll.Update();

		collider.size = new Vector2(width, collider.size.y);
		collider.center = new Vector2(width / 2, 0);

		scrollview.Resize();
	}

	public void GetTakenUserIds(ref List<long> takenUserIds)
	{
		if (userList_ == null || userList_.Count <= 0)
			return;

		for (int i = 0; i < userList_.Count; ++i)
		{
			// Appends the id of every listed non-null user, not only the selected one, and does
			// not clear the caller's list first.
			if (userList_[i] == null)
				continue;

			takenUserIds.Add(userList_[i].userId);
		}
	}

	//해상도 변경 버그 수정
	void OnResolutionChanged()
	{
		scrollview.gameObject.SetActive(false);
		scrollview.gameObject.SetActive(true);
	}
}
