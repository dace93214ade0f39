/*
 * Fills a hero's portrait, level and experience bar, and can animate the gain from a before state
 * to an after state. Init either shows the after state at once or stores the start and target
 * values and starts ShowExpRoutine. That coroutine fills the bar level by level and then fills it
 * up to the target experience. It calls the optional end callback when it finishes or when the
 * hero reaches max level. SetAddTime can replace the per-frame step with a fixed amount.
 */
using UnityEngine;
using System.Collections;

public class HeroResultExpLevelInfo : MonoBehaviour 
{
	public UITexture texturePortrait;
	public UILabel lbLevel;
	public UILabel lbExp;
	public UISprite spriteExp;
	public GameObject effLvUp;
	public GameObject newTier;
	
	private int level;
	private int exp;
	private int expMax;
	/// <summary>
	/// Target level and experience that the animation stops at.
	/// </summary>
	private int levelDest;
	private int expDest;
	
	/// <summary>
	/// Fixed per-frame step for the animation; 0 or less means Time.deltaTime is used instead.
	/// </summary>
	private float addTime = 0;
	
	public delegate void OnEndCount();
	private OnEndCount callBackEndCount = null;
	
	private HeroData heroData;
	
	public void Init(MyHeroInfo before, MyHeroInfo after, OnEndCount callBackEndCount = null, bool isAnimation = true)
	{
		this.callBackEndCount = callBackEndCount;
		
		// With animation, the display starts from the before state; otherwise it shows the final
		// state right away.
		MyHeroInfo info = isAnimation ? before : after;
		CommonUtil.SetCharacterTexture(texturePortrait, info.Data, false);
		if (newTier)
		{
			newTier.SetActive(info.IsNewTier);
		}
		
		lbLevel.text = string.Format(Localization.Get("COMMON_LV"), info.Level);
		// For example, Exp 50 and ExpMax 200 give fillAmount 0.25 and the label "25%".
		spriteExp.fillAmount = (float)info.Exp / (float)info.ExpMax;
		lbExp.text = string.Format("{0}%", (int)(spriteExp.fillAmount * 100));
		
		if (isAnimation)
		{
			effLvUp.SetActive(false);
			
			level = before.Level;
			exp = before.Exp;
			expMax = before.ExpMax;
			
			levelDest = after.Level;
			expDest = after.Exp;

			heroData = before.Data;
			addTime = 0;
			
			StartCoroutine("ShowExpRoutine");
		}
		else
		{
			// Without animation, the callback runs only when the level did not rise and the hero
			// is at max level.
			if (before.Level < after.Level)
			{
				effLvUp.SetActive(true);
			}
			else
			{
				effLvUp.SetActive(false);
				if (after.Level == Global.constant.MaxLevel)
				{
					ShowMaxLevel();
					
					if (callBackEndCount != null)
					{
						callBackEndCount();
					}
				}
			}
		}
	}
	
	IEnumerator ShowExpRoutine()
	{
		if (level == Global.constant.MaxLevel)
		{
			ShowMaxLevel();
			
			if (callBackEndCount != null)
			{
				callBackEndCount();
			}
			yield break;
		}
		
		float t = 0;
		
		while(true)
		{
			if (level < levelDest)
			{
				// Each level fills 1.3 times faster than the final partial fill; at a deltaTime of
				// 0.016 t grows by about 0.021 per frame, so one level takes about 48 frames.
				t += GetAddTime() * 1.3f;
				
				int curExp = (int)Mathf.Lerp((float)exp, (float)expMax, t);
				spriteExp.fillAmount = (float)curExp / (float)expMax;				
				lbExp.text = string.Format("{0}%", (int)(spriteExp.fillAmount * 100));
				
				if (spriteExp.fillAmount >= 1.0f || t >= 1.0f)
				{
					level++;
					exp = 0;
					// The next level's cap comes from the before-state hero data, and t restarts
					// the fill from zero.
					expMax = heroData.GetExpMax(level);
					t = 0;
					
					ShowLevelUp();
					
					if (level >= Global.constant.MaxLevel)
					{
						ShowMaxLevel();
						
						if (callBackEndCount != null)
						{
							callBackEndCount();
						}
						
						yield break;
					}
				}
			}
			else
			{
				t += GetAddTime();
				
				int curExp = (int)Mathf.Lerp((float)exp, (float)expDest, t);
				spriteExp.fillAmount = (float)curExp / (float)expMax;				
				lbExp.text = string.Format("{0}%", (int)(spriteExp.fillAmount * 100));
				
				if (curExp >= expDest || t >= 1.0f)
				{
					// Snaps the bar exactly to the target, because the integer interpolation can
					// stop short of it.
					spriteExp.fillAmount = (float)expDest / (float)expMax;				
					
					if (callBackEndCount != null)
					{
						callBackEndCount();
					}
					
					yield break;
				}
			}
			
			yield return 0;
		}
	}
	
	void ShowLevelUp()
	{
		lbLevel.text = string.Format(Localization.Get("COMMON_LV"), level);		
		effLvUp.SetActive(true);
		Global.audioMgr.PlaySFX("level up");
	}
	
	void ShowMaxLevel()
	{
		lbExp.text = Localization.Get("LB_RESULT_MAXLEVEL");		
	}

	public void SetAddTime(float fTime)
	{
		if(fTime > 0.0f)
		{
			addTime = fTime;
		}
		else
		{
			addTime = 0.0f;
		}
	}
	
	public float GetAddTime()
	{
		if(addTime <= 0.0f)
		{
			return Time.deltaTime;
		}
		else
		{
			return addTime;
		}
	}
}
