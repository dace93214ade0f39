/*
 * Drives the lobby entry button for hidden stages and its refresh control. Start subscribes
 * UpdateHiddenStageList to the list-updated and renew-data events, then sets both the visibility
 * and the refresh cooldown. UpdateActive sets visibility at once and then repeats it every five
 * seconds through a coroutine. A refresh click raises the refreshClick flag and requests the list.
 * The next list-updated event reads that flag, starts or clears the cooldown, and lowers the flag.
 */
using UnityEngine;
using System.Collections;

public class HiddenStageButton : MonoBehaviour
{
	public GameObject	activeObj;
	public GameObject	unActiveObj;
	public GameObject   eventIconObj;
	public UISlider     refreshSlider;
	public UIButton		refreshButton;

	public readonly float REFRESH_TIME = 10.0f;
	/// <summary>
	/// Cooldown timer for the refresh button. It is set to REFRESH_TIME after a refresh while
	/// unActiveObj is shown, and to 0 otherwise.
	/// </summary>
	TimerData refreshTimer = new TimerData();
	bool refreshClick = false;
	/// <summary>
	/// Keeps OnEnable from calling UpdateActive before Start has done the first setup.
	/// </summary>
	bool isStart = false;

	void Start()
	{
		// The handler is found by its method name, so renaming UpdateHiddenStageList silently
		// stops these updates.
		Global.Event.addEventListener(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED, gameObject, "UpdateHiddenStageList", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "UpdateHiddenStageList", 9999999);
		isStart = true;
		refreshTimer.Setup(0);
		UpdateActive();
		UpdateRefresh();

		Global.me.hiddenStage.Init();
	}

    void Update()
    {
        // The cooldown counts down only while unActiveObj is shown and the refresh button is still
        // disabled.
        if (unActiveObj.activeSelf && refreshButton.isEnabled == false)
        {
            refreshTimer.Elapse();
            UpdateRefresh();
        }
    }

	void OnEnable()
	{
		if(isStart)
		{
			UpdateActive();
		}
	}

	void UpdateActive(){
		UpdateActiveInternal();
		StartCoroutine("UpdateActiveRoutine");
	}

	IEnumerator UpdateActiveRoutine()
	{
		WaitForSeconds w = new WaitForSeconds(5.0f);
		while(true){
			yield return w;
			UpdateActiveInternal();
		}
	}

	void UpdateActiveInternal(){
		// The button shows when a hidden stage exists, when the hidden-stage tutorial step is
		// current, or when the search condition is met.
		bool active = Global.me.hiddenStage.IsExist() || 
			Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HIDDEN_STAGE) || 
			Global.me.hiddenStage.CheckAvailableSearchCondition();

		activeObj.SetActive(active);
		if(eventIconObj != null)
			eventIconObj.SetActive(active && Global.me.hiddenStage.IsExistEventType());
		unActiveObj.SetActive(false);
	}

	void UpdateRefresh()
	{
		// The slider shows the fraction of the cooldown left. For example, 4 seconds left gives 4
		// / 10 = 0.4 with the button disabled, and the button enables only once the value reaches
		// 0.
		refreshSlider.value = refreshTimer.remainSecond / REFRESH_TIME;
		refreshButton.isEnabled = refreshSlider.value == 0.0f;
	}

	void UpdateHiddenStageList()
	{
		UpdateActive();
		// Only a list update caused by this button's own refresh click restarts the cooldown.
		// Other list updates just refresh visibility.
		if(refreshClick)
		{
			if (unActiveObj.activeSelf)
				refreshTimer.Setup(REFRESH_TIME);
			else
				refreshTimer.Setup(0);
			UpdateRefresh();
			refreshClick = false;
		}
	}

	void OnApplicationPause(bool pause)
	{
		if( pause == false ) 
		{
			UpdateActive();
		}
	}

	public void OnClickHiddenStage()
	{
		Global.sceneMgr.SwitchScene(SCENE.HiddenStage);
	}

	public void OnClickReFresh()
	{
		refreshClick = true;
		Global.me.SendHiddenStageList(0.0f);
	}

}
