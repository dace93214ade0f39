/*
 * Handles alliance requests: changing settings, leaving, entering the guild PvE lobby, paging its
 * ranking, and starting and finishing a guild PvE run. Each request builds a query string and
 * hands Global.www the name of its Ok handler. That handler walks the LitJson tokens of the reply
 * and copies the properties it recognizes into Global.me or LevelPlayData. The guild PvE run
 * depends on call order: StartGuildPveOk stores StageIndex and GameKey, and FinishGuildPve later
 * sends those same values back with the kill list, clear time and battle log. Along that path
 * LevelPlayData.Progress moves from StartOk to FinishReq to FinishOk.
 */
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
    /// <summary>
    /// 연맹의 세팅을 변경한다.
    /// </summary>
    void ChangeAllianceSettingOk(WWWResult result)
    {
        // AllianceInfo is a class, so this is a reference to the current alliance, and LoadJson
        // below fills that existing object instead of a new one.
        AllianceInfo alliance = Global.me.myAlliance.myInfo;

        JsonReader reader = new JsonReader(result.text);
        while (reader.Read())
        {
            // Only property-name tokens are matched, so a pgld key is found wherever the loop
            // reaches it, at any depth.
            if (reader.Token != JsonToken.PropertyName)
                continue;

            if (JsonUtil.IsPropertyName(reader, "pgld"))
            {
                alliance.LoadJson(reader);
            }
        }

        // The scene gets no payload; the updated data is already in Global.me.myAlliance.myInfo.
        NotifyResult(result.scene, "ChangeAllianceSettingOk", null);
        Global.nmlog.AllianceSettings();
    }

    public void LeaveAlliance(GameObject scene, long allianceId)
    {
        StringBuilder sb = new StringBuilder();

        // The alliance id is appended unencoded, e.g. id 1234 gives WithdrawGuild?guID=1234.
        sb.Append("WithdrawGuild?guID=").Append(allianceId);

        Global.www.Get(sb.ToString(),
                        scene,
                        "LeaveAllianceOk");
    }

    void LeaveAllianceOk(WWWResult result)
    {
        // Saved before SetMyAlliance(null) clears membership, because the log call at the end
        // still needs the id of the alliance just left.
        long prevAllianceId = Global.me.myAlliance.myAllianceId;

        // Membership is cleared before parsing, so the penalty time and pending-join id below are
        // set on the already-cleared state.
        Global.me.myAlliance.SetMyAlliance(null);

        JsonReader reader = new JsonReader(result.text);
        while (reader.Read())
        {
            if (reader.Token != JsonToken.PropertyName)
                continue;

            string propertyName = JsonUtil.GetPropertyName(reader);

            // guPenalty sets the penalty time and lastReqJoinGuID sets allianceIdToJoin; every
            // other key is ignored.
            if (propertyName.Equals("guPenalty")) {
                Global.me.myAlliance.SetPenaltyTime(JsonUtil.GetValueLong(reader));
            } else if (propertyName.Equals("lastReqJoinGuID")) {
                Global.me.myAlliance.allianceIdToJoin = JsonUtil.GetValueLong(reader);
            }
        }

        NotifyResult(result.scene, "LeaveAllianceOk", null);

        // The leave is announced on alliance chat, by nickname, only when that chat is enabled.
        if (Global.chatClientAlliance.EnableChat)
        {
            Global.chatClientAlliance.SendChat(CHAT_TYPE.ALLIANCE_LEAVE_JOIN,
                                                Global.me.nick);
        }

        Global.nmlog.AllianceLeave(prevAllianceId);
    }

    public void EnterGuildPveLobby(GameObject scene)
    {
        Global.www.Get("EnterGuildPveLobby",
            scene,
            "EnterGuildPveLobbyOk");
    }
    void EnterGuildPveLobbyOk(WWWResult result)
    {
        // The raw reply is passed through unparsed, under a message name that ends in an
        // underscore and so differs from the handler's own name.
        NotifyResult(result.scene, "EnterGuildPveLobbyOk_", result.text);
    }

    public void GetGuildPveRankByPage(GameObject scene, int page)
    {
        // Unlike the other requests in this handler set, this uses CachedGet; the page number is
        // appended as-is, e.g. page 2 gives GetGuildPveRankByPage?page=2.
        Global.www.CachedGet("GetGuildPveRankByPage?page=" + page, scene, "GetGuildPveRankByPageOk");
    }

    void GetGuildPveRankByPageOk(WWWResult result)
    {
        List<AllianceInfo> allianceList = new List<AllianceInfo>();

        JsonReader reader = new JsonReader(result.text);
        while (reader.Read())
        {
            if (reader.Token != JsonToken.PropertyName)
                continue;

            string propertyName = JsonUtil.GetPropertyName(reader);

            // Inside gwRank, each object start becomes a new AllianceInfo filled by LoadJson and
            // appended in reply order; the inner loop stops at the next ArrayEnd token it sees. A
            // missing or empty gwRank yields an empty list, not null.
            if (propertyName.Equals("gwRank"))
            {
                AllianceInfo allianceInfo = null;

                while (reader.Read())
                {
                    if (reader.Token == JsonToken.ObjectStart)
                    {
                        allianceInfo = new AllianceInfo();
                        allianceInfo.LoadJson(reader);

                        allianceList.Add(allianceInfo);

                        allianceInfo = null;
                    }
                    else if (reader.Token == JsonToken.ArrayEnd)
                    {
                        if (allianceInfo != null)
                        {
                            allianceList.Add(allianceInfo);
                        }
                        break;
                    }
                }
            }
        }

        NotifyResult(result.scene, "GetGuildPveRankByPageOk", allianceList);
    }

    public void StartGuildPve(GameObject scene, int retry = 0)
    {
        StringBuilder sb = new StringBuilder();

        List<string> deckHeroGroupList = new List<string>();
        // Walks every deck slot and skips empty ones, so the list holds the hero group ids of
        // occupied slots only, in slot order.
        for (int heroIndex = 0; heroIndex < Global.me.deck.slotLength; heroIndex++)
        {
            MyHeroInfo hero = Global.me.GetCurrentDeckHero(heroIndex);
            if (hero == null) continue;
            deckHeroGroupList.Add(hero.HeroGroupId.ToString());
        }

        // The ids are joined with commas and then Base64-encoded, e.g. groups 101 and 205 become
        // the Base64 of "101,205".
        string deckString = CryptUtil.Base64Encode(string.Join(",", deckHeroGroupList.ToArray()));
        sb.Append("StartGuildPve?heroGroupIDList=").Append(deckString);
        sb.Append("&retry=").Append(retry);

        Global.www.Get(sb.ToString(),
                        scene,
                        "StartGuildPveOk");
    }
    void StartGuildPveOk(WWWResult result)
    {
        try
        {
            // Hero data is saved and the alliance war timer reset before the reply is read.
            LevelPlayData.SaveHeroData();
            Global.me.ResetAllianceWarInfoTimer();

            JsonReader reader = new JsonReader(result.text);

            // Progress is marked StartOk before parsing; FinishGuildPve later moves it to
            // FinishReq.
            LevelPlayData.Progress = STAGE_PROGRESS.StartOk;
            // A fresh AllianceInfo collects the pgld object and replaces the current alliance only
            // after every key has been read.
            AllianceInfo allianceInfoData = new AllianceInfo();
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("pgld"))
                {
                    allianceInfoData.LoadJson(reader);
                }
                else if (propertyName.Equals("stageID"))
                {
                    // stageID and gameKey are kept in LevelPlayData because FinishGuildPve sends
                    // both back to the server.
                    LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("gameKey"))
                {
                    LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("item"))
                {
                    LevelPlayData.ItemDrop.LoadItemJson(reader);
                }
                else if (propertyName.Equals("data"))
                {
                    LevelPlayData.MobScore.LoadJson(reader);
                }
                else if (propertyName.Equals("rewards"))
                {
                    LevelPlayData.AllianceMode.LoadJsonReward(reader);
                }
            }

            // Runs after the whole reply is read, so any rewards from the rewards key are already
            // loaded into AllianceMode.
            LevelPlayData.AllianceMode.MakeRecordOfAllianceMember();
            Global.me.myAlliance.SetMyAlliance(allianceInfoData);
            MissionAlarmUI.Lock();

            // The deck is set up for the ALLIANCE state before the alliance level scene is loaded.
            Global.me.SetupDeckForStartStage(Deck.STATE.ALLIANCE);

            SceneLoading.LoadLevel("sceneLevel_alliance");
            Global.nmlog.GameStart(null, 1);
        }
        catch (System.Exception ex)
        {
            // Any exception in parsing or setup is logged and shown as an error popup naming the
            // exception type, and the level scene is not loaded. This handler notifies no scene.
            Debug.LogError("[E] StartGuildPveOk exception:" + ex.ToString(), LogFilter.NETWORK);
            Debug.LogException(ex);
            Global.popup.ShowError4(ex.GetType().ToString());
        }
    }

    /// <summary>
    /// 연맹전을 끝내고, 각종 타이틀 및 보상에 대한 정보를 요청한다.
    /// </summary>
    public void FinishGuildPve(GameObject scene, int finishStage = 1)
    {
        // Progress becomes FinishReq as soon as the request is built, before any reply arrives.
        LevelPlayData.Progress = STAGE_PROGRESS.FinishReq;

        StringBuilder sb = new StringBuilder();

        sb.Append("FinishGuildPve?");
        sb.Append("stageID=").Append(LevelPlayData.StageIndex);
        sb.Append("&gameKey=").Append(LevelPlayData.GameKey);

        string createIdxList = LevelPlayData.MobScore.GetKillmobIdxList();
        sb.Append("&idx=");

        // The idx key is always sent, but it carries the Base64 kill list only when finishStage is
        // 1; e.g. finishStage 0 sends "&idx=&clearTime=...".
        if(1==finishStage)
        {
            sb.Append(CryptUtil.Base64Encode(createIdxList));
        }        

        sb.Append("&clearTime=").Append(LevelPlayData.ClearTime);
        sb.Append("&finishStage=").Append(finishStage);
        // The battle log is Base64-encoded into the query; it is reset only in FinishGuildPveOk,
        // after a reply parses without error.
        sb.Append("&battleLog=").Append(CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));

        Global.www.Get(sb.ToString(),
                        scene,
                        "FinishGuildPveOk");
    }
    void FinishGuildPveOk(WWWResult result)
    {
        // The result and its reward list are created up front, so NotifyResult gets a non-null
        // object even if parsing throws.
        FinishAllianceWarResult finishAllianceWarResult = new FinishAllianceWarResult();
        finishAllianceWarResult.rewardItemList = new List<MyItem>();

        LevelPlayData.Progress = STAGE_PROGRESS.FinishOk;

        AllianceInfo allianceInfoData = null;
        try
        {
            JsonReader reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string propertyName = JsonUtil.GetPropertyName(reader);

                if (propertyName.Equals("Hero"))
                {
                    Global.me.UpdateInfoJson(reader);
                }
                else if (propertyName.Equals("updateItemList"))
                {
                    // The items are added to the inventory and also collected, through the ref
                    // argument, into rewardItemList, which GameOver logs below.
                    Global.me.inventory.AddJson(reader, ref finishAllianceWarResult.rewardItemList);
                }
                else if (propertyName.Equals("sLv"))
                {
                    Global.me.ShieldLevel = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("sExp"))
                {
                    Global.me.ShieldExp = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("dayOfWeek"))
                {
                    Global.me.dayOfWeek = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("attendanceNew"))
                {
                    Global.me.attendance.isNew = JsonUtil.GetValueBoolean(reader);
                }
                else if (propertyName.Equals("unreadMailCount"))
                {
                    Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("events"))
                {
                    Global.me.serverEventManager.LoadJson(reader, WWWUtil.recentNow);
                }
                else if (propertyName.Equals("eventArenaList"))
                {
                    Global.me.eventArena.Load(reader);
                }
                else if (propertyName.Equals("eventReward"))
                {
                    Global.me.eventArena.AddRangeRankReward(JsonParser.ParseArray<EventArenaRankRewardData>(reader));
                }
                else if (propertyName.Equals("stats"))
                {
                    Global.me.ParseStats(reader, false);
                }
                else if (propertyName.Equals("weeklyDungeonTicketCount"))
                {
                    Global.me.stagePlayInfo.WeeklyDungeonTicketCount = JsonUtil.GetValueInt(reader);
                }
                else if (propertyName.Equals("pgld"))
                {
                    // 연맹의 새로운 정보
                    if (allianceInfoData == null) allianceInfoData = new AllianceInfo();
                    // The AllianceInfo is created only when pgld appears; without pgld the check
                    // below leaves the current alliance untouched.
                    allianceInfoData.LoadJson(reader);
                }
                else if (propertyName.Equals("rewardList"))
                {
                    // 랭크에 따른 보상정보.
                    finishAllianceWarResult.LoadRewardDataWithJson(reader);
                }
                else if (propertyName.Equals("raidInfo"))
                {
                    Global.me.raidData.LoadJsonStageInfo(reader);
                }
                else if (propertyName.Equals("raidBuffList"))
                {
                    // 보너스 기간
					Global.me.termAbilityRaid.LoadJson(reader, WWWUtil.recentNow);
                }

				else if (propertyName.Equals("facAllInfo"))
				{
					Global.me.influenceWar.Load(reader, true);
				}
            }

            if (allianceInfoData != null)
            {
                Global.me.myAlliance.SetMyAlliance(allianceInfoData);
            }

            // ITEM_CHANGED is dispatched with no item details after every reply that parses,
            // whether or not any item changed.
            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));

            Global.nmlog.GameOver(finishAllianceWarResult.rewardItemList, 0);
            Global.nmlog.MultiGameInfo();
            ConfigUI.SaveOptionsOnServer();

            BattleLogCollector.Instance.Reset();
        }
        catch (System.Exception ex)
        {
            Debug.LogError("[E] StartGuildPveOk exception:" + ex.ToString(), LogFilter.NETWORK);
            Debug.LogException(ex);
            // On failure the reply text is replaced with "invalid-response", and the scene still
            // receives the result, which may be partly filled.
            result.text = "invalid-response";
        }

        NotifyResult(result.scene, "OnMessageFinishAllianceWar", finishAllianceWarResult);
    }

}
