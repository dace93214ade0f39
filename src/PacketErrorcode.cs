/*
 * Turns server error-code strings into user-facing popups, choosing a localized message and
 * sometimes a follow-up action for each code. Each entry point handles one area (general, raid,
 * event arena, tournament, achievements, friends, stage start, shop, billing, equipment,
 * costumes). Most entry points turn the string into a number through Parse or ParseAsInt and
 * switch on it; Show and TournamentFail get the number from WWWResult.GetErrorCode instead. Codes
 * that no case matches usually go to Global.popup.ShowError4 with the raw string. Some cases also
 * change shared state on Global.me, the user manager or the shop database before or after showing
 * the popup.
 */
using System;
using UnityEngine;

public static class PacketErrorcode
{
    /// <summary>
    /// Switches on the number from WWWResult.GetErrorCode. Most cases only pick a localization key,
    /// but some attach an OK callback or refresh local data.
    /// </summary>
    public static void Show(string errorCode, GameObject eventReceiver = null)
    {
        int errorNo = WWWResult.GetErrorCode(errorCode);

		switch (errorNo)
		{
		case (int)PErrorCode.NOT_ENOUGH_ENERGY:
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_ENERGY"), Global.Root, "MoveToEnergyShop");
			break;
		case (int)PErrorCode.DAILYPLAYCOUNT_RESETOVER:
			Global.popup.ShowOk(Localization.Get("SYS_12"));
			break;
		case (int)PErrorCode.MAX_FRIENDSHIPPOINT:
			Global.popup.ShowOk(string.Format(Localization.Get("MAIL_2"), Global.constant.FriendshipPointMax));
			break;
		case (int)PErrorCode.MAX_DAILY_FRIENDSHIPPOINT:
			Global.popup.ShowOk(string.Format(Localization.Get("MAIL_1"), Global.constant.FriendshipPointDailyMax));
			break;
        // Each alliance code in this group builds its key from the number, so 190005 shows
        // "ALLIANCE_E190005". When the popup is confirmed, NotifyMessage passes the same number on
        // so the active UI can react.
        case 190001:
        case 190002:
        case 190004:
        case 190005:
        case 190006:
        case 190007:
        case 190008:
        case 190010:
        case 190012:
        case 190013:
        case 190015:
        case 190017:
        case 190019:
        case 190021:
        case 190026:
        case 190027:
        case 190029:
        case 190030:
        case 190031:
        case 190032:
        case 190035:
            Global.popup.ShowOk(Localization.Get("ALLIANCE_E"+errorNo), () => { NotifyMessage(errorNo); });
            break;
        case 190003:
            // The generic alliance popup appears only when ShowPenaltyPopup returns false, so a
            // true result means no second popup is shown for 190003.
            if (!Global.me.myAlliance.ShowPenaltyPopup())
                Global.popup.ShowOk(Localization.Get("ALLIANCE_E" + errorNo), () => { NotifyMessage(errorNo); });
            break;
		case 190020:
            // Same code, two texts. Alliance masters get the "_2" variant and everyone else gets
            // "_1". Both variants still forward 190020 through NotifyMessage.
            if (Global.me.myAlliance.IsMaster())
                Global.popup.ShowOk(Localization.Get("ALLIANCE_E190020_2"), () => { NotifyMessage(errorNo); });
            else
                Global.popup.ShowOk(Localization.Get("ALLIANCE_E190020_1"), ()=>{ NotifyMessage(errorNo); });
            break;
        case 190016:
            //협력재 삭제 하자 아이템 등급 초과 팝업 보여주지 않는다.ALLIANCE_E190016
            break;
		case 190018:
			// 190018 reuses the 190008 text and has no OK callback, so NotifyMessage is not called
			// for it.
			Global.popup.ShowOk(Localization.Get("ALLIANCE_E190008"));
			break;
		case 400002:
			Global.popup.ShowOk(Localization.Get("LB_INVENTORY_ADD_POP_2"));
			break;
		case 40024:
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop");
			break;
        case (int)PErrorCode.NOT_EXIST_CLEARTICKET:
        case (int)PErrorCode.NOT_ENOUGH_CLEARTICKET:
            // The key is "LB_E00" plus the number for both ticket errors. If the stage is in
            // FinishReq, the OK button calls "LoadTitle" with no receiver object. Otherwise the
            // popup is shown and Global.me renew data is refreshed straight away.
            if (LevelPlayData.Progress == STAGE_PROGRESS.FinishReq)
            {
                Global.popup.ShowOk(Localization.Get("LB_E00" + errorNo), null, "LoadTitle");
            }
            else
            {
                Global.popup.ShowOk(Localization.Get("LB_E00" + errorNo));
                Global.me.UpdateRenewData(null);
            }
			break;
		case (int)PErrorCode.WEEK:
			Global.popup.ShowOk(Localization.Get("LB_E0080014"));
			Global.me.UpdateRenewData(null);
			break;
		default:
			// In the fallback, a code string whose first character is 'W' gets the ERROR7 format
			// with the number inserted. Any other string, including null or empty, goes to
			// ShowError4 unchanged.
			if (!string.IsNullOrEmpty(errorCode) && errorCode[0] == 'W')
			{
				Global.popup.ShowOk(string.Format(Localization.Get("ERROR7"), errorNo));
			}
			else
			{
				Global.popup.ShowError4(errorCode);
			}
			break;
		}
    }

    /// <summary>
    /// Sends an error number to whichever handler is present. LevelUIManager.Instance takes
    /// priority when it exists. Otherwise "OnError" is sent as a message to the current scene
    /// through the scene manager.
    /// </summary>
    public static void NotifyMessage(int errorNo)
    {
		if (LevelUIManager.Instance != null)
		{
            LevelUIManager.Instance.OnError(errorNo);
		}
		else
		{
            Global.sceneMgr.SendMessageToCurrentScene("OnError", errorNo);
		}
    }

    /// <summary>
    /// Shows the raid popup and returns the parsed code so the caller can branch on it.
    /// isFinishGame decides, case by case, whether confirming the popup invokes exitMethod on
    /// gameObject.
    /// </summary>
    public static PErrorCode RaidFail(string errorCode, GameObject gameObject = null, string exitMethod = null, bool isFinishGame = false)
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
            case PErrorCode.RAID_CONTINE_CNT_OVER:
                Global.popup.ShowOk(Localization.Get("LB_ERR_W0230036"));
                break;
            case PErrorCode.RAID_CONTINE_NO_CASH:
            case PErrorCode.RAID_CONTINE_CASH_FAIL:
                Global.popup.ShowOk(Localization.Get("LB_ERR_W0200005"));
                break;
            case PErrorCode.RAID_CLOSED:
            case PErrorCode.RAID_DISABLED:
                // Only a Default-type raid helper clears IsEnableRaid on the raid data. The
                // time-over text comes from the helper whatever its type, and the exit callback is
                // always attached in this case.
                if (Global.me.raidDataHelper.Type_ == RaidDataHelper.Type.Default)
                {
                    Global.me.raidData.IsEnableRaid = false;
                }
                string body = Global.me.raidDataHelper.GetString(RaidDataHelper.Strings.TimeOver);
                Global.popup.ShowOk(body, gameObject, exitMethod);
                break;
            case PErrorCode.RAID_INFO_NOTHAVE:
                Global.popup.ShowOk(Localization.Get("RAID_TIME_OVER"), gameObject, exitMethod);
                break;
            case PErrorCode.RAID_PLAYCOUNT_OVER:
                if (isFinishGame)
                {
                    Global.popup.ShowOk(Localization.Get("LB_ERR_W0200041"), gameObject, exitMethod);
                }
                else
                {
                    Global.popup.ShowOk(Localization.Get("LB_ERR_W0200041"));
                }
                break;
            case PErrorCode.RAID_ALREADY_USED:
                if (isFinishGame)
                {
                    Global.popup.ShowOk(Localization.Get("LB_ERR_E0900006"), gameObject, exitMethod);
                }
                else
                {
                    Global.popup.ShowOk(Localization.Get("LB_ERR_E0900006"));
                }
                break;
            case PErrorCode.HIDDEN_STAGE_TIMEOVER:
                string timeOverbody = Global.me.raidDataHelper.GetString(RaidDataHelper.Strings.TimeOver);
                if (isFinishGame)
                {
                    Global.popup.ShowOk(timeOverbody, gameObject, exitMethod);
                }
                else
                {
                    Global.popup.ShowOk(timeOverbody);
                }
                break;
            default:
                // Unknown raid codes use ShowError4 when the game is finishing. Otherwise they use
                // ERROR7 formatted with the raw code string, where Show formats the parsed number
                // instead.
                if (isFinishGame)
                {
                    Global.popup.ShowError4(errorCode);
                }
                else
                {
                    Global.popup.ShowOk(string.Format(Localization.Get("ERROR7"), errorCode));
                }
                break;
        }

        return code;
    }

    /// <summary>
    /// Handles event-arena failures. Codes meaning the entered event is gone or closed first remove
    /// the entered event from Global.me.eventArena. They then show a popup whose OK invokes
    /// exitMethod on gameObject.
    /// </summary>
    public static void EventArenaFail(string errorCode, GameObject gameObject = null, string exitMethod = null)
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
        case PErrorCode.EVENTARENA_NOT_EXIST:
            Global.me.eventArena.RemoveEnterEvent();
            Global.popup.ShowOk(Localization.Get("LB_E0200001"), gameObject, exitMethod);
            break;

        case PErrorCode.EVENTARENA_CLOSE_TIME:
        case PErrorCode.EVENTARENA_SCORE_REGISTER:
            Global.me.eventArena.RemoveEnterEvent();
            Global.popup.ShowOk(Localization.Get("LB_W0200003"), gameObject, exitMethod);
            break;

		case PErrorCode.EVENTARENA_NO_TICKET:
			// Before the enter-fail popup, the local playTicket count is set equal to maxTicket.
			Global.me.eventArena.playTicket = Global.me.eventArena.maxTicket;
			Global.popup.ShowOk(Localization.Get("EVENTARENA_POPUP_TITLE_ENTERFAIL"), Localization.Get("EVENTARENA_POPUP_ENTERFAIL"));
			break;

        case PErrorCode.EVENTARENA_NO_REMATCHCOUNT1:
        case PErrorCode.EVENTARENA_NO_REMATCHCOUNT2:
			Global.popup.ShowOk(Localization.Get("EVENTARENA_REMATCH_NOCOUNT"));
            break;

        case PErrorCode.EVENTARENA_NO_E0200046:
            Global.popup.ShowOk(Localization.Get("LB_E0200001"));
            break;

        case PErrorCode.EVENTARENA_NO_E0200042:
            Global.popup.ShowOk(Localization.Get("EVENTARENA_REMATCH_NOGOODS"));
            break;

        default:
            Global.popup.ShowError4(errorCode);
            break;
        }
    }

    /// <summary>
    /// Every tournament code shown here passes exitDelegate to the popup, except 240027 and the
    /// ShowError4 fallback. Those two do not run the delegate.
    /// </summary>
    public static void TournamentFail(string errorCode, PopupUI.PopupDelegate exitDelegate)
    {
        int errorNo = WWWResult.GetErrorCode(errorCode);

        switch (errorNo)
        {
        case 240001:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT055"), exitDelegate);
            break;

        case 240006:
			Global.popup.ShowOk(Localization.Get("TOURNAMENT053"), exitDelegate);
			break;

        case 240012:
			Global.popup.ShowOk(Localization.Get("TOURNAMENT056"), exitDelegate);
			break;

        case 240013:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT096"), exitDelegate);
			break;

        case 240007:
        case 240024:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT059"), exitDelegate);
			break;

        case 240025:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT060"), exitDelegate);
			break;

		case 240027:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT057"));
			break;

        case 240030:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT132"), exitDelegate);
            break;

        case 240016:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT133"), exitDelegate);
            break;
        case 240017:
            Global.popup.ShowOk(Localization.Get("TOURNAMENT134"), exitDelegate);
            break;
        default:
			Global.popup.ShowError4(errorCode);
			break;
		}
    }

	public static void GetAchievementRewardFail(string errorCode)
	{
		PErrorCode code = PacketErrorcode.Parse(errorCode);

		switch(code)
		{
		case PErrorCode.REWARD_OVER:
		case PErrorCode.QUEST_OVER:
			// Confirming the popup calls "UpdateForceRenewData" on Global.me's game object, so
			// both over-limit codes end in a forced data refresh.
			Global.popup.ShowOk(Localization.Get("LB_ERR_E0100003"), Global.me.gameObject, "UpdateForceRenewData");
			break;
		default:
			Global.popup.ShowError4(errorCode);
			break;
		}
	}

    /// <summary>
    /// Casts the integer straight to PErrorCode. C# allows numbers with no matching enum member, so
    /// such codes fall through to each switch's default.
    /// </summary>
    public static PErrorCode Parse(string errorCode)
    {
        return (PErrorCode)ParseAsInt(errorCode);
    }

    /// <summary>
    /// Drops the first character and parses the rest as a signed 32-bit integer. For example,
    /// "E190003" becomes "190003", which gives 190003. Null or empty input returns 0. Any parse
    /// failure is caught and also returns 0, such as a single-character string (parsing "" throws)
    /// or a value too large for Int32.
    /// </summary>
    public static int ParseAsInt(string errorCode)
    {
        try
        {
			if (string.IsNullOrEmpty(errorCode))
				return 0;
			return Int32.Parse(errorCode.Substring(1, errorCode.Length - 1));
        }

		catch (System.Exception)
		{

		}

        return 0;
    }

    /// <summary>
    /// Shows friend-related errors. Most texts are string.Format templates that take nick. The
    /// receiver and method are attached to most cases so the caller can continue after OK.
    /// </summary>
    public static void ShowFriendErrorPopup(string errorCode, string nick = "", GameObject eventReceiver = null, string okMethodName = "")
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
            case PErrorCode.FRIEND_MISTAKEN_DATA:
            case PErrorCode.FRIEND_NOT_EXIST:
            case PErrorCode.FRIEND_NOT_CLIENT:
            case PErrorCode.FRIEND_ACCEPT_NOT_EXIST:
            case PErrorCode.FRIEND_EMPTYINFO:
                Global.popup.ShowOk(string.Format(Localization.Get("FRIEND_ERROR_01"), nick), eventReceiver, okMethodName);
                break;

            case PErrorCode.FRIEND_REQUEST_MAX:
                Global.popup.ShowOk(string.Format(Localization.Get("FRIEND_ERROR_08"), nick), eventReceiver, okMethodName);
                break;

            case PErrorCode.FRIEND_ACCEPT_MAX:
                // Both FRIEND_ACCEPT_MAX and REQUEST_FRIEND_MAX show FRIEND_ERROR_06 as OK/Cancel.
                // With that popup, okMethodName only runs if the user accepts.
                Global.popup.ShowOkCancel(string.Format(Localization.Get("FRIEND_ERROR_06"), nick), eventReceiver, okMethodName);
                break;

            case PErrorCode.MAX_DELETE_FRIEND:
                Global.popup.ShowOk(string.Format(Localization.Get("FRIEND_ERROR_02"), Global.constant.FRIEND_DELETE_DAILY_MAX), eventReceiver, okMethodName);
                break;

            case PErrorCode.FRIEND_ACCEPT_ALREADY:
                // This case ignores eventReceiver and okMethodName, so the caller gets no
                // callback.
                Global.popup.ShowOk(Localization.Get("FRIEND_ERROR_09"));
                break;

            case PErrorCode.FRIEND_MAX:
                Global.popup.ShowOk(Localization.Get("FRIEND_ERROR_07"), eventReceiver, okMethodName);
                break;

            case PErrorCode.REQUEST_FRIEND_MAX:
                Global.popup.ShowOkCancel(string.Format(Localization.Get("FRIEND_ERROR_06"), nick), eventReceiver, okMethodName);
                break;

            case PErrorCode.MY_REQUEST_ALREADY:
                Global.popup.ShowOk(string.Format(Localization.Get("LB_ERR_E0050008"), nick), eventReceiver, okMethodName);
                break;

            case PErrorCode.OPPONENT_REQUEST_ALREADY:
				Global.popup.ShowOk(string.Format(Localization.Get("LB_W0050066"), nick), eventReceiver, okMethodName);
                break;
            default:
                Global.popup.ShowError4(errorCode);
                break;
        }
    }

    public static void StartStageFail(string errorCode, GameObject gameObject, string moveToEnergyShop, string startRestricted = "")
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch( code )
        {
        case PErrorCode.NOT_EXIST_CLEARTICKET:
        case PErrorCode.NOT_ENOUGH_CLEARTICKET:
            // The key uses the number from WWWResult.GetErrorCode, matching Show. Unlike Show, it
            // does not check stage progress or refresh data.
            int errorNo = WWWResult.GetErrorCode(errorCode);
            Global.popup.ShowOk(Localization.Get("LB_E00" + errorNo));
            break;

		case PErrorCode.HIDDENSTAGE_DEL_FRIEND:
			// The friend tied to the active hidden stage is removed locally only if the user
			// manager still has it. The popup is shown either way.
			UserData data = Global.userMgr.FindUserData(Global.me.hiddenStage.ActiveUserId);
            if(data != null)
            {
                Global.userMgr.RemoveUser(data);
            }
			Global.popup.ShowOk(Localization.Get("LB_ERR_DEL_FRIEND"));
			break;

        case PErrorCode.NOT_ENOUGH_ENERGY:
            Global.me.UpdateRenewData(null);
            Global.popup.ShowOk(Localization.Get("SYS_18"));
            break;

        case PErrorCode.STAGE_LOCKED:
            // The unlock condition is shown only when GetUnlockModeString returns a title. A null
            // title means this code produces no popup at all.
            string leftTitle = StageData.GetUnlockModeString(LevelPlayData.StageIndex);
            if(leftTitle != null) StageData.ShowUnlockModeCondition(LevelPlayData.StageIndex, leftTitle, "UNLOCK_1");
            break;

		case PErrorCode.HIDDENSTAGE_CLOSE:
			Global.popup.ShowOk(Localization.Get("LB_E0050043"), gameObject, startRestricted);
			break;

		case PErrorCode.HIDDENSTAGE_STAFF_LIMIT:
			Global.popup.ShowOk(Localization.Get("LB_E0050022"), gameObject, startRestricted);
            // The hidden stage is marked full after the popup call, so the local state shows the
            // staff limit.
            Global.me.hiddenStage.ActiveFull();
			break;

        case PErrorCode.MAX_ITEM:
			// Uses OK/Cancel with Inventory and Cancel labels. Confirming calls "MoveToInventory"
			// with no receiver object.
			Global.popup.ShowOkCancel(Localization.Get("LB_INVENTORY_ADD_POP_3"), Localization.Get("BTN_INVENTORY"), Localization.Get("BTN_CANCEL"), null, "MoveToInventory");
            break;
		
		case PErrorCode.CHAOTIC_CHAPTER_FAIL:
			Global.popup.ShowOk(Localization.Get("LB_E0090019"), gameObject, "UpdateRenewData");
			break;
		
		case PErrorCode.WEEK:
			Global.popup.ShowOk(Localization.Get("LB_E0080014"));
			Global.me.UpdateRenewData(null);
			break;

        case PErrorCode.INVALID_EVENT_STAGE:
            Global.popup.ShowOk(Localization.Get("LB_E0080039"), gameObject, startRestricted);
            Global.me.UpdateRenewData(null);
            break;

        default:
            Global.popup.ShowError4(errorCode);
            break;
        }
    }

    /// <summary>
    /// Shop-state errors show nothing here. They hand the raw code and the caller's delegate to
    /// ForceUpdateShopData to reload shop data. Codes without a case here fall back to the general
    /// Show handler.
    /// </summary>
    public static void BuyGoodsFail(string errorCode, DBTable.UpdateShopTableDelegate updateShopTableDelegate = null, GameObject go = null, string methodName="")
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
        case PErrorCode.NOT_BUYABLE_TIME:
            Global.popup.ShowOk(Localization.Get("SYS_18"), go, methodName);
            break;

        case PErrorCode.SHOP_DATA_UPDATE:
        case PErrorCode.ROTATION_EXPIRE:
        case PErrorCode.ROTATION_BUYED:
		case PErrorCode.LIMITED_SOLDOUT:
		{
            Global.db.ForceUpdateShopData(updateShopTableDelegate, errorCode);
        }
            break;

        case PErrorCode.NOT_SALESPERIOD:
            Global.popup.ShowOk(Localization.Get("BUY_ERROR_2"));
            break;

        default:
            PacketErrorcode.Show(errorCode, null);
            break;
        }
    }

    /// <summary>
    /// The rotation and shop-update codes call ForceUpdateShopData with two arguments. The
    /// refresh-group codes pass true as a third argument. Anything else shows the generic
    /// SHOP_ERR_CASH_1 text.
    /// </summary>
    public static void StartBillingFail(string errorCode, DBTable.UpdateShopTableDelegate updateShopTableDelegate)
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
            case PErrorCode.SHOP_DATA_UPDATE:
            case PErrorCode.ROTATION_EXPIRE:
            case PErrorCode.ROTATION_BUYED:
        {
                Global.db.ForceUpdateShopData(updateShopTableDelegate, errorCode);
            }
                break;

            case PErrorCode.REFRESH_NOT_EXIST_GOODS_INFO:
            case PErrorCode.REFRESH_NOT_EXIST_POPUP_GROUP:
            case PErrorCode.REFRESH_NOT_TODAY_POPUP_GROUP:
            case PErrorCode.REFRESH_INVALID_STEP:
            case PErrorCode.REFRESH_NOT_EXIST_LOWER_PRICE_GOODS_INFO:
            {
                Global.db.ForceUpdateShopData(updateShopTableDelegate, errorCode, true);
            }
                break;

            default:
                Global.popup.ShowOk(Localization.Get("SHOP_ERR_CASH_1"));
                break;
        }
    }

    /// <summary>
    /// The key is "LB_" plus the raw code string, prefix letter included. Codes outside the three
    /// listed show no popup.
    /// </summary>
    public static void EquipSpecialEnhanceFail(string errorCode)
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
            case PErrorCode.EQUIP_SPECIAL_NOT_ENCHANT:
            case PErrorCode.EQUIP_SPECIAL_NOT_EXIST_DATA:
            case PErrorCode.EQUIP_SPECIAL_MAX_GARADE:
		{
		    Global.popup.ShowOk(Localization.Get("LB_" + errorCode));
		    break;
		}
        }
    }

    /// <summary>
    /// Returns true only for the three listed codes. Every other code, including unparsable strings
    /// (parsed as 0 and not matching any case here), returns false.
    /// </summary>
    public static bool IsTimeRefreshError(string errorCode)
    {
        PErrorCode code = PacketErrorcode.Parse(errorCode);

        switch (code)
        {
            case PErrorCode.EVENT_DRAW_HERO_COOLTIME:
            case PErrorCode.NOT_ENOUGH_ENERGY:
            case PErrorCode.NOT_BUYABLE_TIME:
            return true;
        }

        return false;
    }

    public static void CostumeEquipFail(string errorCode)
    {
        // Appends the raw code on a second line after the localized failure text.
        Global.popup.ShowOk(string.Format("{0}\n error:{1}",Localization.Get("COSTUME_EQUIP_FAILED"), errorCode));
    }

    /// <summary>
    /// Five codes always return false whatever localization holds. For any other code, it checks
    /// whether "LB_ERR_" plus the raw string exists, so "E0100003" is looked up as
    /// "LB_ERR_E0100003".
    /// </summary>
    public static bool ExistLocalization(string errorCode)
    {
        var errNo = PacketErrorcode.Parse(errorCode);
        if (errNo == PErrorCode.REWARD_OVER)
            return false;

        if (errNo == PErrorCode.FRIEND_MAX)
            return false;
        
        if (errNo == PErrorCode.INFLUENCEWAR_DIFF)
            return false;
        if (errNo == PErrorCode.INFLUENCEWAR_OVER)
            return false;
		if (errNo == PErrorCode.INFLUENCEWAR_NOT_EXIST)
			return false;
        
        return Localization.Exists("LB_ERR_" + errorCode);
    }
}
