/*
 * Holds shield-skill definitions loaded from a CSV table keyed by skill ID. It also parses
 * shield-mission results from a JSON array. Each result records a clear state, success flags, a
 * mission ID, and hero snapshots from before and after the mission. The skill name, description
 * and icons are resolved lazily through localization keys and asset paths built from the skill's
 * ID or icon field. Result parsing hands each property token to LoadPropertyJson, which fills the
 * current result object.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class ShieldSkillData
{
	public int shieldSkillId;
	public string icon;
	
	/* 능력치 */
	public Ability ability = new Ability();
	
	/* 오프라인 적용 */
	public bool applyNormal;
	/* 이리트 */
	public bool applyElite;
	/* 질드 레이드 */
	public bool applyWeekly;
	/* 타워 */
	public bool applyArena;
	
	public ShieldSkillData()
	{
	}
	
	/// <summary>
	/// Columns are read strictly in order: ID, icon, ability ID, parameter, and then the four apply
	/// flags. Each row is added under its ID, so a repeated ID makes Dictionary.Add throw and ends
	/// the load.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, ShieldSkillData> list)
	{
		CSVReadValue csvRead = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        
        if (!csvLoader.Load(ref csvRead, path))
            return;

        while (!csvRead.IsEOF())
        {
            ShieldSkillData shieldSkill = new ShieldSkillData();
			int index = 0;
			
			shieldSkill.shieldSkillId = csvRead.GetInt(index);
			shieldSkill.icon = csvRead.GetValue(++index, false);
			shieldSkill.ability.Id = (ABILITY)csvRead.GetInt(++index);
			
			// The ability type decides how the parameter column is read. Percent abilities take a
			// normalized permillage value, while the others take the raw integer.
			if (shieldSkill.ability.IsPercent())
			{
				shieldSkill.ability.Param = csvRead.GetNormalizedPermillage(++index);
			}
			else
			{
				shieldSkill.ability.Param = csvRead.GetInt(++index);
			}
			
			shieldSkill.applyNormal = csvRead.GetBool(++index);
			shieldSkill.applyElite = csvRead.GetBool(++index);
			shieldSkill.applyWeekly = csvRead.GetBool(++index);
			shieldSkill.applyArena = csvRead.GetBool(++index);
			
			list.Add(shieldSkill.shieldSkillId, shieldSkill);
			
			csvRead.MoveNext();
        }
	}
	
	public string Name
	{
		get
		{
			// The key is built from the ID alone. For example, ID 12 looks up "SHIELD_SKILL_12",
			// and the description uses "SHIELD_SKILL_DESC_12".
			return Localization.Get("SHIELD_SKILL_" + shieldSkillId);
		}
	}
	
	public string Desc
	{
		get
		{
			return Localization.Get("SHIELD_SKILL_DESC_" + shieldSkillId);
		}
	}
	
	public Texture SkillIcon
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/skillIcons/" + icon + ".png");
		}
	}
	
	public Texture AlphaIcon
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/skillIcons/alpha.png");
		}
	}
}

/// <summary>
/// One mission result, built token by token by LoadJson and LoadPropertyJson.
/// </summary>
public class ShieldMissionResultData {
	public List<MyHeroInfo> before = new List<MyHeroInfo>();
	public List<MyHeroInfo> after = new List<MyHeroInfo>();
	
	public List<RewardData> rewards;
	public bool im;
	public int missionId;
	
	public int state;
	public bool hugeSuccess;
	public bool success;
	
	public int lv;
	
	public string title = string.Empty;
	
	public ShieldMissionResultData() {}
	
	/// <summary>
	/// The out list is always created, so the caller gets an empty list when the first token read
	/// is a null value or the array ends at once. A result object is added only when its closing
	/// brace is reached.
	/// </summary>
	public static void LoadJson(JsonReader reader, out List<ShieldMissionResultData> list)
	{
		list = new List<ShieldMissionResultData>();
		
		ShieldMissionResultData result = null;
	
		while(reader.Read()) 
		{
			if (JsonUtil.IsValueNull(reader))
				break;
			
			if (reader.Token == JsonToken.ArrayEnd) 
			{
				break;
			}
			else if (reader.Token == JsonToken.ObjectStart) 
			{
				result = new ShieldMissionResultData();
			}
			else if (reader.Token == JsonToken.ObjectEnd) 
			{
				list.Add(result);
			}
			else if (reader.Token == JsonToken.PropertyName) 
			{
				result.LoadPropertyJson(reader);
			}
		}
	}
		
	public void LoadPropertyJson(JsonReader reader) {
		string name = JsonUtil.GetPropertyName(reader);
		
		// The first character, lowercased, picks a branch, and the exact name is then compared
		// with case kept. "Hero" goes to 'h' and "clearResult" goes to 'c'. Names that match no
		// branch are left unread by this method.
		char lower = char.ToLower(name[0]);
		switch(lower)
		{
		case 'c':
			if (name.Equals("clearResult")){
				
				state = JsonUtil.GetValueInt(reader);
				// State 2 means a huge success and state 1 a plain success. Any other value leaves
				// both flags false.
				hugeSuccess = (2 == state);
				success = (1 == state);
				
			}
			break;
		case 'h':
			if (name.Equals("Hero")) {
				// The same reader is passed on, so the hero data is consumed there and fills both
				// the before and after lists.
				Global.me.UpdateInfoJson(reader, ref before, ref after, true);
			}
			break;
		case 'i':
			
			if (name.Equals("im")) {
				im = JsonUtil.GetValueBoolean(reader);
			}
			break;
		case 'm':
			if (name.Equals("missionID")){
				missionId = JsonUtil.GetValueInt(reader);
			}
			break;
		}
	}
	
	
	
	
}
