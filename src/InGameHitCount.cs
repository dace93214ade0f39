/*
 * Counts hits in skill preview or alliance play and shows the running total with an animation. A
 * static instance points at the live component from Awake until OnDestroy.
 */
using UnityEngine;

public class InGameHitCount : MonoBehaviour
{
	private static InGameHitCount instance = null;

	private int hitCount = 0;

	public UILabel labelHitCount;
	public GameObject obj;
	private Animation ani;

	public static InGameHitCount Instance
	{
		get
		{
			return instance;
		}
	}

	public static bool IsUse()
	{
		return LevelPlayData.IsSkillPreview() || LevelPlayData.IsAlliance();
	}

	void Awake()
	{
		instance = this;
		ani = GetComponentInChildren<Animation>();
		
		if(obj != null)
		{
			obj.SetActive(false);
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void IncreaseHitCount()
	{
		if( obj == null || labelHitCount == null )
		{
			return;
		}

		if(obj.activeSelf == false)
		{
			obj.SetActive(true);	
		}
		
		++hitCount;
		labelHitCount.text = hitCount.ToString();
		
		if( ani != null )
		{
			// The first hit plays the start animation, and each later hit restarts the combo one.
			if( hitCount > 1 )
			{
				ani.Stop();
				ani.Play("ChainKills_combo");
			}
			else
			{
				ani.Stop();
				ani.Play("ChainKills_start");
			}
		}
	}

	public void ResetHitCount()
	{
		if(obj != null)
		{
			obj.SetActive(false);
		}

		// The panel is hidden and the counter zeroed, so the next hit plays the start animation
		// again.
		hitCount = 0;
	}
}
