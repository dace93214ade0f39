/*
 * Draws a chain of lightning bolts that hop from a start position through a list of targets and
 * end at this object. Init seeds the list and starts a repeating routine, AddTarget inserts new
 * hops before the end, and Stop halts the routine and destroys the spawned bolts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChainLightningFx : MonoBehaviour
{
	public GameObject prefab;
	public GameObject child;
	public int numLine = 5;
	public int pointPerLine = 10;
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public float amplitude = 2.4f;
	public float createInterval = 0.05f;
	public float startWidth = 0.15f;
	public float endWidth = 0.15f;
	public float fadeTime = 10f;
	
	Vector3 startPos;
	List<TargetObject> targetList = new List<TargetObject>();
	
	public void Stop()
	{
		StopCoroutine("PlayRoutine");
		targetList.Clear();
        while (child.transform.childCount > 0)
        {
            var tm = child.transform.GetChild(0);
            tm.parent = null;
            GameObject.DestroyImmediate(tm.gameObject);
        }
	}

	public void Init(TargetObject start, Vector3 startPos)
	{
		this.startPos = startPos;
		targetList.Clear();
		targetList.Add(start);
		// The last entry always wraps this object, so the chain ends here.
		targetList.Add(new TargetObject(gameObject));

		StartCoroutine("PlayRoutine");
	}

	public void AddTarget(TargetObject target)
	{
		int count = targetList.Count;
		// Only middle entries are checked, so a target equal to the first or last entry is still
		// added.
		for (int i = 1; i < count - 1; ++i)
		{
			if (targetList[i].obj == target.obj)
			{
				return;
			}
		}

		// Inserts before the end: [start, self] becomes [start, target, self].
		targetList.Add(targetList[count - 1]);
		targetList[count - 1] = target;
	}

	IEnumerator PlayRoutine()
	{
		while (true)
		{
			Transform tm = child.transform;
			for (int i = 0; i < targetList.Count - 1; ++i)
			{
				TargetObject end = targetList[i + 1];
				if (end.obj == null)
				{
					targetList.RemoveAt(i + 1);
					--i;
					continue;
				}

				// The first segment starts at startPos, not at the first target's center.
				Vector3 sp = (i == 0) ? startPos : targetList[i].GetCenterPosition(0f);
				Vector3 ep = end.GetCenterPosition(0f);
				for (int j = 0; j < numLine; ++j)
				{
					GameObject obj = Global.ObjectPool.Spawn(prefab);
					obj.transform.parent = tm;
					ElectricBoltFx bolt = obj.GetComponent<ElectricBoltFx>();
					if (bolt != null)
					{
						bolt.SetData(pointPerLine, sp, ep, startColor, endColor, amplitude, startWidth, endWidth, fadeTime);
					}
				}
			}

			yield return new WaitForSeconds(createInterval);
		}
	}
}
