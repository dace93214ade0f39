/*
 * Static entry point that routes chat to the lobby, alliance or multiplay client according to
 * CHAT_SERVER_TYPE. Outgoing common text is masked by Filter before it is sent. Hero links are
 * encoded from the owned hero when there is one, else from database data, and are sent only to
 * lobby or alliance. The class also exposes each client's message list and new-message state and
 * appends system lines. It marks alliance invitation messages disabled by matching a request hash,
 * then asks the popup to redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ChatSystem
{
	public static string allianceInfo
	{
		get
		{
			string value = string.Empty;
			if (Global.me.myAlliance.Has && Global.me.myAlliance.myInfo != null)
			{
				// Joins alliance name, id and grade with '=', e.g. name "Blue", id 42 and grade 2
				// give "Blue=42=2". The value is empty when there is no alliance or its info is
				// not loaded.
				value = string.Format("{0}={1}={2}", Global.me.myAlliance.myInfo.name, Global.me.myAlliance.myAllianceId, Global.me.myAlliance.Grade);
			}
			return value;
		}
	}

	public static int heroId
	{
		get
		{
			return Global.me.mainHeroId;
		}
	}

	public static bool ActiveChat()
	{
		return true;
	}

	public static void SendChat(CHAT_TYPE chatType, string msg, CHAT_SERVER_TYPE serverType)
	{
		if (!ChatSystem.ActiveChat())
		{
			return;
		}
		// Only COMMON messages are filtered; every other type is sent unchanged.
		if (chatType == CHAT_TYPE.COMMON)
		{
			msg = ChatSystem.Filter(msg);
		}
		if (serverType == CHAT_SERVER_TYPE.LOBBY)
		{
			Global.chatClient.SendChat(chatType, msg);
		}
		else if (serverType == CHAT_SERVER_TYPE.ALLIANCE)
		{
			// The alliance client is always sent the COMMON type, whatever chatType is.
			Global.chatClientAlliance.SendChat(CHAT_TYPE.COMMON, msg);
		}
		else if (serverType == CHAT_SERVER_TYPE.MULTI)
		{
			Global.chatClientMultiPlay.SendChat(msg, chatType);
		}
	}

	public static string SendHeroLinkChatWithShopData(CHAT_TYPE type, int heroId,  ShopItemData shopItemData, CHAT_SERVER_TYPE servertype = CHAT_SERVER_TYPE.LOBBY)
	{
		int shopitemid = 0;

		// A null shop item sends shop item id 0.
		if (shopItemData != null)
		{
			shopitemid = shopItemData.id;
		}

		return SendHeroLinkChat(type, heroId, 0, shopitemid, servertype);
	}

	private static string GetChatString(CHAT_TYPE msg_type)
	{
		// The localization key is built from the enum's name after the "CHAT_MSG_" prefix.
		string key = string.Format("CHAT_MSG_{0}", msg_type);
		return Localization.Get(key);
	}

	public static string GetHeroLinkText(ChatData data, bool alliance = false)
	{
		ChatCharacterData chatCharacterData = ChatCharacterData.Decode(data.msg);
		// Returns null when the message does not decode or carries hero id 0.
		if (chatCharacterData == null || chatCharacterData.heroId == 0)
		{
			return null;
		}
		string allianceName = string.Empty;
		if (alliance && !string.IsNullOrEmpty(data.allianceName))
		{
			allianceName = data.allianceName;
		}
		// The localized template can use placeholders 0 to 5: nick, alliance name, raw message,
		// item name, grade and awaken.
		string linkText = string.Format(ChatSystem.GetChatString(data.type), new object[]
		{
			data.nick,
			allianceName,
			data.msg,
			chatCharacterData.GetItemName(data.type),
			chatCharacterData.grade,
			chatCharacterData.awaken
		});
		// Without the alliance flag, the "[#allianceName:]" marker is removed from the text.
		if (!alliance)
		{
			linkText = linkText.Replace("[#allianceName:]", string.Empty);
		}
		return linkText;
	}

	public static string GetHeroLinkChat(CHAT_TYPE type, int heroId, int itemId, int shopItemId)
	{
		if (!ChatSystem.ActiveChat())
		{
			return null;
		}
		// No link is built while the tutorial is playing.
		if (Global.Tutorial.IsPlaying())
		{
			return null;
		}
		// An owned hero supplies its real level, grade and awakening. Otherwise database data
		// gives level 1, awaken 0 and the base grade. If neither is found, an error is logged and
		// null returned.
		MyHeroInfo hero = Global.me.GetHero(heroId);
		if (hero != null)
		{
			ChatCharacterData chatCharacterData = new ChatCharacterData();
			chatCharacterData.heroId = hero.HeroId;
			chatCharacterData.level = hero.Level;
			chatCharacterData.grade = hero.Grade;
			chatCharacterData.awaken = hero.AwakenGrade;
			chatCharacterData.itemcode = itemId;
			chatCharacterData.shopItemId = shopItemId;
			return ChatCharacterData.Encode(chatCharacterData);
		}
		HeroData heroData = Global.db.GetHeroData(heroId);
		if (heroData != null)
		{
			ChatCharacterData chatCharacterData = new ChatCharacterData();
			chatCharacterData.heroId = heroData.heroId;
			chatCharacterData.level = 1;
			chatCharacterData.grade = heroData.grade;
			chatCharacterData.awaken = 0;
			chatCharacterData.itemcode = itemId;
			chatCharacterData.shopItemId = shopItemId;
			return ChatCharacterData.Encode(chatCharacterData);
		}
		Debug.LogError("GetHeroLinkChat null!", LogFilter.SYSTEM);
		return null;
	}

	public static string SendHeroLinkChat(CHAT_TYPE type, int heroId, int itemId = 0, int shopItemId = 0, CHAT_SERVER_TYPE servertype = CHAT_SERVER_TYPE.LOBBY)
	{
		string heroLinkChat = ChatSystem.GetHeroLinkChat(type, heroId, itemId, shopItemId);
		// A null or empty link sends nothing. MULTI is not a send target here, but the encoded
		// link is still returned.
		if (!string.IsNullOrEmpty(heroLinkChat))
		{
			if (servertype == CHAT_SERVER_TYPE.LOBBY)
			{
				Global.chatClient.SendChat(type, heroLinkChat);
			}
			else if (servertype == CHAT_SERVER_TYPE.ALLIANCE)
			{
				Global.chatClientAlliance.SendChat(type, heroLinkChat);
			}
		}
		return heroLinkChat;
	}

	public static string Filter(string msg)
	{
		// Only the ban-word list stored under key 1 is applied; without it the message passes
		// through.
		if (BanWordData.Instance.wordList.ContainsKey(1))
		{
			using (List<string>.Enumerator enumerator = BanWordData.Instance.wordList[1].GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string banWord = enumerator.Current;

                    int start = 0;
                    int index;
                    do
                    {
                        // start can pass the string's end after a match at its last character,
                        // which ends the scan for this word.
                        if (start > msg.Length)
                        {
                            break;
                        }
                        // The search ignores case, so a ban word in any casing is found.
                        index = msg.IndexOf(banWord, start, StringComparison.OrdinalIgnoreCase);
                        if (index < 0)
                        {
                            break;
                        }
                        // Searching again from index+1 lets overlapping candidates be checked. The
                        // replacement has the same length, so indexes stay valid.
                        start = index + 1;
                        int prevIndex = index - 1;
                        int endIndex = index + banWord.Length;
                        // Only whole words bounded by spaces or the string's ends are masked.
                        // Example: banning "ab" turns "x ab y" into "x ** y", but in "xab" the
                        // preceding 'x' skips the match.
                        if (prevIndex >= 0 && !msg[prevIndex].Equals(' '))
                        {
                            continue;
                        }
                        if (endIndex < msg.Length && !msg[endIndex].Equals(' '))
                        {
                            continue;
                        }
                        // The mask has the same length as the matched text, so later indexes stay
                        // aligned.
                        string replaceWord = ChatSystem.GetReplaceWord(msg.Substring(index, banWord.Length));
                        msg = msg.Remove(index, banWord.Length);
                        msg = msg.Insert(index, replaceWord);
                    } while (index >= 0);
				}
			}
		}
		return msg;
	}

	private static string GetReplaceWord(string banWord)
	{
		string masked = string.Empty;
		int remaining = banWord.Length;
		// Adds one asterisk per character, e.g. length 3 gives "***"; length 0 gives an empty
		// string.
		while (remaining-- > 0)
		{
			masked += "*";
		}
		return masked;
	}
	
	public static List<ChatData> GetChatDataList(CHAT_SERVER_TYPE serverType)
	{
		switch (serverType)
		{
			case CHAT_SERVER_TYPE.LOBBY:
				return Global.chatClient.ChatDataList;
			case CHAT_SERVER_TYPE.ALLIANCE:
				return Global.chatClientAlliance.ChatDataList;
			case CHAT_SERVER_TYPE.MULTI:
				return Global.chatClientMultiPlay.ChatDataList;
		}
		
		// Any other server type yields null.
		return null;
	}
	
	public static bool IsNewMsg(CHAT_SERVER_TYPE serverType)
	{
		switch (serverType) {
		case CHAT_SERVER_TYPE.ALLIANCE:
			// Alliance messages count as new only while the player has an alliance.
			return Global.me.myAlliance.Has && Global.chatClientAlliance.IsNewMsg();
		case CHAT_SERVER_TYPE.MULTI:
			return Global.chatClientMultiPlay.IsNewMsg();
		// Any other type, LOBBY included, reads the lobby client.
		default:
			return Global.chatClient.IsNewMsg();
		}
	}

	public static bool IsNewMsg()
	{
		// Stops at the first source that reports new messages.
		return IsNewMsg(CHAT_SERVER_TYPE.ALLIANCE) || IsNewMsg(CHAT_SERVER_TYPE.MULTI) || IsNewMsg(CHAT_SERVER_TYPE.LOBBY);
	}

	public static void DisableInviteVillainMulti(VillainSiegeInviteUrlRequest request)
	{
		if (request == null)
		{
			return;
		}

		// Invitation messages are matched by the request's MD5 hash, which ChatVillainMulti stores
		// as the item key. Every matching entry is flagged before the popup redraws.
		var key = request.GetMd5Hash();
		var disableChatDataList = Global.chatClientAlliance.ChatDataList;
		foreach (var chatData in disableChatDataList)
		{
			if (chatData.key == key)
			{
				chatData.isDisabled = true;
			}
		}

		ChatPopup.instance.OnDisableInviteVillainMulti();
	}

	public static void AppendSystem(CHAT_SERVER_TYPE serverType, string text)
	{
		switch (serverType) {
		case CHAT_SERVER_TYPE.LOBBY:
			Global.chatClient.AppendSystem (text, 0);
			break;
		case CHAT_SERVER_TYPE.MULTI:
			Global.chatClientMultiPlay.AppendSystem(text, 0);
			break;
		case CHAT_SERVER_TYPE.ALLIANCE:
			Global.chatClientAlliance.AppendSystem(text, 0);
			break;
		}
	}
}
