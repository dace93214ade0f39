/*
 * Drives one skill button on the battle HUD. It lays itself out for the current control mode,
 * turns touch presses and InControl device buttons into skill use on the hero AI, and shows
 * cooldown as a slider, a dimmed off texture and a seconds label. Init must run first to set the
 * skill id, index, layout position and AI; Start and the OPTION_CONTROLS_CHANGED event re-run the
 * layout. Update polls input every frame, and ProcessClick only acts when control is enabled, time
 * is running, no cooldown slider is shown and, for the union skill, union is enabled. Cooldown
 * display is pushed in from outside through UpdateSkillCooltime and Enable.
 */
using UnityEngine;
using InControl;

public class ClickSkill : MonoBehaviour
{
    public UITexture onTexture;
    public UISprite offTexture;
    public UISlider slider;
    public UILabel label;
    public int skillId;
    public bool unionSkill;
    public GameObject flicker;
    public GameObject reserve;
    public GameObject cooltimeReduced;
    /// <summary>
    /// skillIndex 0 without unionSkill is the normal attack. The index picks the device button and,
    /// through SkillSelector, the skill slot sent to the AI; position is only the layout slot.
    /// </summary>
    int skillIndex;
    int position;
    /// <summary>
    /// Last whole-second value written by SetCooltimeText, kept so unchanged values skip the label
    /// write.
    /// </summary>
    int cooltime;
    bool isPressing;
    bool keepOffTexture;
    bool isReserved;
    /// <summary>
    /// Set when a union cooldown arrives while a summoner is present, so Update can redraw with
    /// unionEndTime once the summoner is gone.
    /// </summary>
    bool activateDelayed;
    float unionEndTime;
    /// <summary>
    /// Last remain/end ratio drawn. Starting at 9999 keeps the first ratio from matching and being
    /// skipped.
    /// </summary>
    float currentCooltime = 9999.0f;
    AI _myPlayerAI;

    /// <summary>
    /// Static, so every instance shares it: Start or OnControlsChanged on any button clears it.
    /// </summary>
    public static bool isNormalPressing = false;

    public AI myPlayerAI
    {
        // Falls back to the LevelManager's active hero AI while none is set; stays null without a
        // LevelManager.
        get
        {
            if (_myPlayerAI == null && LevelManager.Instance != null)
                _myPlayerAI = LevelManager.Instance.GetActiveHeroAI();

            return _myPlayerAI;
        }
        set { _myPlayerAI = value; }
    }

    void Start()
    {
        isPressing = isNormalPressing = false;
        SetCooltimeText(0, true);
        Global.Event.addEventListener(CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, gameObject, "OnControlsChanged", 9999999);
        OnControlsChanged();
    }

    public void OnControlsChanged()
    {
        isPressing = isNormalPressing = false;

        // The default spot and scale stay in use on the virtual pad for a non-union button whose
        // position is not 0–5.
        var position = new Vector2(0, 17);
        float scale = 0.9f;
        if (ConfigUI.IsVPad)
        {
            if (unionSkill)
            {
                position.x = -565;
                position.y = -35;
                scale = 0.9f;
            }
            else if (this.position == 0)
            {
                position.x = -70;
                position.y = 40;
                scale = 1.2f;
            }
            else if (this.position == 1)     
            {
                position.x = -163;
                position.y = 235;
            }
            else if (this.position == 2)      
            {
                position.x = -270;
                position.y = 120;
            }
            else if (this.position == 3)      
            {
                position.x = -5;
                position.y = 230;
            }
            else if (this.position == 4)      
            {
                position.x = -250;
                position.y = -35;
            }
            else if (this.position == 5)      
            {
                position.x = -408;
                position.y = -35;
            }
        }
        else
        {
            scale = 1.0f;
            // Buttons form a row 168 apart. Position 1 gives x = 0·−168 − 28 = −28, position 3
            // gives 2·−168 − 28 = −364, and position 0 gives 168 − 28 = 140.
            position.x = (this.position - 1) * -168 - (28);
            position.y = -29;
        }

        var t = this.gameObject.transform;
        t.SetLocalScale(scale, scale);
        t.SetLocalPosition(position.x, position.y);
    }

    void OnPress(bool pressed)
    {
        // The normal attack also mirrors its press into the static flag.
        isPressing = pressed;
        if (IsNormalAttack())
        {
            isNormalPressing = pressed;
        }
    }

    void OnDisable()
    {
        // Clearing the press here keeps a hidden button from firing on the next Update.
        isPressing = false;
        if (IsNormalAttack())
        {
            isNormalPressing = false;
        }

        if (cooltimeReduced != null)
        {
            cooltimeReduced.SetActive(false);
        }
    }

	void Update()
	{
        if (myPlayerAI == null)
        {
            return;
        }

        if (this.isReserved && this.skillId != myPlayerAI.reservedSkillId)
        {// 왠지 모르게 스킬예약이 제대로 안 풀렸을 때 풀어본다.
            ReservedSkill(false);
        }

        UpdateInControlInput();

        // ProcessClick runs on every frame the button is held, so holding repeats the skill.
        if (IsNormalAttack())
        {
            if (isNormalPressing)
            {
                ProcessClick();
            }
        }
        else if (isPressing)
        {
            ProcessClick();
        }

        // Once the summoner is gone, a forced redraw with remaining time 0 gives ratio 0 and
        // clears the slider.
        if (activateDelayed && unionSkill && LevelManager.Instance.HasSummoner() == false)
        {
            UpdateSkillCooltime(0, unionEndTime, true);
        }
    }

    void UpdateInControlInput()
    {
        // Without the virtual pad, the button at index 1 also fires skill 0 from device button 0.
        // It checks only that control is enabled and skips the other ProcessClick checks.
        if (!ConfigUI.IsVPad && skillIndex == 1 && myPlayerAI != null)
        {
            if (InControlDevice.IsSkillButtonPressing(0, false) && 
                LevelManager.Instance.isControlEnabled() == true)
            {
                this.myPlayerAI.UseSkill(0);
            }
        }

        if (InControlDevice.IsSkillButtonPressing(skillIndex, unionSkill))                                                          
        {
            ProcessClick();
        }
    }

    bool IsNormalAttack()
    {
        return skillIndex == 0 && !unionSkill;
    }

    void ProcessClick()
    {
        if (null == myPlayerAI)
        {
            return;
        }

        // While control is off in a tutorial, a visible flicker forwards the tap to LevelManager
        // as an "OnClick" message carrying skillIndex.
        if (LevelManager.Instance.isControlEnabled() == false)
        {
            if (LevelPlayData.IsTutorial() == true)
            {
                if (flicker != null && flicker.gameObject.activeSelf == true)
                {
                    LevelManager.Instance.SendMessage("OnClick", skillIndex);
                }
            }

            return;
        }

        if (TimerManager.GetTimeScale() <= 0.0f)
        {
            return;
        }

        // A visible slider means a cooldown is running, so the tap is ignored.
        if (slider.gameObject.activeSelf == true)
            return;

        if (unionSkill)
        {
            if (LevelManager.Instance.isUnionEnabled() == false)
            {
                return;
            }
        }

        myPlayerAI.ResetMultiKickTime();

        if (unionSkill)
        {
            myPlayerAI.UseUnionSkill();
        }
        else
        {
            // The selector may map the button index to a different skill slot before use.
            int skillProcIndex = SkillSelector.ChangeSkillBySkillSelector(myPlayerAI, skillIndex);
            myPlayerAI.UseSkill(skillProcIndex, true);
        }
    }

    public void Init(int skillId, int skillIndex, bool unionSkill, Texture texture, AI ai)
    {
        this.skillId = skillId;
        this.unionSkill = unionSkill;
        this.skillIndex = skillIndex;
        // This overload uses the skill index as the layout slot; the next one takes a separate
        // position.
        this.position = skillIndex;

        myPlayerAI = ai;

        // A null texture leaves the on and off textures as they were.
        if (null != texture)
        {
            CommonUtil.SetExtendTexture(onTexture, texture, SkillData.SkillIcon_Alpha);
            this.onTexture.gameObject.SetActive(true);
            this.offTexture.gameObject.SetActive(false);
        }

        this.slider.value = 0.0f;
        SetCooltimeText(0, true);
        this.slider.gameObject.SetActive(false);

        OnControlsChanged();
    }

    public void Init(int skillId, int skillIndex, int position, bool unionSkill, Texture texture, AI ai)
    {
        this.skillId = skillId;
        this.unionSkill = unionSkill;
        this.skillIndex = skillIndex;
        this.position = position;

        myPlayerAI = ai;

        if (null != texture)
        {
            CommonUtil.SetExtendTexture(onTexture, texture, SkillData.SkillIcon_Alpha);
            this.onTexture.gameObject.SetActive(true);
            this.offTexture.gameObject.SetActive(false);
        }

        this.slider.value = 0.0f;
        SetCooltimeText(0, true);
        this.slider.gameObject.SetActive(false);

        if (cooltimeReduced != null)
        {
            cooltimeReduced.SetActive(false);
        }

        OnControlsChanged();
    }

    public void UpdateSkillCooltime(float remainTime, float endTime, bool byforce = false)
    {
        // For example, remainTime 2.4 and endTime 10 give a ratio of 0.24.
        float cooltime = remainTime / endTime;       
        // An unchanged ratio is skipped unless byforce is set.
        if (currentCooltime == cooltime && !byforce)
        {
            return;
        }

        if (myPlayerAI == null)
        {
            return;
        }

        if (unionSkill)
        {            
            // While a summoner is present or the button is disabled, the slider is shown full and
            // dimmed. activateDelayed is set only in the summoner case.
            if (LevelManager.Instance.HasSummoner() == true || this.enabled == false)
            {         
                this.slider.value = 1.0f;
                this.slider.gameObject.SetActive(true);
                this.offTexture.gameObject.SetActive(true);

                this.activateDelayed = LevelManager.Instance.HasSummoner();
                this.unionEndTime = endTime;                
            }
            else
            {
                this.slider.value = cooltime;
                this.slider.gameObject.SetActive(cooltime > 0);
                this.offTexture.gameObject.SetActive(cooltime > 0 || keepOffTexture);

                this.activateDelayed = false;
            }

            if (this.enabled == true)
            {
                float cool = myPlayerAI.reservedSkillId == 0 ? endTime : endTime;
                if (cooltime > 0)
                {
                    // Shows whole seconds rounded up: 10 × 0.24 = 2.4 shows as 3.
                    SetCooltimeText(Mathf.CeilToInt(cool * cooltime));
                }
                else
                {
                    SetCooltimeText(0);
                }
            }
            else
            {
                // A disabled union button shows no number.
                SetCooltimeText(0);
            }
        }
        else
        {
            this.slider.value = cooltime;
            this.slider.gameObject.SetActive(cooltime > 0);
            this.offTexture.gameObject.SetActive(cooltime > 0 || keepOffTexture);

            float cool = myPlayerAI.reservedSkillId == 0 ? endTime : endTime;
            if (cooltime > 0)
            {
                // Writes the label directly, so the SetCooltimeText cache in the cooltime field is
                // not updated here.
                label.text = Mathf.CeilToInt(cool * cooltime).ToString();
            }
            else
            {
                label.text = string.Empty;
            }
        }
        currentCooltime = cooltime;
    }

    public void ReservedSkill(bool enable)
    {
        isReserved = enable;
        if (reserve != null)
        {
            reserve.SetActive(enable);
        }
    }

    public void Enable(bool enable, bool keepCooltime = false)
    {
        // With keepCooltime, only the dimming changes, and keepOffTexture keeps later cooldown
        // updates dimmed while disabled. Otherwise the cooldown is redrawn with force: enabling
        // draws ratio 0 (empty), disabling draws ratio 1 (full slider, label showing the whole
        // cooldown).
        this.enabled = enable;

        if (keepCooltime)
        {
            this.keepOffTexture = !enable;
            this.offTexture.gameObject.SetActive(this.keepOffTexture);
        }
        else if (myPlayerAI != null)
        {
            float cooltime = 1f;
            if (unionSkill)
            {
                cooltime = myPlayerAI.skillManager.unionData.CoolTime;
            }
            else
            {
                cooltime = myPlayerAI.skillManager.GetCooltime(skillId);
            }

            if (enable)
            {
                UpdateSkillCooltime(0f, cooltime, true);
            }
            else
            {
                UpdateSkillCooltime(cooltime, cooltime, true);
            }
        }

        if (cooltimeReduced != null)
        {
            cooltimeReduced.SetActive(false);
        }
    }

    void SetCooltimeText(int cooltime, bool byforce = false)
    {
        // Writes are skipped for the same value unless forced; zero or negative values blank the
        // label.
        if (this.cooltime == cooltime && !byforce)
        {
            return;
        }

        this.cooltime = cooltime;
        if (cooltime <= 0)
        {
            label.text = string.Empty;
        }
        else
        {
            label.text = cooltime.ToString();
        }
    }

    public void Flicker(bool on)
    {
        if (flicker == null)
        {
            return;
        }            
        flicker.SetActive(on);

        if (on)
        {
            // Turning the flicker on also plays its children's tweens forward.
            TweenUtil.PlayForwardChildrens(flicker);
        }
    }

    public void PlayReduceFx()
    {
        if (cooltimeReduced != null)
        {
            CommonUtil.PlayLegacyParticle(cooltimeReduced);
        }
    }

    /// <summary>
    /// Lets other objects drive the press state by message instead of a direct touch.
    /// </summary>
    public void OnPressMessage( bool isPress )
    {
        OnPress(isPress);
    }
}
