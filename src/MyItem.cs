/*
 * Holds one owned item as the server sends it. LoadJson fills it one property at a time, and Data
 * looks up the item's static ItemData from Global.db by itemId when first needed. Two derived
 * values are cached: the merged ability list and the description string. Setting itemId drops the
 * cached ItemData, while Quality and a positive EnchantLv clear the ability and description
 * caches. Static helpers sort item lists and build ISN predicates for list searches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

[CustomBuffContract]
public class MyItem
{
	[CustomBuffMember(1)]
	public long isn;			/// 아이템 고유번호
	[CustomBuffMember(2)]
	public ITEM_TYPE itemType;	/// 아이템 유형

	private int itemId_;
	[CustomBuffMember(3)]
	public int itemId			/// 아이템 id
	{
		get { return itemId_; }
		// Nulling data makes the next Data read look up the new id.
		set { itemId_ = value; data = null; }
	}

	[CustomBuffMember(4)]
	public int itemCount;		/// 아이템 수량
	/// <summary>
	/// LoadJson and Sort use this field directly; only the EnchantLv setter clears the caches.
	/// </summary>
	[CustomBuffMember(5)]
	private int enchantLv;	/// 아이템 강화 레벨
	[CustomBuffMember(6)]
	public int enchantExp;	/// 아이템 강화 경험치(혹은 진행도)
	[CustomBuffMember(7)]
	public bool equipped;		/// 착용여부

	[CustomBuffMember(8)]
	public RandomOption initOption = new RandomOption();

	/// <summary>
	/// Stays null until Data is first read, and again whenever itemId is assigned.
	/// </summary>
	protected ItemData data;

	/// <summary>
	/// An empty string means the description has not been built yet.
	/// </summary>
	private string desc = string.Empty;

	private int quality;
	public int Quality
	{
		get { return quality; }
		set 
		{ 
			quality = value; 
			abilities.Clear();
			desc = string.Empty;
		}
	}

	public MyItem()
	{
	}

	public MyItem(string strOpt)
	{
		if(strOpt != string.Empty)
		{
			initOption.ReadOption(strOpt);
		}
	}

	/// <summary>
	/// Values go through the itemId, EnchantLv and Quality setters, so the copy starts with empty
	/// caches. With randomOptionInfo false, it keeps its own fresh RandomOption.
	/// </summary>
	public MyItem Copy(bool randomOptionInfo = true)
	{
		MyItem temp = new MyItem();
		if(randomOptionInfo == true)
			temp.initOption = initOption.Copy();
		temp.isn = isn;
		temp.itemType = itemType;
		temp.itemId = itemId;
		temp.itemCount = itemCount;
		temp.EnchantLv = EnchantLv;
		temp.enchantExp = enchantExp;
		temp.equipped = equipped;
		temp.Quality = Quality;
		return temp;
	}

	/// <summary>
	/// Only mutable state is taken; isn, itemType, itemId and Quality stay as they are. EnchantLv
	/// clears the caches only when the new level is positive.
	/// </summary>
	public void Modified(MyItem newItem)
	{
		itemCount = newItem.itemCount;
		EnchantLv = newItem.EnchantLv;
		enchantExp = newItem.enchantExp;
		equipped = newItem.equipped;
		initOption = newItem.initOption;
	}

	public ItemData Data
	{
		get
		{
			if(data == null)
			{
				// A null result leaves data null, so the lookup runs again on every read.
				data = Global.db.GetItemData(itemId);
			}
			return data;
		}
	}

	public string Name
	{
		// Needs Data to be non-null.
		get { return GetName(Data.Name, enchantLv); }
	}

	public int Grade
	{
		get
		{
			if(Data == null)
				return 0;
			else
				return Data.grade;
		}
	}

	public int SellGrade
	{
		get
		{
			if(Data == null)
				return 0;
			else
				return Data.grade;
		}
	}

	/// <summary>
	/// For example, ("Sword", 3) gives "[66AADD]Sword[-]   [FFAA44]+3[-]", and level 0 gives only
	/// the first colored part.
	/// </summary>
	public static string GetName(string strName, int enchantLevel)
	{
		System.Text.StringBuilder strBuf = new System.Text.StringBuilder();
		strBuf.AppendFormat("[66AADD]{0}[-]", strName);
		if(enchantLevel > 0)
		{
			strBuf.AppendFormat("   [FFAA44]+{0}[-]", enchantLevel);
		}

		return strBuf.ToString();
	}

	public int EnchantLv
	{
		get
		{
			return enchantLv;
		}
		set
		{
			enchantLv = value;
			// Levels of 0 or below keep whatever abilities and desc were cached.
			if(enchantLv > 0)
			{
				abilities.Clear();
				desc = string.Empty;
			}
		}
	}

	public List<Ability> Abilities
	{
		get
		{
			// A non-empty cache is returned as is; an item whose merge yields nothing rebuilds on
			// each read.
			if(abilities.Count > 0)
			{
				return abilities;
			}

			if(Data == null)
			{
				return abilities;
			}

			// Entries with Id 0 or Param 0 are skipped, and repeats of an Id are summed into one
			// entry. Only copies enter the cache, so += never changes Data.abilities. For example,
			// Attack 10 and Attack 5 in Data plus Attack 3 from initOption give a single Attack
			// 18.
			for(int i = 0; i < Data.abilities.Count; ++i)
			{
				Ability ability = Data.abilities[i];
				if((int)ability.Id == 0 || ability.Param == 0)
				{
					continue;
				}

				// 같은 능력값은 합쳐준다.
				bool bExist = false;
				foreach(Ability existAbility in abilities)
				{
					if(existAbility.Id == ability.Id)
					{
						existAbility.Param += ability.Param;
						bExist = true;
						break;
					}
				}
				if(bExist == false)
				{
					Ability addAbility = ability.Copy();
					abilities.Add(addAbility);
				}
			}

			for(int i = 0; i < initOption.abilities.Count; ++i)
			{
				Ability initAbility = initOption.abilities[i];
				if((int)initAbility.Id == 0 || initAbility.Param == 0)
				{
					continue;
				}

				// 같은 능력값은 합쳐준다.
				bool bExist = false;
				foreach(Ability existAbility in abilities)
				{
					if(existAbility.Id == initAbility.Id)
					{
						existAbility.Param += initAbility.Param;
						bExist = true;
						break;
					}
				}
				if(bExist == false)
				{
					Ability addAbility = initAbility.Copy();
					abilities.Add(addAbility);
				}
			}


			// 강화 능력 수치 추가
			List<ISO8EnchantAbilityData> enchantGroup = Global.db.GetISO8EnchantAbilityData(Data.grade, enchantLv);
			// Enchant bonuses only raise abilities already in the list; an enchant ability the
			// item lacks adds nothing. For example, Attack 18 with an enchant entry Attack +4
			// becomes 22.
			if(enchantGroup != null)
			{
				foreach (Ability curAbility in abilities)
				{
					for(int i = 0; i < enchantGroup.Count; ++i)
					{
						ISO8EnchantAbilityData enchant = enchantGroup[i];
						ABILITY enchantAbilityId = enchant.ability.Id;

						if(curAbility.Id == enchantAbilityId)
						{
							curAbility.Param += enchant.ability.Param;
							break;
						}
					}
				}
			}

			return abilities;
		}
	}

	// 아이템의 능력치 정보 (기본 능력치, 업그레이드 증가 능력치, 강화 능력치를 종합해서 처리)
	private List<Ability> abilities = new List<Ability>();

	public string Desc
	{
		get
		{
			if(desc != string.Empty)
			{
				return desc;
			}
			System.Text.StringBuilder strDesc = new System.Text.StringBuilder();
			System.Text.StringBuilder strAddDesc = new System.Text.StringBuilder();

			// 장비특별은 스킬설명으로 대체해 표시
			if (itemType == ITEM_TYPE.EquipSpecial)
			{
				// 장비특별의 경우 ItemData.useValue에 스킬 id가 저장됨.
				if (Data != null)
				{
					// Special equipment stores a skill id in useValue, and that skill's text
					// replaces the ability list.
					SkillData skillData = Global.db.GetSkillData(Data.useValue, false, false);
					if (skillData != null)
						strAddDesc.Append(skillData.Desc);
				}
			}
			// 장비 어빌리티 출력.
			else
			{
				List<Ability> abilities = Abilities;
				Ability.GetDesc(ref abilities, ref strAddDesc);
			}

			// The result always contains "[-]", so it is never empty and the cache check above
			// holds.
			strDesc.Append(string.Format("{0}{1}[-]", CommonColor.abilityBase, strAddDesc.ToString()));
			
			desc = strDesc.ToString();
			return desc;
		}
	}

	// 장비의 어빌리티 정보의 [기본 능력치 + 업그레이드 증가치] 정보만 출력
	public void ComposeAbilityDesc(ref System.Text.StringBuilder sb)
	{
		// Appends the full Abilities list, option and enchant bonuses included, to the caller's
		// builder, without Desc's color wrapper or caching.
		List<Ability> abilities = Abilities;
		Ability.GetDesc(ref abilities, ref sb);
	}

	// 서버로부터 받은 json을 분석하는 작업
	public void LoadJson(JsonReader reader)
	{
		// Called once per property; unknown names are ignored. Only itemId goes through a setter,
		// so the other fields are written without clearing caches.
		string name = JsonUtil.GetPropertyName(reader);
		if(name.Equals("isn"))
		{
			isn = JsonUtil.GetValueLong(reader);
		}
		else if(name.Equals("id"))
		{
			itemId = JsonUtil.GetValueInt(reader);
		}
		else if(name.Equals("qty"))
		{
			itemCount = JsonUtil.GetValueInt(reader);
		}
		else if(name.Equals("type"))
		{
			itemType = (ITEM_TYPE)JsonUtil.GetValueInt(reader);
		}
		else if(name.Equals("enPt"))
		{
			enchantExp = JsonUtil.GetValueInt(reader);
		}
		else if(name.Equals("enLv"))
		{
			enchantLv = JsonUtil.GetValueInt(reader);
		}
		else if(name.Equals("wear"))
		{
			equipped = JsonUtil.GetValueBoolean(reader);
		}
		else if(name.Equals("opt"))
		{
			initOption.ReadOption(JsonUtil.GetValue(reader, true));
		}
		
		// A comics card's enLv is its quality: moved there once both "type" and "enLv" are read,
		// whichever comes first (enchantLv holds it until then).
		if((name.Equals("type") || name.Equals("enLv")) && itemType == ITEM_TYPE.ComicsCard)
		{
			// If "type" comes first, enchantLv is still 0 and nothing moves; a later "enLv" of 5
			// then sets quality to 5 and enchantLv to 0. If "enLv" comes first, enchantLv holds 5
			// until "type" arrives, and it then moves to quality.
			if(name.Equals("enLv") || enchantLv != 0)
				quality = enchantLv;
			enchantLv = 0;
		}
	}

	// 아이템 정렬 (작은 등급 -> 큰 등급, 작은 강화 레벨 -> 큰 강화 레벨, 중복된 아이템일 경우 인벤토리 인덱스 순)
	public static void Sort(ref List<MyItem> list, bool sortDesc = false)
	{
		// Two comic cards use ComicsCardSystem. Any other pair compares Data grade, then itemID,
		// so both Data values must resolve. Ties fall to enchantLv, then isn, all reversed when
		// sortDesc is true.
		list.Sort( (lhs, rhs) => 
		{ 
			int ret = 0;

			if ( lhs.itemType == ITEM_TYPE.ComicsCard && rhs.itemType == ITEM_TYPE.ComicsCard)
				ret = ComicsCardSystem.CompareComicsCard(lhs, rhs, ComicsCardSystem.SORT_ORDER.GRADE_FIRST, sortDesc, sortDesc);
			else
				ret = Compare(lhs.Data, rhs.Data, sortDesc);

			if(ret == 0)
			{
				if(sortDesc)
				{
					if(lhs.enchantLv < rhs.enchantLv)
						return 1;
					else if(lhs.enchantLv > rhs.enchantLv)
						return -1;
					else
					{
						if(lhs.isn < rhs.isn)
							return 1;
						else if(lhs.isn > rhs.isn) 
							return -1;
					}
				}
				else
				{
					if(lhs.enchantLv > rhs.enchantLv)
						return 1;
					else if(lhs.enchantLv < rhs.enchantLv)
						return -1;
					else
					{
						if(lhs.isn > rhs.isn)
							return 1;
						else if(lhs.isn < rhs.isn) 
							return -1;
					}
				}
			}

			return ret;
		});
	}

	/// <summary>
	/// Ascending by grade, then itemID; 0 means equal on both. For example, grade 2 sorts before
	/// grade 3 unless sortDesc is true.
	/// </summary>
	private static int Compare(ItemData lhs, ItemData rhs, bool sortDesc = false)
	{
		if(sortDesc)
		{
			if(lhs.grade < rhs.grade)// 내림차순으로 바꿈.
				return 1;
			else if(lhs.grade > rhs.grade)
				return -1;
			else
			{
				if(lhs.itemID < rhs.itemID)
					return 1;
				else if(lhs.itemID > rhs.itemID)
					return -1;
			}
		}
		else
		{
			if(lhs.grade > rhs.grade)
				return 1;
			else if(lhs.grade < rhs.grade)
				return -1;
			else
			{
				if(lhs.itemID > rhs.itemID)
					return 1;
				else if(lhs.itemID < rhs.itemID)
					return -1;
			}
		}

		return 0;
	}

	// 장비와 각성재료 아이템에 대해 (itemType 순 -> id 순 -> isn 순)
	public static void SortEvolutionAwakeningItems(ref List<MyItem> list, bool sortDesc = false)
	{
		// A null list is left alone.
		if(null == list)
		{
			return;
		}

		list.Sort( (lhs, rhs) => 
		{
			int ret = 0;

			// Orders by type, then id, then isn through differences, and negates the result for
			// descending order.
			ret = (int)lhs.itemType - (int)rhs.itemType;
			if(0 == ret)
			{
				ret = lhs.itemId - rhs.itemId;
				if(0 == ret)
				{
					ret = (int)(lhs.isn - rhs.isn);
				}
			}

			return ret * (sortDesc ? -1 : 1);

		}  );
	}

	// ISN으로 비교하기 위한 Predicate 리턴 (Contains, RemoveAll에 같이 사용 할 수 있음).
	public static Predicate<MyItem> ByISN(long isn)
	{
		// The delegate captures isn and fits List.Find, Exists or RemoveAll.
		return delegate(MyItem item)
		{
			return item.isn == isn;
		};
	}

	// 강화 함수
	public void Enchant(int _enchantLv, int _enchantExp)
	{
		// Exp is set first, then the level goes through EnchantLv so a positive level clears the
		// caches.
		enchantExp = _enchantExp;
		EnchantLv = _enchantLv;
	}

	/// <summary>
	/// These forward to ItemData and need Data to be non-null.
	/// </summary>
	public bool IsConsumableType()
	{
		return Data.IsConsumableType();
	}

	public bool IsUsableType()
	{
		return Data.IsUsableType();
	}

	public bool IsISO8Type()
	{
		return Data.IsISO8Type();
	}

	public bool IsHeroMapType()
	{
		return Data.IsHeroMap();
	}

	public bool CanApplyEquipSpeciailSkill(int heroGroupId)
	{
		if(Data == null)
			return false;
		return Data.CanApplyEquipSpeciailSkill(heroGroupId);
	}

	//=======================================
	// ISO 분기
	//=======================================

	public bool IsISO8Enchant() // 강화
	{
		// Enchant applies below max level at a grade no higher than the awaken start. Mix applies
		// at max level below that grade. Awaken applies at grades from the awaken start up to, but
		// not including, the grade max, once the level is max or the grade is above the start. At
		// exactly the start grade, an item enchants until max level, then awakens.
		return EnchantLv < Global.constant.ISO8EnchantMax && !(Data.grade > Global.constant.ISO8BeginAwakenGrade);
	}

	public bool IsISO8Mix() // 조합
	{
		return EnchantLv >= Global.constant.ISO8EnchantMax && Data.grade < Global.constant.ISO8BeginAwakenGrade;
	}

	public bool IsISO8Awaken() // 각성
	{
		return (EnchantLv >= Global.constant.ISO8EnchantMax || Data.grade > Global.constant.ISO8BeginAwakenGrade)
			&& Data.grade >= Global.constant.ISO8BeginAwakenGrade && Data.grade < Global.constant.ISO8GradeMax;
	}

	//=======================================
	// ISO 분기 끝
	//=======================================

	public bool IsComicsCard()
	{
		if(Data == null)
			return false;
		return Data.itemType == ITEM_TYPE.ComicsCard;
	}

	public bool IsEnhanceBooster()
	{	
		if(Data == null)
			return false;
		return Data.IsEnhanceBooster();
	}

	public bool IsEquipSpecial()
	{
		if(Data == null)
			return false;
		return Data.IsEquipSpecial();
	}

	// 장비특별 강화 진행도(게이지 출력에 사용)
	public int UpgradeRate
	{
		get
		{
			// Zero exp returns 0 without a database lookup.
			if(this.enchantExp == 0)
				return 0;
			if(IsEquipSpecial())
			{
				EquipSpecialEnhanceData nextEnhanceData = Global.db.GetEquipSpecialNextEnhanceData(ITEM_TYPE.EquipSpecial, this.Grade);
				if(nextEnhanceData != null)
				{
					// Floors the percentage; for example, enchantExp 30 with maxPoint 120 gives
					// 25.
					int currRate = Mathf.FloorToInt((float)(this.enchantExp) / (float)nextEnhanceData.maxPoint * 100f);
					return currRate;
				}
			}
			return 0;
		}
	}

	public bool IsEquipSpecialMaxUpgraded
	{
		get
		{
			if(IsEquipSpecial())
			{
				// Compares Grade, not enchantLv, with the maximum enhance level.
				if(this.Grade >= Global.constant.EquipSpecialMaxEnhanceLevel)
					return true;
			}
			return false;
		}
	}
}
