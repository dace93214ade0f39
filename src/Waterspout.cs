/*
 * Erupts a waterspout at a regen point once data.warningTime has passed after the warning effect
 * was placed there. The eruption activates the object, plays the sound, hides and clears the
 * warning effect, and tests for a hit against the active hero once, at that moment. The gimmick is
 * then unregistered, and its object is destroyed three seconds later.
 */
using UnityEngine;
using System.Collections;

using stdmap = System.Collections.Generic.Dictionary<int, object>;
using stdvector = System.Collections.Generic.List<object>;

public class Waterspout : Gimmick
{
	public GameObject warningEffect;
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
		warningEffect.transform.position = data.pos;

		StartCoroutine("ReadyGimmick");
	}

	IEnumerator ReadyGimmick()
	{
		yield return new WaitForSeconds(data.warningTime);

		ExplodeWater();
	}

	void ExplodeWater()
	{
		gimmickObj.SetActive(true);
		Global.audioMgr.PlaySFX(audioSource, false);
		Vector3 pos = data.pos;
		gimmickObj.transform.position = pos;

		state = 1;

		warningEffect.SetActive(false);
        NgObject.RemoveAllChildObject(warningEffect, true);

		// The hit is checked only once, at the moment of the eruption, so a hero who walks in
		// later is not stunned.
		CheckHitAndStun();

		StartCoroutine("DestroyGimmick");
	}

	IEnumerator DestroyGimmick()
	{
		// The gimmick is removed from the manager at once, but its object stays for three more
		// seconds so the effect can finish.
		GimmickManager.Instance.DestroyGimmick(this);
		state = 3;
		yield return new WaitForSeconds(3.0f);

		GameObject.Destroy(gameObject);
	}

	#endregion

	void CheckHitAndStun()
	{
		AI ai = LevelManager.Instance.GetActiveHeroAI();
		if (ai.buffManager.IsExist(ABILITY.Invincible))
			return;

		// A squared distance of 2.0 means the hero must be within about 1.41 units of the point;
		// invincible heroes are skipped before this test.
		if ((ai.GetPosition() - data.pos).sqrMagnitude < 2.0f)
		{
			ai.HitWaterSpout(this);
		}
	}
}
