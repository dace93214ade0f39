/*
 * Collects named fields for an analytics event log and serializes them as one flat JSON object.
 * Each Add method takes a value from its arguments or from global player, service or plugin state
 * and passes it to one of the typed setters (AddString, AddInt, AddLong, AddFloat, AddDouble). The
 * setters store it in a shared dictionary with a tag marking it as text or number, and they return
 * the builder so calls can be chained. Build reads the tags back to decide which values get
 * quotes. List fields are packed into strings: entries are separated by commas and the parts of
 * each entry by hyphens. Many helpers skip their key when no player is loaded, and many log
 * exceptions with Debug.LogException instead of letting them escape.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class NMLogBuilder
{
	/// <summary>
	/// Holds every pending field by log key. Each value starts with a two-character tag, "S." for
	/// text or "N." for a number, which Build strips. A key appears at most once because every
	/// typed setter removes an existing entry before adding.
	/// </summary>
	private Dictionary<string, string> map = new Dictionary<string, string>();
	public NMLogBuilder ()
	{		
	}
	
	public static string GetNow ()
	{
		// Uses local device time. Each part is zero-padded to a fixed width, so month 3 at hour 7
		// prints as "03" and "07", giving a 19-character "yyyy-MM-dd HH:mm:ss" string.
		DateTime now = DateTime.Now;
		return string.Format ("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
	}
	public static string GetMd5String (string source)
	{
		try {
			StringBuilder sb = new StringBuilder();
			using (System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider()) {
				// Hashes the UTF-8 bytes of source. Each of MD5's 16 output bytes becomes two
				// uppercase hex digits through "X2", so a successful result is always 32
				// characters.
				byte[] hash = md5.ComputeHash (Encoding.UTF8.GetBytes (source));
				for (int i=0; i<hash.Length; ++i) {
					sb.Append (hash [i].ToString ("X2"));
				}
			}
			
			return sb.ToString ();
		} catch (Exception e) {
			// Any exception, such as the ArgumentNullException Encoding.GetBytes throws for a null
			// string, is logged and the method falls through to return an empty string.
			// AddHashed_ChannelUserId tests for that empty result.
			Debug.LogException (e);
		}
		return string.Empty;
	}
	
	public string Build ()
	{
		// Counts only the entries actually written, so a comma goes between emitted pairs and
		// never before the first or after a skipped entry.
		int index = 0;
		StringBuilder sb = new StringBuilder ("{");
		foreach (KeyValuePair<string, string> p in map) {
			try {
				string value;
				// A tag of "S.x" becomes "x" inside double quotes and "N.3" becomes a bare 3; any
				// other value is skipped. For example, entries A→"S.x" then B→"N.3" produce
				// {"A":"x","B":3}, with pairs in the dictionary's enumeration order.
				if (p.Value.StartsWith ("S.")) {
					value = string.Format ("\"{0}\"", p.Value.Substring (2));
				} else if (p.Value.StartsWith ("N.")) {
					value = p.Value.Substring (2);
				} else {
					// unrecognized type
					continue;
				}
				
				if (index > 0) {
					sb.Append (",");
				}
				
				sb.Append ("\"");
				sb.Append (p.Key);
				sb.Append ("\":");
				sb.Append (value);
				
				++index;
			} catch (Exception e) {
				// An exception on one entry is logged and the loop moves on, so the rest of the
				// object is still produced.
				Debug.LogException (e);
			}
		}
		
		// An empty map yields "{}".
		sb.Append ("}");
		return sb.ToString ();
	}
	
	public NMLogBuilder AddNow ()
	{
		return AddString ("Now", GetNow ());
	}
	
	public string GetChannelType ()
	{
		// Builds a comma-separated list of numeric channel codes. Which checks run depends on the
		// service type reported by Global.service.
		StringBuilder sb = new StringBuilder ();
		
		switch (Global.service.GetType ()) {
		case Service.TYPE.CN_MSDK:
			{
				// The else-if produces at most one of "4" or "5", and the QQ check wins over
				// WeChat. In this branch and the next two single-code branches the separator check
				// never fires, because the builder is still empty there.
				if (Global.service.IsQQConnected ()) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("4");
				} else if (Global.service.IsWechatConnected ()) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("5");
				}
			}
			break;
		case Service.TYPE.CN_COSDK:
			{
				if (Global.service.IsCosdkConnected ()) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("6");
				}
			}
			break;
		case Service.TYPE.CN_XIAOMI:
			{
				if (Global.service.IsXiaomiConnected ()) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("0");
				}
			}
			break;		
		default:
			{
				// The default branch tests Facebook, Google Plus and Game Center independently, so
				// several codes can appear at once. For example, Facebook plus Game Center yields
				// "1,3".
				if (Plugins.FenretoS.isFacebookConnected) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("1");
				}		
				if (Global.service.IsGooglePlusConnected ()) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("2");
				}
				if (Global.service.IsGameCenterConnected ()) {
					if (sb.Length > 0) {
						sb.Append (",");
					}
					sb.Append ("3");
				}
			}
			break;
		}

		// When no channel is connected the result falls back to "0". This is the same code the
		// Xiaomi branch writes, so a lone "0" does not tell the two cases apart.
		if (sb.Length == 0) {
			sb.Append ("0");
		}
		return sb.ToString ();
	}
	
	public NMLogBuilder AddChannelType ()
	{		
		return AddString ("ChannelType", GetChannelType ());
	}
	
	public NMLogBuilder AddUserType ()
	{
		// Like the other helpers that read player state, this returns the builder unchanged when
		// no player is loaded, so a chain of calls continues without these keys.
		if (Global.me == null) {
			return this;
		}
		return AddInt ("NewCount", Global.me.attendance.newUserDayCount)
			.AddInt ("ReturnCount", Global.me.attendance.returnUserDayCount);
	}
	
	public NMLogBuilder AddItemCount (int itemId)
	{
		if (Global.me == null) {
			return this;
		}
		
		// The key embeds the item id, so id 42 gives "Item42" and several items can be logged side
		// by side.
		return AddInt ("Item" + itemId, Global.me.inventory.GetItemCount (itemId));
	}

	private void AddItemCountString (int itemId, ref StringBuilder sb)
	{
		// Appends one "id-count" pair, with a comma before it unless it is the first entry.
		// Global.me is dereferenced here without a check, so the callers test it first.
		int count = Global.me.inventory.GetItemCount (itemId);
		if (sb.Length > 0) {
			sb.Append (",");
		}
		sb.Append (itemId).Append ("-").Append (count);
	}
	
	public NMLogBuilder AddTierMaterial ()
	{
		if (Global.me == null) {
			return this;
		}

		StringBuilder sb = new StringBuilder ();
		// Six consecutive ids are written, then two more, giving eight comma-separated "id-count"
		// pairs under "arrTierMtrl".
		for (int i = 1070001; i <= 1070006; ++i) {
			AddItemCountString (i, ref sb);
		}
		AddItemCountString (1020005, ref sb);
		AddItemCountString (10199002, ref sb);
		
		return AddString ("arrTierMtrl", sb.ToString ());
	}
	
	public NMLogBuilder AddEquipEnhanceMaterial ()
	{
		if (Global.me == null) {
			return this;
		}
		
		StringBuilder sb = new StringBuilder ();
		// Only one item is written, so "arrEquipMtrl" holds a single "id-count" pair with no
		// comma.
		AddItemCountString (10199001, ref sb);
		
		return AddString ("arrEquipMtrl", sb.ToString ());
	}

	public NMLogBuilder AddPVPLeague ()
	{
		if (Global.me == null) {
			return this;
		}
		// The league enum is logged as its integer value.
		return AddInt ("League", (int)Global.me.myPVP.thisWeekLeague);
	}
	
	public NMLogBuilder AddHashed_ChannelUserId ()
	{
		StringBuilder sb = new StringBuilder ();
		// Channels are checked in a fixed order: Facebook, then Game Center, then Google Plus.
		// Only the first connected channel's id is hashed; with none connected, the decimal text
		// of the player's user id is hashed instead.
		if (Plugins.FenretoS.isFacebookConnected) {
			sb.Append (GetMd5String (Plugins.FenretoS.GetChannelId (PluginsFenretoS.Channel.Facebook)));
		} else if (Global.service.IsGameCenterConnected ()) {
			sb.Append (GetMd5String (Plugins.FenretoS.GetChannelId (PluginsFenretoS.Channel.GameCenter)));
		} else if (Global.service.IsGooglePlusConnected ()) {
			sb.Append (GetMd5String (Plugins.FenretoS.GetChannelId (PluginsFenretoS.Channel.GooglePlus)));
		} else {
			sb.Append (GetMd5String (string.Format ("{0}", Global.me.userId)));		
		}
		
		// GetMd5String returns an empty string on failure, so in that case the key is left out
		// rather than logged empty.
		if (sb.Length > 0) {
			AddString ("Hashed_ChannelUserId", sb.ToString ());
		}
		return this;
	}

	public NMLogBuilder AddDeviceId ()
	{
		try {
			// If the device-id plugin throws, the exception is logged and the key is left out, and
			// the builder is still returned; AddDeviceId2 behaves the same.
			AddString ("DeviceId", Plugins.common.GetDeviceId ());
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}

	public NMLogBuilder AddDeviceId2 ()
	{
		try {
			AddString ("DeviceId2", Plugins.common.GetDeviceId2 ());
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}
	
	public NMLogBuilder AddLevel (int level)
	{
		return AddInt ("Level", level);
	}
	
	public NMLogBuilder AddUserLevel ()
	{
		if (Global.me == null) {
			return this;
		}
		// The player's level is written under the shared "Level" key, so it overwrites any value
		// set by AddLevel on the same builder, and the reverse holds too.
		return this.AddLevel (Global.me.ShieldLevel);
	}
	
	public NMLogBuilder AddVipLevel ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("VipLevel", Global.me.vipSystem.Level);
	}
	
	public NMLogBuilder AddMyCoin ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyCoin", Global.me.Coin);
	}

	public NMLogBuilder AddMySocialPoint ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MySocialPoint", Global.me.FriendshipPoint);
	}
	
	public NMLogBuilder AddMyTrophy ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyTrophy", Global.me.myPVP.trophy);
	}

	public NMLogBuilder AddMyChaotic ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyChaotic", Global.me.ChaoticStone);
	}
	
	public NMLogBuilder AddMyEnergy ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyEnergy", Global.me.Energy);
	}
	
	public NMLogBuilder AddMyArenaLife ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyArenaLife", Global.me.myPVP.life);
	}

	public NMLogBuilder AddMyCash ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyCash", Global.me.Cash);
	}
	
	public NMLogBuilder AddMyAntimatter ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyAntimatter", Global.me.shieldLabInfo.Antimatter);
	}

	public NMLogBuilder AddGetInfuenceWarPoint (int point)
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("GetInfluenceWarPoint", point);
	}
	
	public NMLogBuilder AddMyInfluenceWarPoint ()
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("MyInfluenceWarPoint", Global.me.influenceWar.score);
	}

	public NMLogBuilder AddGetCoin (int coin)
	{
		return AddInt ("GetCoin", coin);
	}
	
	public NMLogBuilder AddUseCoin (int coin)
	{
		return AddInt ("UseCoin", coin);
	}
	
	public NMLogBuilder AddGetCash (int cash)
	{
		return AddInt ("GetCash", cash);
	}

	public NMLogBuilder AddGetSocialPoint (int sp)
	{
		return AddInt ("GetSocialPoint", sp);
	}
	
	public NMLogBuilder AddGetTrophy (int trophy)
	{
		return AddInt ("GetTrophy", trophy);
	}

	public NMLogBuilder AddGetChaotic (int chaotic)
	{
		return AddInt ("GetChaotic", chaotic);
	}
	
	public NMLogBuilder AddGetEnergy (int energy)
	{
		return AddInt ("GetEnergy", energy);
	}
	
	public NMLogBuilder AddGetAntimatter (int antimatter)
	{
		// Adds nothing when no player is loaded, even though the value comes from the argument
		// rather than from player state. AddUseAntimatter behaves the same way.
		if (Global.me == null) {
			return this;
		}
		return AddInt ("GetAntimatter", antimatter);
	}

	public NMLogBuilder AddUseCash (int cash)
	{
		return AddInt ("UseCash", cash);
	}

	public NMLogBuilder AddUseEnergy (int energy)
	{
		return AddInt ("UseEnergy", energy);
	}
	
	public NMLogBuilder AddUseArenaLife (int life)
	{
		return AddInt ("UseArenaLife", life);
	}
	
	public NMLogBuilder AddUseSocialPoint (int sp)
	{
		return AddInt ("UseSocialPoint", sp);
	}
	
	public NMLogBuilder AddUseTrophy (int trophy)
	{
		return AddInt ("UseTrophy", trophy);
	}

	public NMLogBuilder AddUseChaotic (int chaotic)
	{
		return AddInt ("UseChaotic", chaotic);
	}

	public NMLogBuilder AddUseVsResetTicket (int useTicket)
	{
		return AddInt ("UseVsResetTicket", useTicket);
	}

	public NMLogBuilder AddUseAntimatter (int antimatter)
	{
		if (Global.me == null) {
			return this;
		}
		return AddInt ("UseAntimatter", antimatter);
	}

	public NMLogBuilder AddPatchTime (int time)
	{
		return AddInt ("PatchTime", time); 
	}
	
	public NMLogBuilder AddBundleVersion ()
	{
		return AddString ("Version", Plugins.common.bundleVersion);
	}
	
	public NMLogBuilder AddPatchCount (int patchCount)
	{
		return AddInt ("PatchCount", patchCount);
	}
	
	public NMLogBuilder AddCharacterId (int charId)
	{
		return AddInt ("CharacterId", charId);
	}
	
	public NMLogBuilder AddCharacterLevel (int charLv)
	{
		return AddInt ("CharacterLevel", charLv);
	}

	public NMLogBuilder AddDeckHero_Id_Level_Equip_Stat (int deck)
	{
		// Returns without adding keys when the deck list is empty, the status table is empty, or
		// the deck index falls outside 0 to MaxDeck-1.
		if (Global.me.deck.Count () == 0) {
			return this;
		}
		
		if (Global.db.statusTable.Count == 0) {
			return this;
		}

		if (deck < 0 || deck >= Global.me.deck.MaxDeck) {
			return this;
		}

		try {
			// All decks share one flat list with slotLength entries per deck, so deck d covers
			// indices d*slotLength up to (d+1)*slotLength. With slotLength 5, deck 2 covers
			// indices 10–14; "no" then runs 0–4 and the keys are numbered 1–5.
			int s = deck * Global.me.deck.slotLength;
			for (int i=s; i<(s+Global.me.deck.slotLength); ++i) {
				int no = i % Global.me.deck.slotLength;
				// Stops early if the flat list ends partway through this deck.
				if (i >= Global.me.deck.Count ()) {
					break;
				}
				
				MyHeroInfo hero = Global.me.GetHero (Global.me.deck.Get (i));
				// An empty slot is skipped and leaves a gap in the numbered keys; the slots after
				// it are not renumbered.
				if (hero == null) {
					continue;
				}
				
				AddMyHeroInfo (no, hero, "Character", true);
			}
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}

	public NMLogBuilder AddDeckRaidAssist_Id_Level ()
	{
		try {
			// Assist heroes use their list position as the slot, the "CharacterAssist" prefix and
			// no detail stats. Their keys, such as "CharacterAssistId1", therefore do not collide
			// with the deck's "CharacterId1".
			DeckHeroList deckAssist = Global.me.raidDataHelper.GetDeck (Deck.DeckGroup.Assist);
			if (deckAssist != null) {
				List<int> heroList = deckAssist.HeroIdList;
				for (int i=0;i<heroList.Count;i++) {
					MyHeroInfo hero = Global.me.GetHero (heroList [i]);
					if (hero == null) {
						continue;
					}
				
					AddMyHeroInfo (i, hero, "CharacterAssist", false);
				}
			}
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}
	
	public NMLogBuilder AddMyIsoList (MyHeroInfo hero)
	{
		try {
			StringBuilder sb = new StringBuilder ();
			if (hero != null) {
				int isoCount = 0;
				// Checks every ISO8 slot but writes only slots that resolve to an inventory item.
				// Empty slots leave no gap or extra comma, so items in slots 0 and 2 produce two
				// ids joined by a single comma.
				for (int i=0; i<ISO8Deck.SLOT_LENGTH; ++i) {
					MyItem iso = Global.me.inventory.GetItem (hero.GetISO8 (i));
					if (iso != null) {
						if (isoCount > 0) {
							sb.Append (",");
						}
						
						sb.Append (iso.itemId);
						++isoCount;
					}
				}
			}
			
			// A null hero still writes "MyISO", as an empty string.
			AddString ("MyISO", sb.ToString ());
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}
	
	public NMLogBuilder AddMyHeroInfo (int heroSlot, MyHeroInfo heroInfo, string logKeywordCharacter, bool isDetailInfo)
	{
		try {
			if (heroInfo != null) {
				// A null or empty prefix falls back to "Character".
				if (string.IsNullOrEmpty (logKeywordCharacter)) {
					logKeywordCharacter = "Character";
				}
				
				// Slot numbers come in zero-based but are written one-based, so slot 0 yields
				// "CharacterId1" and "CharacterLevel1".
				AddInt (string.Format ("{0}Id{1}", logKeywordCharacter, heroSlot + 1), heroInfo.HeroId);
				AddInt (string.Format ("{0}Level{1}", logKeywordCharacter, heroSlot + 1), heroInfo.Level);
				if (isDetailInfo) {
					StatusData status = new StatusData (false);
					StatusData.GetHeroStatus (ref status, heroInfo, Global.me, CHARACTER_TYPE.Player, true, false);
					if (status != null) {
						// The detail keys, such as "HP1", carry no prefix. Two detailed calls for
						// the same slot with different prefixes therefore overwrite each other's
						// stats.
						AddInt (string.Format ("HP{0}", heroSlot + 1), status.FinalHp);
						AddInt (string.Format ("P_ATK{0}", heroSlot + 1), status.FinalAtkPhysic);
						AddInt (string.Format ("P_DEF{0}", heroSlot + 1), status.FinalDefPhysic);
						AddInt (string.Format ("E_ATK{0}", heroSlot + 1), status.FinalAtkEnergy);
						AddInt (string.Format ("E_DEF{0}", heroSlot + 1), status.FinalDefEnergy);
						// Speeds are multiplied by 100 before logging, so an attack speed of 1.25
						// is written as 125.
						AddFloat (string.Format ("AS{0}", heroSlot + 1), status.FinalAttackSpeed * 100.0f);
						AddFloat (string.Format ("MS{0}", heroSlot + 1), status.FinalMoveSpeed * 100.0f);
					}
					
					for (int i=0; i<heroInfo.equipments.Count; ++i) {
						// Equipment keys use two one-based numbers, so the second piece of
						// equipment for slot 0 becomes "WeaponIdx1_2".
						AddInt (string.Format ("WeaponIdx{0}_{1}", heroSlot + 1, i + 1), heroInfo.equipments [i].ItemId);
					}
				}
			}
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}

	public NMLogBuilder AddCharacterList (string logKey, List<MyHeroInfo> heroList)
	{
		if (string.IsNullOrEmpty (logKey)) {
			return this;
		}
		
		// Unlike the skill and equipment lists, a null or empty hero list writes no key at all.
		if (heroList == null || heroList.Count == 0) {
			return this;
		}
		
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < heroList.Count; ++i) {
			if (i > 0) {
				sb.Append (",");
			}
			
			// Each hero becomes "id-level-exp" and heroes are joined by commas, so two heroes give
			// a string like "7-10-300,8-5-0".
			sb.Append (heroList [i].HeroId);
			sb.Append ("-");
			sb.Append (heroList [i].Level);
			sb.Append ("-");
			sb.Append (heroList [i].Exp);
		}
		return AddString (logKey, sb.ToString ());
	}
	
	public NMLogBuilder AddHeroSkillList (string logKey, List<MyHeroInfo> heroList)
	{
		if (string.IsNullOrEmpty (logKey)) {
			return this;
		}
		StringBuilder sb = new StringBuilder ();
		
		if (heroList != null) {
			for (int i = 0; i < heroList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				// Each hero becomes its id, a hyphen, then its skill ids joined by hyphens. Hero
				// 10 with skills 3 and 4 gives "10-3-4", and a hero with no skills gives "10-". A
				// null list writes the key as an empty string.
				sb.Append (heroList [i].HeroId);
				sb.Append ("-");
				int lenSkillList = heroList [i].mySkillList.Count;
				for (int j = 0; j < lenSkillList; ++j) {
					if (j > 0) {
						sb.Append ("-");
					}
					int skillId = heroList [i].mySkillList [j];
					sb.Append (skillId);
				}
			}
		}
		return AddString (logKey, sb.ToString ());
	}
	
	public NMLogBuilder AddHeroEquipmentList (string logKey, List<MyHeroInfo> heroList)
	{
		if (string.IsNullOrEmpty (logKey)) {
			return this;
		}
		StringBuilder sb = new StringBuilder ();

		if (heroList != null) {
			for (int i = 0; i < heroList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				// Uses the same layout as the skill list, but lists equipment item ids instead of
				// skill ids.
				sb.Append (heroList [i].HeroId);
				sb.Append ("-");
				List<EquipmentInfo> arrEquipments = heroList [i].equipments;
				int lenEquipments = arrEquipments.Count;
				for (int j = 0; j < lenEquipments; ++j) {
					if (j > 0) {
						sb.Append ("-");
					}
					sb.Append (arrEquipments [j].ItemId);
				}
			}
		}
		return AddString (logKey, sb.ToString ());
	}
	
	public NMLogBuilder AddItemCode (string itemCode)
	{
		return AddString ("ItemCode", itemCode);
	}
	
	public NMLogBuilder AddMarket ()
	{
		// Each store type maps to one letter: googleplay G, appstore A, cosdk X, tencent Z, xiaomi
		// M. Any other store type leaves "Market" unset.
		if (Plugins.FenretosIAP.GetStoreType () == "googleplay") {
			AddString ("Market", "G");
		} else if (Plugins.FenretosIAP.GetStoreType () == "appstore") {
			AddString ("Market", "A");
		} else if (Plugins.FenretosIAP.GetStoreType () == "cosdk") {
			AddString ("Market", "X");
		} else if (Plugins.FenretosIAP.GetStoreType () == "tencent") {
			AddString ("Market", "Z");
		} else if (Plugins.FenretosIAP.GetStoreType () == "xiaomi") {
			AddString ("Market", "M");
		}	
		return this;
	}
	
	public NMLogBuilder AddPayAmount (int curPrice)
	{
		return AddInt ("PayAmount", curPrice);
	}

	public NMLogBuilder AddHeroStoneISN (long isn, string key = "HeroStoneIsn")
	{
		// The key parameter lets callers log several stone serials under different names on one
		// builder.
		AddLong (key, isn);
		return this;
	}

	public NMLogBuilder AddHeroStoneId (int id, string key = "HeroStoneId")
	{
		AddInt (key, id);		
		return this;
	}
	
	public NMLogBuilder AddUseHeroStone (int count, string key = "UseHeroStone")
	{
		return AddInt (key, count);
	}
	
	public NMLogBuilder AddMyHeroStone (int count, string key = "MyHeroStone")
	{
		return AddInt (key, count);
	}
	
	public NMLogBuilder AddItem (int id, int type, int qty)
	{
		// These three keys are fixed, so a second AddItem or AddReward on the same builder
		// replaces the first item.
		AddInt ("ItemId", id);
		AddInt ("ItemType", type);
		AddInt ("ItemQty", qty);
		
		return this;
	}
	
	public NMLogBuilder AddItemISN (long isn, string key = "ItemIsn")
	{
		AddLong (key, isn);
		return this;
	}

	public NMLogBuilder AddItemId (int id, string key = "ItemId")
	{
		AddInt (key, id);
		return this;
	}
	
	public NMLogBuilder AddItemLevel (int lv, string key = "ItemLevel")
	{
		AddInt (key, lv);
		return this;
	}

	public NMLogBuilder AddItemGrade (int lv, string key = "ItemGrade")
	{
		AddInt (key, lv);
		return this;
	}

	public NMLogBuilder AddItemEnhancePoint (int lv, string key = "ItemEnhancePoint")
	{
		AddInt (key, lv);
		return this;
	}
	
	public NMLogBuilder AddRandomOption (string lv, string key = "RandomOption")
	{
		// Null or empty options are stored as an empty string, so the key is always present.
		if (!string.IsNullOrEmpty (lv)) {
			AddString (key, lv);
		} else {
			AddString (key, string.Empty);
		}
		return this;
	}

	public NMLogBuilder AddDeckId (int id, string key = "DeckId")
	{
		AddInt (key, id);
		return this;
	}

	public NMLogBuilder AddReward (RewardData reward)
	{
		if (reward == null) {
			return this;
		}
		// Maps the reward's value, type and quantity onto ItemId, ItemType and ItemQty; a null
		// reward adds nothing.
		return AddItem (reward.value, (int)reward.type, reward.qty);
	}

	public NMLogBuilder AddInvenCount (List<MyItem> itemList, string logKey = "arrInvenCnt")
	{
		StringBuilder sb = new StringBuilder ();
		if (itemList != null) {
			for (int i = 0; i < itemList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (itemList [i].itemId);
				sb.Append ("-");
				sb.Append ((int)itemList [i].itemType);
				sb.Append ("-");
				// Each entry is "id-type-count". The count is read from the current inventory, not
				// from the list item.
				sb.Append (Global.me.inventory.GetItemCount (itemList [i].itemId));
			}
		}
		
		AddString (logKey, sb.ToString ());
		return this;
	}
	
	public NMLogBuilder AddRewardList (List<RewardData> rewardList, string logKey = "arrItemCnt")
	{
		List<RewardData> arrCurrency = new List<RewardData> ();
		List<RewardData> arrRestRewards = new List<RewardData> ();
		if (rewardList != null) {
			// RewardList를 돌면서 동전, 캐시도토리, 하트, 우정, 츄타, 카오스가 있으면 Account Log에 별도로 넣는다.
			foreach (RewardData reward in rewardList) {
				if (reward.type == REWARD_TYPE.CASH || reward.type == REWARD_TYPE.GOLD || reward.type == REWARD_TYPE.ENERGY
					|| reward.type == REWARD_TYPE.FRIENDSHIPPOINT || reward.type == REWARD_TYPE.CHAOTIC || reward.type == REWARD_TYPE.TROPHY) {
					arrCurrency.Add (reward);
				} else {
					// Every reward type not listed above goes into the remainder list.
					arrRestRewards.Add (reward);
				}
			}
		}
		
		// ResultLogBuilder 의 Currency는 쌓아두었다가 한번에 보낸다.
		int cash = 0;
		int coin = 0;
		int energy = 0;
		int socialPoint = 0;
		int chaotic = 0;
		int trophy = 0;
		
		// Quantities of the same currency are summed, so two GOLD rewards of 100 and 50 produce
		// GetCoin 150.
		if (arrCurrency != null && arrCurrency.Count > 0) {
			foreach (RewardData reward in arrCurrency) {
				switch (reward.type) {
				case REWARD_TYPE.CASH:
					cash += reward.qty;
					break;
				case REWARD_TYPE.GOLD:
					coin += reward.qty;
					break;
				case REWARD_TYPE.ENERGY:
					energy += reward.qty;
					break;
				case REWARD_TYPE.FRIENDSHIPPOINT:
					socialPoint += reward.qty;
					break;
				case REWARD_TYPE.CHAOTIC:
					chaotic += reward.qty;
					break;
				case REWARD_TYPE.TROPHY:
					trophy += reward.qty;
					break;
				}
			}
		}
		
		// Every Get key is written even when its total is zero, and each is followed by the
		// player's current balance. The My keys are skipped when no player is loaded.
		AddGetCash (cash);
		AddMyCash ();								
		AddGetCoin (coin);
		AddMyCoin ();
		AddGetEnergy (energy);
		AddMyEnergy ();
		AddGetSocialPoint (socialPoint);
		AddMySocialPoint ();
		AddGetChaotic (chaotic);
		AddMyChaotic ();
		AddGetTrophy (trophy);
		AddMyTrophy ();
			
		// Non-currency rewards become "value-type-qty" entries, so value 5001, type 3, quantity 2
		// gives "5001-3-2"; with no such rewards the key holds an empty string. The default key is
		// shared with AddMyItemList and AddMyItem, so a later call on the same builder overwrites
		// it.
		StringBuilder sb = new StringBuilder ();
		if (arrRestRewards != null) {
			for (int i = 0; i < arrRestRewards.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (arrRestRewards [i].value);
				sb.Append ("-");
				sb.Append ((int)arrRestRewards [i].type);
				sb.Append ("-");
				sb.Append (arrRestRewards [i].qty);
			}
		}
		AddString (logKey, sb.ToString ());
		
		return this;
	}

	public NMLogBuilder AddMyItemList (List<RewardData> itemList, string key = "arrItemCnt")
	{
		StringBuilder sb = new StringBuilder ();
		if (itemList != null) {
			for (int i = 0; i < itemList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (itemList [i].value);
				sb.Append ("-");
				sb.Append ((int)itemList [i].type);
				sb.Append ("-");
				// Quantities are logged as absolute values, so a change of -3 appears as 3.
				// Math.Abs throws OverflowException for int.MinValue.
				sb.Append (Math.Abs (itemList [i].qty));
			}
		}
		return AddString (key, sb.ToString ());
	}
	
	public NMLogBuilder AddMyItemList (List<MyItem> itemList, string key = "arrItemCnt")
	{
		StringBuilder sb = new StringBuilder ();
		if (itemList != null) {
			for (int i = 0; i < itemList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (itemList [i].itemId);
				sb.Append ("-");
				sb.Append ((int)itemList [i].itemType);
				sb.Append ("-");
				// The same absolute-value rule applies to itemCount.
				sb.Append (Math.Abs (itemList [i].itemCount));
			}
		}
		return AddString (key, sb.ToString ());
	}
	
	public NMLogBuilder AddMyItem (MyItem item, string key = "arrItemCnt")
	{
		StringBuilder sb = new StringBuilder ();
		// A null item still writes the key, as an empty string.
		if (item != null) {
			sb.Append (item.itemId);
			sb.Append ("-");
			sb.Append ((int)item.itemType);
			sb.Append ("-");
			sb.Append (Math.Abs (item.itemCount));
		}
		return AddString (key, sb.ToString ());
	}
	
	public NMLogBuilder AddMachine (int machineId, int machineLv)
	{
		AddInt ("MachineId", machineId);
		AddInt ("MachineLevel", machineLv);
		
		return this;
	}
	
	public NMLogBuilder AddAllianceId (long allianceId)
	{
		return AddLong ("AllianceId", allianceId);
	}
	
	public NMLogBuilder AddAutoJoinYN (bool autoJoinYN)
	{
		return AddString ("AutoJoinYN", autoJoinYN ? "Y" : "N");
	}
	
	public NMLogBuilder AddTargetUserId (long userId)
	{
		return AddLong ("TargetUserID", userId);
	}
	
	public NMLogBuilder AddGrade (int grade)
	{
		return AddInt ("Grade", grade);
	}
	
	// 어떤 경로로든 이벤트 로그를 전송하기 이전에 사용하는 유저의 경험치변경 정보를 강화칩 소비형태로 쌓는다.
	// 강화칩의 경우 재화정보가 다른 아이템과는 별도로 처리됨에 따라 강화칩으로만 따로 처리하도록 처리.
	public NMLogBuilder AddMyExpChipList (List<MyItem> changedItemList)
	{
		try {
			List<MyItem> expChips = new List<MyItem> ();
			// A null list makes the loop throw; the exception is logged and the builder is
			// returned without the key.
			foreach (MyItem chip in changedItemList) {
				// Only experience-potion items are considered; all other changed items are
				// ignored.
				if (chip.itemType == ITEM_TYPE.ConsumableExpPotion) {
					// The current inventory entry for the item's serial is preferred, so the
					// logged count is the player's present amount.
					MyItem myChip = Global.me.inventory.GetItem (chip.isn);
					if (myChip != null) {
						expChips.Add (myChip);
					} else {
						// A chip missing from the inventory is logged through a copy with count 0,
						// so it still appears in the list.
						myChip = chip.Copy (true);
						myChip.itemCount = 0;
						expChips.Add (myChip);
					}
				}
			}
			return AddMyItemList (expChips, "arrMyExpChipCnt");
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}

	public NMLogBuilder AddUseClearTicket (int ticket)
	{
		if (Global.me == null) {
			return this;
		}
		try {
			AddInt ("UseClearTicket", ticket);
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}
	
	public NMLogBuilder AddMyClearTicket ()
	{
		if (Global.me == null) {
			return this;
		}
		try {
			int myTicket = 0;
			// A missing ticket item is logged as 0 rather than leaving the key out.
			MyItem ticket = Global.me.inventory.GetItem (ITEM_TYPE.ConsumableClearTicket);
			if (ticket != null) {
				myTicket = ticket.itemCount;
			}
			AddInt ("MyClearTicket", myTicket);
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}

	public NMLogBuilder AddMyVsResetTicket ()
	{
		if (Global.me == null) {
			return this;
		}
		try {
			int myTicket = 0;
			MyItem ticket = Global.me.inventory.GetItem (ITEM_TYPE.ConsumableVillainSiegeHeroResetTicket);
			if (ticket != null) {
				myTicket = ticket.itemCount;
			}
			AddInt ("MyVsResetTicket", myTicket);
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}

	public NMLogBuilder AddHeroGroupList (string heroGroupList)
	{
		try {
			AddString ("arrHeroGroupCnt", heroGroupList);
		} catch (Exception e) {
			Debug.LogException (e);
		}
		return this;
	}
	
	public NMLogBuilder AddAbility (int ability)
	{
		return AddInt ("Ability", ability);
	}

	public NMLogBuilder AddReceiverUserID (string userID)
	{
		return AddString ("ReceiveUserID", userID);
	}
	
	public NMLogBuilder AddHashed_ReceiveUserID (string userID)
	{
		// The receiver id is hashed to 32 hex characters; if hashing fails, an empty string is
		// stored.
		return AddString ("Hashed_ReceiveUserID", GetMd5String (userID));
	}
	
	public NMLogBuilder AddTID (string TID)
	{
		return AddString ("TID", TID);
	}
	
	public NMLogBuilder AddMarketTID (string marketTID)
	{
		return AddString ("MarketTID", marketTID);
	}

	public NMLogBuilder AddStageType (StageData stage)
	{
		if (stage != null) {
			// The stage type enum is logged as its integer; a null stage adds nothing.
			AddInt ("StageType", (int)stage.stageType);
		}
		return this;
	}

	public NMLogBuilder AddStage (int stage)
	{
		return AddInt ("Stage", stage);
	}

	public NMLogBuilder AddTutorial (int stepBit)
	{
		return AddInt ("Tutorial", stepBit);
	}

	public NMLogBuilder AddTutorialClear (string value)
	{
		return AddString ("TutorialClear", value);
	}

	public NMLogBuilder AddBuddy (long buddy)
	{
		return AddLong ("Buddy", buddy);
	}
	
	public NMLogBuilder AddBuddyUseYN (bool buddyUseYN)
	{
		return AddString ("BuddyUseYN", buddyUseYN ? "Y" : "N");
	}
	
	public NMLogBuilder AddIntrusionAllyYN (bool allyYN)
	{
		return AddString ("IntrusionAllyYN", allyYN ? "Y" : "N");
	}
	
	public NMLogBuilder AddIntrusionEnemyYN (bool enemyYN)
	{
		return AddString ("IntrusionEnemyYN", enemyYN ? "Y" : "N");
	}
	
	public NMLogBuilder AddMultiPlay (bool multiYN)
	{
		return AddString ("MultiPlay", multiYN ? "Y" : "N");
	}
	
	public NMLogBuilder AddBuff (int[] buffs)
	{
		StringBuilder sb = new StringBuilder ();
		if (buffs != null) {
			for (int i = 0; i < buffs.Length; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				// Ids are joined by commas; a null array logs an empty string.
				sb.Append (buffs [i]);
			}
		}
		return AddString ("Buff", sb.ToString ());
	}
	
	public NMLogBuilder AddTeamBuff ()
	{
		if (Global.me == null) {
			return this; 
		}
		List<int> buffIdList = new List<int> ();
		// Collects the ids of the player's team buffs and logs them through AddBuff, so they share
		// the "Buff" key.
		foreach (TeamSetBuff buff in Global.me.teamBuffList) {
			buffIdList.Add (buff.id);
		}	
		return AddBuff (buffIdList.ToArray ());
	}

	public NMLogBuilder AddPlayKey (long playKey)
	{
		return AddLong ("PlayKey", playKey);
	}

	public NMLogBuilder AddPlayTime (int playTime)
	{
		return AddInt ("PlayTime", playTime);
	}

	public NMLogBuilder AddScore (int score)
	{
		return AddInt ("Score", score);
	}

	public NMLogBuilder AddResult (LEVEL_RESULT result)
	{
		StringBuilder sb = new StringBuilder ();
		// Each result maps to one letter: Clear S, Fail F, Draw D, Win W, Loss L, GiveUp G, and
		// any other value N.
		switch (result) {
		case LEVEL_RESULT.Clear:
			sb.Append ("S");
			break;
		case LEVEL_RESULT.Fail:
			sb.Append ("F");
			break;
		case LEVEL_RESULT.Draw:
			sb.Append ("D");
			break;
		case LEVEL_RESULT.Win:
			sb.Append ("W");
			break;
		case LEVEL_RESULT.Loss:
			sb.Append ("L");
			break;
		case LEVEL_RESULT.GiveUp:
			sb.Append ("G");
			break;
		default:
			sb.Append ("N");
			break;
		}
		return AddString ("Result", sb.ToString ());
	}

	public NMLogBuilder AddHiddenStage (int hiddenStage)
	{
		return AddInt ("HiddenStage", hiddenStage);
	}

	public NMLogBuilder AddBeforeLevel (int beforeLevel)
	{
		return AddInt ("BeforeLevel", beforeLevel);
	}
	
	public NMLogBuilder AddAfterLevel (int afterLevel)
	{
		return AddInt ("AfterLevel", afterLevel);
	}
	
	public NMLogBuilder AddAfterGrade (int afterGrade)
	{
		return AddInt ("AfterGrade", afterGrade);
	}

	public NMLogBuilder AddBeforeIsn (long beforeIsn)
	{
		return AddLong ("BeforeIsn", beforeIsn);
	}
	
	public NMLogBuilder AddAfterIsn (long afterIsn)
	{
		return AddLong ("AfterIsn", afterIsn);
	}
	
	public NMLogBuilder AddBeforeOption (string strOption)
	{
		return AddString ("BeforeOption", strOption);
	}	
	
	public NMLogBuilder AddBeforeGrade (int beforeGrade)
	{
		return AddInt ("BeforeGrade", beforeGrade);
	}

	public NMLogBuilder AddBeforeEnchantPoint (int beforeEnhancePoint)
	{
		return AddInt ("BeforeEnchantPoint", beforeEnhancePoint);
	}

	public NMLogBuilder AddAfterEnchantPoint (int afterEnhancePoint)
	{
		return AddInt ("AfterEnchantPoint", afterEnhancePoint);
	}
	
	public NMLogBuilder AddAfterOption (string strOption)
	{
		return AddString ("AfterOption", strOption);
	}

	public NMLogBuilder AddBeforeId (int beforeId)
	{
		return AddInt ("BeforeId", beforeId);
	}
	
	public NMLogBuilder AddBeforeIdList (string logKey, List<int> beforeIdList)
	{
		// An empty key adds nothing, while a null list logs an empty string; AddAfterIdList
		// follows the same rules.
		if (string.IsNullOrEmpty (logKey)) {
			return this;
		}
		StringBuilder sb = new StringBuilder ();
		if (beforeIdList != null) {
			for (int i = 0; i < beforeIdList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (beforeIdList [i]);
			}
		}
		return AddString (logKey, sb.ToString ());
	}

	public NMLogBuilder AddAfterId (int afterId)
	{
		return AddInt ("AfterId", afterId);
	}
	
	public NMLogBuilder AddAfterIdList (string logKey, List<int> afterIdList)
	{
		if (string.IsNullOrEmpty (logKey)) {
			return this;
		}
		StringBuilder sb = new StringBuilder ();
		if (afterIdList != null) {
			for (int i = 0; i < afterIdList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (afterIdList [i]);
			}
		}
		return AddString (logKey, sb.ToString ());
	}
	
	public NMLogBuilder AddBeforeExp (int beforeExp)
	{
		return AddInt ("BeforeExp", beforeExp);
	}
	
	public NMLogBuilder AddAfterExp (int afterExp)
	{
		return AddInt ("AfterExp", afterExp);
	}
	
	public NMLogBuilder AddMyExp ()
	{
		// AddMyExp and AddMyShieldExp both read ShieldExp and differ only in the key they write.
		return AddInt ("MyExp", Global.me.ShieldExp);
	}

	public NMLogBuilder AddMyShieldExp ()
	{
		return AddInt ("MyShieldExp", Global.me.ShieldExp);
	}

	public NMLogBuilder AddShieldExp (int exp)
	{
		return AddInt ("AddShieldExp", exp);
	}

	public NMLogBuilder AddGetExp (int exp)
	{
		return AddInt ("GetExp", exp);
	}

	public NMLogBuilder AddInviteCount (int inviteCount)
	{
		return AddInt ("InviteCount", inviteCount);
	}

	public NMLogBuilder AddMissionIdx (int missionIdx)
	{
		return AddInt ("MissionIdx", missionIdx);
	}

	public NMLogBuilder AddEventType (NMLog.EVENT_TYPE eventType)
	{
		return AddInt ("EventType", (int)eventType);
	}

	public NMLogBuilder AddEventCount (int eventCount)
	{
		return AddInt ("EventCount", eventCount);
	}

	public NMLogBuilder AddEventMonth (int eventMonth)
	{
		return AddInt ("EventMonth", eventMonth);
	}

	public NMLogBuilder AddEventId (int eventId)
	{
		return AddInt ("EventId", eventId);
	}

	public NMLogBuilder AddMailList (string logKey, List<MailData> mailList)
	{
		StringBuilder sb = new StringBuilder ();
		if (mailList != null) {
			for (int i = 0; i < mailList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				sb.Append (mailList [i].senderId);
				sb.Append ("-");
				sb.Append (((int)mailList [i].sendType));
			}
		}
		return AddString (logKey, sb.ToString ());
	}

	public NMLogBuilder AddSendUserID (long userId)
	{
		return AddLong ("SendUserID", userId);
	}

	public NMLogBuilder AddSendType (int sendType)
	{
		// Stored through AddLong, but the output matches AddInt because both use the "N." tag.
		return AddLong ("SendType", sendType);
	}

	public NMLogBuilder AddRank (int rank)
	{
		return AddInt ("Rank", rank);
	}

	public NMLogBuilder AddSkillId (int skillId)
	{
		return AddInt ("SkillId", skillId);
	}

	public NMLogBuilder AddAcceptYN (bool acceptYN)
	{
		return AddString ("AcceptYN", acceptYN ? "Y" : "N");
	}

	public NMLogBuilder AddUserIdList (string logKey, List<string> userIdList)
	{
		StringBuilder sb = new StringBuilder ();
		if (userIdList != null) {
			for (int i = 0; i < userIdList.Count; ++i) {
				if (i > 0) {
					sb.Append (",");
				}
				string id = userIdList [i];
				// Null or empty ids are written as the text "null", so each position in the list
				// still matches an input entry.
				if (string.IsNullOrEmpty (id)) {
					id = "null";
				}
				sb.Append (id);
			}
		}
		return AddString (logKey, sb.ToString ());
	}

	public NMLogBuilder AddGraphics ()
	{
		// The quality setting is cast to its integer value.
		return AddInt ("Graphics", (int)ConfigUI.Quality);
	}

	public NMLogBuilder AddControls ()
	{
		return AddInt ("Controls", ConfigUI.Controls);
	}

	public NMLogBuilder AddPerformance ()
	{
		return AddInt ("Performance", ConfigUI.Frame);
	}
	
	public NMLogBuilder AddFriendCount (int count)
	{
		return AddInt ("FriendCount", count);
	}

	public NMLogBuilder AddString (string key, string value)
	{
		// Removing first makes the latest call win for a key, where a plain Dictionary.Add would
		// throw on a duplicate. A null key throws from ContainsKey. A null value becomes just
		// "S.", which Build writes as an empty quoted string.
		if (map.ContainsKey (key)) {
			map.Remove (key);
		}
		map.Add (key, "S." + value);
		return this;
	}
	
	public NMLogBuilder AddInt (string key, int value)
	{
		if (map.ContainsKey (key)) {
			map.Remove (key);
		}
		// Uses the same replace-on-duplicate rule; the "N." tag makes Build write the number
		// without quotes.
		map.Add (key, "N." + value);
		return this;
	}
	
	public NMLogBuilder AddLong (string key, long value)
	{
		if (map.ContainsKey (key)) {
			map.Remove (key);
		}
		map.Add (key, "N." + value);
		return this;
	}
	
	/// <summary>
	/// Uses the invariant-culture float-to-string conversion with no format specified.
	/// </summary>
	public NMLogBuilder AddFloat (string key, float value)
	{
		if (map.ContainsKey (key)) {
			map.Remove (key);
		}
		// The invariant culture keeps a period as the decimal separator. A float of 1.5 is written
		// as 1.5 even where the device culture would print 1,5, which would not be a valid JSON
		// number.
		map.Add (key, "N." + value.ToString (System.Globalization.CultureInfo.InvariantCulture));
		return this;
	}

	public NMLogBuilder AddDouble (string key, double value)
	{
		if (map.ContainsKey (key)) {
			map.Remove (key);
		}
		// The same invariant-culture conversion applies to doubles.
		map.Add (key, "N." + value.ToString (System.Globalization.CultureInfo.InvariantCulture));
		return this;
	}

	public NMLogBuilder AddItemEquiped (int equiped)
	{
		return AddInt ("ItemEquiped", equiped);
	}

	public NMLogBuilder AddMaterialItems (string items)
	{
		return AddString ("MaterialItems", items);
	}
	
	public NMLogBuilder AddHeroId (int Id)
	{
		return AddInt ("HeroId", Id);
	}
	
	public NMLogBuilder AddBool (string key, bool YN)
	{
		// Booleans are logged as "Y" or "N" text, matching the other YN helpers such as
		// AddAcceptYN.
		return AddString (key, YN ? "Y" : "N");
	}
	
	public NMLogBuilder AddHeroMapChargeCount (int count)
	{
		return AddInt ("HeroMapChargeCount", count);
	}
}
