/*
 * Pools GameObjects in per-name stacks of inactive instances. Spawn pops a reused one or creates a
 * new one, then calls the callback only for new ones. Recycle deactivates and detaches an object,
 * then pushes it onto the stack for its name. A stack exists only after a Spawn for that name, so
 * recycling an object whose name has no stack just deactivates it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ObjectPool
{
	public delegate void OnInstantiate(GameObject obj);
	/// <summary>
	/// Created lazily by LoadPrefab and keyed by path; Clear leaves it intact.
	/// </summary>
	private Dictionary<string, GameObject> prefabCache;
	private Dictionary<string, Stack<GameObject>> table = new Dictionary<string, Stack<GameObject>>();

	public GameObject LoadPrefab( string prefabPath )
	{
		if( prefabCache == null )
		    prefabCache = new Dictionary<string, GameObject>();
			 
		if( prefabCache.ContainsKey( prefabPath ) ) return prefabCache[prefabPath];
		
		GameObject prefab = AssetBundleLoader.Load<GameObject>( prefabPath ); 
		if ( null == prefab ) 
		{
			Debug.LogError("[E] LoadPrefab : prefab doesn't exist (" + prefabPath + ")", LogFilter.SYSTEM);
			return null;
		}
		
		prefabCache.Add(prefabPath, prefab);
		return prefab;
	}

	public GameObject Spawn(string prefabPath, bool selfActive)
	{
		return Spawn(LoadPrefab(prefabPath), null, false, selfActive);
	}

	/// <summary>
	/// With empty set, a bare GameObject named like the prefab is created instead of a prefab copy.
	/// </summary>
	public GameObject Spawn(GameObject prefab, OnInstantiate onInstantiate = null, bool empty = false, bool selfActive = false)
	{
		string name = prefab.name;
		Stack<GameObject> stack = GetStack(name);
		
		GameObject obj = null;

		if (stack.Count <= 0)
		{
			if (empty)
				obj = CreateObject(name);
			else
				obj = InstantiateObject(prefab, name);

			if (onInstantiate != null)
				onInstantiate(obj);
		}
		else
		{
			// Returns null when every pooled entry was destroyed; the stack is then empty, so the
			// recursive call creates a new object.
			obj = PopStack(stack, selfActive);
			if (obj == null)
				return this.Spawn(prefab, onInstantiate, empty);
		}

		return (GameObject)obj;
	}
	
	/// <summary>
	/// Lets a caller pick the stack key when the object's name no longer matches it.
	/// </summary>
	public void Recycle(GameObject obj, string name = null)
	{
		if (obj == null)
			return;

		obj.SetActive(false);
		obj.transform.parent = null;
		
		if (name == null)
			name = obj.name;
		
		if ( table.ContainsKey(name))
		{
			Stack<GameObject> stack = table[name];
			stack.Push(obj);
		}
	}

	private Stack<GameObject> GetStack(string name)
	{
		Stack<GameObject> stack = null;
		if (!table.ContainsKey(name))
		{
			stack = new Stack<GameObject>();
			table.Add(name, stack);
		}
		else
		{
			stack = (Stack<GameObject>)table[name];
		}
		
		return stack;
	}

	/// <summary>
	/// Destroys pooled objects only; the keys and empty stacks remain.
	/// </summary>
	public void Clear()
	{
		Dictionary<string, Stack<GameObject>>.Enumerator it = table.GetEnumerator();
		while (it.MoveNext())
		{
			Stack<GameObject> stack = it.Current.Value;
			while (stack.Count > 0)
			{
				GameObject.Destroy(stack.Pop());
			}

			stack.Clear();
		}
	}

	/// <summary>
	/// Expects a non-empty stack and skips destroyed entries. With selfActive true, the object
	/// stays inactive for the caller to enable.
	/// </summary>
	private static GameObject PopStack(Stack<GameObject> stack, bool selfActive)
	{
		GameObject obj = stack.Pop();

		while (obj == null && stack.Count > 0)
			obj = stack.Pop();

		if (obj != null)
		{
			if (!selfActive)
				obj.SetActive(true);

			obj.transform.parent = null;
		}
		
		return obj;
	}
	
	/// <summary>
	/// The name is reset because Instantiate appends "(Clone)"; without this the name would miss
	/// the stack key.
	/// </summary>
	private static GameObject InstantiateObject(GameObject prefab, string prefabName)
	{
		GameObject obj = GameObject.Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
		obj.name = prefabName;
		return obj;
	}

	private static GameObject CreateObject(string prefabName)
	{
		GameObject obj = new GameObject(prefabName);
		
		return obj;
	}
}
