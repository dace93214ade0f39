/*
 * Deactivates its GameObject on Awake when the level manager reports this object's name as not
 * visible.
 */
using UnityEngine;

public class ConditionalVisibilityObject : MonoBehaviour
{
	void Awake()
	{
		if (LevelManager.Instance && !LevelManager.Instance.IsObjectVisible(name))
		{
			gameObject.SetActive(false);
		}
	}
}
