/*
 * Spreads a slowing pool from a regen point, growing its radius from 0.6 to 2.0 over three
 * seconds, and removes it after six seconds. IsInRange reports whether the active hero is inside
 * the current radius, but only after the pool's first 0.3 seconds and never once destruction has
 * set state 3.
 */
using UnityEngine;
using System.Collections;

using stdmap = System.Collections.Generic.Dictionary<int, object>;
using stdvector = System.Collections.Generic.List<object>;

public class SlowPool : Gimmick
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

			// At 3 seconds the radius reaches 0.6 + 1.4 = 2.0; the x and z scale follow it while
			// the height stays at 1.
			radius = 0.6f + (remainTime / 3.0f) * 1.4f;
			gimmickObj.transform.localScale = new Vector3(radius, 1.0f, radius);
		}

		// The state check keeps DestroyGimmick from restarting, because the coroutine sets state 3
		// before it yields.
		if (state != 3 && remainTime > 6.0f)
		{
			StartCoroutine("DestroyGimmick");
		}
	}

	public override bool IsInRange()
	{
		if (state == 3)
			return false;

		AI ai = LevelManager.Instance.GetActiveHeroAI();
		// For 0.3 seconds after creation the hero is never in range. After destruction resets
		// remainTime, state 3 already returns false first.
		return (remainTime > 0.3f
			&& (ai.GetPosition() - data.pos).sqrMagnitude < (radius * radius));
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
