/*
 * Toggle button for autoplay. Start records the button's parent and position, listens for
 * control-option and VIP changes, places the button, and sets the starting autoplay state. A click
 * or controller Button11 reaches OnClick, which is throttled to once every half second. When
 * AutoPlay is Disable, it shows an unlock tooltip instead of toggling; otherwise it flips
 * AutoPlayOn, saves the choice and dispatches AUTOPLAY_TOGGLED.
 */
using UnityEngine;

public class ClickAutoPlay : MonoBehaviour
{
	public GameObject imgOn;

	// VIP 입장 게이지가 ChatButton Offset을 참조해서 찾아서.. 이동하는 자동플레이 버튼의 위치는 다시 옮김
	public GameObject chatButton;

	public GameObject flicker;
	public UILabel label;
	public Transform bottomAnchor;
	
	float delay = 0.0f;
	Transform origParent = null;
	Vector3 origPos = Vector3.zero;
    /// <summary>
    /// Chaotic multi stages keep their saved autoplay choice under a separate key from other
    /// stages.
    /// </summary>
    string statePrefsKey { get { return LevelPlayData.isChaoticMulti() ? "CHAOTICMULTI_AUTOPLAY_STATE" : "AUTOPLAY_STATE"; } }
    bool statePrefs
    {
        get { return PlayerPrefs.GetInt(statePrefsKey, 0) != 0; }
        set
        {
            PlayerPrefs.SetInt(statePrefsKey, (value == true) ? 1 : 0);
        }
    }

	void UpdateLabel()
	{
		var autoPlay = LevelPlayData.AutoPlay;
		if (autoPlay == AUTOPLAY.SkillAndGimmick) {
			label.text = Localization.Get("BTN_AUTOGIMMICK");
		}
		else if (autoPlay == AUTOPLAY.Skill) {
			label.text = Localization.Get("BTN_AUTOSKILL");
		}
		else {
			label.text = Localization.Get("BTN_AUTO");
		}
	}

	void Start()
    {
		origPos = transform.localPosition;
		origParent = transform.parent;
        // Handlers are bound by method name, so renaming OnControlsChanged or
        // OnVIPAutoSkillAndGimmick breaks these listeners.
        Global.Event.addEventListener(CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, gameObject, "OnControlsChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.VIPAUTOSKILL_CHANGED, gameObject, "OnVIPAutoSkillAndGimmick", 9999999);
		OnControlsChanged();
		if (ConfigUI.autoTest)
            Auto(true);
        else
            Auto(LevelPlayData.AutoPlay > AUTOPLAY.Lock && IsDefaultEnabled());
		
		if( Global.TestPlayer.IsTestPlayerForEditor )
		{
			Global.TestPlayer.SetAutoPlay(this);
		}
		UpdateLabel();
    }

    bool IsDefaultEnabled()
    {
        return statePrefs || Global.me.autoStartStage.On; // show auto button on start stage
    }

	/// <summary>
	/// In Disable mode, the component and its first child follow enable. In every other mode both
	/// stay on, and enable false gives the button its disabled colour. That path also overwrites
	/// defaultColor, hover and pressed; the true path does not restore them.
	/// </summary>
	public void EnableAutoPlay(bool enable)
	{
		// AutPlay 여부에 따라 오브젝트 처리가 달라짐
		if (LevelPlayData.AutoPlay == AUTOPLAY.Disable)
		{
			// Auto가 Disable일 경우, isEnabled 변경
			this.enabled = enable;
			this.gameObject.transform.GetChild(0).gameObject.SetActive(enable);
		}
		else
		{
			// Auto가 Enable이어도 isEnabled가 false가 된 상황
			// isEnabled만 켜줌
			this.enabled = true;
			
			// 자동전투 런 버튼 상호작용 처리
			this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
			if (enable == false)
			{
				UIButton autoButton = this.gameObject.transform.GetChild(0).gameObject.GetComponent<UIButton>();
				UISprite autoSprite = this.gameObject.transform.GetChild(0).gameObject.GetComponent<UISprite>();
				if( autoButton != null && autoSprite != null )
				{
					autoSprite.color = enable == true ? autoButton.defaultColor : autoButton.disabledColor;
					autoButton.defaultColor = autoButton.hover = autoButton.pressed = autoButton.disabledColor;
				}
			}
		}
	}

	/// <summary>
	/// Only with the VIP benefit, switches between Skill and SkillAndGimmick according to the
	/// option flag; other modes are left as they are.
	/// </summary>
	public void OnVIPAutoSkillAndGimmick()
	{
		var me = Global.me;
		if (me.vipSystem.HasBenefit(ABILITY.VIPAutoSkillAndGimmick) == false)
			return;

		if (ConfigUI.VIPAutoSkillAndGimmick) {
			if (LevelPlayData.AutoPlay == AUTOPLAY.Skill) {
				LevelPlayData.AutoPlay = AUTOPLAY.SkillAndGimmick;
			}
		}
		else {
			if (LevelPlayData.AutoPlay == AUTOPLAY.SkillAndGimmick) {
				LevelPlayData.AutoPlay = AUTOPLAY.Skill;
			}
		}

		OnControlsChanged();
		UpdateLabel();
	}

    /// <summary>
    /// Under the virtual pad, the button moves to bottomAnchor at x 0; otherwise it returns to the
    /// parent and position saved in Start. Enabling is the same in both cases.
    /// </summary>
    public void OnControlsChanged()
	{	
        if (ConfigUI.IsVPad)
        {
            transform.parent = bottomAnchor;
			transform.SetLocalPositionX(0.0f);

			// Auto가 Disable이면 버튼 없이 대기
			if (LevelPlayData.AutoPlay > AUTOPLAY.Lock) {
				EnableAutoPlay(true);
			}
			else {
				EnableAutoPlay(false);
			}
        }
        else
        {
            transform.parent = origParent;
            transform.localPosition = origPos;
			
			// Auto가 Disable이면 버튼 없이 대기
			if (LevelPlayData.AutoPlay > AUTOPLAY.Lock) {
				EnableAutoPlay(true);
			}
			else {
				EnableAutoPlay(false);
			}
        }
    }

	void Update()
	{
		if (0 < delay)
			delay -= Time.deltaTime;

		if (InControlDevice.IsButtonPressed(InControl.InputControlType.Button11))
		{
			OnClick();
		}
	}
	
	public void OnClick()
	{
		// While control is locked, clicks do nothing except in the tutorial.
		if (null != LevelManager.Instance && false == LevelManager.Instance.isControlEnabled() && false == LevelPlayData.IsTutorial())
			return;

		// When time is stopped there is no toggle. In the tutorial with the flicker visible, the
		// click is forwarded to LevelManager instead.
		if (TimerManager.GetTimeScale() <= 0)
		{
			if( LevelPlayData.IsTutorial() && null != flicker && flicker.gameObject.activeSelf == true)
			{
				// 튜토리얼 끝으로 가는 방법이 없어서..
				LevelManager.Instance.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			
			return;
		}

		// A handled click sets delay to 0.5, and Update counts it down. Further clicks are ignored
		// until it reaches zero or below.
		if( 0 >= delay )
		{
			delay = 0.5f;

			string autoPlayTip = string.Empty;
			bool existAutoPlayTip = IsExistAutoPlayTip(out autoPlayTip);
			if (existAutoPlayTip == true) {
				Global.tooltip.Show(autoPlayTip, "", transform.position.x, transform.position.y, 60.0f);
			}
			else {
				Auto(!LevelPlayData.AutoPlayOn);
				statePrefs = LevelPlayData.AutoPlayOn;
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.AUTOPLAY_TOGGLED));
			}
		}
	}

    public void Auto(bool on)
    {
        LevelPlayData.AutoPlayOn = on;
		imgOn.SetActive(LevelPlayData.AutoPlayOn);
    }

	public void Flicker(bool on)
	{
		if (null == flicker)
			return;

		flicker.SetActive(on);

		if (on)
			TweenUtil.PlayForwardChildrens(flicker);
	}

	/// <summary>
	/// Returns false unless AutoPlay is Disable, and then always true. The text stays empty unless
	/// both VIP data and the unlock stage are found.
	/// </summary>
	bool IsExistAutoPlayTip(out string text)
	{
		text = string.Empty;

		// Auto가 Disable일 경우
		if (LevelPlayData.AutoPlay != AUTOPLAY.Disable) {
			return false;
		}

		// vip 자동 전투 데이터 찾기
		VIPData vipData = Global.db.GetVIPDataHasAbility(ABILITY.VIPAutoPlay);
		if (vipData == null) {
			vipData = Global.db.GetVIPDataHasAbility(ABILITY.VIPAutoSkill);
		}

		if (vipData == null) {
			vipData = Global.db.GetVIPDataHasAbility(ABILITY.VIPAutoSkillAndGimmick);
		}
		if (vipData == null) {
			return true;
		}

		// 자동 전투 해금 스테이지 찾기
		StageData stageData = Global.db.GetStageData(Global.constant.AutoPlayUnlockStageId, false);
		if (stageData == null) {
			return true;
		}

		// The stage is shown as chapter-step, so chapter 2 step 5 becomes "2-5".
		string str = string.Format("{0}-{1}", stageData.chapter, stageData.step);

		text = string.Format(Localization.Get("AUTO_PLAY_UNLOCK"), str, vipData.level);
		
		return true;
	}
}
