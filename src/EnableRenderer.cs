/*
 * Hides every listed renderer on Awake, then turns them back on in Start: immediately when delay
 * is zero, otherwise after delay seconds of scaled time through a coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 특정시간대에 Renderer를 다시 켜준다!
/// </summary>
public class EnableRenderer : MonoBehaviour
{
	public float delay;
	public List<Renderer> meshRendererList = new List<Renderer>();

	void Awake()
	{
		Enable(false);
	}

	void Start ()
	{
		if (delay == 0)
		{
			Enable(true);
		}
		else
		{
			StartCoroutine(EnableCoroutine());
		}

	}

	IEnumerator EnableCoroutine()
	{
		yield return new WaitForSeconds(delay);
		Enable(true);
	}

	void Enable(bool on)
	{
		int count = meshRendererList.Count;
		for (int i = 0; i < count; i++)
		{
			meshRendererList[i].enabled = on;
		}
	}
}
