/*
 * Manages an owner's secondary hit effects; only the line rope chain group is handled.
 * LoadSubHitFx must run first: it instantiates the inspector-configured prefab for a skill's
 * effect type once, parents it under the owner's root and stores it by type. Hit and signal calls
 * then add rope joins to that instance, while death and skill cancel remove all ropes. If nothing
 * was loaded, these calls find no instance and do nothing.
 */
using UnityEngine;
using System.Collections.Generic;



public class SubHitFx : MonoBehaviour
{
	[System.Serializable]
	public class SubHitFxData
	{
		public SubHitFxType subHitType;
		public string parentName;
		public string prefabPath;

		GameObject prefab;
        public GameObject Prefab
        {
            get
            {
                // Loads on first access and caches the result. A failed load is retried on the
                // next access, and an error is logged each time.
                if (prefab == null && !string.IsNullOrEmpty(prefabPath))
                {
                    prefab = AssetBundleLoader.Load<GameObject>(prefabPath);
                }
                if (prefab == null)
                {
                    Debug.LogError("[E] SubHitFx.Prefab : prefab doesn't exist (" + prefabPath + ")", LogFilter.SYSTEM);
                }
                return prefab;
            }
        }
    }

	/// <summary>
	/// Created lazily in LoadSubHitFx and holds at most one instance per type.
	/// </summary>
	Dictionary<SubHitFxType, GameObject> dicSubHitFx;

	public SubHitFxData[] subHtFxData;     // 인스펙터에서 설정.

	#region Public Members
	public void RemoveGroupFx(SubHitFxType type)
	{
		switch (type)
		{
		case SubHitFxType.LineRopeChainFxGroup:
			{
				LineRopeGroupFx lineRopeGroupFx = GetLineRopeGroupFx();
				if (lineRopeGroupFx != null)
				{
					lineRopeGroupFx.RemoveRopeAll();
				}
			}
			break;
		case SubHitFxType.None:
			break;
		}
	}

	public void HideGroupFx(SubHitFxType type)
	{
		switch (type)
		{
		case SubHitFxType.LineRopeChainFxGroup:
			{
				LineRopeGroupFx lineRopeGroupFx = GetLineRopeGroupFx();
				if (lineRopeGroupFx != null)
				{
					lineRopeGroupFx.HideRopeAll();
				}
			}
			break;
		case SubHitFxType.None:
			break;
		}
	}

	public void OnDie()
	{
		RemoveGroupFx(SubHitFxType.LineRopeChainFxGroup);
	}

	public void OnCancelSkill()
	{
		RemoveGroupFx(SubHitFxType.LineRopeChainFxGroup);
	}

	public void OnHitEffect(AI targetAI, HitData hitData)
	{
		if (targetAI == null || hitData == null) return;

		if (hitData.subHitFxType == SubHitFxType.LineRopeChainFxGroup)
		{
			LineRopeGroupFx lineRopeGroupFx = GetLineRopeGroupFx();
			if (lineRopeGroupFx != null)
			{
				// Joins attach at half the target's height with time 0; OnSignalSubHitFx passes
				// the signal's time instead.
				lineRopeGroupFx.AddJoin(targetAI, new Vector3(0, targetAI.GetHeight() * 0.5f, 0), 0f);
			}
		}
	}

	public void OnSignalSubHitFx(AI targetAI, HitData hitData, float time)
	{
		if (targetAI == null || hitData == null) return;

		if (hitData.subHitFxType == SubHitFxType.LineRopeChainFxGroup)
		{
			LineRopeGroupFx lineRopeGroupFx = GetLineRopeGroupFx();
			if (lineRopeGroupFx != null)
			{
				lineRopeGroupFx.AddJoin(targetAI, new Vector3(0, targetAI.GetHeight() * 0.5f, 0), time);
			}
		}
	}

	public void LoadSubHitFx(AI _ownerAI, SkillInfo _skillInfo)
	{
		if (dicSubHitFx == null)
		{
			dicSubHitFx = new Dictionary<SubHitFxType, GameObject>();
		}

		SubHitFxType subHitFxType = _skillInfo.subHitFxType;

		// A type that is already loaded is skipped, so repeated skill loads reuse one instance.
		if (dicSubHitFx.ContainsKey(_skillInfo.subHitFxType))
		{
			return;
		}

		SubHitFxData subHitFxData = FindSubHitFxData(subHitFxType);
		if (subHitFxData == null)
		{
			return;
		}

		switch (subHitFxType)
		{
		case SubHitFxType.LineRopeChainFxGroup:
			{
				GameObject subHitFxInstance = Instantiate(subHitFxData.Prefab) as GameObject;
				// Parenting under the owner's root makes the effect move with it.
				subHitFxInstance.transform.parent = _ownerAI.GetRootGameObjectTransform();
				LineRopeGroupFx lineRopeGroupFx = subHitFxInstance.GetComponent<LineRopeGroupFx>();
				if (lineRopeGroupFx != null)
				{
					lineRopeGroupFx.Init(_ownerAI, subHitFxData.parentName);
				}
				dicSubHitFx.Add(_skillInfo.subHitFxType, subHitFxInstance);
			}
			break;
		// Nothing is stored for None, so every load for it repeats the data lookup.
		case SubHitFxType.None:
			break;
		}
	}
	#endregion

	#region Private Methods
	SubHitFxData FindSubHitFxData(SubHitFxType type)
	{
		if (subHtFxData == null)
		{
			return null;
		}
		// Linear scan; if the inspector lists a type twice, the first matching entry wins.
		for (int i = 0; i < subHtFxData.Length; ++i)
		{
			if (subHtFxData[i].subHitType == type)
			{
				return subHtFxData[i];
			}
		}
		return null;
	}
	GameObject GetGameObjectWithSubHitFxKey(SubHitFxType subHitFxType)
	{
		if (dicSubHitFx == null || !dicSubHitFx.ContainsKey(subHitFxType))
		{
			return null;
		}
		return dicSubHitFx[subHitFxType];
	}
	LineRopeGroupFx GetLineRopeGroupFx()
	{
		GameObject subHitFx = GetGameObjectWithSubHitFxKey(SubHitFxType.LineRopeChainFxGroup);
		if (subHitFx != null)
		{
			LineRopeGroupFx lineRopeGroupFx = subHitFx.GetComponent<LineRopeGroupFx>();
			return lineRopeGroupFx;
		}
		return null;
	}
	#endregion

}
