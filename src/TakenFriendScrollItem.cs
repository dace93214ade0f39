/*
 * Renders one entry of the taken-friend list. SetData stores the user, the click callback and the
 * selected state. It then shows either the takeable look, with level, grade and hero art, or the
 * waiting look, with a countdown. While waiting, UpdateTakenTime re-invokes itself every second to
 * refresh the remaining time, and it switches to the takeable look once the user becomes takeable;
 * there, CancelInvoke stops the loop.
 */
using UnityEngine;

public class TakenFriendScrollItem : cUIScrollListBase
{
	// 이벤트 수신 클래스 및 함수 정의
	public delegate void OnSelected(UserData user);

	public GameObject activeObj;
	public GameObject unActiveObj;

	public UISprite bg;
	public UITexture icon;
	public UILabel level;
	public HeroGrade grade;
	public GameObject recommanded;
	public UISprite synastry;
	public GameObject newTier;
	public UILabel remainTime;
	public GameObject selected;

	public GameObject vipBenefit;	// VIP 협력 남은시간 혜택

	private bool isSelected = false;
	private UserData user;
	private OnSelected onSelected;

	public bool IsSelected
	{
		get { return isSelected; }
		set
		{
			if (value != isSelected)
			{
				isSelected = value;
				selected.SetActive(isSelected);
			}
		}
	}

	public void SetData(UserData _user, OnSelected _onSelected, bool _isSelected)
	{
		user = _user;
		onSelected = _onSelected;
		IsSelected = _isSelected;

		if(user != null && user.IsTaken)
		{
			UpdateTackenOn();
		}
		else
		{
			UpdateTackenOff();
		}
	}

	void UpdateTackenOn()
	{
		if (activeObj != null)
			activeObj.SetActive(true);

		if (unActiveObj != null)
			unActiveObj.SetActive(false);

		// VIP 혜택 받는건지 표시
		if (vipBenefit != null)
			vipBenefit.SetActive(false);

		if(user != null)
		{
			if (level != null)
				level.text = string.Format(Localization.Get("COMMON_LV"), user.HeroLevel);
			
			if (grade != null)
				grade.SetGrade(user.Grade, user.AwakenLevel, 0);

			if(user.heroData != null)
			{
				if(synastry != null)
					synastry.spriteName = user.heroData.SynastrySmallSpriteName;
				
				if (icon != null)
					icon.SetCharacterTexture(user.heroData, false);

				if(newTier != null)
					newTier.SetActive(user.heroData.IsNewTier);
			}
		}

		StopTakenTime();
	}
	
	void UpdateTackenOff()
	{
		activeObj.SetActive(false);
		unActiveObj.SetActive(true);

		StartTakenTime();
	}

	void UpdateTakenTimeLabel()
	{
		// Taken
		user.nextTakenTimer.Elapse();

		string time_text = TimerManager.GetRemainTimeString((int)user.nextTakenTimer.remainSecond, true);
		remainTime.text = time_text;
	}

	void StartTakenTime()
	{
		// VIP 혜택
		if (vipBenefit != null)
			vipBenefit.SetActive(Global.me.vipSystem.HasBenefit(ABILITY.VIPFriendReuseIntervalDown));
		
		// Any pending invoke is cancelled first, so each item runs only one countdown loop.
		StopTakenTime();
		UpdateTakenTime();
	}
	
	void StopTakenTime()
	{
		CancelInvoke();
	}
	
	void UpdateTakenTime()
	{
		if(user != null && user.IsTaken == true)
		{
			UpdateTackenOn();
		}
		else if (user != null)
		{
			UpdateTakenTimeLabel();
			this.Invoke("UpdateTakenTime", 1.0f);
		}
	}
	
	void OnClick()
	{
		// Only takeable users react to a click, and the callback receives this item's UserData.
		if(user != null && user.IsTaken)
		{
			Global.audioMgr.PlaySFX("ui_click", 0f, false);

			onSelected(user);
		}
	}

	public void OnClickShowBenefit()
	{
		VIPBenefitPopup popup = Global.GetPrefab<VIPBenefitPopup>();
		popup.Show();
	}
}
