/*
 * Holds the game's persistent player options as static properties backed by PlayerPrefs, and runs
 * the options popup that edits them. Most integer options are cached in static fields that start
 * at -1 and load on first read; their setters write PlayerPrefs only on change, and some dispatch
 * events so other systems react. The popup copies stored values into its panels in Start, writes
 * them back through SaveOptions whenever OnValueChanged sees a difference, and applies them to the
 * engine via ResetOptions. Push settings take a separate asynchronous path: ReadPushOptions fills
 * a local cache from a plugin callback or an HTTP query, and WritePushOptions sends a change only
 * once that cache is filled. Controls, quality and frame can also be round-tripped to the server
 * as one Base64 string, guarded by a stored MD5 hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup behaviour comes from PopupBase; Hide is overridden so a tier effect change can notify the
/// lobby preview before the popup closes.
/// </summary>
public class ConfigUI : PopupBase
{
    public ConfigUIGamePanel gameOptionPanel;
    public ConfigUIAccountPanel accountOptionPanel;
    public ConfigUIGameInfoPanel gameInfoPanel;
    public ConfigUILanguagePanel languageOptionPanel;
    public ConfigUIPushPanel pushPanel;
    public ConfigUIDebugPanel debugOptionPanel;

    /// <summary>
    /// Debug tab button. ConfigureForDebug appends it to buttons, so the debug tab's 1-based index
    /// equals buttons.Count.
    /// </summary>
    public UIToggle btnDebug;
    /// <summary>
    /// Tab toggles in tab order: buttons[i] selects tab i+1, which OnSelectTab maps to a panel.
    /// </summary>
    public List<UIToggle> buttons = new List<UIToggle>();
    public ConfigUITooltip tooltip;

    public static bool replay;
    public static bool record;

    /// <summary>
    /// Tab requested by Show. -1 lets Start choose the tab from IsChannelConnected.
    /// </summary>
    int tabIdx_ = -1;
    /// <summary>
    /// Set at the end of Start. OnValueChanged ignores callbacks before then, and Show selects tabs
    /// only after it.
    /// </summary>
    bool isStarted_ = false;

    /// <summary>
    /// Cached push states: -1 means not yet read, 0 off, 1 on. WritePushOptions does nothing until
    /// pushEnabled_ is filled by OnGetUsePushNotification, UpdatePushAllowState or
    /// OnGetPushAllowStateFail.
    /// </summary>
    int pushEnabled_ = -1;
    int gamePushEnabled = -1;
    int serverPushEnabled = -1;
    int overnightPushEnabled = -1;
    /// <summary>
    /// Raised by SaveOptions when the tier effect option really changes; Hide consumes it to
    /// refresh the lobby preview once.
    /// </summary>
    bool changedTierEffect = false;

    private enum PushType
    {
        None,
        All,
        Game,
        Notice,
        Night
    }
    /// <summary>
    /// Which push toggle the last write changed, and to which state; OnSetPushAllowStateOk uses
    /// both to pick the tooltip text and its anchor.
    /// </summary>
    PushType changedPushType = PushType.None;
    bool changedPushOn = false;

    //-----------------------------------------------------------------------------------------------------------
    public static int Vibration
    {
        // Clamped to 0..1, so a stored value such as 5 reads as 1. The setter stores whatever it
        // is given.
        get { return Mathf.Clamp(PlayerPrefs.GetInt("vibration", 1), 0, 1); }
        set { PlayerPrefs.SetInt("vibration", value); }
    }

    public static int AllianceId
    {
        get { return PlayerPrefs.GetInt("allianceId", 0); }
        set { PlayerPrefs.SetInt("allianceId", value); }
    }

    public static int AllianceLevel
    {
        get { return PlayerPrefs.GetInt("allianceLevel", 1); }
        set { PlayerPrefs.SetInt("allianceLevel", value); }
    }

    public static int AutoScreenOff
    {
        get { return Mathf.Clamp(PlayerPrefs.GetInt("autoScreenOff", 0), 0, 1); }
        set { PlayerPrefs.SetInt("autoScreenOff", value); }
    }
    
    public static bool HeroStretchListOpen 
    {
        // The key is prefixed with the Base64 of the current player's nick, so each player on the
        // device keeps a separate value; Global.me must be set before use.
        get { return PlayerPrefs.GetInt(CryptUtil.Base64Encode(Global.me.nick) + "heroListOpen", 0) >= 1; }
        set { PlayerPrefs.SetInt(CryptUtil.Base64Encode(Global.me.nick) + "heroListOpen", value ? 1 : 0); }
    }

    public static HERO_FILTER HeroListFilter
    {
        get { return (HERO_FILTER)PlayerPrefs.GetInt("heroListFilter", 0); }
        set { PlayerPrefs.SetInt("heroListFilter", (int)value); }
    }

    public static HERO_SORT HeroLevelSort
    {
        get { return (HERO_SORT)PlayerPrefs.GetInt("HeroLevelSort", 0); }
        set { PlayerPrefs.SetInt("HeroLevelSort", (int)value); }
    }

    public static HERO_SORT HeroTierSort
    {
        get { return (HERO_SORT)PlayerPrefs.GetInt("HeroTierSort", 0); }
        set { PlayerPrefs.SetInt("HeroTierSort", (int)value); }
    }

    public static HERO_SORT HeroGradeSort
    {
        get { return (HERO_SORT)PlayerPrefs.GetInt("HeroGradeSort", 0); }
        set { PlayerPrefs.SetInt("HeroGradeSort", (int)value); }
    }

    public static bool HeroLevelSortEnable
    {
        get { return PlayerPrefs.GetInt("HeroLevelSortEnable", 1) == 1 ? true : false; }
        set { PlayerPrefs.SetInt("HeroLevelSortEnable", value ? 1 : 0); }
    }

    /// <summary>
    /// Cache for AutoAttackWhenHitted; -1 means not yet loaded from PlayerPrefs. The other
    /// -1-initialised statics below follow the same pattern.
    /// </summary>
    static int autoAttackWhenHitted = -1;
    public static int AutoAttackWhenHitted
    {
        get
        {
            if (autoAttackWhenHitted < 0)
            {
                autoAttackWhenHitted = Mathf.Clamp(PlayerPrefs.GetInt("auto", 0), 0, 1);
            }
            return autoAttackWhenHitted;
        }
        set
        {
            // Writes only on change. The getter is not consulted, so a set before any read
            // compares against -1 and always writes.
            if (autoAttackWhenHitted != value)
            {
                autoAttackWhenHitted = value;
                PlayerPrefs.SetInt("auto", value);
            }
        }
    }

    static int autoAttackAfterAttack = -1;
    /// <summary>
    /// Private; other code reads it through IsAutoAttackAfterSkillUse. It defaults to 1 when
    /// nothing is stored.
    /// </summary>
    static int AutoAttackAfterSkillUse
    {
        get
        {

            if (autoAttackAfterAttack < 0)
            {
                autoAttackAfterAttack = Mathf.Clamp(PlayerPrefs.GetInt("SkillAfterAutoAttack", 1), 0, 1);
            }

            return autoAttackAfterAttack;
        }
        set
        {
            if (autoAttackAfterAttack != value)
            {
                autoAttackAfterAttack = value;
                PlayerPrefs.SetInt("SkillAfterAutoAttack", value);
            }
        }
    }

    public static bool IsAutoAttackAfterSkillUse
    {
        get { return AutoAttackAfterSkillUse == 1; }
    }

    public static float BGM
    {
        get { return Mathf.Clamp(PlayerPrefs.GetFloat("bgm", 1.0f), 0.0f, 1.0f); }
        set { PlayerPrefs.SetFloat("bgm", value); }
    }

    public static float SFX
    {
        get { return Mathf.Clamp(PlayerPrefs.GetFloat("sfx", 1.0f), 0.0f, 1.0f); }
        set { PlayerPrefs.SetFloat("sfx", value); }
    }

    static bool remoteDebug = false;

    static bool autoTest_ = false;
    public static bool autoTest
    {
        // Reads as false whenever EnableDebugOption is false, whatever was assigned.
        get { return EnableDebugOption ? autoTest_ : false; }
        set { autoTest_ = value; }
    }

    public static bool autoTestNext
    {
        get { return PlayerPrefs.GetInt("autoTestNext", 0) == 0 ? false : true; }
        set { PlayerPrefs.SetInt("autoTestNext", value ? 1 : 0); }
    }

    static int screenResolution = 0;
    public static int ScreenResolution
    {
        get { return screenResolution; }
        set
        {
            // Captures the device resolution once, so later scaling is always relative to the
            // first captured size and does not compound.
            if (defaultResolution.width == 0 || defaultResolution.height == 0)
            {
                defaultResolution = Screen.currentResolution;
            }
            int oldOne = screenResolution;
            screenResolution = value;
            int ratio = 100;
            // Index to percentage: 0→100, 1→75, 2→50, 3→25. Example: a 1920x1080 base with index 1
            // gives 1440x810.
            switch (screenResolution)
            {
                case 0:
                    ratio = 100;
                    break;
                case 1 :
                    ratio = 75;
                    break;
                case 2 :
                    ratio = 50;
                    break;
                case 3 :
                    ratio = 25;
                    break;
                default:
                    ratio = -1;
                    break;
            }
            // A repeated index, or an index outside 0..3, skips the resize. An out-of-range index
            // is still stored in screenResolution.
            if (oldOne == screenResolution || ratio == -1)
            {
                return;
            }
            // The multiply happens before the integer divide, so 1080*75/100 = 810. The third
            // argument requests fullscreen.
            Screen.SetResolution(defaultResolution.width * ratio / 100, defaultResolution.height * ratio / 100, true);
        }
    }

    static int vpadFixed = -1;
    public static bool IsVPadFixed
    {
        get
        {
            if (vpadFixed < 0)
            {
                vpadFixed = PlayerPrefs.GetInt("vpadFixed", 1);
            }
            return vpadFixed > 0 ? true : false;
        }
        set
        {
            int newOne = value ? 1 : 0;
            if (vpadFixed != newOne)
            {
                vpadFixed = newOne;
                PlayerPrefs.SetInt("vpadFixed", newOne);
                // Changing the value dispatches both events, the same pair the Controls setter
                // raises.
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, null, null));
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CONTROLLER_INIT, null, null));
            }
        }
    }

    static int Controls_ = -1;
    public static int Controls
    {
        get
        {
            if (Controls_ < 0)
            {
                // Defaults to 1 (IsVPad true) when nothing is stored. SaveOptions maps the
                // controls toggle being on to 0.
                Controls_ = Mathf.Clamp(PlayerPrefs.GetInt("controls", 1), 0, 1);
            }
            return Controls_;
        }
        set
        {
            if (Controls_ != value)
            {
                Controls_ = value;
                PlayerPrefs.SetInt("controls", value);
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, null, null));
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CONTROLLER_INIT, null, null));
            }
        }
    }

    public static bool IsVPad
    {
        get { return Controls == 1; }
    }

    static GRAPHICS_QUALITY Quality_ = GRAPHICS_QUALITY.Undefined;
    public static GRAPHICS_QUALITY Quality
    {
        get
        {
            if (Quality_ == GRAPHICS_QUALITY.Undefined)
            {
                // -1 marks that no choice is stored, and CheckQuality then picks one from the
                // hardware. The picked value is cached but not written to PlayerPrefs until the
                // setter runs.
                int quality = PlayerPrefs.GetInt("quality", -1);
                if (quality == -1)
                    Quality_ = CheckQuality();
                else
                    Quality_ = (GRAPHICS_QUALITY)quality;
            }

            return Quality_;
        }
        set
        {
            // Unlike the other cached setters, this one always writes and dispatches, even when
            // the value is unchanged.
            Quality_ = value;
            PlayerPrefs.SetInt("quality", (int)value);
            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.OPTION_QUALITY_CHANGED, null, null));
        }
    }

    static int vipAutoSkillAndlGimmick = -1;
    public static bool VIPAutoSkillAndGimmick
    {
        get
        {
            if (vipAutoSkillAndlGimmick < 0)
            {
                // Any positive stored value reads as true.
                vipAutoSkillAndlGimmick = PlayerPrefs.GetInt("va2", 0);
            }
            return vipAutoSkillAndlGimmick > 0;
        }
        set
        {
            // The comparison goes through the getter, so the cache is loaded first and a set to
            // the same value fires no event.
            if (VIPAutoSkillAndGimmick != value)
            {
                vipAutoSkillAndlGimmick = value ? 1 : 0;
                PlayerPrefs.SetInt("va2", vipAutoSkillAndlGimmick);
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.VIPAUTOSKILL_CHANGED, null, null));
            }
        }
    }

    public static bool UseDynamicShadow
    {
        // Follows quality: only High or Best enable it.
        get { return IsHighQuality; }
    }

    public static bool IsLowQuality
    {
        get { return Quality == GRAPHICS_QUALITY.Low; }
    }

    public static bool IsHighQuality
    {
        get { return Quality == GRAPHICS_QUALITY.High || Quality == GRAPHICS_QUALITY.Best; }
    }

    private static int Synastry_ = -1;
    public static int Synastry
    {
        get
        {
            if (Synastry_ < 0)
            {
                Synastry_ = Mathf.Clamp(PlayerPrefs.GetInt("synastry", 1), 0, 1);
            }
            return Synastry_;
        }
        set
        {
            if (Synastry_ != value)
            {
                Synastry_ = value;
                PlayerPrefs.SetInt("synastry", value);
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.OPTION_SYNASTRY_CHANGED, null, null));
            }
        }
    }

    public static bool IsSynastry
    {
        get { return Synastry == 1; }
    }

    private static int SkipAutoPlayHeroMap_ = -1;
    public static int SkipAutoPlayHeroMap
    {
        get
        {
            if (SkipAutoPlayHeroMap_ < 0)
            {
                SkipAutoPlayHeroMap_ = Mathf.Clamp(PlayerPrefs.GetInt("SkipAutoPlayHeroMap", 0), 0, 1);
            }
            return SkipAutoPlayHeroMap_;
        }
        set
        {
            if (SkipAutoPlayHeroMap_ != value)
            {
                SkipAutoPlayHeroMap_ = value;
                PlayerPrefs.SetInt("SkipAutoPlayHeroMap", value);
            }
        }
    }

    public static bool IsSkipAutoPlayHeroMap
    {
        get { return SkipAutoPlayHeroMap == 1; }
    }

    private static int SkipAutoPlayHiddenStageFind_ = -1;
    public static int SkipAutoPlayHiddenStageFind
    {
        get
        {
            if (SkipAutoPlayHiddenStageFind_ < 0)
            {
                SkipAutoPlayHiddenStageFind_ = Mathf.Clamp(PlayerPrefs.GetInt("SkipAutoPlayHiddenStageFind", 0), 0, 1);
            }
            return SkipAutoPlayHiddenStageFind_;
        }
        set
        {
            if (SkipAutoPlayHiddenStageFind_ != value)
            {
                SkipAutoPlayHiddenStageFind_ = value;
                PlayerPrefs.SetInt("SkipAutoPlayHiddenStageFind", value);
            }
        }
    }

    public static bool IsSkipAutoPlayHiddenStageFind
    {
        get { return SkipAutoPlayHiddenStageFind == 1; }
    }

    private static int TierEffect_ = -1;
    public static int TierEffect
    {
        get
        {
            if (TierEffect_ < 0)
            {
                TierEffect_ = Mathf.Clamp(PlayerPrefs.GetInt("TierEffect", 1), 0, 1);
            }
            return TierEffect_;
        }
        set
        {
            if (TierEffect_ != value)
            {
                TierEffect_ = value;
                PlayerPrefs.SetInt("TierEffect", value);
            }
        }
    }

    public static bool IsTierEffect
    {
        get { return TierEffect == 1; }
    }

    public static int Frame
    {
        // Frame index 0..2, which the frame rate helpers map to 60, 30 and 20 fps.
        get { return Mathf.Clamp(PlayerPrefs.GetInt("frame2", 0), 0, 2); }
        set { PlayerPrefs.SetInt("frame2", value); }
    }

    public static int FrameWhenAutoStart
    {
        // Falls back to the current Frame when no separate value is stored, then clamps to 0..2.
        get { return Mathf.Clamp(PlayerPrefs.GetInt("frameWhenAutoStart", Frame), 0, 2); }
        set { PlayerPrefs.SetInt("frameWhenAutoStart", value); }
    }

    public static int TimeType
    {
        get
        {
            // Outside debug mode this always reads 2, whatever is stored. The setter still pushes
            // the value into TimeUtil.timeType.
            return EnableDebugOption ? Mathf.Clamp(PlayerPrefs.GetInt("TimeType", 2), 0, 3) : 2;
        }
        set
        {
            TimeUtil.timeType = (TIME_TYPE)value;
            PlayerPrefs.SetInt("TimeType", value);
        }
    }

    public static int TonyStarkExpiryDateNoticeDay
    {
        get
        {
            return PlayerPrefs.GetInt("tony", 0);
        }
        set
        {
            PlayerPrefs.SetInt("tony", value);
        }
    }
    
    public static int EveryDayHeroMapExpiryDateNoticeDay
    {
        get
        {
            return PlayerPrefs.GetInt("ehm", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ehm", value);
        }
    }

    /// <summary>
    /// Constant false. Every debug-gated getter and branch in this class checks it.
    /// </summary>
    public static bool EnableDebugOption
    {
        get
        {
            return false;
        }
    }

    public static bool ForceRelay
    {
        get
        {
            if (EnableDebugOption)
            {
				// The getter has a side effect: in debug mode each read reloads the stored flag
				// into MonsterNetwork.forceRelay.
				Monster.MonsterNetwork.forceRelay = PlayerPrefs.GetInt("forceRelay", 0) != 0 ? true : false;
				return Monster.MonsterNetwork.forceRelay;
            }
            return false;
        }
        set
        {
			// Compares against the network's live flag, not the stored preference.
			if (Monster.MonsterNetwork.forceRelay != value)
            {
				Monster.MonsterNetwork.forceRelay = value;
                PlayerPrefs.SetInt("forceRelay", value ? 1 : 0);
            }
        }
    }

    public static bool DontShowGrowingGuide
    {
        get { return PlayerPrefs.GetInt("dsgg", 0) == 1; }
        set { PlayerPrefs.SetInt("dsgg", value ? 1 : 0); }
    }

    static int showDebugInfo = 0;
    public static int ShowDebugInfo
    {
        get
        {
            // Returns 0 outside debug mode. The setter still shows or hides Global.debugUI.
            return EnableDebugOption ? showDebugInfo : 0;
        }
        set 
        {
            showDebugInfo = value;
            if (showDebugInfo == 1)
            {
                Global.debugUI.Show();
            }
            else
            {
                Global.debugUI.Hide();
            }
        }
    }

    static int showFPS = 0;
    public static int ShowFPS
    {
        get { return showFPS; }
        set
        {
            showFPS = value;
            Global.debugUI.ShowFPS(value == 1);
        }
    }

    static int showTime = 0;
    public static int ShowTime
    {
        get { return showTime; }
        set
        {
            showTime = value;
            Global.debugUI.ShowTime(value == 1);
        }
    }

    static int showShieldLab = 0;
    public static int ShowShieldLab
    {
        get { return showShieldLab; }
        set
        {
            showShieldLab = value;
            Global.debugUI.ShowShieldLab(value == 1);
        }
    }

    /// <summary>
    /// Packs controls, quality index and frame index as comma-separated text, then Base64-encodes
    /// it. For example, Controls 1, a Quality whose int value is 2 and Frame 0 give "1,2,0" before
    /// encoding. IsGameSettingsChanged hashes this same string, so changing the format makes every
    /// stored hash differ once.
    /// </summary>
    public static string GetString_Controls_Graphics_Performance()
    {
        string data = string.Format("{0},{1},{2}",
            ConfigUI.Controls,
            (int)ConfigUI.Quality,
            ConfigUI.Frame
            );
        return CryptUtil.Base64Encode(data);
    }

    /// <summary>
    /// Inverse of GetString_Controls_Graphics_Performance. Each of the first three fields is parsed
    /// on its own, so "1,x,2" sets Controls and Frame and leaves Quality unchanged. Extra fields
    /// are ignored, and fewer than three fields apply nothing.
    /// </summary>
    public static void LoadString_Controls_Graphics_Performace(string config)
    {
        try
        {
            string decoded = CryptUtil.Base64Decode(config);
            string[] datasets = decoded.Split(',');
            if (datasets.Length >= 3)
            {
                int value;
                if (int.TryParse(datasets[0], out value))
                {
                    ConfigUI.Controls = value;
                }
                if (int.TryParse(datasets[1], out value))
                {
                    ConfigUI.Quality = (GRAPHICS_QUALITY)value;
                }
                if (int.TryParse(datasets[2], out value))
                {
                    ConfigUI.Frame = value;
                }
            }
            // Runs even when no field was applied, re-applying the current options. It is skipped
            // only when something above throws.
            ResetOptions();
        }
        catch (Exception e)
        {
            // Any exception from decoding or from the setters is logged and swallowed, so the
            // caller continues.
            Debug.LogException(e);
        }
    }

    private static UnityEngine.Resolution defaultResolution;
    /// <summary>
    /// Lazily captures the device resolution once, in the field ScreenResolution also uses, so the
    /// reported size stays the captured one even after SetResolution scales the screen.
    /// </summary>
    public static int GetScreenWidth()
    {
        if(defaultResolution.width == 0)
        {
            defaultResolution = Screen.currentResolution;
        }
        return defaultResolution.width;
    }

    public static int GetScreenHeight()
    {
        if (defaultResolution.width == 0)
        {
            defaultResolution = Screen.currentResolution;
        }
        return defaultResolution.height;
    }

    /// <summary>
    /// Applies stored options to the running engine: frame rate, render quality level (only while
    /// in game), screen keep-on and audio volumes. SaveOptions and
    /// LoadString_Controls_Graphics_Performace call it after changing values.
    /// </summary>
    public static void ResetOptions()
    {
        ResetFrameRate();

        if (CommonUtil.IsInGame() == true)
        {
            if (IsHighQuality)
            {
                // The engine gets only two levels: 1 for High or Best, 0 for anything else.
                QualitySettings.SetQualityLevel(1);
            }
            else
            {
                QualitySettings.SetQualityLevel(0);
            }
        }

        // 0 keeps the screen on and 1 lets it sleep. No other value reaches here, because
        // AutoScreenOff clamps to 0..1.
        switch (AutoScreenOff)
        {
            case 0:
                Plugins.common.KeepScreenOn(true);
                break;

            case 1:
                Plugins.common.KeepScreenOn(false);
                break;
        }

        Global.audioMgr.bgmVolume = BGM;
        Global.audioMgr.sfxVolume = SFX;

    }

    /// <summary>
    /// Extra change flag OR-ed into IsGameSettingsChanged; SaveOptionsOnServer clears it on each
    /// upload attempt.
    /// </summary>
    static bool gameSettingChanged = false;
    /// <summary>
    /// Sends the packed settings only when their hash differs from the last stored hash. The hash
    /// is stored before the connection check, so an offline call still records the settings as
    /// saved and returns false. True means a packet was sent.
    /// </summary>
    public static bool SaveOptionsOnServer()
    {
        if (IsGameSettingsChanged())
        {
            gameSettingChanged = false;
            SetGameSettingsHash();
            if (Global.me.isConnected)
            {
                Global.packetTransfer.SaveOptions(ConfigUI.GetString_Controls_Graphics_Performance());
                return true;
            }
        }
        return false;
    }

    public static bool IsGameSettingsChanged()
    {
        // MD5 of the packed string compared with the stored one. An empty stored hash, as before
        // any save, counts as changed.
        string sum = NMLogBuilder.GetMd5String(ConfigUI.GetString_Controls_Graphics_Performance());
        string oldMd5 = PlayerPrefs.GetString("GAME_SETTINGS_HASH", string.Empty);
        if (sum != oldMd5)
        {
            return true;
        }
        if (gameSettingChanged)
        {
            return true;
        }
        return false;
    }

    public static void SetGameSettingsHash()
    {
        string sum = NMLogBuilder.GetMd5String(ConfigUI.GetString_Controls_Graphics_Performance());
        PlayerPrefs.SetString("GAME_SETTINGS_HASH", sum);
    }

    /// <summary>
    /// Copies every widget state into the static properties, then applies them via ResetOptions.
    /// Several toggles are inverted: sleepMode, vibration, controls and counterAttack being on each
    /// store 0. Most setters skip unchanged values, but Quality always dispatches its event.
    /// </summary>
    void SaveOptions(bool saveOnServer = false)
    {
        Quality = (GRAPHICS_QUALITY)gameOptionPanel.quality.Get();
        SFX = gameOptionPanel.sfx.GetValue();
        BGM = gameOptionPanel.bgm.GetValue();
        AutoScreenOff = gameOptionPanel.sleepMode.IsOn() ? 0 : 1;
        Vibration = gameOptionPanel.vibration.IsOn() ? 0 : 1;
        // A disabled counter-attack toggle shows a forced state (see Start and OnValueChanged). It
        // is not written back, so the stored value survives.
        if (gameOptionPanel.counterAttack.IsEnabled())
        {
            AutoAttackWhenHitted = gameOptionPanel.counterAttack.IsOn() ? 0 : 1;
        }
        Controls = gameOptionPanel.controls.IsOn() ? 0 : 1;
        IsVPadFixed = gameOptionPanel.vpadFixed.IsOn();
        Frame = gameOptionPanel.frame.Get();
        FrameWhenAutoStart = gameOptionPanel.autoPlayFrame.Get();
        AutoAttackAfterSkillUse = gameOptionPanel.skillAfterAutoAttack.IsOn() ? 1 : 0;
        Synastry = gameOptionPanel.synastry.IsOn() ? 1 : 0;
        SkipAutoPlayHeroMap = gameOptionPanel.autoPlayHeroMap.IsOn() ? 1 : 0;
        SkipAutoPlayHiddenStageFind = gameOptionPanel.autoPlayHiddenStageFind.IsOn() ? 1 : 0;
        VIPAutoSkillAndGimmick = gameOptionPanel.vipAutoSkillAndGimmick.IsOn();

        // Compared before setting, so changedTierEffect is raised only on a real change.
        int newTierEffect = gameOptionPanel.tierEffect.IsOn() ? 1 : 0;
        if (TierEffect != newTierEffect)
        {
            TierEffect = newTierEffect;
            changedTierEffect = true;
        }

        if (EnableDebugOption)
        {
            ShowDebugInfo = debugOptionPanel.showDebugInfo.IsOn() ? 1 : 0;
            ShowFPS = debugOptionPanel.fps.IsOn() ? 1 : 0;
            ShowTime = debugOptionPanel.time.IsOn() ? 1 : 0;
            TimeType = debugOptionPanel.timeType.Get();
            autoTest = debugOptionPanel.autoTest.IsOn();
            autoTestNext = debugOptionPanel.autoTestNext.IsOn();
            remoteDebug = debugOptionPanel.remoteDebug.IsOn();
            ForceRelay = debugOptionPanel.forceRelay.IsOn() ? true : false;
            ShowShieldLab = debugOptionPanel.shieldLab.IsOn()? 1: 0;
            ScreenResolution = debugOptionPanel.screenResolution.Get();
            Global.AttachRemoteDebugger(remoteDebug);
        }

        // Applies the new values to the engine on every save, whether or not they are uploaded.
        ResetOptions();

        if (saveOnServer)
        {
            SaveOptionsOnServer();
        }
    }

    //-----------------------------------------------------------------------------------------------------------

    public void OnClickHide()
    {
        // Saves and, if the hash changed, uploads before closing. OnValueChanged only ever saves
        // locally.
        SaveOptions(true);
        if (tooltip != null)
        {
            tooltip.Hide();
        }
        Hide();
    }

    public override void Hide()
    {
        // The flag is cleared first, so the lobby preview is notified at most once per change.
        // Outside the lobby the flag is still cleared, and no notification is sent.
        if (changedTierEffect)
        {
            changedTierEffect = false;
            if (CommonUtil.IsInLobby())
            {
                Global.lobbyPreviewMgr.OnConfigChangedTierEffect();
            }
        }

        base.Hide();
    }

    public void OnClickGame()
    {
        // Tab numbers: 1 game, 2 game info, 3 account, 4 language, 5 push. The debug tab uses
        // buttons.Count.
        OnSelectTab(1);
    }

    public void OnCliCkGameInfo()
    {
        OnSelectTab(2);
    }

    public void OnClickAccount()
    {
        OnSelectTab(3);
    }

    public void OnClickLanguage()
    {
        OnSelectTab(4);
    }

    public void OnClickPush()
    {
        OnSelectTab(5);
    }

    public void OnClickDebug()
    {
        // This works because ConfigureForDebug appended btnDebug last, making its 1-based index
        // equal to the count.
        OnSelectTab(buttons.Count);
    }
    //-----------------------------------------------------------------------------------------------------------

    private void Awake()
    {
        // Registers this popup's object under SCENE.Config when a scene manager exists.
        if (Global.sceneMgr)
        {
            Global.sceneMgr.AddSceneTable(SCENE.Config, this.gameObject);
        }

        remoteDebug = EnableDebugOption;
    }

    // Use this for initialization
    private void Start()
    {
        // buttons[3] is the language tab (tab 4). It is hidden when multi-language is off.
        if (Global.service.IsMultiLanguageEnable() == false)
        {
            buttons[3].gameObject.SetActive(false);
        }

        // Must run before tab selection, because it may append btnDebug to buttons and so change
        // the debug tab index.
        ConfigureForDebug();

        gameOptionPanel.quality.Set((int)Quality);
        gameOptionPanel.sfx.SetValue(SFX);
        gameOptionPanel.bgm.SetValue(BGM);
        // For sleep, vibration and controls the UI is inverted relative to storage: a stored 0
        // shows as on.
        gameOptionPanel.sleepMode.SetOn(AutoScreenOff == 0);
        gameOptionPanel.vibration.SetOn(Vibration == 0);
        gameOptionPanel.controls.SetOn(Controls == 0);
        gameOptionPanel.synastry.SetOn(IsSynastry);
        gameOptionPanel.frame.Set(Frame);
        gameOptionPanel.autoPlayFrame.Set(FrameWhenAutoStart);
        gameOptionPanel.autoPlayHeroMap.SetOn(IsSkipAutoPlayHeroMap);
        gameOptionPanel.autoPlayHiddenStageFind.SetOn(IsSkipAutoPlayHiddenStageFind);
        gameOptionPanel.tierEffect.SetOn(IsTierEffect);
        gameOptionPanel.vpadFixed.SetOn(IsVPadFixed);
        // The enable state comes from the player's VIP benefits. The on state still shows the
        // stored value even when the toggle is disabled.
        gameOptionPanel.vipAutoSkillAndGimmick.Enable(Global.me.vipSystem.HasBenefit(ABILITY.VIPAutoSkillAndGimmick));
        gameOptionPanel.vipAutoSkillAndGimmick.SetOn(VIPAutoSkillAndGimmick);

        // Counter-attack is editable only with Controls 0 outside tutorial stage 1. During stage 1
        // it is disabled but shows the stored value; in other cases it is disabled and shown off.
        if (Controls == 0 && !Global.Tutorial.IsStage1())
        {
            gameOptionPanel.counterAttack.Enable(true);
            gameOptionPanel.counterAttack.SetOn(AutoAttackWhenHitted == 0);
        }
        else
        {
            gameOptionPanel.counterAttack.Enable(false);
            gameOptionPanel.counterAttack.SetOn(Global.Tutorial.IsStage1()? AutoAttackWhenHitted == 0: false);
        }

        // Skill-after-auto-attack is editable only in pad mode (Controls 1). In the other mode it
        // is disabled and forced on, so SaveOptions will then store 1.
        if (Controls == 1)
        {
            gameOptionPanel.skillAfterAutoAttack.Enable(true);
            gameOptionPanel.skillAfterAutoAttack.SetOn(IsAutoAttackAfterSkillUse);
        }
        else
        {
            gameOptionPanel.skillAfterAutoAttack.Enable(false);
            gameOptionPanel.skillAfterAutoAttack.SetOn(true);
        }

        gameOptionPanel.quality.Set((int)Quality);
        
        // Tier effect can be toggled only while in the lobby, which is also the only place Hide
        // refreshes the preview.
        gameOptionPanel.tierEffect.Enable(CommonUtil.IsInLobby());

        // When Show requested no tab, open the account tab (3) if no channel account is connected,
        // otherwise the game tab (1).
        if (tabIdx_ == -1)
        {
            if (IsChannelConnected() == false)
            {
                tabIdx_ = 3;
            }
            else
            {
                tabIdx_ = 1;
            }
        }

        // Setting the toggle value and also calling OnSelectTab keeps the button highlight and the
        // visible panel in step.
        buttons[tabIdx_ - 1].value = true;
        OnSelectTab(tabIdx_);

        if (EnableDebugOption)
        {
            debugOptionPanel.ip.text = Plugins.common.ipAddress;
        }

        // Set last, so toggle callbacks raised while the widgets above were filled are ignored by
        // OnValueChanged.
        isStarted_ = true;
    }

    public override void Show()
    {
        // -1 lets Start pick the tab on first show. After Start, it only refreshes the synastry
        // toggle.
        Show(-1);
    }

    public void Show(int tabIdx)
    {
        base.Show();

        // Stored even before Start, so Start can open the requested tab.
        tabIdx_ = tabIdx;
        if (isStarted_)
        {
            if (tabIdx_ > 0)
            {
                buttons[tabIdx_ - 1].value = true;
                OnSelectTab(tabIdx_);
            }
            else
            {
                // Synastry can also be turned off by OnSynastryChanged, so the toggle is refreshed
                // on each plain show.
                gameOptionPanel.synastry.SetOn(IsSynastry);
            }
        }
    }

    /// <summary>
    /// True for three specific service types regardless of login. Otherwise true when either of the
    /// two social-login checks reports a connection.
    /// </summary>
    public bool IsChannelConnected()
    {
        switch (Global.service.GetType())
        {
            case Service.TYPE.CN_MSDK:
            case Service.TYPE.CN_COSDK:
            case Service.TYPE.CN_XIAOMI:
                return true;
        }

        if (Plugins.FenretoS.isFacebookConnected == true)
        {
            return true;
        }

        if (Global.service.IsGooglePlusConnected())
        {
            return true;
        }

        return false;
    }

    void OnSelectTab(int tabIdx)
    {
        // Exactly one of these five panels is active for tabs 1..5; any other index hides all
        // five.
        gameOptionPanel.gameObject.SetActive(tabIdx == 1);
        gameInfoPanel.gameObject.SetActive(tabIdx == 2);
        accountOptionPanel.gameObject.SetActive(tabIdx == 3);
        languageOptionPanel.gameObject.SetActive(tabIdx == 4);
        pushPanel.gameObject.SetActive(tabIdx == 5);

        if (EnableDebugOption)
        {
            debugOptionPanel.gameObject.SetActive(buttons.Count == tabIdx);
        }

        if (tabIdx == 1)
        {
            gameOptionPanel.synastry.SetOn(IsSynastry);
        }
        else if (tabIdx == 5)
        {
            ReadPushOptions();
        }
    }

    /// <summary>
    /// On resume only (pause false), and only while the push panel is visible, re-checks push
    /// usability. The state itself is fetched again only if pushEnabled_ is still -1.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            if (pushPanel.gameObject.activeSelf)
                ReadPushOptions();
        }
    }

    /// <summary>
    /// Handler for game and debug widget changes; before Start finishes it returns at once. It
    /// compares widgets with stored values and, on any difference, saves locally without uploading.
    /// </summary>
    public void OnValueChanged()
    {
        if (isStarted_ == false)
        {
            return;
        }

        bool isValueChanged = false;

        // Controls 0 pairs with the toggle being on. When the toggle turns off (pad mode),
        // counter-attack is disabled and cleared and skill-after-auto-attack becomes editable;
        // turning it on reverses that, mirroring Start.
        if (Controls == 0 != gameOptionPanel.controls.IsOn())
        {
            bool newControls = gameOptionPanel.controls.IsOn();
            if (!newControls)
            {
                gameOptionPanel.counterAttack.Enable(false);
                gameOptionPanel.counterAttack.SetOn(false);
                gameOptionPanel.skillAfterAutoAttack.Enable(true);
                gameOptionPanel.skillAfterAutoAttack.SetOn(IsAutoAttackAfterSkillUse);
            }
            else
            {
                gameOptionPanel.counterAttack.Enable(true);
                gameOptionPanel.counterAttack.SetOn(AutoAttackWhenHitted == 0);
                gameOptionPanel.skillAfterAutoAttack.Enable(false);
                gameOptionPanel.skillAfterAutoAttack.SetOn(true);
            }
            isValueChanged = true;
        }

        // An enabled counter-attack toggle is the only kind that can count as a change, matching
        // SaveOptions, which ignores the toggle when disabled.
        if (gameOptionPanel.counterAttack.IsEnabled())
        {
            if (AutoAttackWhenHitted == 0 != gameOptionPanel.counterAttack.IsOn())
            {
                isValueChanged = true;
            }
        }
        
        // Volumes are compared with Mathf.Approximately, so tiny float differences from the
        // sliders do not count as a change.
        if (!Mathf.Approximately(BGM, gameOptionPanel.bgm.GetValue()))
        {
            isValueChanged = true;
        }

        if (!Mathf.Approximately(SFX, gameOptionPanel.sfx.GetValue()))
        {
            isValueChanged = true;
        }

        // The else-if chain stops at the first difference. That is enough, because SaveOptions
        // rewrites every option anyway. A Get() result of -1 from the frame, quality or auto-play
        // frame widgets never counts as a change.
        if (Frame != gameOptionPanel.frame.Get() && gameOptionPanel.frame.Get() != -1)
        {
            isValueChanged = true;
        }
        else if ((int)Quality != gameOptionPanel.quality.Get() && gameOptionPanel.quality.Get() != -1)
        {
            isValueChanged = true;
        }
        else if (gameOptionPanel.skillAfterAutoAttack.IsOn() != IsAutoAttackAfterSkillUse)
        {
            isValueChanged = true;
        }
        else if (gameOptionPanel.synastry.IsOn() != IsSynastry)
        {
            isValueChanged = true;
        }
        else if (gameOptionPanel.autoPlayHeroMap.IsOn() != IsSkipAutoPlayHeroMap ||
                 gameOptionPanel.autoPlayHiddenStageFind.IsOn() != IsSkipAutoPlayHiddenStageFind)
        {
            isValueChanged = true;
        }
        else if (FrameWhenAutoStart != gameOptionPanel.autoPlayFrame.Get() && gameOptionPanel.autoPlayFrame.Get() != -1)
        {
            isValueChanged = true;
        }
        else if (gameOptionPanel.tierEffect.IsOn() != IsTierEffect)
        {
            isValueChanged = true;
        }
        else if (gameOptionPanel.vipAutoSkillAndGimmick.IsOn() != VIPAutoSkillAndGimmick)
        {
            isValueChanged = true;
        }

        if (EnableDebugOption)
        {
            // Switching debug info on or off also enables or disables the FPS and time toggles.
            bool showDebugInfo = debugOptionPanel.showDebugInfo.IsOn();
            if (showDebugInfo != (ShowDebugInfo == 1))
            {
                if (showDebugInfo == false)
                {
                    debugOptionPanel.fps.Enable(false);
                    debugOptionPanel.time.Enable(false);
                }
                else
                {
                    debugOptionPanel.fps.Enable(true);
                    debugOptionPanel.time.Enable(true);
                }
                isValueChanged = true;
            }
            else if (debugOptionPanel.fps.IsOn() != (ShowFPS == 1))
            {
                isValueChanged = true;
            }
            else if (debugOptionPanel.time.IsOn() != (ShowTime == 1))
            {
                isValueChanged = true;
            }
            else if (debugOptionPanel.timeType.Get() != TimeType)
            {
                isValueChanged = true;
            }

            if (debugOptionPanel.autoTest.IsOn() != autoTest)
            {
                isValueChanged = true;
                // The auto-test-next toggle is editable only while auto test is on.
                debugOptionPanel.autoTestNext.Enable(debugOptionPanel.autoTest.IsOn());
            }

            if (debugOptionPanel.autoTestNext.IsOn() != autoTestNext)
            {
                isValueChanged = true;
            }

            if (debugOptionPanel.shieldLab.IsOn() != (ShowShieldLab == 1))
            {
                isValueChanged = true;
            }

            if (debugOptionPanel.screenResolution.Get() != screenResolution)
            {
                isValueChanged = true;
            }
        }

        if (isValueChanged == true)
        {
            SaveOptions(false);
        }
    }

    /// <summary>
    /// Picks a default quality when none is stored. Fewer than 2 cores, or reported memory of
    /// 1..512 MB, gives Low; otherwise Middle. A reported memory size of 0 is not treated as low.
    /// </summary>
    private static GRAPHICS_QUALITY CheckQuality()
    {
        if (SystemInfo.processorCount < 2)
        {
            return GRAPHICS_QUALITY.Low;
        }

        if (SystemInfo.systemMemorySize > 0 && SystemInfo.systemMemorySize <= 512)
        {
            return GRAPHICS_QUALITY.Low;
        }

        return GRAPHICS_QUALITY.Middle;
    }
    
    /// <summary>
    /// Index 0, 1 or 2 sets 60, 30 or 20 fps; any other value leaves the target unchanged.
    /// </summary>
    private static void ResetGameFrameRate(int _frame)
    {
        switch (_frame)
        {
            case 0:
                Application.targetFrameRate = 60;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;
            case 2:
                Application.targetFrameRate = 20;
                break;
        }
    }

    private static void ResetLobbyFrameRate(int _frame)
    {
        switch (_frame)
        {
            case 0:
                Application.targetFrameRate = 60;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;
            case 2:
                Application.targetFrameRate = 20;
                break;
        }
    }

    /// <summary>
    /// Chooses the in-game or lobby mapping from CommonUtil.IsInGame. Both map 0, 1 and 2 to the
    /// same rates.
    /// </summary>
    public static void ResetFrameRate(int _frame)
    {
        if (CommonUtil.IsInGame())
        {
            ResetGameFrameRate(_frame);
        }
        else
        {
            ResetLobbyFrameRate(_frame);
        }
    }

    public static void ResetFrameRate()
    {
        // Uses FrameWhenAutoStart only while in game with auto-start stage on. For example, Frame
        // 0 with FrameWhenAutoStart 2 gives 20 fps during auto play and 60 fps otherwise.
        int _frame = CommonUtil.IsInGame() && Global.me.autoStartStage.On ? FrameWhenAutoStart : Frame;
        ResetFrameRate(_frame);
    }

    /// <summary>
    /// Only ever turns synastry off, which dispatches OPTION_SYNASTRY_CHANGED. When synastry is
    /// already off, nothing happens.
    /// </summary>
    public void OnSynastryChanged()
    {
        if (IsSynastry == false)
        {
            return;
        }
        Synastry = 0;
    }

    /// <summary>
    /// Hides the debug button and panel. Only when debug options are enabled does it show them
    /// again, append btnDebug to buttons and fill the debug widgets. It returns early, leaving
    /// buttons unchanged, when no debug button is assigned.
    /// </summary>
    void ConfigureForDebug()
    {
        if (null == btnDebug)
        {
            return;
        }

        btnDebug.gameObject.SetActive(false);
        debugOptionPanel.gameObject.SetActive(false);

        if (EnableDebugOption)
        {
            btnDebug.gameObject.SetActive(true);
            buttons.Add(btnDebug);

            debugOptionPanel.showDebugInfo.SetOn(ShowDebugInfo == 1);
            debugOptionPanel.fps.Enable(ShowDebugInfo == 1);
            debugOptionPanel.fps.SetOn(ShowFPS == 1);
            debugOptionPanel.time.Enable(ShowDebugInfo == 1);
            debugOptionPanel.time.SetOn(ShowTime == 1);
            debugOptionPanel.timeType.Set(TimeType);
            debugOptionPanel.autoTest.SetOn(autoTest);
            debugOptionPanel.autoTestNext.SetOn(autoTestNext);
            debugOptionPanel.autoTestNext.Enable(debugOptionPanel.autoTest.IsOn());
            debugOptionPanel.remoteDebug.SetOn(remoteDebug);
            debugOptionPanel.forceRelay.SetOn(ForceRelay);
            debugOptionPanel.screenResolution.Set(screenResolution);
        }
    }

    /// <summary>
    /// Skipped without notice when either the tooltip or the anchor is missing.
    /// </summary>
    void ShowTooltip(string text, Transform tm)
    {
        if (tooltip != null && tm != null)
        {
            tooltip.Show(text, 3f, tm.position.x, tm.position.y);
        }
    }

    /// <summary>
    /// Restarts the write coroutine by name, so several toggle callbacks in one frame collapse into
    /// a single WritePushOptions call on the next frame. Stopping by name works only for coroutines
    /// started by name, so both calls must keep using the string overloads.
    /// </summary>
    public void OnPushValueChanged()
    {
        StopCoroutine("WritePushOptions_Routine");
        StartCoroutine("WritePushOptions_Routine");
    }

    /// <summary>
    /// Waits one frame so every toggle holds its final state before the comparison.
    /// </summary>
    IEnumerator WritePushOptions_Routine()
    {
        yield return null;
        WritePushOptions();
    }

    /// <summary>
    /// Push needs remote notification registration. On the IsFenretoPushUsed path it also needs a
    /// registration id and a push allow URL; one other service type needs only the registration id.
    /// </summary>
    bool IsUsablePush()
    {
        if (Plugins.common.IsRegisteredForRemoteNotification() == false)
        {
            return false;
        }
        if (Global.service.IsFenretoPushUsed())
        {
            if (string.IsNullOrEmpty(Plugins.FenretoS.GetPushRegistrationId()))
            {
                return false;
            }
            if (string.IsNullOrEmpty(ServerInfo.pushAllowUrl))
            {
                return false;
            }
        }
        else if (Global.service.GetType() == Service.TYPE.CN_XIAOMI)
        {
            if (string.IsNullOrEmpty(Plugins.FenretoS.GetPushRegistrationId()))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// When push is usable, this enables the master toggle. The first time only (pushEnabled_ -1),
    /// it also starts an asynchronous read: HTTP on the IsFenretoPushUsed path, a plugin query
    /// otherwise. When push is unusable, it clears the plugin's push state and disables and
    /// switches off all four toggles, leaving the cache as it was.
    /// </summary>
    public void ReadPushOptions()
    {
        if (IsUsablePush())
        {
            pushPanel.pushNoti.Enable(true);

            if (pushEnabled_ == -1)
            {
                if (Global.service.IsFenretoPushUsed())
                {
                    GetPushAllowState();
                }
                else
                {
                    Plugins.FenretoS.GetUsePushNotification(this.gameObject);
                }
            }
        }
        else
        {
            Plugins.FenretoS.SetAllPushState(false);

            pushPanel.pushNoti.Enable(false);
            pushPanel.pushNoti.SetOn(false);

            pushPanel.gamePush.Enable(false);
            pushPanel.gamePush.SetOn(false);

            pushPanel.serverPush.Enable(false);
            pushPanel.serverPush.SetOn(false);

            pushPanel.overNightPush.Enable(false);
            pushPanel.overNightPush.SetOn(false);
        }
    }

    /// <summary>
    /// Compares the toggles with the cached state and sends only the change it finds. While the
    /// cache is -1, nothing is sent, because the previous state is unknown.
    /// </summary>
    public void WritePushOptions()
    {
        if (pushEnabled_ == -1)
        {
            return;
        }

        // Toggles hold the desired state and the cache holds the last known one. A difference
        // therefore means the user flipped a toggle, and the new value is !pushEnabled.
        bool pushEnabled = pushEnabled_ == 0 ? false : true;
        {
            if (!Global.service.IsFenretoPushUsed())
            {
                if (pushEnabled != pushPanel.pushNoti.IsOn())
                {
                    changedPushOn = !pushEnabled;
                    changedPushType = PushType.All;
                    // On this path only the master switch is written; the plugin is asked to turn
                    // push on or off as a whole.
                    Plugins.FenretoS.SetUsePushNotification(!pushEnabled, this.gameObject);
                }
            }
            else if (pushEnabled != pushPanel.pushNoti.IsOn())
            {
                changedPushOn = !pushEnabled;
                changedPushType = PushType.All;

                // When the master toggle flips, the three sub-toggles follow it silently, so no
                // further change callbacks fire, and all three allow flags are posted at once.
                pushPanel.gamePush.SetOn_NoChangeNotify(!pushEnabled);
                pushPanel.serverPush.SetOn_NoChangeNotify(!pushEnabled);
                pushPanel.overNightPush.SetOn_NoChangeNotify(!pushEnabled);
                SetPushAllowState(!pushEnabled, !pushEnabled, !pushEnabled);
            }
            else
            {
                // Sub-toggles are handled only when IsUsableTermsOfUse_Kr is true, the master
                // switch is on and the game push cache has been filled.
                if (Plugins.FenretoS.IsUsableTermsOfUse_Kr())
                {
                    if (pushEnabled_ == 0)
                    {
                        return;
                    }

                    if (gamePushEnabled == -1)
                    {
                        return;
                    }

                    bool gameNoticePushEnabled = gamePushEnabled == 0 ? false : true;
                    bool serverNoticePushEnabled = serverPushEnabled == 0 ? false : true;
                    bool overnightNoticePushEnabled = overnightPushEnabled == 0 ? false : true;

                    // Only the first differing sub-toggle is recorded for the tooltip, but all
                    // three current states are posted.
                    if (gameNoticePushEnabled != pushPanel.gamePush.IsOn())
                    {
                        changedPushOn = pushPanel.gamePush.IsOn();
                        changedPushType = PushType.Game;
                    }
                    else if (serverNoticePushEnabled != pushPanel.serverPush.IsOn())
                    {
                        changedPushOn = pushPanel.serverPush.IsOn();
                        changedPushType = PushType.Notice;
                    }
                    else if (overnightNoticePushEnabled != pushPanel.overNightPush.IsOn())
                    {
                        changedPushOn = pushPanel.overNightPush.IsOn();
                        changedPushType = PushType.Night;
                    }

                    if (changedPushType != PushType.None && changedPushType != PushType.All)
                    {
                        // Overnight depends on server push: turning server push off also clears
                        // and disables overnight before posting, matching UpdatePushAllowState's
                        // enable rule.
                        if (pushPanel.serverPush.IsOn() == false)
                        {
                            pushPanel.overNightPush.SetOn_NoChangeNotify(false);
                            pushPanel.overNightPush.Enable(false);
                        }
                        else
                        {
                            pushPanel.overNightPush.Enable(true);
                        }
                        SetPushAllowState(pushPanel.serverPush.IsOn(), pushPanel.gamePush.IsOn(), pushPanel.overNightPush.IsOn());
                    }
                }
            }
        }

        // Also re-saves and re-applies the general options.
        SaveOptions(false);
    }

    /// <summary>
    /// Callback from Plugins.FenretoS.GetUsePushNotification (non-Printevik push path); it fills
    /// the cache so writes are allowed.
    /// </summary>
    private void OnGetUsePushNotification(bool use)
    {
        pushPanel.pushNoti.SetOn(use);
        pushEnabled_ = use ? 1 : 0;
    }

    /// <summary>
    /// Rebuilds the push cache and toggles from the plugin's three allow flags; the master switch
    /// is on if any flag is on. For example, notice off, game on and night off give master on and
    /// game on, with the overnight toggle disabled because notice is off. Toggles are set without
    /// change notifications, so no write is triggered.
    /// </summary>
    void UpdatePushAllowState()
    {
        bool bUsePushNotification = false;
        if (Plugins.FenretoS.allowNoticePush || Plugins.FenretoS.allowGamePush || Plugins.FenretoS.allowNightNoticePush)
        {
            bUsePushNotification = true;
        }

        pushPanel.pushNoti.SetOn_NoChangeNotify(bUsePushNotification);
        pushEnabled_ = bUsePushNotification ? 1 : 0;

        pushPanel.serverPush.SetOn_NoChangeNotify(Plugins.FenretoS.allowNoticePush);
        pushPanel.gamePush.SetOn_NoChangeNotify(Plugins.FenretoS.allowGamePush);
        pushPanel.overNightPush.SetOn_NoChangeNotify(Plugins.FenretoS.allowNightNoticePush);

        serverPushEnabled = Plugins.FenretoS.allowNoticePush ? 1 : 0;
        gamePushEnabled = Plugins.FenretoS.allowGamePush ? 1 : 0;
        overnightPushEnabled = Plugins.FenretoS.allowNightNoticePush ? 1 : 0;

        pushPanel.serverPush.Enable(pushEnabled_ == 1);
        pushPanel.gamePush.Enable(pushEnabled_ == 1);
        pushPanel.overNightPush.Enable(serverPushEnabled == 1 && pushEnabled_ == 1);
    }

    /// <summary>
    /// Queries the allow state over HTTP; the www helper calls back by method name on this object.
    /// A missing URL or any exception goes to the fail handler, so the cache still gets filled.
    /// </summary>
    public void GetPushAllowState()
    {
        try
        {
            string strUrl = string.Empty;
            if (Plugins.FenretoS.GetUrlForGetPushAllow(ref strUrl))
            {
                Global.www.Get(strUrl, this.gameObject, "OnGetPushAllowStateOk", "OnGetPushAllowStateFail");
            }
            else
            {
                OnGetPushAllowStateFail(null);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            OnGetPushAllowStateFail(null);
        }
    }

    /// <summary>
    /// Parses the reply into the plugin's allow flags, and a successful parse resets
    /// pushStateGetMaxPCount. The panel is refreshed even when parsing fails, from whatever flags
    /// the plugin holds.
    /// </summary>
    public void OnGetPushAllowStateOk(WWWResult result)
    {
        if (result != null)
        {
            if (Plugins.FenretoS.ParseResultPushAllowState(result.text))
            {
                Plugins.FenretoS.pushStateGetMaxPCount = 0;
            }
        }
        UpdatePushAllowState();
    }

    /// <summary>
    /// Reached on HTTP failure, a missing URL or an exception. If push was known to be on, the
    /// sub-toggles show the plugin's last flags; otherwise they show off. The cache is then rebuilt
    /// from the plugin flags as in UpdatePushAllowState, so pushEnabled_ is no longer -1
    /// afterwards.
    /// </summary>
    public void OnGetPushAllowStateFail(WWWResult result)
    {
        if (pushEnabled_ == 1)
        {
            pushPanel.serverPush.SetOn_NoChangeNotify(Plugins.FenretoS.allowNoticePush);
            pushPanel.gamePush.SetOn_NoChangeNotify(Plugins.FenretoS.allowGamePush);
            pushPanel.overNightPush.SetOn_NoChangeNotify(Plugins.FenretoS.allowNightNoticePush);
        }
        else
        {
            pushPanel.serverPush.SetOn_NoChangeNotify(false);
            pushPanel.gamePush.SetOn_NoChangeNotify(false);
            pushPanel.overNightPush.SetOn_NoChangeNotify(false);
        }

        bool bUsePushNotification = false;
        if (Plugins.FenretoS.allowNoticePush || Plugins.FenretoS.allowGamePush || Plugins.FenretoS.allowNightNoticePush)
        {
            bUsePushNotification = true;
        }

        pushPanel.pushNoti.SetOn_NoChangeNotify(bUsePushNotification);
        pushEnabled_ = bUsePushNotification ? 1 : 0;

        serverPushEnabled = Plugins.FenretoS.allowNoticePush ? 1 : 0;
        gamePushEnabled = Plugins.FenretoS.allowGamePush ? 1 : 0;
        overnightPushEnabled = Plugins.FenretoS.allowNightNoticePush ? 1 : 0;

        pushPanel.serverPush.Enable(pushEnabled_ == 1);
        pushPanel.gamePush.Enable(pushEnabled_ == 1);
        pushPanel.overNightPush.Enable(serverPushEnabled == 1 && pushEnabled_ == 1);
    }

    /// <summary>
    /// Posts the three allow flags as JSON. If the request cannot be built, or an exception occurs,
    /// control goes straight to the fail handler.
    /// </summary>
    public void SetPushAllowState(bool allowNotice, bool allowGame, bool allowNightNotice)
    {
        try
        {
            string strUrl = string.Empty;
            string strBody = string.Empty;
            if (Plugins.FenretoS.GetPushSettingUrlForSet(ref strUrl, ref strBody, allowNotice, allowGame, allowNightNotice))
            {
                Global.www.PostWithJson(strUrl, strBody, this.gameObject, "OnSetPushAllowStateOk", "OnSetPushAllowStateFail");
            }
            else
            {
                OnSetPushAllowStateFail(null);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            OnSetPushAllowStateFail(null);
        }
    }

    /// <summary>
    /// Restores the toggles from the plugin's flags, which were not updated, then shows ERROR7
    /// formatted with 0.
    /// </summary>
    public void OnSetPushAllowStateFail(WWWResult result)
    {
        UpdatePushAllowState();
        Global.popup.ShowOk(string.Format(Localization.Get("ERROR7"), 0));
    }

    /// <summary>
    /// On a null result, the pending change is dropped and nothing is refreshed. Otherwise a
    /// successful parse marks PUSH_INIT, shows a tooltip at the changed toggle and copies the
    /// toggle states into the plugin flags, before the refresh below.
    /// </summary>
    public void OnSetPushAllowStateOk(WWWResult result)
    {
        if (result == null)
        {
            changedPushOn = false;
            changedPushType = PushType.None;
            return;
        }
        
        if (Plugins.FenretoS.ParseResultPushAllowState(result.text))
        {
            Plugins.FenretoS.pushStateGetMaxPCount = 0;
            PlayerPrefs.SetInt("PUSH_INIT", 1);

            if (changedPushType != PushType.None)
            {
                // The date is local time formatted yyyy.MM.dd. The text uses PUSH_TOOLTIP_1 when
                // push was turned on and PUSH_TOOLTIP_2 when it was turned off, filled with the
                // game title and that date.
                string strDate = TimeUtil.CurrentLocalDateTime.ToString("yyyy.MM.dd");
                string text = string.Format(Localization.Get(changedPushOn ? "PUSH_TOOLTIP_1" : "PUSH_TOOLTIP_2"), Localization.Get("GAME_TITLE"), strDate);
                Transform tm = this.tooltip.transform;
                switch (changedPushType)
                {
                    case PushType.All:
                        tm = pushPanel.pushNoti.transform;
                        break;
                    case PushType.Notice:
                        tm = pushPanel.serverPush.transform;
                        break;
                    case PushType.Game:
                        tm = pushPanel.gamePush.transform;
                        break;
                    case PushType.Night:
                        tm = pushPanel.overNightPush.transform;
                        break;
                }

                if (Global.service.IsTermsOfKRServiceApplied())
                {
                    ShowTooltip(text, tm);
                }
            }

            // With those terms applied, each sub-toggle maps to its own flag; otherwise all three
            // flags follow the master toggle.
            if (Global.service.IsTermsOfKRServiceApplied())
            {
                Plugins.FenretoS.allowNoticePush = pushPanel.serverPush.IsOn();
                Plugins.FenretoS.allowGamePush = pushPanel.gamePush.IsOn();
                Plugins.FenretoS.allowNightNoticePush = pushPanel.overNightPush.IsOn();
            }
            else
            {
                Plugins.FenretoS.allowNoticePush = pushPanel.pushNoti.IsOn();
                Plugins.FenretoS.allowGamePush = pushPanel.pushNoti.IsOn();
                Plugins.FenretoS.allowNightNoticePush = pushPanel.pushNoti.IsOn();
            }
            // Game push being off cancels every scheduled local notification.
            if (!Plugins.FenretoS.allowGamePush)
            {
                Plugins.FenretoS.CancelAllLocalNotifications();
            }
        }
        // Runs even when parsing fails, reverting the toggles to the plugin's flags.
        UpdatePushAllowState();
    }
}
