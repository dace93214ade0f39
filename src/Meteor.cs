/*
 * Drops a meteor on a regen point. CreateGimmick places the warning effect there, and after
 * data.warningTime the meteor appears ten units above the point. Update follows the state: in
 * state 1 the meteor falls, in state 2 it shows the hit effect and schedules destruction, and in
 * state 3 it does nothing. The meteor lands when it reaches the active hero's height, and it hits
 * the player only when it is close enough.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using stdmap = System.Collections.Generic.Dictionary<int, object>;
using stdvector = System.Collections.Generic.List<object>;

public class Meteor : Gimmick
{
	public GameObject hitObj;
	public GameObject warningEffect;

	public AudioSource audioSource;

	/// <summary>
	/// Spawns the prefab as a child at this gimmick's origin, keeping the prefab's rotation and
	/// scale.
	/// </summary>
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
		warningEffect.transform.position = data.pos;

		StartCoroutine("ReadyMeteor");
	}

	IEnumerator ReadyMeteor()
	{
		yield return new WaitForSeconds(data.warningTime);

		FallingMeteor();
	}

	void FallingMeteor()
	{
		gimmickObj.SetActive(true);

		Vector3 pos = data.pos;
		pos.y += 10.0f;
		gimmickObj.transform.position = pos;

		state = 1;
	}

	void Update()
	{
		switch (state)
		{
			case (0):
				break;

			case (1):
				UpdatePosition();
				break;

			case (2):
				UpdateHit();
				break;
		}
	}

	void UpdatePosition()
	{
		GameObject hero = LevelManager.Instance.GetActiveHeroObject();

		Vector3 pos = gimmickObj.transform.position;
		// The height is measured against the active hero, not the ground, so the landing height
		// follows wherever the hero stands.
		float yDiff = gimmickObj.transform.position.y - hero.transform.position.y;

		if (yDiff <= 0.0f)
		{
			// A squared distance of 2.9 is about 1.70 units, measured in full 3D.
			if ((gimmickObj.transform.position - hero.transform.position).sqrMagnitude < 2.9f)
			{
				OnHitPlayer();
			}
			else
			{
				OnHitTerrain();
			}
		}
		else
		{
			// The sound plays once, when the meteor is within 7.5 units above the hero.
			if(isAudioPlayed==false && yDiff <= 7.5f)
			{
				isAudioPlayed = true;
				Global.audioMgr.PlaySFX(audioSource, false);
			}

			// At 60 frames per second this is 0.25 per frame, or 15 units per second, so a
			// ten-unit fall takes about 0.67 seconds.
			pos.y -= 0.25f * Time.deltaTime * 60.0f;
			gimmickObj.transform.position = pos;
			gimmickObj.transform.rotation = Quaternion.LookRotation(new Vector3(0.0f, 0.2f, 0.0f));
		}
	}

	void UpdateHit()
	{
		gimmickObj.SetActive(false);
        NgObject.RemoveAllChildObject(warningEffect, true);

        hitObj.SetActive(true);
		Vector3 pos = data.pos;
		hitObj.transform.position = pos;

		StartCoroutine("DestroyGimmick");
	}

	IEnumerator DestroyGimmick()
	{
		GimmickManager.Instance.DestroyGimmick(this);
		// The coroutine runs up to its first yield synchronously, so the state becomes 3 on the
		// same frame and UpdateHit does not start the coroutine again.
		state = 3;
		yield return new WaitForSeconds(3.0f);

		GameObject.Destroy(gameObject);
	}

	void OnHitPlayer()
	{
		// The state is set before the invincibility check, so the meteor still explodes even when
		// the hero is invincible.
		state = 2;

		AI ai = LevelManager.Instance.GetActiveHeroAI();
		if (ai.buffManager.IsExist(ABILITY.Invincible))
			return;
	}

	void OnHitTerrain()
	{
		state = 2;
	}
}
