using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stage hazards that are alive; made on first use.
/// </summary>
public class GimmickManager : MonoBehaviour
{
	static GimmickManager instance;
	readonly List<Gimmick> gimmicks = new List<Gimmick>();

	public static GimmickManager Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("GimmickManager").AddComponent<GimmickManager>();
			return instance;
		}
	}

	public void AddGimmick(Gimmick gimmick)
	{
		if (!gimmicks.Contains(gimmick))
			gimmicks.Add(gimmick);
	}

	/// <summary>
	/// The gimmick is leaving on its own (it destroys itself afterwards).
	/// </summary>
	public void DestroyGimmick(Gimmick gimmick)
	{
		gimmicks.Remove(gimmick);
	}

	/// <summary>
	/// Removes every hazard at once, at a round's end.
	/// </summary>
	public void DestroyAllGimmick()
	{
		for (int i = 0; i < gimmicks.Count; i++)
		{
			if (gimmicks[i] != null)
				Destroy(gimmicks[i].gameObject);
		}
		gimmicks.Clear();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
