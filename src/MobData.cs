/*
 * Holds one mob's combat stats loaded from a CSV row. Prefab names are stored as indexes into the
 * shared Global.db.prefabNameList, which the setter grows on demand, and the icon reuses the
 * prefab name. Display helpers map classType to sprite, color and localized name strings, and
 * static helpers look mobs up in Global.db to classify them as gimmick or hero.
 */
using UnityEngine;

public class MobData
{
	public int mobId;
	public int mobType;
	public HERO_CLASS classType = HERO_CLASS.Universe;
	public int statusId;
	/// <summary>
	/// Index into Global.db.prefabNameList, read and written through prefabName.
	/// </summary>
	public int prefabNameIdx;
	public string mobIcon;
	public float physicalAttackFactor;
	public float physicalDefenseFactor;
	public float energyAttackFactor;
	public float energyDefenseFactor;
	public float hpFactor;
	public float critical;
	public float criticalDamage;
	public float dodge;
	public float attackSpeed;
	public float moveSpeed;
	public float attackDelay;
	public ATTACKTYPE ignoreAttackType;
	public float resistOfFire;
	public float resistOfCold;
	public float resistOfLightning;
	public float resistOfPoison;
	public float resistOfMind;
	public float recoveryRate;
	public int level;
	public MOB_DEATH_EFFECT deathEffect;
	public SUBTYPE_TYPE stGender = SUBTYPE_TYPE.Gen_None;
	public SUBTYPE_TYPE stSpecies = SUBTYPE_TYPE.Spc_Min;
	public SUBTYPE_TYPE ability1;
	public SUBTYPE_TYPE stCamps = SUBTYPE_TYPE.Camps_Villain;

	public string prefabName
	{
		get { return Global.db.prefabNameList[this.prefabNameIdx]; }
		set
		{
			// -1 means the name is not yet listed, so it is appended and takes the last index;
			// with two names listed, a new one gets 2 and later mobs with that name reuse it.
			this.prefabNameIdx = Global.db.GetPrefabNameIndex(value);
			if (this.prefabNameIdx == -1)
			{
				Global.db.prefabNameList.Add(value);
				this.prefabNameIdx = Global.db.prefabNameList.Count - 1;
			}
		}
	}

	public string SynastrySmallSpriteName
	{
		get
		{
			// The four classes map to sprite names; any other value gives an empty string.
			switch (this.classType)
			{
				case HERO_CLASS.Universe:
					return "synastry_uni02";
				case HERO_CLASS.Blast:
					return "synastry_blast02";
				case HERO_CLASS.Combat:
					return "synastry_combat02";
				case HERO_CLASS.Speed:
					return "synastry_speed02";
				default:
					break;
			}
			return string.Empty;
		}
	}

	public string Name
	{
		get
		{
			return GetName(this.prefabName);
		}
	}

	public string ClassTypeName
	{
		get
		{
			return HeroData.GetClassTypeName(this.classType);
		}
	}

	public string SynastrySpriteName
	{
		get
		{
			return HeroData.GetSynastrySpriteName(this.classType);
		}
	}

	public string ClassTypeColor
	{
		get
		{
			// Each class maps to a bracketed tag string; other values give an empty string.
			switch (this.classType)
			{
				case HERO_CLASS.Universe:
					return "[C700E5]";
				case HERO_CLASS.Blast:
					return "[02A7F6]";
				case HERO_CLASS.Combat:
					return "[F51028]";
				case HERO_CLASS.Speed:
					return "[00F300]";
				default:
					break;
			}
			return string.Empty;
		}
	}

	public Texture Icon
	{
		get
		{
			// mobIcon equals the prefab name after LoadCSV, so the path follows it.
			var tex = AssetBundleLoader.Load<Texture>("ui/character/" + this.mobIcon + ".png");
			return tex;
		}
	}

	public Texture Icon_Alpha
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/character/" + this.mobIcon + "_alpha.png");
		}
	}

	public static void LoadCSV(string path, ref BetterDictionary<int, MobData> list)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		// A failed load returns without touching the list.
		if (!csvLoader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			MobData data = new MobData();
			int idx = 0;
			data.mobId = reader.GetInt(idx);
			data.mobType = reader.GetInt(++idx);
			data.classType = (HERO_CLASS)reader.GetInt(++idx);
			data.statusId = reader.GetInt(++idx);
			data.prefabName = reader.GetValue(++idx);
			data.mobIcon = data.prefabName;
			// Columns follow the file order, not the field order: energy attack precedes physical
			// defense, and dodge precedes criticalDamage.
			data.physicalAttackFactor = reader.GetNormalizedPermillage(++idx);
			data.energyAttackFactor = reader.GetNormalizedPermillage(++idx);
			data.physicalDefenseFactor = reader.GetNormalizedPermillage(++idx);
			data.energyDefenseFactor = reader.GetNormalizedPermillage(++idx);
			data.hpFactor = reader.GetNormalizedPermillage(++idx);
			data.critical = reader.GetNormalizedPermillage(++idx);
			data.dodge = reader.GetNormalizedPermillage(++idx);
			data.criticalDamage = reader.GetNormalizedPermillage(++idx);
			data.attackSpeed = reader.GetNormalizedPermillage(++idx);
			data.moveSpeed = reader.GetNormalizedPermillage(++idx);
			// attackDelay is read as a plain float, not normalized like its neighbours.
			data.attackDelay = reader.GetFloat(++idx);
			data.ignoreAttackType = ConvertIgnoreAttackTypeToAttackType(reader.GetInt(++idx));
			data.resistOfFire = reader.GetNormalizedPermillage(++idx);
			data.resistOfCold = reader.GetNormalizedPermillage(++idx);
			data.resistOfLightning = reader.GetNormalizedPermillage(++idx);
			data.resistOfPoison = reader.GetNormalizedPermillage(++idx);
			data.resistOfMind = reader.GetNormalizedPermillage(++idx);
			data.recoveryRate = reader.GetNormalizedPermillage(++idx);
			data.level = reader.GetInt(++idx);
			data.deathEffect = (MOB_DEATH_EFFECT)reader.GetInt(++idx);
			data.stGender = (SUBTYPE_TYPE)reader.GetInt(++idx);
			data.stSpecies = (SUBTYPE_TYPE)reader.GetInt(++idx);
			// These two columns are skipped unread so ability1 and stCamps line up with the
			// columns after them.
			++idx; // Gender
			++idx; // Species
			data.ability1 = (SUBTYPE_TYPE)reader.GetInt(++idx);
			data.stCamps = (SUBTYPE_TYPE)reader.GetInt(++idx);

			// Duplicate ids are reported only in the editor test-player mode.
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				if(list.ContainsKey(data.mobId))
				{
					Global.TestPlayer.AddPopupCsvCheckErrorResult(string.Format("Mob Id Duplicated!!! MobID:{0}", (int)data.mobId));
				}
			}

			// The first row for an id is kept; later rows with the same id are dropped.
			if(!list.ContainsKey(data.mobId))
			{
				list.Add(data.mobId, data);
			}
			reader.MoveNext();
		}
	}

	private static ATTACKTYPE ConvertIgnoreAttackTypeToAttackType(int ignoreAttackType)
	{
		// Translates the CSV's BattleConst value to ATTACKTYPE; any unlisted value gives None.
		switch(ignoreAttackType)
		{
		case (int)BattleConst.IgnoreAttackType.BUFF:
			return ATTACKTYPE.Debuff;
		case (int)BattleConst.IgnoreAttackType.MAGIC:
			return ATTACKTYPE.Energy;
		case (int)BattleConst.IgnoreAttackType.PHYSICS:
			return ATTACKTYPE.Physical;
		default:
			return ATTACKTYPE.None;
		}
	}

	public static bool IsGimmick(int mobId)
	{
		// An id with no mob data is not a gimmick; any nonzero mobType is.
		var mobData = Global.db.GetMobData(mobId);
		return mobData != null && (mobData.mobType != 0);
	}

	public static CHARACTER_TYPE GetCharacterType(int mobId)
	{
		// So unknown ids count as HERO.
		return IsGimmick(mobId) ? CHARACTER_TYPE.GIMMICK : CHARACTER_TYPE.HERO;
	}

	public static string GetName(string prefabName)
	{
		// Looks up MOB_ plus the prefab name, e.g. prefab "x" gives key MOB_x; a null result
		// becomes Undefined.
		string name = Localization.Get("MOB_" + prefabName);
		if (name == null)
			return "Undefined";
		return name;
	}
}
