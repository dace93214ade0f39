/*
 * Destroys its own GameObject as soon as Awake runs, and OnEnable does nothing.
 */
using UnityEngine;

public class NcDontActive : NcEffectBehaviour
{
	void Awake()
	{
		Destroy(gameObject);
	}

	void OnEnable()
	{
	}
}
