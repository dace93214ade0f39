/*
 * Holds one level's settings, filled from JSON one property at a time through LoadJson. LoadJson
 * reads each property name and stores the value in the matching field, and it hands the "detail"
 * property to the LevelRoundData singleton. Apply clears the two disable lists, so later reads
 * build them from scratch.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// 每关卡的设置
/// </summary>
public class LevelSetting
{
	/// <summary>
	/// 每个关卡对应的Level相关
	/// </summary>
	public string level;
	
	/// <summary>
	/// 删除指定的Trigger
	/// </summary>
	public List<string> disableColliderList = null;
	
	/// <summary>
	/// 删除指定的游戏物体
	/// </summary>
	public List<string> disableObjectList = null;
	
	/// <summary>
	/// 光源配置
	/// </summary>
	public int lightIndex = 0;
	
	/// <summary>
	/// 起点
	/// </summary>
	public int startPoint = -1;
	
	/// <summary>
	/// 终点
	/// </summary>
	public int endPoint = -1;

	/// <summary>
	/// Default far clip distance; a "far" property replaces it.
	/// </summary>
	public float farClip = 150;	
	
	public LevelSetting()
	{
	}
	
	/// <summary>
	/// 读取json的数据进行初始化
	/// </summary>
	/// <param name="reader">Reader.</param>
	public void LoadJson (JsonReader reader)
	{
		// Each call handles only the current property; an unrecognised name leaves every field
		// unchanged.
		string nameString = JsonUtil.GetPropertyName (reader);
		if (nameString.Equals("level"))
		{
			level = JsonUtil.GetValue(reader, false);
		}
		else if (nameString.Equals("lightIndex"))
		{
			lightIndex = JsonUtil.GetValueInt(reader);
		}
		else if (nameString.Equals("startpoint"))
		{
			startPoint = JsonUtil.GetValueInt(reader);
		}
		else if (nameString.Equals("endpoint"))
		{
			endPoint = JsonUtil.GetValueInt(reader);
		}
		else if (nameString.Equals("detail"))
		{
			LevelRoundData.Instance.LoadJson(reader);
		}
		else if (nameString.Equals("trigger_disable"))
		{
			// Reads tokens until the array closes, using only property names found inside its
			// entries.
			while(reader.Read())
			{
				if(reader.Token == JsonToken.ArrayEnd)
					break;
				
				if (reader.Token == JsonToken.PropertyName)
				{
					nameString = JsonUtil.GetPropertyName(reader);
					if (nameString.Equals("regen"))
					{
						// The lists are created on first use, so they stay null when no entry of
						// that kind appears.
						if (null == disableColliderList)
						{
							disableColliderList = new List<string>();
						}
						
						// A "regen" value of 3 adds "Trigger3".
						disableColliderList.Add("Trigger" + JsonUtil.GetValueInt(reader));
					}
					else if (nameString.Equals("animation"))
					{
						if (null == disableColliderList)
						{
							disableColliderList = new List<string>();
						}
						
						// An "animation" value of 2 adds "AniTrigger2".
						disableColliderList.Add("AniTrigger" + JsonUtil.GetValueInt(reader));
					}
					else if (nameString.Equals("object"))
					{
						if (null == disableObjectList)
						{
							disableObjectList = new List<string>();
						}
						
						disableObjectList.Add(JsonUtil.GetValue(reader, false));
					}
				}
			}
		}
		else if (nameString.Equals("far"))
		{
			farClip = JsonUtil.GetValueFloat(reader);
		}
	}
	
	/// <summary>
	/// 清理资源
	/// </summary>
	public void Apply()
	{
		disableColliderList = null;
		disableObjectList = null;
	}
}
