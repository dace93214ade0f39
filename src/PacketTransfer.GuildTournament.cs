/*
 * Builds guild-tournament requests to the game server and parses the JSON replies into
 * Global.tournament and LevelPlayData. Each public method assembles a query string and hands it to
 * Global.www, along with the names of an Ok and a Fail handler that match the private methods
 * here. Each handler walks the JSON tokens, sends known property names to tournament loaders, and
 * then calls NotifyResult so the scene gets a callback of the same name. Read-only queries use
 * CachedGet with one shared cache time; cheer, team change, start and finish use plain Get. Most
 * calls answer at once without any request when Global.tournament.isTest is set.
 */
using System.Text;
using System.Security.Cryptography;
using System;
using LitJson;
using System.Linq;
using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
    public void GetGuildTournamentInfo(GameObject scene, long allianceId)
    {
        // In test mode no request is made and the scene is told of success with an empty payload,
        // so the tournament state keeps whatever it already holds.
        if (Global.tournament.isTest)
        {
            NotifyResult(scene, "GetGuildTournamentInfoOk", string.Empty);
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(@"GetGuildTournamentInfo?");
        sb.Append(@"gID=").Append(allianceId);

        // Uses the shared tournament cache time, so a repeated info query may be answered from the
        // cache until the cheer or team-change handlers clear it.
        Global.www.CachedGet(sb.ToString(), scene, "GetGuildTournamentInfoOk", "GetGuildTournamentInfoFail", Global.constant.TOURNAMENT_PAKCET_CACHETIME);
    }

    private void GetGuildTournamentInfoOk(WWWResult result)
    {
        var reader = new JsonReader(result.text);
        // Only property-name tokens are matched; each loader is handed the reader positioned on
        // its property.
        while (reader.Read())
        {
            if (!JsonUtil.IsPropertyToken(reader))
                continue;

            if (JsonUtil.IsPropertyName(reader, "atOperate"))
                Global.tournament.LoadJson(reader);
            else if (JsonUtil.IsPropertyName(reader, "atRound"))
                Global.tournament.LoadJsonRound(reader);
            else if (JsonUtil.IsPropertyName(reader, "atGuildDetail"))
                Global.tournament.LoadJsonDetail(reader);
            else if (JsonUtil.IsPropertyName(reader, "atSetHeroGroupIDList"))
                Global.tournament.LoadHeroGroupList(reader);
            else if (JsonUtil.IsPropertyName(reader, "isTournamentMeber"))
                Global.tournament.isTournamentMember = JsonUtil.GetValueBoolean(reader);
        }

        // Runs once every section has been read, so it sees atGuildDetail together with the other
        // sections whatever their order in the JSON.
        Global.tournament.SyncFromDetail();
        NotifyResult(result.scene, "GetGuildTournamentInfoOk", result.text);
    }

    public void GetGuildTournamentHallOfFame(GameObject scene)
    {
        // Has no isTest shortcut, so it always goes through Global.www even in test mode.
        Global.www.CachedGet(@"GetGuildTournamentHallOfFame", scene, "GetGuildTournamentHallOfFameOk", "GetGuildTournamentHallOfFameFail", Global.constant.TOURNAMENT_PAKCET_CACHETIME);
    }

    /// <summary>
    /// The player's vote for the guild expected to win.
    /// </summary>
    public void CheerGuildTournament(GameObject scene, long allianceId)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(@"CheerGuildTournament?");
        sb.Append(@"gID=").Append(allianceId);

        // Plain Get rather than CachedGet, since the vote changes server state instead of querying
        // it.
        Global.www.Get(sb.ToString(), scene, "CheerGuildTournamentOk", "CheerGuildTournamentFail");
    }

    private void CheerGuildTournamentOk(WWWResult result)
    {
        var reader = new JsonReader(result.text);
        while (reader.Read())
        {
            // Unlike the other handlers, this loop has no IsPropertyToken filter first;
            // IsPropertyName alone decides the match.
            if (JsonUtil.IsPropertyName(reader, "atOperate"))
                Global.tournament.LoadJson(reader);
        }

        // The cached tournament answers predate the vote.
        Global.www.ClearCache();
        Global.nmlog.TournamentCheer();
        NotifyResult(result.scene, "CheerGuildTournamentOk", result.text);
    }

    public void SetGuildTournamentTeam(GameObject scene, int heroId1, int heroId2, int heroId3)
    {
        if (Global.tournament.isTest)
        {
            NotifyResult(scene, "SetGuildTournamentTeamOk", string.Empty);
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(@"SetGuildTournamentTeam?");
        // The three ids are joined in order, for example 101, 205 and 330 become "101,205,330",
        // and Base64-encoded into the single heroIDList parameter.
        sb.Append(@"heroIDList=").Append(CryptUtil.Base64Encode(string.Format("{0},{1},{2}", heroId1, heroId2, heroId3)));

        Global.www.Get(sb.ToString(), scene, "SetGuildTournamentTeamOk", "SetGuildTournamentTeamFail");
    }

    private void SetGuildTournamentTeamOk(WWWResult result)
	{
		var reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
				continue;

            if (JsonUtil.IsPropertyName(reader, "atSetHeroGroupIDList"))
            {
                Global.tournament.LoadHeroGroupList(reader);
            }
		}

		// Clearing the cache after the new team is stored makes later info and match queries fetch
		// fresh replies instead of ones cached before the change.
		Global.www.ClearCache();
		NotifyResult(result.scene, "SetGuildTournamentTeamOk", result.text);
	}

	private void SetGuildTournamentTeamFail(WWWResult result)
	{
		NotifyResult(result.scene, "SetGuildTournamentTeamFail", result.text);
	}

    public void GetGuildTournamentMatchInfo(GameObject scene, int round, int seedNo)
    {
        if (Global.tournament.isTest)
        {
            NotifyResult(scene, "GetGuildTournamentMatchInfoOk", string.Empty);
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(@"GetGuildTournamentMatchInfo?");
        sb.Append(@"round=").Append(round);
        // A match is identified by the round together with its seed number.
        sb.Append(@"&seedNo=").Append(seedNo);

        Global.www.CachedGet(sb.ToString(), scene, "GetGuildTournamentMatchInfoOk", "GetGuildTournamentMatchInfoFail", Global.constant.TOURNAMENT_PAKCET_CACHETIME);
    }

    private void GetGuildTournamentMatchInfoOk(WWWResult result)
    {
		var reader = new JsonReader(result.text);
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
				continue;

			if (JsonUtil.IsPropertyName(reader, "atOperate"))
			{
				Global.tournament.LoadJson(reader);
			}
            else if (JsonUtil.IsPropertyName(reader, "atGuildDetail"))
            {
                Global.tournament.LoadJsonDetail(reader);
            }
        }

        // Called after the loop for the same reason as in GetGuildTournamentInfoOk: the detail and
        // operate sections must both be loaded first.
        Global.tournament.SyncFromDetail();

        NotifyResult(result.scene, "GetGuildTournamentMatchInfoOk", result.text);
    }

    private void GetGuildTournamentMatchInfoFail(WWWResult result)
    {
        NotifyResult(result.scene, "GetGuildTournamentMatchInfoFail", result.text);
    }

    public void GetGuildTournamentOpponentInfo(GameObject scene, long allianceId, long opponentUserId, long opponentAllianceId)
    {
        // Stored before the test check and overwritten by every call, so the Ok handler attaches
        // the guild id from the most recent request.
        temp_ = opponentAllianceId;
        if (Global.tournament.isTest)
        {
            NotifyResult(scene, "GetGuildTournamentOpponentInfoOk", string.Empty);
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(@"GetGuildTournamentOpponentInfo?");
        sb.Append(@"gID=").Append(allianceId);
        sb.Append(@"&opponentUID=").Append(opponentUserId);
        sb.Append(@"&opponentGID=").Append(opponentAllianceId);

        Global.www.CachedGet(sb.ToString(), scene, "GetGuildTournamentOpponentInfoOk", "GetGuildTournamentOpponentInfoFail", Global.constant.TOURNAMENT_PAKCET_CACHETIME);
    }

    private void GetGuildTournamentOpponentInfoOk(WWWResult result)
    {
        var reader = new JsonReader(result.text);
        while (reader.Read())
        {
            if (!JsonUtil.IsPropertyToken(reader))
                continue;

            if (JsonUtil.IsPropertyName(reader, "atOpponentInfo"))
            {
                // The enemy's guild id is set from temp_ rather than parsed from atOpponentInfo.
                EnemyData enemyData = Global.tournament.LoadJsonPlayer(reader, CHARACTER_TYPE.Enemy);
                enemyData.allianceId = temp_;
            }
            else if (JsonUtil.IsPropertyName(reader, "atMyInfo"))
            {
                Global.tournament.LoadJsonPlayer(reader, CHARACTER_TYPE.Player);
            }
        }

        NotifyResult(result.scene, "GetGuildTournamentOpponentInfoOk", result.text);
    }

    private void GetGuildTournamentOpponentInfoFail(WWWResult result)
    {
        NotifyResult(result.scene, "GetGuildTournamentOpponentInfoFail", result.text);
    }

    public void StartGuildTournament(GameObject scene, long allianceId, long opponentUserId, long opponentAllianceId)
    {
        if (Global.tournament.isTest)
        {
            // Test mode still selects the tournament PvP stage, so the battle can load without a
            // server reply.
            LevelPlayData.StageIndex = Global.constant.TOURNAMENT_PVP_STAGEID;
            NotifyResult(scene, "StartGuildTournamentOk", string.Empty);
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(@"StartGuildTournament?");
        sb.Append(@"gID=").Append(allianceId);
        sb.Append(@"&opponentUID=").Append(opponentUserId);
        sb.Append(@"&opponentGID=").Append(opponentAllianceId);

        // Uses the same extended Get arguments as FinishGuildTournament.
        Global.www.Get(sb.ToString(), scene, "StartGuildTournamentOk", "StartGuildTournamentFail", true, 0, false, 20f, true);
    }

    private void StartGuildTournamentOk(WWWResult result)
    {
        try
        {
            // Set first as a default; a stageID property later in the reply overrides it.
            LevelPlayData.StageIndex = Global.constant.TOURNAMENT_PVP_STAGEID;
            var reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string name = JsonUtil.GetPropertyName(reader);
                // GameKey saved here is what FinishGuildTournament sends back, so a start must
                // succeed before a finish is sent.
                if (name.Equals(@"gameKey"))
                    LevelPlayData.GameKey = JsonUtil.GetValueInt(reader);
                else if (name.Equals(@"atOperate"))
                    Global.tournament.LoadJson(reader);
                else if (name.Equals(@"stageID"))
                    LevelPlayData.StageIndex = JsonUtil.GetValueInt(reader);
            }

            // Records the round this game was started in, using currentRound as LoadJson may just
            // have updated it from atOperate.
            Global.tournament.playRound = Global.tournament.currentRound;
            Global.nmlog.GameStart();
        }
        catch (Exception ex)
        {
            Debug.LogError(@"[E] OnRenewalStartEventArena exception:" + ex.ToString(), LogFilter.NETWORK);
            Debug.LogException(ex);
            Global.popup.ShowError4(ex.GetType().ToString());
        }

        NotifyResult(result.scene, "StartGuildTournamentOk", result.text);
    }

    private void StartGuildTournamentFail(WWWResult result)
    {
        NotifyResult(result.scene, "StartGuildTournamentFail", result.text);
    }

    public enum CacheCmd
    {
        Send,
        RemoveCache_And_Send,
        RemoveCache_And_DontSend,
    }

    public void FinishGuildTournament(GameObject scene, int finishType)
    {
        if (Global.tournament.isTest)
        {
            var result = new TournamentResult();
            // Test mode derives the outcome from the local level result: a win casts 1 to the
            // match state and anything else casts 2; no points are set.
            result.finishType = (TOURNAMENT_MATCH_STATE)((LevelPlayData.levelResult == LEVEL_RESULT.Win) ? 1 : 2);
            NotifyResult(scene, "FinishGuildTournamentOk", result);
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(@"FinishGuildTournament?");
        sb.Append(@"gameKey=").Append(LevelPlayData.GameKey);
        sb.Append(@"&finishType=").Append(finishType);
        sb.Append(@"&clearTime=").Append(LevelPlayData.ClearTime);
        sb.Append(@"&gID=").Append(Global.me.myAlliance.myAllianceId);
        sb.Append(@"&userPoint=").Append(LevelPlayData.tournamentUserPoint);
        // The battle log collected during the match is sent Base64-encoded; it is reset only in
        // FinishGuildTournamentOk.
        sb.Append(@"&battleLog=").Append(CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));

        Global.www.Get(sb.ToString(), scene, "FinishGuildTournamentOk", "FinishGuildTournamentFail", true, 0, false, 20f, true);
    }

    private void FinishGuildTournamentOk(WWWResult result)
    {
        // Created outside the try, so whatever fields were filled before an exception are still
        // delivered to the scene.
        TournamentResult tourResult = new TournamentResult();
        try
        {
            var reader = new JsonReader(result.text);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;

                string name = JsonUtil.GetPropertyName(reader);
                if (name.Equals(@"finishType"))
                {
                    tourResult.finishType = (TOURNAMENT_MATCH_STATE)JsonUtil.GetValueInt(reader);
                }
                else if (name.Equals(@"totalPoint"))
                {
                    tourResult.totalPoint = JsonUtil.GetValueInt(reader);
                }
                else if (name.Equals(@"userPoint"))
                {
                    tourResult.userPoint = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "atOperate"))
                {
                    Global.tournament.LoadJson(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "atRound"))
                {
                    Global.tournament.LoadJsonRound(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "isTournamentMeber"))
                {                    
                    Global.tournament.isTournamentMember = JsonUtil.GetValueBoolean(reader);                    
                }
                else if (JsonUtil.IsPropertyName(reader, "atGuildDetail"))
                {
                    Global.tournament.LoadJsonDetail(reader);
                }
            }

            // Adds this game's userPoint to the player's accumulated member points before
            // SyncFromDetail runs on the freshly loaded detail.
            Global.tournament.InceaseMyMemberAccumPoint(tourResult.userPoint);
            Global.tournament.SyncFromDetail();
            Global.nmlog.GameOver();
            // Reset only after a reply parses without error; after an exception or a Fail reply
            // the collected log is kept.
            BattleLogCollector.Instance.Reset();
        }
        catch (Exception ex)
        {
            Debug.LogError(@"[E] exception:" + ex.ToString(), LogFilter.NETWORK);
            Debug.LogException(ex);
        }
        
        // The Ok path delivers a TournamentResult object, as the test path does, while the Fail
        // path delivers the raw text, so listeners handle two payload types.
        NotifyResult(result.scene, "FinishGuildTournamentOk", tourResult);
    }

    private void FinishGuildTournamentFail(WWWResult result)
    {
        NotifyResult(result.scene, "FinishGuildTournamentFail", result.text);
    }
}
