/*
 * Grows a poison pool at a regen point, widening its radius from 0.6 to 2.0 over three seconds.
 * State 0 then changes to 1, and the pool is removed after six seconds. IsInRange reports whether
 * the active hero is inside the current radius, until destruction sets state 3.
 */
using UnityEngine;
using System.Collections;

using stdmap = System.Collections.Generic.Dictionary<int, object>;
using stdvector = System.Collections.Generic.List<object>;

public class PoisonPool : Gimmick
{
	public AudioSource audioSource;
	#region Unity Event

	GameObject CreateObject(GameObject prefab)
	{
		GameObject thunder = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
		thunder.transform.parent = transform;
		thunder.transform.localPosition = Vector3.zero;
		thunder.transform.localRotation = prefab.transform.rotation;
		thunder.transform.localScale = prefab.transform.localScale;

		return thunder;
	}

	public override void CreateGimmick()
	{
		data.pos = GetGimmickRegenPoint();
		gimmickObj.transform.position = data.pos;

		remainTime = 0.0f;
	}

	float remainTime = 0;
	float radius = 0.6f;

	void Update()
	{
		remainTime += Time.deltaTime;
		if (state == 0)
		{
			if (remainTime >= 3.0f)
			{
				state = 1;
			}

			// At 1.5 seconds the radius is 0.6 + 0.5 × 1.4 = 1.3. On the last growing frame,
			// remainTime can be slightly past 3, so the radius can slightly exceed 2.0.
			radius = 0.6f + (remainTime / 3.0f) * 1.4f;
			gimmickObj.transform.localScale = new Vector3(radius, 1.0f, radius);
		}

		if (state != 3 && remainTime > 6.0f)
		{
			// DestroyGimmick sets state 3 before its first yield, so this branch starts it only
			// once.
			StartCoroutine("DestroyGimmick");
		}
	}

	public override bool IsInRange()
	{
		if (state == 3)
			return false;

		AI ai = LevelManager.Instance.GetActiveHeroAI();
		// The squared distance is compared with the squared radius, in full 3D.
		return ((ai.GetPosition() - data.pos).sqrMagnitude < (radius * radius));
	}

	IEnumerator DestroyGimmick()
	{
		remainTime = 0.0f;

		GimmickManager.Instance.DestroyGimmick(this);
		state = 3;
		yield return new WaitForSeconds(3.0f);

		GameObject.Destroy(gameObject);
	}

	#endregion
}
