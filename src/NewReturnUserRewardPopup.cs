/*
 * Attendance reward popup for new or returning users. ParseEndTime reads a server JSON object,
 * stores today's attendance count on the player's attendance data according to userType, and
 * returns an end timer. Show later reads those counts, preferring the new-user count, and either
 * opens the prefab with the matching reward list or calls the close delegate at once. ShowContants
 * fills an already placed root instead of opening a popup. Both paths share SetContent, which
 * binds one reward slot per list entry.
 */
using LitJson;

using System.Collections.Generic;
using UnityEngine;


public class NewReturnUserRewardPopup : PopupBase {
    public UILabel labelTitle;
    public AttendRewardSlot[] rewardDays;
    public GameObject root;


    /// <summary>
    /// Clears the random-pick table when the popup is destroyed, but skips this while the game is
    /// quitting.
    /// </summary>
    void OnDestroy() {
        if (Global.isQuit)
            return;

        Global.db.ClearRandomPickTable();
    }

    /// <summary>
    /// Reads property by property until the object's closing token and ignores unknown names. An et
    /// of zero or less leaves the result null. The count is applied after the loop, so property
    /// order does not matter. userType 1 writes rc to the return-user count, userType 2 writes it
    /// to the new-user count, and any other value drops it. For example, {userType:2, rc:3} sets
    /// newUserDayCount to 3.
    /// </summary>
    public static TimerData ParseEndTime(JsonReader reader) {
        int userType = 0;
        int todayCount = 0;
        TimerData endTime = null;

        while (reader.Read()) {
            if (reader.Token == JsonToken.ObjectEnd){
                break;
            }
            
            if (reader.Token == JsonToken.PropertyName) {
                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("et")) {
                    long et = JsonUtil.GetValueLong(reader);

                    if (et > 0L) {
                        endTime = new TimerData();
                        endTime.Setup(WWWUtil.now, et, false);
                    }
                }
                else if (propertyName.Equals("userType")) {
                    userType = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("rc")) {
                    todayCount = JsonUtil.GetValueInt(reader);
                }
            }
        }

        switch(userType){
        case 1:
            Global.me.attendance.returnUserDayCount = todayCount;
            break;
        case 2:
            Global.me.attendance.newUserDayCount = todayCount;
            break;
        }

        return endTime;
    }

    /// <summary>
    /// Returns whether the popup opened. When both counts are positive, the new-user count wins.
    /// The close delegate still runs when nothing is shown. A count beyond the list, such as day 5
    /// with a 4-entry list, is rejected like zero.
    /// </summary>
    public static bool Show(OnDelegate _onCloseDelegate) {
        int todayCount = 0;
        ATTENDANCE_TYPE popuptype = ATTENDANCE_TYPE.None;
        List<AttendData> dataList = new List<AttendData>();

        if (Global.me.attendance.newUserDayCount > 0) {
            todayCount = Global.me.attendance.newUserDayCount;
            popuptype = ATTENDANCE_TYPE.byNewUser;
            dataList = Global.db.attendNewUserList;
        }
        else{
            if (Global.me.attendance.returnUserDayCount > 0) {
                todayCount = Global.me.attendance.returnUserDayCount;
                popuptype = ATTENDANCE_TYPE.byReturnUser;
                dataList = Global.db.attendReturnUserList;
            }
        }

        if (popuptype == ATTENDANCE_TYPE.None || todayCount > dataList.Count || todayCount <= 0) {
            if(_onCloseDelegate != null)
                _onCloseDelegate();
            return false;
        }

        NewReturnUserRewardPopup popup = Global.GetPrefab<NewReturnUserRewardPopup>();
        popup.Show(popuptype, todayCount, dataList, _onCloseDelegate);

        return true;
    }

    /// <summary>
    /// Used when the content is embedded rather than opened as a popup. It does nothing without
    /// root, and it hides root for the same invalid cases that Show rejects.
    /// </summary>
    public void ShowContants(ATTENDANCE_TYPE popupType, int todayCount, List<AttendData> dataList) {
        
        if (root == null) {
            return;
        }

        if (popupType == ATTENDANCE_TYPE.None || todayCount > dataList.Count || todayCount <= 0) {
            root.SetActive(false);
            return;
        }

        root.SetActive(true);
        SetContent(popupType, todayCount, dataList);
    }

    void Show(ATTENDANCE_TYPE popupType, int todayCount, List<AttendData> dataList, OnDelegate _onCloseDelegate) {
        base.Show();
        SetOnCloseDelegate(_onCloseDelegate);
        SetContent(popupType, todayCount, dataList);
    }

    void SetContent(ATTENDANCE_TYPE popupType, int todayCount, List<AttendData> dataList) {
        if (dataList == null) {
            return;
        }


        if (labelTitle != null) {
            switch (popupType) {
            case ATTENDANCE_TYPE.byNewUser:
                labelTitle.text = Localization.Get("ATTEND_REWARD_NEWUSER");
                break;
            case ATTENDANCE_TYPE.byReturnUser:
                labelTitle.text = Localization.Get("ATTEND_REWARD_RETURNUSER");
                break;
            }
            
        }
        int cnt = dataList.Count;
        // Slots past the list length are hidden, and list entries past the slot count are not
        // shown. Each visible slot gets its day's data plus the same todayCount and type.
        for (int i = 0; i < rewardDays.Length; i++) {
            if (rewardDays[i] != null) {
                if (cnt > i) {
                    rewardDays[i].gameObject.SetActive(true);
                    rewardDays[i].SetData(dataList[i], todayCount, popupType);
                }
                else {
                    rewardDays[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
