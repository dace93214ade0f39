/*
 * In each LateUpdate, places every active entry at the sum of the offsets of the active entries
 * before it, so inactive ones take no space. Example: offsets of (0,-50) give y values of 0, -50
 * and -100.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionSort : MonoBehaviour 
{
	[System.Serializable]
	public class Content
	{
		public Transform trans;
		public GameObject obj;
		public Vector2 offset;
	}
	public List<Content> list = new List<Content>();
	void Sort()
	{
		Vector2 cumulator = Vector2.zero;
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].obj.activeInHierarchy)
			{
				list[i].trans.SetLocalPosition(cumulator.x,cumulator.y);  
				cumulator += list[i].offset;
			}
		}
	}

	void LateUpdate()
	{
		Sort();
	}
}
