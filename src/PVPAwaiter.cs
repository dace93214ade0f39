/*
 * A hero portrait slot in the PvP lineup. SetData shows the hero and SetDie greys it out with a
 * cross. ShowDelaySlot can hold the slot hidden behind a grey slider that Update drains until
 * ShowSlot reveals it. Once revealed, a click in a multiple-AI battle toggles the shared camera's
 * target to this slot's unit, with enemy slots offset by 100 in the target index.
 */
using UnityEngine;
using System;

public class PVPAwaiter : MonoBehaviour
{
	public UITexture img;
	public UISprite x;
	[NonSerialized, HideInInspector]
	public int index;
	[HideInInspector]
	public MyHeroInfo heroInfo;
	
	bool isDead;
	bool isShow;
	bool isShowing;
	bool isEnemy = true;
	
	public UISlider grey;
	
	float showTime;
	float showStartTime;
	
	void Awake()
	{
		// The grey slider is found by child name, so a slot without a "Progress Bar" child never
		// runs the countdown.
		if (transform.FindChild("Progress Bar") != null)
		{
			grey = transform.FindChild("Progress Bar").GetComponent<UISlider>();
		}
	}
	
	public void SetData(MyHeroInfo heroInfo)
	{
		this.heroInfo = heroInfo;
		isDead = false;
		CommonUtil.SetCharacterTexture(img, heroInfo.Data, false);
	}
	
	/// <summary>
	/// Returns true only on the first death; repeated calls change nothing and return false.
	/// </summary>
	public bool SetDie()
	{
		if (isDead == true)
		{
			return false;
		}
		
		isDead = true;
		CommonUtil.SetCharacterTexture(img, heroInfo.Data, true);
		x.gameObject.SetActive(true);
		
		return true;
	}
	
	public void ShowDelaySlot(float showTime, bool isShowing = true, bool isEnemy = false)
	{
		this.isEnemy = isEnemy;
		// A zero delay reveals the slot at once. Otherwise the countdown starts from the current
		// time with the slider full, and Update drains it only if isShowing is true.
		if (showTime == 0.0f)
		{
			ShowSlot();
		}
		else
		{
			this.isShowing = isShowing;
			this.showTime = showTime;
			showStartTime = Time.time;
			
			if (grey == null)
				return;
			
			grey.value = 1;
		}
	}
	
	public void ShowSlot()
	{
		isShowing = false;
		isShow = true;
		
		if (grey == null)
			return;
		
		grey.value = 0;
	}
	
	void Update()
	{
		if (grey == null)
			return;
		
		if (isShowing)
		{
			float elapseTime = Time.time - showStartTime;
			if (elapseTime <= showTime)
			{
				// The slider drains linearly; with showTime 4 and one second elapsed, the value is
				// 0.75.
				grey.value = 1 - (elapseTime / showTime);
			}
			else
			{
				ShowSlot();
			}
		}
	}

	void OnClick()
	{
		if (!isShow)
		{
			return;
		}
		if (!LevelPlayData.IsMultipleAIBattle())
		{
			return;
		}

		PlayerTargetCameraAIBattle target = PlayerTargetCameraAIBattle.Instance;
		// Enemy slots are offset by 100 so that ally and enemy slots can share one target index;
		// enemy slot 2 becomes 102.
		int seletedUnitIndex = isEnemy ? index + 100 : index;
		if (target.IsTarget)
		{
			// Clicking the unit already targeted turns targeting off and sets the index to -1.
			// Clicking another unit moves the target to it.
			if (target.currentTargetIndex == seletedUnitIndex)
			{
				target.IsTarget = false;
				target.currentTargetIndex = -1;
			}
			else
			{
				target.currentTargetIndex = seletedUnitIndex;
				target.TargetObject = LevelManager.Instance.GetSlotAI(index, isEnemy).GetRootGameObject();
			}
		}
		else
		{
			target.currentTargetIndex = seletedUnitIndex;
			target.TargetObject = LevelManager.Instance.GetSlotAI(index, isEnemy).GetRootGameObject();
			target.IsTarget = true;
		}
		
	}
}
