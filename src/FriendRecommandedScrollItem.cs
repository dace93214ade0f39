/*
 * One row in the recommended-friends list. SetData must run first: it stores the user and the two
 * callbacks the other methods use, then fills the icon, level, nickname and login time. A friend
 * request goes through a confirm popup and then ReqBuddy. The server answer arrives as ReqBuddyOk
 * or ReqBuddyFail, which end in the request callback or the update callback.
 */
using UnityEngine;

public class FriendRecommandedScrollItem : cUIScrollListBase {

	public UITexture icon;
	public UILabel	level;
	public UILabel	nick;
	public UILabel	loginTime;
	
	public GameObject newTier;
	
	public delegate void RequestDelegate( UserData user );
	public delegate void UpdateDelegate();

	UserData user_;
	RequestDelegate requestDelegate_;
	UpdateDelegate updateDelegate_;

	public UserData User
	{
		get
		{
			return user_;
		}
	}

	public void OnClickRequest()
	{
		// When confirmed, the popup calls ReqBuddy on this object.
		Global.popup.ShowOkCancel( string.Format(Localization.Get("FRIEND_06"), user_.nick), gameObject, "ReqBuddy", string.Empty );
	}

	public void ReqBuddy()
	{
		// At the friend limit no request is sent and an error popup is shown instead.
		if (Global.userMgr.IsMax())
		{
			Global.popup.ShowOk( Localization.Get("FRIEND_ERROR_03"), (GameObject)null, string.Empty, NGUIText.Alignment.Automatic );	
		}
		else
		{
			Global.packetTransfer.ReqBuddy( gameObject, user_.userId );
		}
	}

	// 상대에게 요청됨.
	public void ReqBuddyOk( string text )
	{
		long uid = JsonUtil.GetValueLong( text, "buddy" );
		// The reply counts only when its buddy id matches this row's user; otherwise it is logged
		// and no callback runs.
		if ( uid == user_.userId )
		{
			Requested();
			Global.nmlog.FriendRequest(uid);
		}
		else
		{
			Debug.LogError( "not eqqual uid : " + User.userId, LogFilter.SYSTEM );
		}
	}

	public void ReqBuddyFail( string errorCode )
	{
		PErrorCode pErrorCode = PacketErrorcode.Parse( errorCode );
		string methodName = "Requested";
		// If the other user has already sent a request, timer 0 is removed and the popup's
		// follow-up reloads the list; for every other error the follow-up marks this row as
		// requested.
		if ( pErrorCode == PErrorCode.OPPONENT_REQUEST_ALREADY ) {
			methodName = "UpdateList";
			Global.userMgr.RemoveTimer( 0 );
		}
		PacketErrorcode.ShowFriendErrorPopup( errorCode, user_.nick, gameObject, methodName );
	}

	// 실제 요청한 사람
	public void Requested()
	{
		requestDelegate_( user_ );
	}

	public void UpdateList()
	{
		updateDelegate_();
	}

	public void OnClickVisit()
	{
		Global.packetTransfer.ViewBuddyInfo( gameObject, user_.userId );
	}

	public void ViewBuddyInfoOK( string text ) {
		 
		Global.sceneMgr.SwitchScene( SCENE.UserInfo, false );
		Global.sceneMgr.GetCurrentScene( delegate(GameObject scene) {
			scene.SendMessage("Show", new UserInfoData(user_, text));
		});

	}

	public void SetData( UserData user, RequestDelegate requestDelegate, UpdateDelegate updateDelegate )
	{
		user_ = user;
		requestDelegate_ = requestDelegate;
		updateDelegate_  = updateDelegate;

		HeroData heroData = Global.db.GetHeroData( user.HeroId );
		CommonUtil.SetCharacterTexture( icon, heroData, false );

		// newTier is optional, and a missing hero entry hides it.
		if (newTier) {
			newTier.SetActive(heroData != null && heroData.IsNewTier);
		}

		level.text = string.Format( Localization.Get("COMMON_LV"), user.ShieldLevel );
		nick.text = user.nick;

		string diffTime = TimerManager.GetVeryShortRemainTimeString( user.LoginTime );
		loginTime.text = string.Format( Localization.Get("FRIEND_01"), diffTime );
	}
}
