/*
 * Shows one row of a scroll list as either a friend entry or a mission entry, depending on whether
 * the given UserData has a nickname. For a friend, SetData stores the user and two owner
 * callbacks. It then fills in the profile, level, login time and VIP details, and starts
 * UpdateBuddyPoint, a loop that reschedules itself every second and switches the give-point button
 * on the user's nextGivenTimer. The buttons send requests through Global.packetTransfer with this
 * gameObject, and the Ok and Fail methods handle each request's outcome through the stored
 * callbacks. For a mission, the user id is read as a mission id.
 */
using UnityEngine;

public class GameFriendScrollItem : cUIScrollListBase
{
    public delegate void DeleteDelegate(UserData user);
    public delegate void GivePointDelegate(string text);

    public GameObject friendInfo;
    public GameObject missionInfo;

    public UITexture icon;
    public UILabel level;
    public UILabel nick;
    public UILabel loginTime;
    public UILabel buddyPointLabel;
    public UIButton buddyPointBtn;
    public GameObject buddyIcon;
    public GameObject deleteButton;
    public Transform buddyPointIcon; // 우정 포인트 연출을 위해서
    public GameObject vipInfo; // VIP 정보
    public UILabel lbVIP;  // VIP 문구
    public GameObject newTier;

    public UILabel descLabel;
    public UILabel progressLabel;
    public ItemIcon itemIcon;
    public UIButton claimBtn;

    DeleteDelegate deleteDelegate_;
    GivePointDelegate givePointDelegate_;
    UserData user_;

    public UserData User
    {
        get { return user_; }
    }

    /// <summary>
    /// Any pending Invoke is cancelled before restarting, so that only one once-per-second
    /// UpdateBuddyPoint chain runs for this row.
    /// </summary>
    void OnEnable()
    {
        CancelInvoke();
        UpdateBuddyPoint();
    }

    void OnDisable ()
    {
        CancelInvoke();
    }

    void EarnBuddyPoint(int point)
    {
        EarnBuddyPointtAlarmUI.Show(point, 1, buddyPointIcon.position);
    }

    public void SetData(UserData user, DeleteDelegate deleteDelegate, GivePointDelegate givePointDelegate)
    {
        // A null or empty nick marks a mission entry. Its userId is cast to int and used as the
        // mission id.
        if (!string.IsNullOrEmpty(user.nick))
        {
            UpdateFriendInfo(user, deleteDelegate, givePointDelegate);
        }
        else
        {
            UpdateMissionInfo((int)user.userId);
        }
    }

    void UpdateFriendInfo(UserData user, DeleteDelegate deleteDelegate, GivePointDelegate givePointDelegate)
    {
        friendInfo.SetActive(true);
        missionInfo.SetActive(false);

        user_ = user;
        deleteDelegate_ = deleteDelegate;
        givePointDelegate_ = givePointDelegate;

        CommonUtil.SetProfileImage(icon, newTier, user);
        level.text = string.Format(Localization.Get("COMMON_LV"), user.ShieldLevel);

        // A real friend shows both names, for example "Alpha (Beta)", where Alpha is the user nick
        // and Beta is the friendData nickName.
        if (user.IsRealFriend)
            nick.text = string.Format("{0} ({1})", user.nick, user.friendData.nickName);
        else
            nick.text = user.nick;

        string lastLoginTime = TimerManager.GetVeryShortRemainTimeString(user.LoginTime);
        loginTime.text = string.Format(Localization.Get("FRIEND_01"), lastLoginTime);

        // The delete and give-point buttons are shown only for users who are not real friends.
        deleteButton.SetActive(!user.IsRealFriend);
        buddyPointBtn.gameObject.SetActive(!user.IsRealFriend);

        // A recycled row is rebound to a new user here, so the old timer chain is cancelled before
        // a new one starts.
        CancelInvoke();
        UpdateBuddyPoint();

        // vipInfo and lbVIP are optional. The VIP marker appears only for a VIP level above zero.
        if (vipInfo)
        {
            vipInfo.SetActive(user.VipLevel > 0);
            if (lbVIP)
            {
                lbVIP.text = string.Format("{0} {1}", Localization.Get("VIP_1"), user.VipLevel);
            }
        }
    }

    void UpdateMissionInfo(int missionId)
    {
        friendInfo.SetActive(false);
        missionInfo.SetActive(true);

        // If the player has this mission, the row shows the accumulated count and enables claiming
        // only in ACHIEVE status. Otherwise it falls back to the database definition, showing
        // "0/total" with claiming disabled. Only the first reward is shown in either case.
        MyMission myMission = Global.me.FindMission(missionId);
        if (myMission != null)
        {
            descLabel.text = myMission.data.desc;
            progressLabel.text = string.Format("{0}/{1}", myMission.accumulationCount, myMission.data.total);
            itemIcon.Init(myMission.data.rewards[0], false);
            claimBtn.isEnabled = myMission.status == MISSION_STATUS.ACHIEVE;
        }
        else
        {
            MissionData missionData = Global.db.GetMissionData(missionId);
            descLabel.text = missionData.desc;
            progressLabel.text = string.Format("0/{0}", missionData.total);
            itemIcon.Init(missionData.rewards[0], false);
            claimBtn.isEnabled = false;
        }
    }

    public void OnClickDelete()
    {
        // Once today's deletions reach the daily maximum, only an error is shown. Otherwise the
        // confirm text shows the deletions left: with a maximum of 10 and 3 used, it shows 7 of
        // 10.
        if (Global.me.deleteBuddyCount >= Global.constant.FRIEND_DELETE_DAILY_MAX)
        {
            Global.popup.ShowOk(string.Format(Localization.Get("FRIEND_ERROR_02"), Global.constant.FRIEND_DELETE_DAILY_MAX), null);
            return;
        }

        Global.popup.ShowOkCancel(
            string.Format("{0}\n{1}", Localization.Get("FRIEND_14"),
                string.Format(Localization.Get("Friend_Delete"), Global.constant.FRIEND_DELETE_DAILY_MAX - Global.me.deleteBuddyCount, Global.constant.FRIEND_DELETE_DAILY_MAX)), DeleteBuddy);
    }

    void DeleteBuddy()
    {
        Global.packetTransfer.DeleteBuddy(gameObject, user_.userId);
    }

    public void DeleteBuddyOk(long deleteBuddy)
    {
        // The row is removed through the owner callback only if the deleted id returned matches
        // this row's user. On a mismatch the row stays and the error is logged.
        if (deleteBuddy == user_.userId)
        {
            deleteDelegate_(user_);
        }
        else
        {
            Debug.LogError(string.Format("DeleteBuddyOk - client : {0} server : {1}", user_.userId, deleteBuddy), LogFilter.SYSTEM);
        }
    }

    public void DeleteBuddyFail(string errorCode)
    {
        PacketErrorcode.ShowFriendErrorPopup(errorCode, user_.nick);
    }

    public void OnClickGiveBuddyPoint()
    {
        // At or above the friendship point cap, the player must confirm first. The popup is given
        // this object and the method name "GiveBuddyPoint" to call after OK.
        if (Global.me.FriendshipPoint >= Global.constant.FriendshipPointMax)
        {
            Global.popup.ShowOkCancel (string.Format (Localization.Get ("FRIEND_13"), Global.constant.FriendshipPointMax), gameObject, "GiveBuddyPoint");
        }
        else
        {
            GiveBuddyPoint();
        }
    }

    void GiveBuddyPoint()
    {
        // Other friends are addressed by numeric id, and real friends by the same id as a string.
        if (!user_.IsRealFriend)
            Global.packetTransfer.GiveBuddyPoint(gameObject, user_.userId);
        else
            Global.packetTransfer.GiveSNSBuddyPoint(gameObject, user_.userId.ToString());
    }

    public void GiveBuddyPointOk(string text)
    {
        // The points gained are read from the "ePt" field, and only a positive amount is animated
        // at the icon. The raw response then goes to the owner, and the button refreshes at once
        // rather than on the next tick.
        int gainedPoint = JsonUtil.GetValueInt(text, "ePt");
        if (gainedPoint > 0)
        {
            EarnBuddyPoint(gainedPoint);
        }

        givePointDelegate_(text);
        UpdateBuddyPoint();
    }

    public void GiveBuddyPointFail(string errorCode)
    {
        // If the friend was already deleted, the row is removed through the delete callback and a
        // message is shown. Any other error gets the generic error popup.
        if (PacketErrorcode.Parse(errorCode) == PErrorCode.GIVEPOINT_DEL_FRIEND)
        {
            deleteDelegate_(user_);
            Global.popup.ShowOk(Localization.Get("LB_ERR_DEL_FRIEND"), null);
        }
        else
        {
            Global.popup.ShowError4(errorCode);
        }
    }

    public void UpdateBuddyPoint()
    {
        // Elapse advances the timer. A true CheckRemainTime re-enables the button, and a false one
        // shows the remaining time. Widgets are written only when the state or the text actually
        // changes.
        if (user_ != null)
        {
            user_.nextGivenTimer.Elapse();
            if (user_.nextGivenTimer.CheckRemainTime())
            {
                if (!buddyPointBtn.isEnabled)
                {
                    buddyPointLabel.text = string.Empty;
                    buddyPointBtn.isEnabled = true;
                    buddyIcon.SetActive(true);
                }
            }
            else
            {
                string time = TimerManager.GetVeryShortRemainTimeString((long) user_.nextGivenTimer.remainSecond);

                if (buddyPointLabel.text != time)
                {
                    buddyPointLabel.text = time;
                    buddyPointBtn.isEnabled = false;
                    buddyIcon.SetActive(false);
                }
            }
        }

        // The call reschedules itself even when no user is set, so the loop continues until
        // CancelInvoke stops it.
        Invoke("UpdateBuddyPoint", 1.0f);
    }

    public void OnClickVisit()
    {
        Global.packetTransfer.ViewBuddyInfo(gameObject, User.userId);
    }

    public void ViewBuddyInfoOK(string text)
    {
        Global.sceneMgr.SwitchScene(SCENE.UserInfo, false);

        // The user info scene receives "Show" with this user and the response text once the
        // switched scene is available.
        Global.sceneMgr.GetCurrentScene((scene) =>
            {
                scene.SendMessage("Show", new UserInfoData(User, text));
            }
        );
    }

    public void OnClickClaim()
    {
        // The claim button opens the mission list, selects the event category and rebuilds the
        // layout.
        Global.sceneMgr.SwitchScene(SCENE.MissionList, false);

        Global.sceneMgr.GetCurrentScene((scene) =>
            {
                scene.SendMessage("SelectCategory", MISSION_CATEGORY.EVENT, SendMessageOptions.DontRequireReceiver);
                scene.SendMessage("InitLayout", SendMessageOptions.DontRequireReceiver);
            }
        );
    }
}
