using System.Collections.Generic;

/// <summary>
/// A BetterDictionary whose key holds a list: Add appends to the key's list, and the keys keep
/// their insertion order.
/// </summary>
public class MultiMap<TKey, TValue> : BetterDictionary<TKey, List<TValue>>
{
	public void Add(TKey key, TValue value)
	{
		List<TValue> list;
		if (!TryGetValue(key, out list))
		{
			list = new List<TValue>();
			base.Add(key, list);
		}
		list.Add(value);
	}

	/// <summary>
	/// A key with no values reads as a new empty list, which is not stored.
	/// </summary>
	public new List<TValue> this[TKey key]
	{
		get
		{
			List<TValue> list;
			return TryGetValue(key, out list) ? list : new List<TValue>();
		}
	}

	public void RemoveIfValuesCountZero()
	{
		List<TKey> emptyKeys = new List<TKey>();
		foreach (KeyValuePair<TKey, List<TValue>> pair in this)
		{
			if (pair.Value == null || pair.Value.Count == 0)
				emptyKeys.Add(pair.Key);
		}
		for (int i = 0; i < emptyKeys.Count; ++i)
		{
			Remove(emptyKeys[i]);
		}
	}
}
