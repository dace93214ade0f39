/*
 * Holds the player's own shield lab state on the client: each machine's level, antimatter and its
 * generator, dimension shifting missions, the dimension shop lists and the converter's daily
 * count. LoadJson fills most of it from a server JSON object, and the Parse/DispatchHeroOk methods
 * apply later server replies, writing both to this object and to Global.me. Level-dependent table
 * rows are looked up lazily from Global.db and cached, and UpgradeMachineLevel replaces those
 * caches when a level changes. Timers go to Global.timerManager, and the shop refresh callback is
 * a one-shot delegate fired when shop data has been loaded.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Text;
using UnityEngine;

/**
 * @class MyShieldLabInfo
 * @desc 개인 쉴드랩 정보
 */
public class MyShieldLabInfo
{

	/// <summary>
	/// Set to true only by LoadJsonAtRefresh; OnDayChanged does nothing while it is false, and
	/// LoadJson passes it to the antimatter generator timer setup.
	/// </summary>
	public bool init = false;		//! 정보 갱신 여부

	/// <summary>
	/// Rewritten at the end of every LoadJson with the current realtimeSinceStartup text, so it
	/// differs after each load; the other three strings are only read by Log.
	/// </summary>
	public string lastPacket_ShopHash = string.Empty;
	public string lastPacket_AntimatterHash = string.Empty;
	public string lastPacket_DispatchHeroOk = string.Empty;
	public string lastPacket_GetDispatchRewardOk = string.Empty;

	/************************************************************/
	#region 머신

	private Dictionary<SHIELD_LAB, int> listLevel = new Dictionary<SHIELD_LAB, int>();		//! 건설된 머신 목록

	// 머신 레벨 설정
	public void SetMachineLevel(SHIELD_LAB type, int level)
	{
		// Adds the level the first time a machine is seen and overwrites it afterwards, so each
		// machine has at most one entry.
		if (!listLevel.ContainsKey(type) == true)
		{
			listLevel.Add(type, level);
		}
		else
		{
			listLevel[type] = level;
		}
	}

	// 머신 레벨 업그레이드
	public void UpgradeMachineLevel(SHIELD_LAB type, int level)
	{
		// A machine with no entry counts as level 0, so building it to level 1 is treated as a
		// level change below.
		int definedLevel = 0;
		if (true == listLevel.ContainsKey(type))
		{
			definedLevel = listLevel[type];
		}
		// The new level is stored before the switch because GetCurrentLevelMissionList reads it
		// back through GetMachineLevel.
		SetMachineLevel(type, level);
		long now = WWWUtil.recentNow;
		// Cached table rows and counters are refreshed only when the level actually changed;
		// setting the same level again just stores it.
		if (level != definedLevel)
		{
			switch (type)
			{
				case SHIELD_LAB.ANTIMATTER_GENERATOR:
					if (Global.db.antimatterGeneratorTable.ContainsKey(level))
					{
						antimatterGenerateData_ = Global.db.antimatterGeneratorTable[level];
						// The timer runs from now to now plus CoolTime / 1000; for example a
						// CoolTime of 60000 ends it 60 units after now. The final true is passed
						// in place of the init flag LoadJson uses.
						Global.timerManager.SetupAntimatterGenerateTimer(now, now + (antimatterGenerateData_.CoolTime / 1000), true);
					}
					break;

				case SHIELD_LAB.DIMENSION_SHIFTING:
					if (Global.db.dimensionShiftingTable.ContainsKey(level))
					{
						dimensionShiftingData_ = Global.db.dimensionShiftingTable[level];
					}
					// Recounts the missions available at the new level; the count covers every
					// level from the new one down to 1, as built by GetCurrentLevelMissionList.
					List<DimensionShiftingMissionData> list = new List<DimensionShiftingMissionData>();
					GetCurrentLevelMissionList(ref list);
					dimensionShiftingMissionCount = list.Count;
					break;

				case SHIELD_LAB.DIMENSION_SHOP:
					if (Global.db.dimensionShopTable.ContainsKey(level))
					{
						dimensionShopData_ = Global.db.dimensionShopTable[level];
					}
					break;

				case SHIELD_LAB.CONVERTER:
					// Rebuilds the entries for the two converter types cast from 1 and 2 at the
					// new level; because the map is left non-empty, GetConvertData will not
					// rebuild it lazily.
					convertDataMap.Clear();
					for (int i = 1; i < 3; ++i)
					{
						SHIELDCONVERTER_TYPE convertType = (SHIELDCONVERTER_TYPE)i;
						convertDataMap.Add(convertType, Global.db.GetShieldLabConvertData(convertType, level));
					}

					// The daily convert count is reset on the Global.me instance after a converter
					// level change.
					Global.me.shieldLabInfo.convertCount = 0;
					break;
			}
		}
	}

	// 머신 레벨 반환
	public int GetMachineLevel(SHIELD_LAB type)
	{
		// Unbuilt machines report level 0, which IsMakeCompleted and the lazy table lookups rely
		// on.
		if (listLevel.ContainsKey(type) == false)
		{
			return 0;
		}

		return listLevel[type];
	}

	// 오늘 변환해줄 랜덤픽 영웅 반환
	public int GetTodayConvertRandomPickId(SHIELDCONVERTER_TYPE convertType)
	{
		// The converter level is read from the Global.me instance rather than from this object.
		int convertLevel = Global.me.shieldLabInfo.GetMachineLevel(SHIELD_LAB.CONVERTER);
		ShieldLabConvertData shieldLabConvertData = Global.db.GetShieldLabConvertData(convertType, convertLevel);
		if (shieldLabConvertData != null)
		{
			// The row supplies a pick id keyed by the player's current day of the week; 0 is
			// returned when no row exists for the type and level.
			return shieldLabConvertData.GetPickId(Global.me.dayOfWeek);
		}

		return 0;
	}

	// 건설 완료 체크
	public bool IsMakeCompleted(SHIELD_LAB type)
	{
		return 0 < GetMachineLevel(type);
	}
	#endregion
	/************************************************************/





	/************************************************************/
	#region 반물질
	
	private int antimatter;											//! 반물질
	/// <summary>
	/// -1 marks that Antimatter has never been assigned; the setter replaces it on the first
	/// assignment.
	/// </summary>
	private int prevAntimatter = -1;									//! 이전 반물질
	
	// 반물질
	public int Antimatter
	{
		get		{ return antimatter; }
		set
		{
			// On the first assignment the previous value becomes the new value, so gain and loss
			// start at 0. Example: set 50 gives prev 50, gain 0; then set 80 gives prev 50, gain
			// 30.
			if(prevAntimatter == -1)
			{
				prevAntimatter = value;
			}
			else
			{
				prevAntimatter = antimatter;
			}
			
			antimatter = value;
			
			// The change event is dispatched on every assignment, including one that keeps the
			// same value.
			Global.Event.dispatchEvent( new CustomEventObj (CUSTOM_EVENT.ANTIMATTER_CHANGED));
		}
	}
	
	public int PrevAntimatter
	{
		get { return prevAntimatter; }
	}
	
	/// <summary>
	/// Positive when antimatter dropped since the previous assignment; for prev 80 and current 60
	/// it returns 20, and AntimatterGain returns -20.
	/// </summary>
	public int AntimatterLoss
	{
		get { return prevAntimatter - antimatter; }
	}
	
	public int AntimatterGain
	{
		get { return antimatter - prevAntimatter;	}
	}
	
	private int antimatterMax = 0;		//! 반물질 최대값
	public int		AntimatterMax
	{
		get 
		{
			// While the stored maximum is 0 it is taken from the shield level data for
			// Global.me.ShieldLevel; once non-zero it is kept until the setter changes it, and it
			// stays 0 if no level data exists.
			if (antimatterMax == 0)
			{
				// 구버전 연동
				ShieldLevelData levelData = Global.db.GetShieldLevelData(Global.me.ShieldLevel);
				if(null != levelData)
				{
					antimatterMax = levelData.antimatterMax;
				}
			}
			
			return antimatterMax;
		}
		set { antimatterMax = value; }
	}
	
	/// <summary>
	/// Makes the previous value equal the current one, so AntimatterGain and AntimatterLoss both
	/// read 0 until the next assignment.
	/// </summary>
	public void RestorePrevAntimatter()
	{
		prevAntimatter = antimatter;
	}

	public bool IsAntimatterFull()
	{
		// Compares through the properties, so this can trigger the lazy maximum lookup.
		return ( Antimatter >= AntimatterMax );
	}
	
	#endregion
	/************************************************************/
	
	/************************************************************/
	#region 반물질 생성기
	private AntimatterGenerateData antimatterGenerateData_;
	
	public AntimatterGenerateData AntimatterGenerateData
	{
		get
		{ 
			// Looks up the row for the current generator level only while nothing is cached; a
			// level missing from the table leaves it null, and the lookup is retried on the next
			// read.
			if (antimatterGenerateData_ == null)
			{
				int type = GetMachineLevel(SHIELD_LAB.ANTIMATTER_GENERATOR);
				if ( Global.db.antimatterGeneratorTable.ContainsKey(type) == true )
				{
					antimatterGenerateData_ = Global.db.antimatterGeneratorTable[type];
				}
			}			
			
			return antimatterGenerateData_;
		}

		set
		{
			antimatterGenerateData_ = value;
		}
	}
	
	/// <summary>
	/// Filled from the "pa" value in LoadJson.
	/// </summary>
	public int		AntimatterProductAmount;
	
	public int		AntimatterProductAmountMax
	{
		get
		{
			if (this.AntimatterGenerateData == null)
				return 0;
			
			return this.AntimatterGenerateData.maxAmount;
		}
	}
	
	public bool IsAntimatterProductFull()
	{
		// Uses equality, so an amount above the maximum does not count as full.
		return ( AntimatterProductAmount == AntimatterProductAmountMax );
	}

	// 반물질 수집 가능 여부
	public bool IsCollectable
	{
		get
		{
			if (this.AntimatterGenerateData == null)
				return false;

			// Collection needs generator data, antimatter still below its maximum, and at least
			// one unit produced; for example max 100 with 100 held returns false whatever has been
			// produced.
			if (AntimatterMax <= Antimatter)
				return false;

			return 0 < AntimatterProductAmount;
		}
	}
	
	#endregion
	/************************************************************/





	/************************************************************/
	#region 차원이동
	private DimensionShiftingData dimensionShiftingData_;

	// 차원이동 데이터
	public DimensionShiftingData DimensionShiftingData 
	{
		get
		{
			// Same lazy lookup as the generator: the row for the current level is cached once
			// found and retried while it is missing.
			if (dimensionShiftingData_ == null)
			{
				int type = GetMachineLevel(SHIELD_LAB.DIMENSION_SHIFTING);
				if ( Global.db.dimensionShiftingTable.ContainsKey(type) == true )
				{
					dimensionShiftingData_ = Global.db.dimensionShiftingTable[type];
				}
			}

			return dimensionShiftingData_;
		}

		set
		{
			dimensionShiftingData_ = value;
		}
	}

	/// <summary>
	/// -1 means not yet counted; UpgradeMachineLevel overwrites it on a level change, otherwise the
	/// first read computes it once.
	/// </summary>
	private int dimensionShiftingMissionCount = -1;
	public int DimensionShiftingMissionCount
	{
		get
		{
			if (dimensionShiftingMissionCount == -1)
			{
				List<DimensionShiftingMissionData> list = new List<DimensionShiftingMissionData>();
				GetCurrentLevelMissionList(ref list);
				dimensionShiftingMissionCount = list.Count;
			}

			return dimensionShiftingMissionCount;
		}
	}

	/// <summary>
	/// Missions the player has started, keyed by mission id, filled by LoadJson and DispatchHeroOk
	/// and trimmed by RemoveMyMission and OnDayChanged.
	/// </summary>
	private Dictionary<int, MyDimensionShiftingMissionInfo> missionTable = new Dictionary<int, MyDimensionShiftingMissionInfo>();
	
	#endregion
	/************************************************************/
	
	
	
	
	/************************************************************/
	#region 차원상점
	private DimensionShopData dimensionShopData_;

	// 차원상점 데이터
	public DimensionShopData DimensionShopData 
	{
		get
		{
			// Cached shop row for the current shop level, looked up on first read and retried
			// while it is missing.
			if (dimensionShopData_ == null)
			{
				int type = GetMachineLevel(SHIELD_LAB.DIMENSION_SHOP);
				if ( Global.db.dimensionShopTable.ContainsKey(type) == true )
				{
					dimensionShopData_ = Global.db.dimensionShopTable[type];
				}
			}

			return dimensionShopData_;
		}

		set
		{
			dimensionShopData_ = value;
		}
	}
	
	public MyDimensionShopInfo shopInfo = new MyDimensionShopInfo();

	public TimerData shopTimer
	{ 
		get 
		{ 
			// Returns the refresh timer held by shopInfo, or null only when shopInfo itself is
			// null.
			if (shopInfo != null)
			{
				return shopInfo.dimensionShopRefreshTimer;
			}

			return null;
		} 
	}

	#endregion
	/************************************************************/


	#region 변환기

	private Dictionary<SHIELDCONVERTER_TYPE, ShieldLabConvertData> convertDataMap = new Dictionary<SHIELDCONVERTER_TYPE, ShieldLabConvertData>();
	/// <summary>
	/// Returned instead of a null table row, so callers of GetConvertData can read its fields
	/// without a null check.
	/// </summary>
	private ShieldLabConvertData emptyShieldLabConvertData = new ShieldLabConvertData();
	public int convertCount = 0;											// 변환 개수
	/// <summary>
	/// Minimum total count of one material category that IsExistConvertMaterial needs before
	/// reporting that a conversion is possible.
	/// </summary>
	public readonly int 	MATERIAL_COUNT_FOR_CONVERT = 2;					// 재료 개수

	public ShieldLabConvertData GetConvertData(SHIELDCONVERTER_TYPE convertType)
	{ 
		// Built lazily for the two types cast from 1 and 2 at the current converter level;
		// convertType must be one of those two keys or the indexer below throws.
		if (convertDataMap.Count < 1)
		{
			int level = GetMachineLevel(SHIELD_LAB.CONVERTER);
			for (int i = 1; i < 3; ++i)
			{
				SHIELDCONVERTER_TYPE type = (SHIELDCONVERTER_TYPE)i;
				convertDataMap.Add(type, Global.db.GetShieldLabConvertData(type, level));
			}
		}

		if (convertDataMap[convertType] == null)
		{
			return emptyShieldLabConvertData;
		}

		return convertDataMap[convertType];
	}

	#endregion





	/************************************************************/
	#region 기타

	public static string GetUpgradePopupName(SHIELD_LAB type, int level)
	{
		// Each known machine type formats its localized upgrade title with the level; any other
		// type gives an empty string.
		switch(type)
		{
		case SHIELD_LAB.ANTIMATTER_GENERATOR:			return string.Format( Localization.Get( "POPUP_MACHINE_ANTIMATTER_UP" ), level );
		case SHIELD_LAB.DIMENSION_SHIFTING:				return string.Format( Localization.Get( "POPUP_MACHINE_WARP_UP" ), level );
		case SHIELD_LAB.CONVERTER:						return string.Format( Localization.Get( "POPUP_MACHINE_BIOMETRICS_UP" ), level );
		case SHIELD_LAB.DIMENSION_SHOP:					return string.Format( Localization.Get( "POPUP_MACHINE_ITEMSTORE_UP" ), level);
		}
		
		return string.Empty;
	}
	
	public static string GetName(SHIELD_LAB type, int level = 0)
	{
		switch ( type )
		{
		// Level 0 selects the plain name string; any other level is formatted into the levelled
		// name string.
		case SHIELD_LAB.ANTIMATTER_GENERATOR:			if (level == 0)		return Localization.Get("MACHINE_ANTIMATTER_1");		else		return string.Format(Localization.Get("MACHINE_ANTIMATTER_2"), level);
		case SHIELD_LAB.DIMENSION_SHIFTING:				if (level == 0)		return Localization.Get("MACHINE_WARP_1");				else		return string.Format(Localization.Get("MACHINE_WARP_2"), level);
		case SHIELD_LAB.CONVERTER:						if (level == 0)		return Localization.Get("MACHINE_BIOMETRICS_1"); 		else		return string.Format(Localization.Get("MACHINE_BIOMETRICS_2"), level);
		case SHIELD_LAB.DIMENSION_SHOP:					if (level == 0)		return Localization.Get("MACHINE_ITEMSTORE_1");		else		return string.Format(Localization.Get("MACHINE_ITEMSTORE_2"), level);
		default:
			return string.Empty;
		}
	}

	public static string GetDesc(SHIELD_LAB type)
	{
		switch ( type )
		{
		case SHIELD_LAB.ANTIMATTER_GENERATOR:			return Localization.Get("POPUP_MACHINE_ANTIMATTER_DESC");
		case SHIELD_LAB.DIMENSION_SHIFTING:				return Localization.Get("POPUP_MACHINE_WARP_DESC");
		case SHIELD_LAB.CONVERTER:						return Localization.Get("POPUP_MACHINE_BIOMETRICS_DESC");
		case SHIELD_LAB.DIMENSION_SHOP:					return Localization.Get("POPUP_MACHINE_ITEMSTORE_DESC");
		}

		return string.Empty;
	}

	public static string GetHelp(SHIELD_LAB type)
	{
		switch ( type )
		{
		case SHIELD_LAB.ANTIMATTER_GENERATOR:			return Localization.Get("MACHINE_HELP_ANTIMATTER");
		case SHIELD_LAB.DIMENSION_SHIFTING:				return Localization.Get("MACHINE_HELP_WARP");
		case SHIELD_LAB.CONVERTER:						return Localization.Get("MACHINE_HELP_BIOMETRICS");
		case SHIELD_LAB.DIMENSION_SHOP:					return Localization.Get("MACHINE_HELP_ITEMSTORE");
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Builds a multi-line text of the last dispatch replies and each started mission's id,
	/// remaining time, hero groups, state and level sum, followed by the stored "SHIELD_MISSION"
	/// preference.
	/// </summary>
	public string Log
	{
		get
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("DispatchHero : ").Append(lastPacket_DispatchHeroOk);
			sb.Append("\n");
			sb.Append("Reward : ").Append(lastPacket_GetDispatchRewardOk);
			sb.Append("\n");
			sb.Append("\n");

			foreach (MyDimensionShiftingMissionInfo info in missionTable.Values)
			{
				sb.Append("id : ").Append(info.missionId).Append("\n");
				sb.Append("completeTime : ").Append(info.RemainingTimeString).Append("\n");
				sb.Append("heroGrouplist : ");
				for (int i = 0;i < info.listHeroGroupId.Count; ++i)
				{
					sb.Append(info.listHeroGroupId[i]);
					sb.Append(",");
				}
				sb.Append("\n");
				sb.Append("state : ").Append(info.state).Append("\n");
				sb.Append("sumLv : ").Append(info.sumLv).Append("\n");
				sb.Append("\n");
				sb.Append("\n");
			}

			// Reads the same preference key that ResetMissionResult deletes, so after a reset this
			// part is whatever GetString returns for a missing key.
			sb.Append(PlayerPrefs.GetString("SHIELD_MISSION"));

			return sb.ToString();
		}
	}
	
	// 쉴드랩 정보 로딩
	public void LoadJsonAtLogin(JsonReader reader, long now)
	{
		// The login path loads without setting init, so OnDayChanged stays inactive until a
		// refresh load.
		LoadJson(reader, now);
	}

	public void LoadJsonAtRefresh(JsonReader reader, long now)
	{
		// init is set before loading so the antimatter timer set up at the end of LoadJson
		// receives true.
		init = true;
		LoadJson(reader, now);
	}

	/// <summary>
	/// Reads the properties of one JSON object until its closing token; the array properties are
	/// consumed by inner loops so that the first object end seen at this level is the outer
	/// object's.
	/// </summary>
	private void LoadJson(JsonReader reader, long now)
	{
		// 반물질 생성기 로딩
		long antimatterGenerateEnd = 0;
		
		// The shop lists are emptied first, so the loaded "storeItemList" and "purchaseList"
		// replace rather than extend earlier contents, and an absent property leaves them empty.
		shopInfo.storeItemList.Clear();
		shopInfo.purchaseList.Clear();

		while (reader.Read())
		{
			if ( JsonUtil.IsObjectEndToken(reader) )
				break;

			if(JsonUtil.IsPropertyToken(reader) == false)
				continue;

			if ( JsonUtil.IsPropertyName(reader, "pa") )
			{
				AntimatterProductAmount = JsonUtil.GetValueInt(reader);
			}
			else if ( JsonUtil.IsPropertyName(reader, "napt") )
			{
				// Only remembered here; the generator timer is set after the loop, once, from this
				// value.
				antimatterGenerateEnd = JsonUtil.GetValueLong(reader);
			}
			else if ( JsonUtil.IsPropertyName(reader, "cc") )
			{
				convertCount = JsonUtil.GetValueInt(reader);
			}
			// 3. 머신 레벨
			else if (JsonUtil.IsPropertyName(reader, "mi"))
			{
				SHIELD_LAB machineType = SHIELD_LAB.NONE;
				int machineLevel = 0;

				// Walks the "mi" array: "id" and "lv" are captured within each object, and at each
				// object end the pair is stored unless the type is still NONE.
				while (reader.Read())
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						break;
					}

					if (JsonUtil.IsObjectEndToken(reader))
					{
						if (machineType != SHIELD_LAB.NONE)
						{
							SetMachineLevel(machineType, machineLevel);
						}
					}
					else if (JsonUtil.IsPropertyToken(reader))
					{
						if (JsonUtil.IsPropertyName(reader, "id"))
						{
							machineType = (SHIELD_LAB)JsonUtil.GetValueInt(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "lv"))
						{
							machineLevel = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
			// 4. 차원이동 진행중인 영웅목록
			else if ( JsonUtil.IsPropertyName(reader, "dispatch") )
			{
				// The "dispatch" array replaces all started missions: a new info starts at each
				// object start and is added at its end, with a duplicate mission id keeping the
				// first entry.
				missionTable.Clear();

				MyDimensionShiftingMissionInfo info = null;

				while ( reader.Read() )
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						break;
					}

					if (JsonUtil.IsObjectStartToken(reader))
					{
						info = new MyDimensionShiftingMissionInfo();
					}
					else if (JsonUtil.IsObjectEndToken(reader))
					{
						if (missionTable.ContainsKey(info.missionId) == false)
						{
				            missionTable.Add(info.missionId, info);
						}

						// 차원이동 종료까지 남은 시간(초)
						if ( info.missionId > 0 && info.dest > WWWUtil.recentNow )
						{
							Global.timerManager.SetupDimensionShiftingMissionTimer(info.missionId, WWWUtil.recentNow, info.dest);
						}
					}

					if (JsonUtil.IsPropertyToken(reader))
					{
						// Each property token inside a mission object is handed to the info's own
						// LoadJson.
						info.LoadJson(reader);
					}
				}
			}
			// 7. 차원상점 갱신시각
			else if( JsonUtil.IsPropertyName(reader, "storeVersion") )
			{
				shopInfo.dimensionShopVersion = JsonUtil.GetValue(reader);
			}
			//차원상점 아이템리스트
			else if ( JsonUtil.IsPropertyName(reader, "storeItemList") )
			{
				while ( reader.Read() )
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						break;
					}

					// Only integer tokens are taken as goods ids; other tokens in the array are
					// skipped.
					if(reader.Token == JsonToken.Int || reader.Token == JsonToken.Long)
					{
						int  goodsId = JsonUtil.GetValueInt(reader);
						shopInfo.storeItemList.Add(goodsId);
					}
				}
			}
			//차원상점 구매리스트
			else if( JsonUtil.IsPropertyName(reader, "purchaseList") )
			{
				while ( reader.Read() )
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						break;
					}

					if(reader.Token == JsonToken.Int || reader.Token == JsonToken.Long)
					{
						int  goodsId = JsonUtil.GetValueInt(reader);
						// Each goods id is added once even if the reply repeats it.
						if(false == IsPurchaseItem(goodsId))
						{
							AddPurchasItem(goodsId);
						}
					}
				}
			}
		}

		// A zero or absent "napt" leaves the generator timer untouched.
		if ( antimatterGenerateEnd > 0 )
		{
			Global.timerManager.SetupAntimatterGenerateTimer(now, antimatterGenerateEnd, init);
		}

		// Fires the pending shop callback, if one was registered, after every load.
		OnGetDimensionShopGoodsListOk();
		lastPacket_ShopHash = Time.realtimeSinceStartup.ToString();
	}
	
	/// <summary>
	/// Stores the callback, then fires it at once if the shop timer has no remaining time;
	/// otherwise it sends EnterShieldLab with the scene and the callback stays pending until
	/// OnDimensionShopDataUpdated runs. shopTimer must be non-null here.
	/// </summary>
	public void UpdateDimensionShopData(GameObject scene, UpdateDimensionShopTableDelegate updateDimensionShopTableDelegate)
	{
		this.updateDimensionShopTableDelegate = updateDimensionShopTableDelegate;
		if (shopTimer.CheckRemainTime() == false)
		{
			OnDimensionShopDataUpdated();
		}
		else
		{
			Global.packetTransfer.EnterShieldLab(scene);
		}
	}
	
	private void OnGetDimensionShopGoodsListOk()
	{
		OnDimensionShopDataUpdated();
	}

	public void ForceUpdateDimensionShopData(GameObject scene, UpdateDimensionShopTableDelegate updateDimensionShopTableDelegate)
	{
		this.updateDimensionShopTableDelegate = updateDimensionShopTableDelegate;

		// Shows an OK popup and names "ForceUpdateDimensionShopData_internal" as the method to
		// call on the scene; the callback stored above waits for the next
		// OnDimensionShopDataUpdated.
		Global.popup.ShowOk (Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW_PRODUCT"), Localization.Get("POPUP_MACHINE_ITEMSTORE_RENEW_PRODUCT_DESC"), 
		                     scene, "ForceUpdateDimensionShopData_internal");
	}
	
	public delegate void UpdateDimensionShopTableDelegate();
	public UpdateDimensionShopTableDelegate updateDimensionShopTableDelegate;
	/// <summary>
	/// The callback is cleared after running, so each registration fires at most once.
	/// </summary>
	private void OnDimensionShopDataUpdated()
	{
		if (updateDimensionShopTableDelegate != null)
		{
			updateDimensionShopTableDelegate();
			updateDimensionShopTableDelegate = null;
		}
	}

	/// <summary>
	/// Scans every property in the reply at any depth and writes the recognised values into
	/// Global.me; list stays empty unless "attachList" is present.
	/// </summary>
	public void ParseShopBuyResult(string result, out List<RewardData> list)
	{
		list = new List<RewardData>();
		JsonReader reader = new JsonReader(result);

		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader) == false)
				continue;

			string propertyName = JsonUtil.GetPropertyName(reader);
			if (propertyName.Equals("chaoticStone"))
			{
				Global.me.ChaoticStone = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("updateItemList"))
			{
				Global.me.inventory.AddJson(reader);
			}
			else if (propertyName.Equals("attachList"))
			{
				RewardData.LoadJson(reader, out list);
			}
			else if (propertyName.Equals("arenaTrophy"))
			{
				Global.me.myPVP.trophy = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("antimatter"))
			{
				Global.me.shieldLabInfo.Antimatter = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("friendshipPoint"))
			{
				Global.me.FriendshipPoint = JsonUtil.GetValueInt(reader);
			}
		}
	} 

	/// <summary>
	/// getItemList must be non-null because rewards are appended to it; useItemList may be null.
	/// Items come from "updateItemList", the used items are merged in, and every entry with a
	/// positive count becomes a reward.
	/// </summary>
	public void ParseConvertResult(string result, ref List<MyItem> useItemList, ref List<RewardData> getItemList)
	{
		List<MyItem> itemList = new List<MyItem>();
		JsonReader reader = new JsonReader(result);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader) == false)
				continue;

			if (JsonUtil.IsPropertyName(reader, "updateItemList"))
			{
				Global.me.inventory.AddJson(reader, ref itemList);
			}
			else if (JsonUtil.IsPropertyName(reader, "cc"))
			{
				Global.me.shieldLabInfo.convertCount = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "antimatter"))
			{
				Global.me.shieldLabInfo.Antimatter = JsonUtil.GetValueInt(reader);
			}
		}

		int count = itemList.Count;
		// ITEM_CHANGED is dispatched only for the items the reply updated, before the used items
		// are merged into the same list.
		for (int i = 0; i < count; ++i)
		{
			MyItem item = itemList[i];
			if (item == null)
			{
				continue;
			}

			Global.Event.dispatchEvent( new CustomEventObj (CUSTOM_EVENT.ITEM_CHANGED, "isn", item.isn, "itemtype", item.itemType));
		}

		if (useItemList != null)
		{
			for (int i = 0, count2 = useItemList.Count; i < count2; ++i)
			{
				MyItem useItem = useItemList[i];
				if (useItem == null)
				{
					continue;
				}

				// A used item with the same isn as an updated one adds its count to that entry;
				// for example updated count 1 plus used count 2 yields a reward of 3. Unmatched
				// used items are added as copies.
				MyItem item = itemList.Find (delegate(MyItem d) {
						return d.isn == useItem.isn;
					});
				if (item == null)
				{
					itemList.Add (useItem.Copy (true));
				}
				else
				{
					item.itemCount += useItem.itemCount;
				}
			}
		}

		count = itemList.Count;
		for (int i = 0; i < count; ++i)
		{
			MyItem item = itemList[i];
			if (item == null)
			{
				continue;
			}

			// Entries with zero or negative count are dropped from the rewards.
			if (0 < item.itemCount)
			{
				getItemList.Add(new RewardData(item));
			}
		}
	} 

	public void OnDayChanged()
	{
		// Does nothing until a refresh load has set init.
		if(init == false)
		{
			return;
		}

		convertCount = 0;
		
		// Completed mission ids are collected first and removed afterwards, because removing from
		// the dictionary while enumerating its Values would make the enumeration throw.
		List<int> removeList = new List<int>();
		foreach ( MyDimensionShiftingMissionInfo info in missionTable.Values )
		{
			if (GetMyMissionState(info) == DIMENSION_SHIFTING_STATE.COMPLETE)
			{
				removeList.Add(info.missionId);
			}
		}
		
		for (int i = 0; i < removeList.Count; ++i)
		{
			missionTable.Remove(removeList[i]);
		}

		ResetMissionResult();
	}

	private void ResetMissionResult()
	{
		// Deletes the stored "SHIELD_MISSION" preference that Log appends.
		PlayerPrefs.DeleteKey("SHIELD_MISSION");
	}

	public void SetRenewData() // 20분마다 서버에서 받아온걸 초기화
	{
		ResetMissionResult();
	}

	public void RefreshDimensionShopLocalTimer()
	{
		// Assigns "0" and then the saved value back through the dimensionShopVersion property, so
		// the version ends unchanged after passing through an intermediate value.
		string temp = shopInfo.dimensionShopVersion;
		shopInfo.dimensionShopVersion = "0";
		shopInfo.dimensionShopVersion = temp;
	}
	#endregion
	/************************************************************/
	
	
	
	
	
	/************************************************************/
	#region 차원이동
	// 차원이동 시작 결과 처리
	public void DispatchHeroOk(string result)
	{
		// Parses a dispatch reply: "dispatchInfo" is read up to its object end into a new mission,
		// and "antimatter" and "tutorialInfo" update state directly.
		MyDimensionShiftingMissionInfo info = null;
		JsonReader reader = new JsonReader(result);

		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader) == false)
				continue;

			if (JsonUtil.IsPropertyName(reader, "dispatchInfo"))
			{
				info = new MyDimensionShiftingMissionInfo();
				while (reader.Read())
				{
					if (JsonUtil.IsObjectEndToken(reader))
					{
						break;
					}

					if (JsonUtil.IsPropertyToken(reader))
					{
						info.LoadJson(reader);
					}
				}

				// Dictionary.Add throws if the mission id is already in missionTable, so the
				// mission must not already be stored; a non-positive id is neither stored nor
				// timed.
				if (info.missionId > 0)
				{
					missionTable.Add(info.missionId, info);
					if (info.dest > WWWUtil.recentNow)
					{
						Global.timerManager.SetupDimensionShiftingMissionTimer(info.missionId, WWWUtil.recentNow, info.dest);
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "antimatter"))
			{
				Antimatter = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "tutorialInfo"))
			{
				Global.me.SetTutorialEnd(JsonUtil.GetValueLong(reader));
			}
		}

		// The hero dispatch log entry is written only when the reply carried "dispatchInfo", with
		// hero group ids joined by commas.
		if (info != null)
		{
			Global.nmlog.HeroDispatch(info.missionId, CommonUtil.Join<int>(",", info.listHeroGroupId));
		}
	}

	public MyDimensionShiftingMissionInfo GetMyMission(int missionId)
	{
		if (missionTable.ContainsKey(missionId))
		{
			return missionTable[missionId];
		}

		return null;
	}

	public void RemoveMyMission(int missionId)
	{
		if (missionTable.ContainsKey(missionId))
		{
			missionTable.Remove(missionId);
		}
	}

	public DIMENSION_SHIFTING_STATE GetMyMissionState(int missionId)
	{
		return GetMyMissionState(GetMyMission(missionId));
	}

	public DIMENSION_SHIFTING_STATE GetTutorialMissionState()
	{
		return GetMyMissionState(Global.constant.TutorialDimensionShiftingMissionId);
	}

	// 미션 상태 반환
	public DIMENSION_SHIFTING_STATE GetMyMissionState(MyDimensionShiftingMissionInfo info)
	{
		// A mission that is not stored counts as READY; a positive state is COMPLETE, state 0 with
		// IsFinish is REWARD, and everything else, including a negative state, is INPROGRESS.
		if (info == null)
		{
			return DIMENSION_SHIFTING_STATE.READY;
		}
		
		if (info.state > 0)
		{
			return DIMENSION_SHIFTING_STATE.COMPLETE;
		}

		if (info.state == 0 && info.IsFinish == true)
		{
			return DIMENSION_SHIFTING_STATE.REWARD;
		}

		return DIMENSION_SHIFTING_STATE.INPROGRESS;
	}
	
	public static int GetMissionStatePriority(DIMENSION_SHIFTING_STATE state)
	{
		// Ranks REWARD highest, then READY, INPROGRESS, COMPLETE and NONE; unknown states get -1.
		switch(state)
		{
		case DIMENSION_SHIFTING_STATE.REWARD: 		return 4;
		case DIMENSION_SHIFTING_STATE.READY:		return 3;
		case DIMENSION_SHIFTING_STATE.INPROGRESS: 	return 2;
		case DIMENSION_SHIFTING_STATE.COMPLETE: 	return 1;
		case DIMENSION_SHIFTING_STATE.NONE: 		return 0;
		default:									return -1;
		}
	}
	
	public static int GetMissionStatePriorityForHero(DIMENSION_SHIFTING_STATE state)
	{
		// Same scale as above but READY and INPROGRESS rank above REWARD.
		switch(state)
		{
		case DIMENSION_SHIFTING_STATE.READY: 		return 4;
		case DIMENSION_SHIFTING_STATE.INPROGRESS: 	return 3;
		case DIMENSION_SHIFTING_STATE.REWARD: 		return 2;
		case DIMENSION_SHIFTING_STATE.COMPLETE: 	return 1;
		case DIMENSION_SHIFTING_STATE.NONE: 		return 0;
		default:									return -1;
		}
	}
	
	public int GetMyMissionIdByHeroGoupId(int heroGroupId)
	{
		// Returns the first mission in dictionary enumeration order whose hero groups include the
		// given id, or 0 when none does.
		foreach (MyDimensionShiftingMissionInfo info in missionTable.Values)
		{
			for (int i = 0; i < info.listHeroGroupId.Count; ++i)
			{
				if (heroGroupId == info.listHeroGroupId[i])
				{
					return info.missionId;
				}
			}
		}
		
		return 0;
	}

	public bool IsDimensionShiftingHero(int heroGroupId)
	{
		return (0 != GetMyMissionIdByHeroGoupId(heroGroupId));
	}

	public int GetDimensionShiftingHeroEnableCount()
	{
		int count = 0;
		// Counts the player's heroes not assigned to any stored mission, scanning every mission
		// for each hero.
		foreach (MyHeroInfo info in Global.me.myHeroes)
		{
			if (IsDimensionShiftingHero(info.HeroGroupId) == false)
			{
				count++;
			}
		}
		
		return count;
	}
	
	public void GetCurrentLevelMissionList(ref List<DimensionShiftingMissionData> list)
	{
		// Walks from the current level down to 1, so a level 3 machine appends the missions of
		// levels 3, 2 and 1 in that order; ids missing from the mission table are skipped and the
		// list is appended to, not cleared.
		for (int level = GetMachineLevel(SHIELD_LAB.DIMENSION_SHIFTING); level > 0; --level)
		{
			if (Global.db.dimensionShiftingMissionGroup.ContainsKey(level) == true)
			{
				for (int i = 0; i < Global.db.dimensionShiftingMissionGroup[level].Count; ++i)
				{
					int missionId = Global.db.dimensionShiftingMissionGroup[level][i];
					if ( false == Global.db.dimensionShiftingMissionTable.ContainsKey(missionId) )		continue;
					list.Add(Global.db.dimensionShiftingMissionTable[missionId]);
				}
			}
		}
	}

	public Dictionary<int, MyDimensionShiftingMissionInfo>.ValueCollection GetMyMissionList()
	{
		// Returns the live value collection, which reflects later additions and removals.
		return missionTable.Values;
	}
	
	// 이미 진행되고 있는 미션인지 체크
	private bool IsInProgressMission(int missionId)
	{
		return (null != GetMyMission(missionId));
	}

	public bool IsShowAlarmInConverter(bool checkMaterial = true)
	{
		// Daily conversions left are the Biometrics row's convertCount minus the count used; for
		// example 3 - 1 = 2 shows the alarm and 3 - 3 = 0 does not.
		bool showAlarm = 0 < GetConvertData(SHIELDCONVERTER_TYPE.Biometrics).convertCount - convertCount;
		if (checkMaterial)
		{
			showAlarm = showAlarm && IsExistConvertMaterial();
		}
		return showAlarm;
	}

	public bool IsShowAlarmInMission()
	{
		MyDimensionShiftingMissionInfo info;
		// Alarms when some mission waits for its reward, or when fewer missions are stored than
		// the current level offers.
		return (IsShowAlarmInProgressMission(out info) || missionTable.Count < DimensionShiftingMissionCount);
	}

	private bool IsShowAlarmInProgressMission(out MyDimensionShiftingMissionInfo missionInfo)
	{
		missionInfo = null;
		foreach (MyDimensionShiftingMissionInfo info in missionTable.Values)
		{
			// Each timer is advanced before its state is read, and the first mission in REWARD
			// state is returned.
			info.ElapseTimer();
			DIMENSION_SHIFTING_STATE state = GetMyMissionState(info);
			if (state == DIMENSION_SHIFTING_STATE.REWARD)
			{
				missionInfo = info;
				return true;
			}
		}
		return false;
	}

	public long GetMissionNoifyTime()
	{
		// Returns 0 when the machine is not built, when any mission is still in progress, or when
		// no mission is in REWARD state; otherwise the latest dest among REWARD missions.
		if (IsMakeCompleted(SHIELD_LAB.DIMENSION_SHIFTING) == false)
		{
			return 0;
		}

		long notifyTime = 0;
		foreach (MyDimensionShiftingMissionInfo info in missionTable.Values)
		{
			info.ElapseTimer();
			DIMENSION_SHIFTING_STATE state = GetMyMissionState(info);
			if (state == DIMENSION_SHIFTING_STATE.INPROGRESS)
			{
				return 0;
			}

			if (state != DIMENSION_SHIFTING_STATE.REWARD)
			{
				continue;
			}

			notifyTime = Math.Max(info.dest, notifyTime);
		}

		return notifyTime;
	}

	#endregion
	/************************************************************/





	/************************************************************/
	#region 차원상점
	public int GetDimensionShopRenewCash()
	{
		// The refresh price comes from the current shop row, or 0 when no row exists for the
		// level.
		return (this.DimensionShopData != null ? this.DimensionShopData.cash : 0);
	}
	
	public bool IsPurchaseItem(int goodsId)
	{
		return shopInfo.IsPurchaseItem(goodsId);
	}
	
	public void AddPurchasItem(int goodsId)
    {
		shopInfo.AddPurchasItem(goodsId);
	}

	public bool CheckRemainShopTimer()
	{
		if (shopTimer == null)
		{
			return false;
		}

		// The timer is advanced before asking whether time remains.
		shopTimer.Elapse();
		return shopTimer.CheckRemainTime();
	}
	#endregion
	/************************************************************/





	/************************************************************/
	#region 머신 업그레이드

	// 머신 업그레이드 재화 정보 반환
	public ShieldUpgradeRequiredData GetUpgradeRequiredData(SHIELD_LAB type)
	{
		// Describes the cost of the next level; null is returned when the next level has no table
		// row or the type is not one of the four machines.
		int level = GetMachineLevel(type);
		int nextMachineLv = level + 1;
		switch ( type )
		{
		case SHIELD_LAB.ANTIMATTER_GENERATOR:
			if (Global.db.antimatterGeneratorTable.ContainsKey(nextMachineLv) == false)
			{
				return null;
			}

			ShieldUpgradeRequiredData newData = new ShieldUpgradeRequiredData(type);

			AntimatterGenerateData antimatterData = Global.db.antimatterGeneratorTable[nextMachineLv];
			if(antimatterData != null)
			{
				// The generator requirement sets the level from nextMachineLv and carries no
				// antimatter requirement, unlike the other machines.
				newData.machineLv = nextMachineLv;
				newData.reqShieldLv = antimatterData.reqShieldLv;
				newData.reqGold = antimatterData.reqGold;
				// The item list is copied into a new List, so later changes to the returned data
				// leave the table row's list as it was.
				newData.reqItemlist = new List<ShieldUpgradeMaterialItem>(antimatterData.reqItemList);
				return newData;
			}

			Debug.LogError("AntimatterGenerateData doesn't exist", LogFilter.SYSTEM);
			break;

		case SHIELD_LAB.DIMENSION_SHIFTING:
			if (Global.db.dimensionShiftingTable.ContainsKey(nextMachineLv) == false)
			{
				return null;
			}

			ShieldUpgradeRequiredData newData2 = new ShieldUpgradeRequiredData(type);

			DimensionShiftingData dimensionData = Global.db.dimensionShiftingTable[nextMachineLv];			
			if(dimensionData != null)
			{
				newData2.machineLv = dimensionData.level;
				newData2.reqShieldLv = dimensionData.reqShieldLv;
				newData2.reqAntimatter = dimensionData.reqAntimatter;
				newData2.reqGold = dimensionData.reqGold;
				newData2.reqItemlist = new List<ShieldUpgradeMaterialItem>(dimensionData.reqItemList);
				return newData2;
			}
			
			Debug.LogError("DimensionShiftingData doesn't exist", LogFilter.SYSTEM);
			break;

		case SHIELD_LAB.DIMENSION_SHOP:
			if (Global.db.dimensionShopTable.ContainsKey(nextMachineLv) == false)
			{
				return null;
			}

			ShieldUpgradeRequiredData newData3 = new ShieldUpgradeRequiredData(type);

			DimensionShopData dimensionShopData = Global.db.dimensionShopTable[nextMachineLv];
			if(dimensionShopData != null)
			{
				newData3.machineLv = dimensionShopData.level;
				newData3.reqShieldLv = dimensionShopData.reqShieldLv;
				newData3.reqAntimatter = dimensionShopData.reqAntimatter;
				newData3.reqGold = dimensionShopData.reqGold;
				newData3.reqItemlist = new List<ShieldUpgradeMaterialItem>(dimensionShopData.reqItemList);
				return newData3;
			}
			
			Debug.LogError("DimensionShopData doesn't exist", LogFilter.SYSTEM);
			break;

		case SHIELD_LAB.CONVERTER:
		{
			// Converter costs are read from the Biometrics row only.
			ShieldLabConvertData convertData = Global.db.GetShieldLabConvertData(SHIELDCONVERTER_TYPE.Biometrics, nextMachineLv);
			if (convertData == null)
			{
				return null;
			}

			ShieldUpgradeRequiredData newData4 = new ShieldUpgradeRequiredData(type);

			if(convertData != null)
			{
				newData4.machineLv = convertData.level;
				newData4.reqShieldLv = convertData.reqShieldLv;
				newData4.reqAntimatter = convertData.reqAntimatter;
				newData4.reqGold = convertData.reqGold;
				newData4.reqItemlist = new List<ShieldUpgradeMaterialItem>(convertData.reqItemList);
				return newData4;
			}
			
			Debug.LogError("ShieldLabConvertData doesn't exist", LogFilter.SYSTEM);
			break;
		}
		}

		return null;
	}
	
	public string GetMachineSpriteName(SHIELD_LAB type)
	{
		int machineLv = GetMachineLevel(type);
		return GetMachineSpriteName(type, machineLv);
	}

	/// <summary>
	/// Looks up the sprite for a type at an explicit level; a missing row or unknown type gives an
	/// empty string.
	/// </summary>
	public static string GetMachineSpriteName(SHIELD_LAB type, int level)
	{
		switch (type)
		{
		case SHIELD_LAB.ANTIMATTER_GENERATOR:
			if (Global.db.antimatterGeneratorTable.ContainsKey(level))
			{
				return Global.db.antimatterGeneratorTable[level].spriteName;
			}
			break;
		case SHIELD_LAB.DIMENSION_SHIFTING:
			if (Global.db.dimensionShiftingTable.ContainsKey(level))
			{
				return Global.db.dimensionShiftingTable[level].spriteName;
			}
			break;
		case SHIELD_LAB.DIMENSION_SHOP:
			if (Global.db.dimensionShopTable.ContainsKey(level))
			{
				return Global.db.dimensionShopTable[level].spriteName;
			}
			break;
		case SHIELD_LAB.CONVERTER:
			{
				ShieldLabConvertData convertData = Global.db.GetShieldLabConvertData(SHIELDCONVERTER_TYPE.Biometrics, level);
				if (convertData != null)
				{
					return convertData.spriteName;
				}
				break;
			}
		}
		
		return string.Empty;
	}
	#endregion
	/************************************************************/





	/************************************************************/
	#region 튜토리얼

	public bool IsMakeAntimatterGeneratorTutorial
	{
		get
		{
			// The build tutorial applies only while the generator is unbuilt and its level 1
			// requirements report IsEnableMake.
			if (IsMakeCompleted(SHIELD_LAB.ANTIMATTER_GENERATOR) == true)
				return false;

			ShieldUpgradeRequiredData requiredData = Global.me.shieldLabInfo.GetUpgradeRequiredData(SHIELD_LAB.ANTIMATTER_GENERATOR);
			if (requiredData == null)
				return false;

			return requiredData.IsEnableMake();
		}
	}

	public bool IsCollectAntimatterGeneratorTutorial
	{
		get
		{
			// The collect tutorial applies once the generator exists and antimatter can be
			// collected.
			if (IsMakeCompleted(SHIELD_LAB.ANTIMATTER_GENERATOR) == false)
				return false;

			return IsCollectable;
		}
	}

	public bool IsMakeDimensionShiftingTutorial
	{
		get
		{
			if (IsMakeCompleted(SHIELD_LAB.DIMENSION_SHIFTING) == true)
				return false;

			ShieldUpgradeRequiredData requiredData = Global.me.shieldLabInfo.GetUpgradeRequiredData(SHIELD_LAB.DIMENSION_SHIFTING);
			if (requiredData == null)
				return false;

			return requiredData.IsEnableMake();
		}
	}

	public bool IsUseDimensionshiftingTutorial
	{
		get
		{
			if (IsMakeCompleted(SHIELD_LAB.DIMENSION_SHIFTING) == false)
				return false;

			// The usage tutorial needs the tutorial mission not yet started, its table row, enough
			// heroes not on missions and enough antimatter.
			if (GetTutorialMissionState() != DIMENSION_SHIFTING_STATE.READY)
				return false;

			int missionId = Global.constant.TutorialDimensionShiftingMissionId;
			DimensionShiftingMissionData missionData;
			if (Global.db.dimensionShiftingMissionTable.TryGetValue(missionId, out missionData) == false)
				return false;

			if (GetDimensionShiftingHeroEnableCount() < missionData.reqHeroCount)
				return false;

			if (Antimatter < missionData.reqAntimatter)
				return false;

			return true;
		}
	}

	public bool IsConverterTutorial
	{
		get { return IsMakeCompleted(SHIELD_LAB.CONVERTER); }
	}

	public bool IsDimensionShopTutorial
	{
		get { return IsMakeCompleted(SHIELD_LAB.DIMENSION_SHOP); }
	}

	#endregion
	/************************************************************/





	/************************************************************/
	#region 변환기

	public void GetConvertMaterialList(SHIELDCONVERTER_TYPE convertType, ref List<MyItem> list)
	{
		switch (convertType)
		{
		// Biometrics takes hero map materials and drops those IsNewTier accepts; Nornstone takes
		// awaken materials and drops those IsChaosNornstone accepts.
		case SHIELDCONVERTER_TYPE.Biometrics:
			Global.me.inventory.GetItemList(ref list, ITEM_TYPE.MaterialHeroMap);
			list.RemoveAll (IsNewTier);
			break;
		case SHIELDCONVERTER_TYPE.Nornstone:
			Global.me.inventory.GetItemList(ref list, ITEM_TYPE.MaterialAwaken);
			list.RemoveAll (IsChaosNornstone);
			break;
		}
	}

	public bool IsExistConvertMaterial()
	{
		List<MyItem> items = Global.me.inventory.myItems;
		if (items == null)
		{
			return false;
		}

		// The two categories are summed separately and either reaching MATERIAL_COUNT_FOR_CONVERT
		// is enough; one hero map and one awaken material give 1 and 1, so false.
		int heroMapCount = 0;
		int awakenMaterialCount = 0;
		for (int i = 0, size = items.Count; i < size; ++i)
		{
			MyItem item = items[i];
			if (item == null)
			{
				continue;
			}

			if (item.itemType == ITEM_TYPE.MaterialHeroMap && IsNewTier(item) == false)
			{
				heroMapCount += item.itemCount;
				if (MATERIAL_COUNT_FOR_CONVERT <= heroMapCount)
				{
					return true;
				}
			}
			else if (item.itemType == ITEM_TYPE.MaterialAwaken && IsChaosNornstone(item) == false)
			{
				awakenMaterialCount += item.itemCount;
				if (MATERIAL_COUNT_FOR_CONVERT <= awakenMaterialCount)
				{
					return true;
				}
			}
		}

		return false;
	}

	static bool IsNewTier(MyItem item)
	{
		// A null item, or one whose hero map id resolves to no hero, is treated as new tier and
		// therefore excluded from conversion materials.
		if (item == null)
		{
			return true;
		}

		HeroData heroData = Global.db.GetHeroDataByHeroMapId(item.itemId, -1);
		if (heroData == null)
		{
			return true;
		}

		return heroData.IsNewTier;
	}

	static bool IsChaosNornstone(MyItem item)
	{
		// A null item is excluded, as is the single item id compared below.
		if (item == null)
		{
			return true;
		}

		return item.itemId == 1020005;
	}

	#endregion
}
