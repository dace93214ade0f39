/*
 * One row in the incoming friend-request list. SetData stores the user and the add and deny
 * callbacks, then fills the row. Accept and deny both send AcceptBuddy, with 0 for accept and 1
 * for deny. AcceptBuddyOk then picks the callback by matching the ids in the server reply against
 * this row's user.
 */
using UnityEngine;
using LitJson;

public class FriendRequestScrollItem : cUIScrollListBase {

	public UITexture icon;
	public UILabel	level;
	public UILabel	nick;
	public UILabel	loginTime;
	
	public GameObject newTier;

	public UserData User
	{
		get
		{
			return user_;
		}
	}

	public delegate void AddDelegate( UserData user );
	public delegate void DenyDelegate( UserData user );

	UserData user_;
	AddDelegate addDelegate_;
	DenyDelegate denyDelegate_;

	public void SetData( UserData user, AddDelegate addDelegate, DenyDelegate denyDelegate )
	{
		user_ = user;
		addDelegate_ = addDelegate;
		denyDelegate_ = denyDelegate;
		
		HeroData heroData = Global.db.GetHeroData( user.HeroId );
		CommonUtil.SetCharacterTexture( icon, heroData, false );
		
		if (newTier) {
			newTier.SetActive(heroData != null && heroData.IsNewTier);
		}
		
		level.text = string.Format( Localization.Get("COMMON_LV"), user.ShieldLevel );
		nick.text = user.nick;

		string diffTime = TimerManager.GetVeryShortRemainTimeString( user.LoginTime );
		loginTime.text = string.Format( Localization.Get("FRIEND_01"), diffTime );
	}

	public void OnClickAdd()
	{
		if (Global.userMgr.IsMax())
		{
			Global.popup.ShowOk( Localization.Get("FRIEND_ERROR_07"), (GameObject)null, string.Empty, NGUIText.Alignment.Automatic );	
		}
		else
		{
			Global.packetTransfer.AcceptBuddy( gameObject, User.userId, 0 );
		}
	}

	public void OnClickDeny()
	{
		// Deny needs confirmation; the popup calls DenyBuddy on this object.
		Global.popup.ShowOkCancel( Localization.Get("FRIEND_15"), gameObject, "DenyBuddy", string.Empty );
	}

	private void DenyBuddy()
	{
		Global.packetTransfer.AcceptBuddy( gameObject, User.userId, 1 );
	}

	public void OnClickVisit()
	{
		Global.packetTransfer.ViewBuddyInfo( gameObject, User.userId );
	}
	
	public void ViewBuddyInfoOK( string text ) {
		
		Global.sceneMgr.SwitchScene( SCENE.UserInfo, false );
		Global.sceneMgr.GetCurrentScene( delegate(GameObject scene) {
			scene.SendMessage("Show", new UserInfoData(User, text));
		});
		
	}

	public void AcceptBuddyOk( string text )
	{
		// All three values stay 0 when the reply lacks the property.
		long addKey = 0;
		long denyKey = 0;
		int   opengHiddenGroup = 0;
		
		// Scans the reply token by token, keeping the last value seen for each of the three
		// properties and skipping all other tokens.
		JsonReader reader = new JsonReader( text );
		while ( reader.Read() )
		{	
			if ( !JsonUtil.IsPropertyToken(reader) )
			{
				continue;
			}
			else if ( JsonUtil.IsPropertyName(reader, "add") ) 
			{
				addKey = JsonUtil.GetValueLong( reader );
			}
			else if ( JsonUtil.IsPropertyName(reader, "deny") )
			{
				denyKey = JsonUtil.GetValueLong( reader );	
			}
			else if ( JsonUtil.IsPropertyName(reader, "openHiddenGroup") )
			{
				opengHiddenGroup = JsonUtil.GetValueInt( reader );
			}
		}
		
		// Add is checked before deny, so if both ids match this user the add path wins; a nonzero
		// openHiddenGroup also raises the hidden stage counter.
		if (addKey == User.userId)
		{
			addDelegate_(User);
			if (opengHiddenGroup != 0)
			{
				Global.me.hiddenStage.Increase();
			}
			Global.nmlog.AcceptRequest(addKey, true);
		}
		else if (denyKey == User.userId)
		{
			denyDelegate_(User);
			Global.nmlog.AcceptRequest(denyKey, false);
		}
		else 
		{
			Debug.LogError( "accept error : " + User.userId, LogFilter.SYSTEM );
		}
	}

	public void AcceptBuddyFail( string errorCode )
	{
		// The error popup's follow-up calls DenyBuddy.
		PacketErrorcode.ShowFriendErrorPopup( errorCode, user_.nick, gameObject, "DenyBuddy" );

		var result = PacketErrorcode.Parse( errorCode );
		// An already-accepted error still runs the add callback and logs the accept as if it had
		// succeeded.
		if( result == PErrorCode.FRIEND_ACCEPT_ALREADY && addDelegate_ != null )
		{
			addDelegate_( User );	
			Global.nmlog.AcceptRequest( User.userId, true );
		}
	}
}
