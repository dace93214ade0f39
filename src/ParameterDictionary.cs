/*
 * Turns a serialized key/value array into a lazily built dictionary, with typed getters that
 * return 0, 0f or null for missing keys.
 */
using System.Collections.Generic;

using UnityEngine;

public class ParameterDictionary : MonoBehaviour 
{
	[System.Serializable]
	public struct KeyValue
	{
		public string key;
		public string value;
	}

	public KeyValue[] parameters;

	private Dictionary<string, string> dic;
	
	/// <summary>
	/// Built once on first access, so later edits to parameters are not seen. An empty array yields
	/// null and is retried on each access. Duplicate keys make Dictionary.Add throw.
	/// </summary>
	public Dictionary<string, string> Dic
	{
		get
		{
			if (null == dic)
			{
				int nSize = parameters.Length;

				if( nSize == 0 ) return null;

				dic = new Dictionary<string, string>();

				for (int i = 0; i < nSize; ++i)
				{
					dic.Add(parameters[i].key, parameters[i].value);
				}
			}
			return dic;
		}
	}
	
	public int GetInt(string key)
	{
		// int.Parse throws when the stored text is not an integer.
		if( Dic != null && Dic.ContainsKey(key) )
			return int.Parse( Dic[key] );

		return 0;
	}

	public float GetFloat(string key)
	{
		// Invariant culture makes "1.5" parse as 1.5 whatever the device's locale.
		if( Dic != null && Dic.ContainsKey(key) )
			return float.Parse( Dic[key], System.Globalization.CultureInfo.InvariantCulture );
		
		return 0f;
	}
	
	public string GetString(string key)
	{
		if( Dic != null && Dic.ContainsKey(key) )
			return Dic[key];
		
		return null;
	}
	
	public bool HasValue(string key)
	{
		if( Dic != null )
			return Dic.ContainsKey(key);
		
		return false;
	}
}
