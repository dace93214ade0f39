/*
 * While the active hero is inside this trigger and control is enabled, fixes the player target
 * camera's position, and releases it when the hero leaves. The entered flag stops the fix from
 * being applied twice.
 */
using UnityEngine;

// 심리스 종료 지점에서 플레이어 를 따라가도록 하기 위한 카메라 제어 코드
public class CameraTargetPosFixTrigger : ParameterDictionary
{
    bool entered;
	
	void OnTriggerEnter(Collider other)
	{
		if (entered == false)
		{
			if (other.gameObject == LevelManager.Instance.GetActiveHeroObject())
			{
				if (!LevelManager.Instance.isControlEnabled()) return;

				entered = true;

				PlayerTargetCamera.Instance.FixTargetPosition(true);
            }
		}
	}
	
	/// <summary>
	/// Re-runs the enter check every frame, so a hero who was already inside when control became
	/// enabled still triggers the fix.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		OnTriggerEnter(other);
	}
	
	void OnTriggerExit(Collider other)
	{
		if (entered && other.gameObject == LevelManager.Instance.GetActiveHeroObject())
		{
			entered = false;
			PlayerTargetCamera.Instance.FixTargetPosition(false);	
		}
	}
}
