/*
 * Shows one hero's level and experience gain after a clear-ticket run by comparing a snapshot
 * taken before the run with the current hero. The two-argument SetData stores the snapshot first
 * and then calls the override. The override reads the snapshot for the gauge's start values, and
 * the current hero supplies the end values. StopExpRoutine jumps a running animation straight to
 * its final state.
 */
using UnityEngine;

/// <summary>
/// 소탕권 보상화면 표시
/// </summary>
public class ClearTicketResultHeroInfo : LevelResultHeroInfo
{
	private MyHeroInfo oldHeroInfo;
	
	public void SetData(MyHeroInfo oldInfo, MyHeroInfo curInfo, CallbackEndExpCount _callbackEndCount = null)
	{
		oldHeroInfo = oldInfo;
		SetData(curInfo, _callbackEndCount);
	}
	
	/// <summary>
	/// 시작값(Level) 취득
	/// </summary>
	public override int GetOriginLevel()
	{
		// Without both infos, the origin level is 0.
		if (heroInfo != null && oldHeroInfo != null) 
		{
			return oldHeroInfo.Level;
		}
		return 0;
	}
	
	/// <summary>
	/// 데이터 세팅
	/// </summary>
	public override void SetData(MyHeroInfo heroInfo, CallbackEndExpCount _callbackEndCount = null)
	{
		callbackEndCount = _callbackEndCount;
		if (null == heroInfo)
		{
			info.SetActive (false);
			return;
		}
		
		levelUp.SetActive(false);
		maxLevel.SetActive(false);
		
		info.SetActive(true);
		this.heroInfo = heroInfo;

		// 게이지 초기값/끝값 취득
		if (expRatio != null)
		{
			expRatio.text = string.Empty;
			if (oldHeroInfo != null)
			{
				expOrigin = oldHeroInfo.Exp;
				expMax = oldHeroInfo.ExpMax;
				levelOrigin = oldHeroInfo.Level;
				
				// The gauge shows while the old level is below its cap or the grade is below the
				// maximum grade. For example, exp 30 of 120 fills it to 0.25.
				expSlider.gameObject.SetActive((levelOrigin < oldHeroInfo.LevelMax || heroInfo.Grade < Global.constant.MaxGrade));
				if (expSlider.gameObject.activeSelf) 
				{
					//Level이 Max Level이면 그냥 0 주자
					if (levelOrigin >= oldHeroInfo.LevelMax)
						expSlider.value = 0.0f;
					else			// expMax도 Zero가 될 수 있기 때문에 else 처리함
						expSlider.value = (float)expOrigin / (float)expMax;
					
					levelLabel.text = string.Format("{0} / {1}", levelOrigin, heroInfo.LevelMax);
				} 
				else 
				{
					levelLabel.text = string.Empty;
				}
			}
			expDest = heroInfo.Exp;
			levelDest = heroInfo.Level;
		}
		
		// 신규영웅 여부
		if (newTier != null)
		{
			newTier.SetActive(heroInfo.IsNewTier);
		}
		
		CommonUtil.SetCharacterTexture(heroTexture, heroInfo.Data, false);
	}
	
	/// <summary>
	/// 카운트 멈추기
	/// </summary>
	public void StopExpRoutine()
	{
		if (showExpCoroutine != null)
		{
			StopCoroutine(showExpCoroutine);
			
			int maxLevel = Global.constant.MaxLevel;
			expMax = heroInfo.ExpMax;
			expSlider.value = (float)heroInfo.Exp / (float)heroInfo.ExpMax;
			
			if (levelDest > levelOrigin) 
			{
				levelOrigin = heroInfo.Level;
				ShowLevelUp(levelDest - levelOrigin < 5);
			}
			
			if (levelDest >= maxLevel) 
			{
				ShowBeyondLevel();
			}
			
			// The end callback still fires when the animation is cut short.
			if (callbackEndCount != null)
			{
				callbackEndCount ();
			}
		}
	}
}
