/*
 * Describes one reward as a type, a value and a quantity, and turns it into names, descriptions,
 * textures and hero lookups through Global.db and Localization. Static loaders build rewards from
 * several JSON shapes: a single object, a flat array, a merged array, or an array grouped by
 * mission id. Most lookups split types three ways: those backed by the item table (IsItemTable),
 * HERO whose value is a hero id, and the rest, shown by type alone. Sorting compares a private key
 * that is set before the list is sorted.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


//-------------------------------------------------------------------
public class RewardData
{
	public REWARD_TYPE type;			// 뱉어낼 것
	public int value;					// type이 아이템일경우 value -> store table itemID, type이 hero일때 -> hero table itemID
	public int qty;						// count
	public int option;
	public bool highlight;
	public REWARD_JACKPOT jackpot;		// item grade
	public int order;					// use random box reward sequencial order
	public int vip;
	/// <summary>
	/// This is the sort key, filled by SortBy_HeroOrHeroMapSelector or SetSortParam and copied by
	/// Clone.
	/// </summary>
	private long sortParam;		

	/// <summary>
	/// The arguments run type, qty, value, option, which differs from the field order:
	/// RewardData(t, 5, 100) gives qty 5 and value 100.
	/// </summary>
	public RewardData(int t, int q, int v, int o = 0)
	{
		type = (REWARD_TYPE)t;
		value = v;
		qty = q;
		option = o;
	}

	/// <summary>
	/// A null item is logged and leaves every field at its default, so type stays 0, which the
	/// out-list loader treats as no reward.
	/// </summary>
	public RewardData(MyItem item)
	{
		if (item == null)
		{
			Debug.LogError("item is null", LogFilter.SYSTEM);
			return;
		}
		type = REWARD_TYPE.ITEM;
		value = item.itemId;
		qty = item.itemCount;
		option = 0;
	}

	public RewardData()
	{
	}

	//------------------------------------------------
	// PROPERTY
	//------------------------------------------------
	public bool toMail {
		get {
			return ToMail(type);
		}
	}
	
	public bool IsStackable()
	{
		return IsStackable(type);
	}
	
	public bool isPackage{
		get{
			if (type != REWARD_TYPE.ITEM)
				return false;
			ItemData data = Global.db.GetItemData (value);
			if (data == null)
				return false; 
			return data.itemType == ITEM_TYPE.Package;
		}
	}
	
	/// <summary>
	/// Requires a nonzero option, an ITEM or SELECT_HERO_ITEM type, and an item that is a hero-map
	/// item; option comes from the JSON key htm.
	/// </summary>
	public bool isHeroToHeroMap{
		get{
			if (option == 0)		// 히어로 선택권이 아니면 false
				return false;
			if (type != REWARD_TYPE.SELECT_HERO_ITEM && type != REWARD_TYPE.ITEM)
				return false;
			ItemData itemData = Global.db.GetItemData(value);
			if (itemData == null)
				return false;
			return (itemData.IsHeroMapItem());
		}
	}
	
	/// <summary>
	/// Copies every field, including the private sort key.
	/// </summary>
	public RewardData Clone()
	{
		return new RewardData()
		{
			type = type,
			value = value,
			qty = qty,
			option = option,
			highlight = highlight,
			jackpot = jackpot,
			order = order,
			vip = vip,
			sortParam = sortParam
		};
	}

	public string name{
		get{
			return GetName(type, value);
		}
	}
	
	public string desc{
		get{
			return GetDesc(type, qty, value);
		}
	}

	public string desc2{
		get{
			return GetDesc2(type, qty, value);
		}
	}

	public string guide_desc{
		get{
			return GetGuideRewardDesc(type, qty, value);
		}
	}

	public bool consumable{
		get{
			return IsConsumable(type, value);
		}
	}

	public void SetTexture(UITexture tex, bool grayscale = false)
	{
		SetTexture(tex, type, value, grayscale);
	}
	
	public bool IsHero()
	{
		return type == REWARD_TYPE.HERO;
	}

	/// <summary>
	/// heroMapId receives the item's id whenever the item row exists, even when the result is false
	/// because the item is not MaterialHeroMap; otherwise it stays 0.
	/// </summary>
	public bool IsHeroMap(out int heroMapId)
	{
		heroMapId = 0;
		if (type == REWARD_TYPE.ITEM)
		{
			ItemData data = Global.db.GetItemData(value);
			if (data != null)
			{
				heroMapId = data.itemID;
				return (data.itemType == ITEM_TYPE.MaterialHeroMap);
			}
		}
		return false;
	}
	
	public bool IsHeroMap()
	{
		int heroMapId = 0;
		return IsHeroMap(out heroMapId);
	}
	
	/// <summary>
	/// Resolves the hero group behind a HERO, hero-map ITEM or COSTUME reward; GetHeroDesc gets
	/// true as its second argument only on the hero-map path. Returns null for other types or when
	/// no hero is found.
	/// </summary>
	public HeroList.Desc GetHeroDesc()
	{
		int heroMapId = 0;
		if( IsHero() ) //if type is just hero
		{
			int heroId = value;
			return Global.heroList.GetHeroDesc( HeroData.ComputeHeroGroupId(heroId), false );
		}
		else if( IsHeroMap(out heroMapId) ) //if type is heroMap item
		{
			HeroData heroData = Global.db.GetHeroDataByHeroMapId(heroMapId, -1);
			if( heroData != null )
				return Global.heroList.GetHeroDesc( heroData.HeroGroupId, true );
		}
		else if( REWARD_TYPE.COSTUME == type )
		{
			int heroCostumeId = value;
			HeroData heroData = Global.db.GetHeroDataByCostumeId(heroCostumeId);
			if( heroData != null )
				return Global.heroList.GetHeroDesc( heroData.HeroGroupId, false );
		}
		return null;
	}
	
	/// <summary>
	/// Expects the reader on a PropertyName token and reads that one value; the short keys htm, hl,
	/// jp and orderID fill option, highlight, jackpot and order. An unknown name reads nothing and
	/// leaves its value token for the caller's loop.
	/// </summary>
	public void LoadJson(JsonReader reader)
	{
		string n = JsonUtil.GetPropertyName(reader);
		if (n.Equals("qty")) {
			qty = JsonUtil.GetValueInt(reader);
		} else if (n.Equals("type")) {
			type = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
		} else if (n.Equals("value")) {
			value = JsonUtil.GetValueInt(reader);
		} else if (n.Equals("htm")) {
			option = JsonUtil.GetValueInt(reader);
		} else if (n.Equals("hl")) {
			highlight = JsonUtil.GetValueBoolean(reader);
		} else if (n.Equals("jp")) {
			jackpot = (REWARD_JACKPOT)JsonUtil.GetValueInt(reader);
		} else if (n.Equals("orderID")) {
			order = JsonUtil.GetValueInt(reader);
		}
	}

	/// <summary>
	/// Tries the r-prefixed key spelling first and falls back to LoadJson, so one object may mix
	/// both spellings.
	/// </summary>
	public void LoadRewardJson(JsonReader reader)
	{
		string n = JsonUtil.GetPropertyName(reader);
		if (n.Equals("rQTY")) {
			qty = JsonUtil.GetValueInt(reader);
		} else if (n.Equals("rType")) {
			type = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
		} else if (n.Equals("rValue")) {
			value = JsonUtil.GetValueInt(reader);
		} else {
			LoadJson(reader);
		}		
	}
	
	/// <summary>
	/// Appends to the given list without clearing it, and stops at a null value or the end of the
	/// array. Unlike the out-list loader, it adds entries whatever their type.
	/// </summary>
	public static void LoadRewardsJson(List<RewardData> list, JsonReader reader)
	{
		RewardData data = null;
		while (reader.Read())
		{
			if (JsonUtil.IsValueNull(reader))
				break;

			if (JsonUtil.IsArrayEndToken(reader))
				break;

			if (JsonUtil.IsObjectStartToken(reader))
				data = new RewardData ();
			else if (JsonUtil.IsObjectEndToken(reader)) {
				list.Add (data);						
			} else if (JsonUtil.IsPropertyToken(reader)) {
				data.LoadRewardJson(reader);
			}
		}

	}	
	
	/// <summary>
	/// Reads one object's properties up to its closing brace, creating reward on the first
	/// property. If reward is null and the object is empty, reward stays null; an existing instance
	/// is updated in place.
	/// </summary>
	public static void LoadJson(JsonReader reader, ref RewardData reward)
	{
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectEnd)
				break;
			
			if (reader.Token != JsonToken.PropertyName)
				continue;
			
			if (reward == null)
				reward = new RewardData ();

			reward.LoadJson(reader);
		}
	}

	/// <summary>
	/// Always starts a fresh list and drops entries whose type is 0. With merge, an entry whose
	/// type and value match an earlier one adds its qty to that one instead: {T, 100, qty 2} then
	/// {T, 100, qty 3} yield a single entry with qty 5.
	/// </summary>
	public static void LoadJson(JsonReader reader, out List<RewardData> list, bool merge = false)
	{
		RewardData data = null;
		list = new List<RewardData>();
		while (reader.Read()){
			if (reader.Token == JsonToken.ArrayEnd)
				break;
			
			if (reader.Token == JsonToken.ObjectStart)
				data = new RewardData ();
			else if (reader.Token == JsonToken.ObjectEnd) {
				if (data != null && data.type != 0){
					if(merge) {
						RewardData r = list.Find(delegate(RewardData obj) { 
							return obj.type == data.type && obj.value == data.value;
						});
						if(r != null) {
							r.qty += data.qty;
							continue;
						}
					}
                    list.Add(data);
                }
			} else if (reader.Token == JsonToken.PropertyName && data != null) {
				data.LoadJson(reader);
			}
		}
	}
	
	//셸드 임무 보상 이중 리스트를 위한 로드대여 ㅜ
	public static void LoadJsonShieldMissionReward(JsonReader reader, out Dictionary<int, List<RewardData>> list)
	{
		RewardData data = null;
		list = new Dictionary<int, List<RewardData>>();
		int shieldMissonId = 0;
		while (reader.Read()){
			if (reader.Token == JsonToken.ArrayEnd)
				break;
			
			if (reader.Token == JsonToken.ObjectStart)
			{
				shieldMissonId = 0;
				data = new RewardData ();
			}
			else if (reader.Token == JsonToken.ObjectEnd) {
				if (data != null && data.type != 0 && shieldMissonId != 0){
					if(list.ContainsKey(shieldMissonId))
					{
						list[shieldMissonId].Add(data);
					}
					else
					{
						list.Add(shieldMissonId, new List<RewardData>(){data});
					}
				}
			} else if (reader.Token == JsonToken.PropertyName && data != null) {
				string n = JsonUtil.GetPropertyName(reader);
				if (n.Equals("qty")) {
					data.qty = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("type")) {
					data.type = (REWARD_TYPE)JsonUtil.GetValueInt(reader);
				} else if (n.Equals("value")) {
					data.value = JsonUtil.GetValueInt(reader);
				} else if (n.Equals("orderID")) {
					data.order = JsonUtil.GetValueInt(reader);
				}
				else if(n.Equals("id")){
					shieldMissonId = JsonUtil.GetValueInt(reader);
				}
			}
		}
	}
	//------------------------------------------
	// STATIC METHODs
	//-------------------------------------------
	public static string GetName(REWARD_TYPE type, int value)
	{
		if (IsItemTable(type)) 
		{
			ItemData itemData = Global.db.GetItemData(value);
			if (itemData != null)
				return itemData.Name;
			
			if(type == REWARD_TYPE.HERO_MAP)
			{
				HeroData heroData = Global.db.GetHeroData(value);
				if (heroData != null)
					return string.Format( Localization.Get("GUIDE_REWARD_BIO"), heroData.Name );	
			}
			
			return value.ToString();
		}
		else if (type == REWARD_TYPE.HERO) 
		{
			HeroData heroData = Global.db.GetHeroData(value);
			if (heroData != null)
				return heroData.Name;
			return value.ToString();
		}
		else
		{
			return Localization.Get("COMMON_" + type);
		}
	}
	
	/// <summary>
	/// All item-table types share the COMMON_REWARD_ITEM format with the name and localized qty;
	/// HERO ignores qty and returns only the hero name.
	/// </summary>
	public static string GetDesc(REWARD_TYPE type, int qty, int itemId)
	{
		if (IsItemTable(type))
		{
			ItemData itemData = Global.db.GetItemData(itemId);
			if (itemData != null)
				return string.Format(Localization.Get("COMMON_REWARD_" + REWARD_TYPE.ITEM), itemData.Name, CommonUtil.GetNumFromLanguage(qty));

			return string.Format(Localization.Get("COMMON_REWARD_" + REWARD_TYPE.ITEM), itemId.ToString(), CommonUtil.GetNumFromLanguage(qty));
		}
		else if (type == REWARD_TYPE.HERO) 
		{
			HeroData heroData = Global.db.GetHeroData(itemId);
			if (heroData != null)
				return heroData.Name;
			return itemId.ToString();
		}
		else
		{
			return string.Format(Localization.Get("COMMON_REWARD_" + type), CommonUtil.GetNumFromLanguage(qty));
		}	
	}

	/// <summary>
	/// A qty above 1 picks the _2 format, which also receives the quantity. A qty of 1 or less
	/// picks _1 with the name alone, so qty 1 uses COVER_REWARD_ITEM_1.
	/// </summary>
	public static string GetDesc2(REWARD_TYPE type, int qty, int itemId)
	{
		if (IsItemTable(type))
		{
			ItemData itemData = Global.db.GetItemData(itemId);
			if (qty > 1)
			{
				if (itemData != null)
				{
					return string.Format(Localization.Get("COVER_REWARD_" + REWARD_TYPE.ITEM + "_2"), itemData.Name, CommonUtil.GetNumFromLanguage(qty));					
				}
				
				return string.Format(Localization.Get("COVER_REWARD_" + REWARD_TYPE.ITEM + "_2"), itemId.ToString(), CommonUtil.GetNumFromLanguage(qty));					
			}
			else
			{
				if (itemData != null)
				{
					return string.Format(Localization.Get("COVER_REWARD_" + REWARD_TYPE.ITEM + "_1"), itemData.Name);					
				}
				
				return string.Format(Localization.Get("COVER_REWARD_" + REWARD_TYPE.ITEM + "_1"), itemId.ToString());		
			}
		}
		else if (type == REWARD_TYPE.HERO) 
		{
			HeroData heroData = Global.db.GetHeroData(itemId);
			if (heroData != null)
				return heroData.Name;
			return itemId.ToString();
		}
		else
		{
			return string.Format(Localization.Get("COVER_REWARD_" + type), CommonUtil.GetNumFromLanguage(qty));
		}	
	}
	
	
	/// <summary>
	/// Follows GetName's fallback chain but wraps each result in the GUIDE_REWARD_ITEM format with
	/// the quantity; HERO still yields only the name.
	/// </summary>
	public static string GetGuideRewardDesc(REWARD_TYPE type, int qty, int itemId)
	{
		if (IsItemTable(type))
		{
			ItemData itemData = Global.db.GetItemData(itemId);
			if (itemData != null)
				return string.Format(Localization.Get("GUIDE_REWARD_" + REWARD_TYPE.ITEM), itemData.Name, CommonUtil.GetNumFromLanguage(qty));
			
			if(type == REWARD_TYPE.HERO_MAP)
			{
				HeroData heroData = Global.db.GetHeroData(itemId);
				if (heroData != null)
					return string.Format(Localization.Get("GUIDE_REWARD_" + REWARD_TYPE.ITEM), 
						string.Format(Localization.Get("GUIDE_REWARD_BIO"), heroData.Name), 
						CommonUtil.GetNumFromLanguage(qty));
			}
			
			return string.Format(Localization.Get("GUIDE_REWARD_" + REWARD_TYPE.ITEM), itemId.ToString(), CommonUtil.GetNumFromLanguage(qty));
		}
		else if (type == REWARD_TYPE.HERO) 
		{
			HeroData heroData = Global.db.GetHeroData(itemId);
			if (heroData != null)
				return heroData.Name;
			return itemId.ToString();
		}
		else
		{
			return string.Format(Localization.Get("GUIDE_REWARD_" + type), CommonUtil.GetNumFromLanguage(qty));
		}	
	}
	
	/// <summary>
	/// Covers the same seven types that IsStackable accepts; any other type gets an empty name.
	/// </summary>
	public static string GetSmallSpriteName(REWARD_TYPE type)
	{
		switch(type)
		{
		case REWARD_TYPE.FRIENDSHIPPOINT:
			return "lobby_4";
			
		case REWARD_TYPE.ENERGY:
			return "lobby_1";
			
		case REWARD_TYPE.GOLD:
			return "lobby_2";
			
		case REWARD_TYPE.CASH:
			return "lobby_3";
			
		case REWARD_TYPE.TROPHY:
			return "coin_pvp01";
			
		case REWARD_TYPE.CHAOTIC:
			return "coin_chaotic01";			

		case REWARD_TYPE.SHIELDEXP:
			return "lobby_shield03";
			
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// When an item-table type has no item row, only HERO_MAP is drawn as a hero; for the other
	/// item-table types the texture is left as it was.
	/// </summary>
	public static void SetTexture(UITexture tex, REWARD_TYPE type, int value, bool grayscale = false)
	{
		if (IsItemTable (type))
		{
			ItemData info = Global.db.GetItemData (value);
			if (info != null)
			{
				if(grayscale)
					CommonUtil.SetGreyscaleTexture(tex, info.Icon, info.Icon_Alpha);
				else
					CommonUtil.SetExtendTexture(tex, info.Icon, info.Icon_Alpha);
			}
			else if( type == REWARD_TYPE.HERO_MAP)
			{
				HeroData hero = Global.db.GetHeroData(value);
				CommonUtil.SetCharacterTexture(tex, hero, grayscale);
			}
		}
		else if( type == REWARD_TYPE.HERO)
		{
			HeroData hero = Global.db.GetHeroData(value);
			CommonUtil.SetCharacterTexture(tex, hero, grayscale);
		}
		else
		{
			CommonUtil.SetRewardTexture(tex, type, grayscale);
		}
	}
	
	/// <summary>
	/// These are the types whose value is looked up in the item table; the name and description
	/// builders, SetTexture and IsConsumable all branch on this first.
	/// </summary>
	public static bool IsItemTable(REWARD_TYPE type)
	{
		return type == REWARD_TYPE.ITEM || type == REWARD_TYPE.GACHA || type == REWARD_TYPE.COSTUME || type == REWARD_TYPE.SELECT_HERO_ITEM || type == REWARD_TYPE.HERO_MAP ||
				REWARD_TYPE.MATERIAL_AWAKEN == type;
	}
	
	public static bool IsConsumable(REWARD_TYPE type, int value)
	{
		if (IsItemTable(type))
		{
			ItemData info = Global.db.GetItemData(value);
			return info != null && info.IsConsumableType();
		}
		return false;
	}
		
	public static bool IsStackable(REWARD_TYPE type)
	{
		switch (type) {
		case REWARD_TYPE.FRIENDSHIPPOINT:
		case REWARD_TYPE.ENERGY:
		case REWARD_TYPE.GOLD:
		case REWARD_TYPE.CASH:
		case REWARD_TYPE.TROPHY:
		case REWARD_TYPE.CHAOTIC:
		case REWARD_TYPE.SHIELDEXP:
			return true;
		default:
			return false;
		}
	}
	
	public static bool ToMail(REWARD_TYPE type) 
	{
		switch (type) {
		case REWARD_TYPE.GACHA:
		case REWARD_TYPE.SELECT_HERO_ITEM:
			return true;
		default:
			return false;
		}
	}

	public long GetSortParam()
	{
		return sortParam;
	}
	
	public void SetSortParam(long param)
	{
		sortParam = param;
	}

	/// <summary>
	/// Returns -1, 0 or 1 from the two sort keys, flipped when orderByDesc is true. With keys 5 and
	/// 3 in descending order, the first gets -1 and sorts ahead.
	/// </summary>
	public int SortCompareBySortParam(RewardData rhs, bool orderByDesc)
	{
		int rhsFactor = orderByDesc ? -1 : 1; 
		if( 0 > GetSortParam().CompareTo(rhs.GetSortParam()) )
			return -rhsFactor;

		if( 0 < GetSortParam().CompareTo(rhs.GetSortParam()) )
			return rhsFactor;
		
		return 0;
	}

	/// <summary>
	/// Sets each reward's key to its hot-rank score times 1000 plus HeroGroupId, so score 3 with
	/// group 42 gives 3042 and, for equal scores, the larger group id ranks first. Rewards without
	/// hero data keep key 0 and fall behind any positive key. List.Sort is not stable, so equal
	/// keys end up in no fixed order.
	/// </summary>
	public static void SortBy_HeroOrHeroMapSelector(ref List<RewardData> dataList)
	{
		for(int i = 0; i < dataList.Count; i++)
		{
			long param = 0;
			RewardData rewardData = dataList[i];
			HeroData heroData = rewardData.GetHeroData();
			if( null != heroData )
			{
				switch(rewardData.type)
				{
				case REWARD_TYPE.HERO:
					//Rank of Hero Sum : hot Rank score * 1000 + HeroGroupId (바닥 스코어가 순위 안에는 보이도록 높은순 정렬)
					param = HeroHotRank.GetHeroScore( Global.me.heroHotRank.RankSelectHeroList, heroData.HeroGroupId) * 1000L;
					param += heroData.HeroGroupId;
					break;

				// An ITEM reaching this case is always a hero-map item, since GetHeroData returns
				// a hero for ITEM only then; it is ranked against the hero-map list.
				case REWARD_TYPE.ITEM:
					//Rank of HeroMap Sum : hot Rank score * 1000 + HeroGroupId (바닥 스코어가 순위 안에는 보이도록 높은순 정렬)
					param = HeroHotRank.GetHeroScore( Global.me.heroHotRank.RankSelectHeroMapList, heroData.HeroGroupId ) * 1000L;
					param += heroData.HeroGroupId;
					break;
				}
			}
			rewardData.SetSortParam(param);
		}		
		
		dataList.Sort( (lhs, rhs) => {return lhs.SortCompareBySortParam(rhs, true);} );
	}
	
	/// <summary>
	/// For a hero-map item, the hero at Global.constant.MaxGrade is tried first, then the lookup
	/// with -1; any other type returns null.
	/// </summary>
	public HeroData GetHeroData()
	{
		switch(type)
		{
		case REWARD_TYPE.HERO:
			return Global.db.GetHeroData( value );
		
		case REWARD_TYPE.ITEM:
			ItemData itemData = Global.db.GetItemData( value );
			if( null != itemData && itemData.IsHeroMapItem() )
			{
				HeroData heroData = Global.db.GetHeroDataByHeroMapId(itemData.itemID, Global.constant.MaxGrade);
				if( null != heroData )
					return heroData;

				return Global.db.GetHeroDataByHeroMapId(itemData.itemID, -1);
			}
			break;
		}
		return null;
	}
}
