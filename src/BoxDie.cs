/*
 * Breaks a box apart when its death state is enabled, replacing the base Die sequence with its
 * own. The root's box collider and nav agent go off, every child rigidbody is made physical and
 * pushed outward, and child mesh colliders turn on. After a 2 s wait the pieces fade out and the
 * character is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxDie : Die
{
	protected override void OnEnable()
	{
		EnableCollision(false);

		GameObject obj = ai.GetRootGameObject();

		Vector3 dir = ai.GetPosition() - LevelManager.Instance.GetActiveHeroAI().GetPosition();
		dir.y = 1f;
		dir.Normalize();

		Rigidbody[] bodys = obj.GetComponentsInChildren<Rigidbody>();
		for (int i=0; i<bodys.Length; i++)
		{
			bodys[i].isKinematic = false;
			// Explosion centred on the root with force 200 and radius 5, so pieces scatter away
			// from the box centre.
			bodys[i].AddExplosionForce(200f, obj.transform.position, 5f);
		}

		MeshCollider[] cols = obj.GetComponentsInChildren<MeshCollider>();
		for (int i = 0; i < cols.Length; i++)
		{
			cols[i].enabled = true;
		}

		StartCoroutine("HideRoutine");		
	}

	protected override void EnableCollision(bool bEnable)
	{
		BoxCollider col = ai.GetRootGameObject().GetComponent<BoxCollider>();
		if (null != col)
			col.enabled = bEnable;

		// The nav agent is switched off whatever the argument.
		navAgent.enabled = false;
	}

	IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds(2f);

		// Waiting on the nested coroutine keeps the 2 s delay and the fade in sequence.
		yield return StartCoroutine("Alpha_Routine");
	}

	protected IEnumerator Alpha_Routine()
	{		
		GameObject	obj = ai.GetRootGameObject();		

		// Swapping every renderer to an alpha shader first lets the colour alpha set below take
		// effect.
		Shader		newShader = Shader.Find("Mobile/Diffuse Alpha");
		MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			if (null == renderers[i])
				continue;
			renderers[i].material.shader = newShader;
		}

		float delta = 0f;
		while (delta < 1f)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				if (null == renderers[i])
					continue;
				Material mtrl = renderers[i].material;

				Color color = mtrl.color;
				color.a = 1f-delta;
				mtrl.color = color;
			}

			// delta grows at twice the frame time, so the fade lasts about 0.5 s, near 30 frames
			// at 60 fps.
			delta += Time.deltaTime * 2f;
			yield return 0;
		}

		// Destruction runs only after the alpha has reached near zero.
		ai.DestroyCharacter();
	}
}
