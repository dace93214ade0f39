/*
 * Applies a server JSON refresh to the local player's state in Global.me and to a few global
 * managers. LoadJson walks every token and acts only on property names. It dispatches first on the
 * name's first letter, then on the full name, and hands each value to the matching setter or
 * loader. Some names carry whole objects read by their owners' loaders; others are single
 * integers, flags or timestamps.
 */
using LitJson;

public class RenewData
{
	public RenewData()
	{
	} 
	
	public void LoadJson(JsonReader reader)
	{
		MyData me = Global.me;
		// The loop runs until the reader is exhausted rather than up to a closing brace. Property
		// names inside unhandled nested values are therefore also matched against this switch, and
		// names that match nothing are passed over.
		while (reader.Read())
		{
			if( reader.Token != JsonToken.PropertyName)
				continue;
			
			string n = JsonUtil.GetPropertyName(reader);
			// Switching on the first character narrows the string comparisons; a name whose first
			// letter has no case is ignored.
			switch (n[ 0 ])
			{
			case 'a':
				if (n.Equals("achievement")) {
				} else if (n.Equals("attendanceRewardGroupID")) {
					me.attendance.monthAttendGroupId = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("attendanceNew")) {
					me.attendance.isNew = JsonUtil.GetValueBoolean(reader);
					// A true attendance flag also refreshes the shield lab info.
					if (me.attendance.isNew) {
						me.shieldLabInfo.SetRenewData();
					}
				} else if (n.Equals("attendanceCount")) {
					me.attendance.monthAttendCount = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("arenaInfo")) {
					// Consumes the arenaInfo object up to its closing brace, passing each property
					// to the PVP loader.
					while (reader.Read()) {
						if (reader.Token == JsonToken.ObjectEnd)
							break;
						else if (reader.Token == JsonToken.PropertyName) {
							me.myPVP.LoadProperty(reader);
						}
					}
				} else if (n.Equals("arenaRank")) {
					// Uses the same loop and the same loader as arenaInfo.
					while (reader.Read()) {
						if (reader.Token == JsonToken.ObjectEnd)
							break;
						else if (reader.Token == JsonToken.PropertyName) {
							me.myPVP.LoadProperty(reader);
						}
					}
				} else if (n.Equals("atOperate")) {
					Global.tournament.LoadJson(reader);
				}
				break;
			case 'c':
				if (n.Equals("curPCnt")) {
					me.eventArena.playTicket_ = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("curPCntReal")) {
					me.eventArena.playTicketReal_ = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("clearTicketsLeft")) {
					Global.me.autoStartStage.SetClearTicketLeft(JsonUtil.GetValueInt(reader));
				}
				break;
			case 'd':
				if (n.Equals("dayOfWeek")) {
					me.dayOfWeek = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("day")) {
					me.day = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("deleteBuddyCount")) {
					Global.me.deleteBuddyCount = JsonUtil.GetValueInt(reader);
				}
				break;
			case 'e':
				if (n.Equals("eventArenaList")) {
					me.eventArena.Load(reader);
				} else if (n.Equals("events")) {
					me.serverEventManager.LoadJson(reader, WWWUtil.recentNow);
				}
				break;
			case 'f':
				if (n.Equals("facAllInfo")) {
					me.influenceWar.Load(reader, false);
				}
				break;
			case 'h':
				if (n.Equals("hiddenStages")) {
					me.hiddenStage.stageCount = JsonUtil.GetValueInt(reader);
				}
				break;
			case 'l':
				if (n.Equals("leftHiddenEncounters")) {
					me.hiddenStage.remainOpenChanceCount = JsonUtil.GetValueInt(reader);
				}
				break;
			case 'm':
				if (n.Equals("maxPCnt")) {
					me.eventArena.maxTicket_ = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("maxPCntReal")) {
					me.eventArena.maxTicketReal_ = JsonUtil.GetValueInt(reader);
				}
				break;
			case 'n':
				if (n.Equals("nextDay")) {
					me.nextday = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("nextMidnight")) {
					// Server timestamps are handed to the timer manager together with
					// WWWUtil.recentNow as the reference time.
					long nextMidnightTime = JsonUtil.GetValueLong(reader);
					Global.timerManager.SetupNextMidnight(WWWUtil.recentNow, nextMidnightTime);
				} else if (n.Equals("nextWeeklyResetTime")) {
					long nextWeeklyResetTime = JsonUtil.GetValueLong(reader);
					Global.timerManager.SetupWeeklyRankTimer(WWWUtil.recentNow, nextWeeklyResetTime);
				}
				break;
			case 'r':
				if (n.Equals("rankList")) {
					me.eventArena.LoadMyRankList(reader);
				} else if (n.Equals("raidInfo")) {
					// Before the new raid stage info is loaded, the boss raid request is called
					// with RemoveCache_And_DontSend and no callback.
					Global.packetTransfer.GetBossRaidInfo(null, PacketTransfer.CacheCmd.RemoveCache_And_DontSend);
					me.raidData.LoadJsonStageInfo(reader);
				}else if (n.Equals("raidBuffList")) {
					me.termAbilityRaid.LoadJson(reader, WWWUtil.recentNow);
				}
				break;
			case 's':
				if (n.Equals("stagePlayCountList")) {
					me.stagePlayInfo.LoadRenewDataJson(reader);
				} else if (n.Equals("specialMissionsDailyPlayCount")) {
					me.specialMission.DailyPlayCount = JsonUtil.GetValueInt(reader);
				}
				break;
			case 'w':
				if (n.Equals("weeklyPlayCount")) {
					me.myPVP.thisWeeklyPlayCount = JsonUtil.GetValueInt(reader);
				}
				break;
			}
		}
	}
}
