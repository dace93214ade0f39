/*
 * Keeps a list of hero group ids marked as used. Adding does not check for duplicates. LoadJson
 * replaces the contents from a JSON array, skipping the array-start token and null values, and
 * stopping at the array end.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UsedHeroGroupIdList  {
	
	private List<int> heroGroupIdList_ = new List<int>();

    public UsedHeroGroupIdList()
    {
    }

	public List<int> HeroGroupIdList {
		get {
			return heroGroupIdList_;
		}
		set {
			// Stores the given list itself, not a copy, so the caller and this object share later
			// changes.
			heroGroupIdList_ = value;
		}
	}
			
	public bool IsUsedHero(int heroGroupId)
	{
		return heroGroupIdList_.Contains(heroGroupId);
	}
					
	public void AddUsedHero(int heroGroupId)
	{
		heroGroupIdList_.Add(heroGroupId);
	}

	public void ClearUsedHero()
	{
		heroGroupIdList_.Clear();
	}

	public void LoadJson(JsonReader reader)
	{
		// Cleared first, so a load always replaces the list rather than adding to it.
		heroGroupIdList_.Clear();
		
		while(reader.Read()) {
			if (JsonUtil.IsArrayEndToken(reader))
				break;
			else if (JsonUtil.IsArrayStartToken(reader))
				continue;
			
			if (JsonUtil.IsValueNull(reader))
				continue;
			
			int value = JsonUtil.GetValueInt(reader);
			heroGroupIdList_.Add(value);
		}
	}
	
}
