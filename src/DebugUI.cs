/*
 * Drives an in-game debug overlay: it toggles the FPS, time, damage and shield-lab panels,
 * rewrites a clock readout every frame, refreshes memory readouts every half second and offers a
 * debug pause. Most public entry points check ConfigUI.EnableDebugOption first and do nothing when
 * it is off. The damage label follows one AI by UID, chosen through SetDamageTargetAi or, on the
 * first toggle, the active hero. RefreshButtonGroup reruns on start, show and hide so the button
 * group follows the in-game and ShowDebugInfo state.
 */
using System;
using UnityEngine;
using System.Text;



public class DebugUI : MonoBehaviour
{
	public GameObject fps;
	public UILabel damage;
	public GameObject time;
	public GameObject timetest;
	public GameObject btnGroups;

	public UITextList shieldLabTextList;
	public GameObject shieldLab;

	public UILabel memoryAvailable;
	public UILabel memoryThreshold;
	public UILabel memoryLow;
	float timeLeft;

	/// <summary>
	/// -1 means no target has been chosen yet; OnClickShowDamageUI checks for it to pick the active
	/// hero.
	/// </summary>
	int damageTargetAiUid = -1;
	/// <summary>
	/// Scale that is restored when pause is toggled off; it starts at 1, so a first click while the
	/// scale is already 0 resumes at normal speed.
	/// </summary>
	float pauseTimeScale = 1.0f;
	float updateInterval = 0.5f;

	// Use this for initialization
	void Start()
	{
		if(fps)
		{
			fps.SetActive(ConfigUI.ShowFPS == 1);
		}

		if(time)
		{
			time.SetActive(ConfigUI.ShowTime == 1);
		}

		RefreshButtonGroup();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		RefreshButtonGroup();
	}
	public void Hide()
	{
		gameObject.SetActive(false);
		RefreshButtonGroup();
	}

	public void ShowFPS(bool show)
	{
		if(fps)
		{
			fps.SetActive(show);
		}
	}

	public void ShowTime(bool show)
	{
		if(time)
		{
			time.SetActive(show);
		}
	}

	public void ShowShieldLab(bool show)
	{
		if(shieldLabTextList)
		{
			shieldLabTextList.gameObject.SetActive(show);
			// The log is reloaded whenever shieldLab is assigned, on hide as well as show, and
			// each '\n'-separated line becomes one list entry.
			if(shieldLab)
			{
				shieldLabTextList.Clear();
				var lines = Global.me.shieldLabInfo.Log.Split('\n');
				for(int i=0; i<lines.Length; ++i)
				{
					shieldLabTextList.Add(lines[i]);
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(time.activeSelf)
		{
			var t = time.GetComponent<UILabel>();
			if(t)
			{
				var sb = new StringBuilder();
				sb.Append("[day]").Append(Global.me.day);
				sb.Append("\n");
				sb.Append("[dayOfWeek]").Append(Global.me.dayOfWeek);
				sb.Append("\n");
				sb.Append("[NextMidnightRemainTime]").Append(Global.timerManager.GetNextMidnightRemainTimeString());
				sb.Append("\n");
				sb.Append("[NextAntimatterGen]").Append(Global.timerManager.GetAntimatterGenTimeString());
				t.text = sb.ToString();
			}
		}
		timeLeft -= Time.deltaTime;
        // timeLeft starts at 0, so the first frame refreshes at once and then every 0.5 s. Values
        // are divided by 1048576 and shown with an MB suffix. UnloadUnused reruns on each refresh
        // while memory stays low.
        if(timeLeft <= 0.0f)
        {
			timeLeft = updateInterval;
			memoryAvailable.text = "M-Available : " + Plugins.common.GetAvailableMemory() / (1024 * 1024) + "MB";
			memoryThreshold.text = "M-Threshold : " + Plugins.common.GetMemoryThreshold() / (1024 * 1024) + "MB";
			bool _isLowMemory = Plugins.common.IsLowMemory();
			memoryLow.text = "M-Low : " + _isLowMemory;
			if (_isLowMemory)
				CommonUtil.UnloadUnused();
		}
	}

	public bool IsShowDamage()
	{
		if(!ConfigUI.EnableDebugOption)
			return false;

		if(damage)
		{
			return damage.gameObject.activeSelf;
		}
		return false;
	}

	public void SetStringForDamage(string str)
	{
		if(!ConfigUI.EnableDebugOption)
			return;

		if(damage)
		{
			damage.SetText(str);
		}
	}

	public bool IsDamageTargetCharacter(int aiUid)
	{
		return (damageTargetAiUid == aiUid);
	}

	public void SetDamageTargetAi(AI ai)
	{
		if(!ConfigUI.EnableDebugOption)
			return;

		if(damageTargetAiUid != ai.UID)
		{
			damageTargetAiUid = ai.UID;

			SetStringForDamage(ai.name);
		}
	}

	public void RefreshButtonGroup()
	{
		if(null != btnGroups)
		{
			btnGroups.SetActive(CommonUtil.IsInGame() && ConfigUI.ShowDebugInfo == 1);
		}
	}

	public void OnClickShowDamageUI()
	{
		if(!ConfigUI.EnableDebugOption)
			return;

		if(damage)
		{
			damage.gameObject.SetActive(!damage.gameObject.activeSelf);

			if(damageTargetAiUid < 0 && LevelManager.Instance != null)
			{
				AI heroAi = LevelManager.Instance.GetActiveHeroAI();
				if (heroAi != null)
				{
					SetDamageTargetAi(heroAi);
				}
			}
		}
	}

	public void OnClickPause()
	{
		if(!ConfigUI.EnableDebugOption)
			return;

		if(CommonUtil.IsInGame())
		{
			float prevTimeScale = TimerManager.GetTimeScale();
			if (prevTimeScale <= 0f)
			{
				TimerManager.SetTimeScale(pauseTimeScale);
			}
			else
			{
				// Example: at scale 1.5 a click saves 1.5 and sets 0, and the next click restores
				// 1.5.
				pauseTimeScale = prevTimeScale;
				TimerManager.SetTimeScale(0f);
			}
		}
	}

}
