/*
 * Runs the shield lab screen, where the rotating model selects one of four lab machines and a menu
 * of per-machine buttons, alarm badges, sub-panels and popups is shown for it. A fresh Show resets
 * the selection to the antimatter generator and wires the model's selection and collect callbacks
 * in Init. It also starts a once-per-second coroutine that advances the generation timer, redraws
 * the production gauge and collect button, and opens a refresh popup when a sync is due. curLab is
 * the shared state that the menu, alarms and Make/Upgrade popups all read. ShowPanel is the single
 * switch for panel visibility, popups, model locking and background light colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneShieldLab : SceneBase<SceneShieldLab>
{
    public UILabel lbAntimatter;
    public GameObject panelShieldInfo;
    public UILabel lbLabName;
    public GameObject objMake;
    public GameObject objMakeAlarm;
    /// <summary>
    /// Element i is the button group for the machine whose SHIELD_LAB value is i + 1, because
    /// ShowMenuButton indexes it with (int)type - 1, so the array order must follow the enum.
    /// </summary>
    public GameObject[] listLabButtons;

    public UIButton btnCollect;
    public UIButton btnUpgradeAntimatter;
    public UIButton btnUpgradeDimension;
    public UIButton btnUpgradeConverter;
    public UIButton btnUpgradeShop;

    public GameObject objCollectAntimatterAlarm;
    public GameObject objUpgradeAntimatter;
    public GameObject objRewardDispatchAlarm;
    public GameObject objUpgradeDispatchAlarm;
    public GameObject objAvailableConverterAlarm;
    public GameObject objUpgradeConverterAlarm;
    public GameObject objUpgradeShopAlarm;
    public GameObject objRefreshShopAlarm;

    public GameObject effCollectableAntimatter;

    public GameObject effGetAntimatter;
    public UILabel lbGetAntimatter;

    //  생산시간 게이지
    public UISprite spriteAntimatterProductRemainTime;
    public UISprite spriteAntimatterProductRemainTimeBG;

    public ShieldDimensionShiftingPanel panelDimensionShifting;
    public ShieldDimensionShopPanel panelDimensionShop;
    public ShieldLabConverterPanel panelConverter;
    public ShieldLabHelpPanel panelHelp;

    /// <summary>
    /// Init gives it the selection and collect callbacks, and ShowPanel locks it while a
    /// full-screen panel or help is open.
    /// </summary>
    public ShieldLabRotateModel rotateModel;

    public GameObject objAntimatterGauge;

    /// <summary>
    /// Currently selected machine. ShowMenuButton and SelectEquip overwrite it, and
    /// UpdateButtonAlarm, OnClickUpgrade, OnUpgradeOk and the Make/Upgrade popups read it.
    /// </summary>
    SHIELD_LAB curLab;
    /// <summary>
    /// Cached once per Show, so the converter alarm keeps this value until the scene is shown
    /// again.
    /// </summary>
    bool isExistConvertMaterial;
    public Color backGroundLightColor = Color.clear;
    /// <summary>
    /// Horizontal spacing used by UpdateButtonPosition: 50 * 5.25 = 262.5 units between button
    /// centres.
    /// </summary>
    public float ButtonWidth = 50f * 5.25f;

    void Awake()
    {
        AddScene(SCENE.ShieldLab);
    }

    void Start()
    {
        // The listener is passed as the method name string, so OnAntimatterChanged must keep that
        // exact name.
        Global.Event.addEventListener(CUSTOM_EVENT.ANTIMATTER_CHANGED, gameObject, "OnAntimatterChanged");
    }

    void OnAntimatterChanged()
    {
        UpdateAntimatterLabel();
        return;
    }

    void OnEnable()
    {
        // Both effects start hidden on every enable; UpdateAntimatterGen turns the collectable
        // effect back on at the next tick if it still applies.
        effGetAntimatter.SetActive(false);
        effCollectableAntimatter.SetActive(false);
        ShowMenuButton(curLab);
    }

    void Init()
    {
        // The first callback runs when the model selects a machine: it switches the menu to that
        // machine and shows the antimatter gauge only for the generator. The second callback
        // forwards a collect request.
        rotateModel.Init(curLab, delegate(SHIELD_LAB shieldLab) {
            switch (shieldLab)
            {
                case SHIELD_LAB.ANTIMATTER_GENERATOR:
                    ActiveAntimatterGenerator();
                    break;
                case SHIELD_LAB.DIMENSION_SHIFTING:
                    ActiveDimensionShifting();
                    break;
                case SHIELD_LAB.CONVERTER:
                    ActiveConverter();
                    break;
                case SHIELD_LAB.DIMENSION_SHOP:
                    ActiveDimensionShop();
                    break;
            }

            objAntimatterGauge.SetActive(shieldLab == SHIELD_LAB.ANTIMATTER_GENERATOR);

            return;
        }, 
        delegate(bool checkCapacityBeforeCollect)
        {
            CollectAntimatterIcon(checkCapacityBeforeCollect);
            return;
        });

        // Selection must be set before ShowMenuButton and ShowPanel, which both read curLab.
        SelectEquip(curLab);

        UpdateEquipmentState();

        ShowMenuButton(curLab);

        ShowPanel(LAB_PANEL.Info);
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        // Read here and not per tick, so the converter alarm only reflects material changes after
        // a later Show.
        isExistConvertMaterial = Global.me.shieldLabInfo.IsExistConvertMaterial();

        // Only a fresh entry resets to the generator and rebuilds. Returning via back keeps curLab
        // and the open panel, and only restores the light colour: the default colour while help is
        // open, the lab colour otherwise.
        if (isBack == false)
        {
            curLab = SHIELD_LAB.ANTIMATTER_GENERATOR;

            Init();

            Global.sceneMgr.SetDefaultLightColor(backGroundLightColor);
        }
        else
        {
            if (panelHelp.gameObject.activeSelf)
            {
                Global.sceneMgr.ResetDefaultLightColor();
            }
            else
            {
                Global.sceneMgr.SetDefaultLightColor(backGroundLightColor);
            }
        }

        UpdateAntimatterLabel();

        ResetTimeSchedule();
    }

    void ResetTimeSchedule()
    {
        // The timer coroutine starts only once the generator is built. StopAllCoroutines first
        // ensures a single UpdateRoutine runs even though Show, OnMakeOk and OnUpgradeOk all call
        // this.
        if (Global.me.shieldLabInfo.IsMakeCompleted(SHIELD_LAB.ANTIMATTER_GENERATOR) == true)
        {
            StopAllCoroutines();

            StartCoroutine("UpdateRoutine");
        }
    }

    /// <summary>
    /// Loops until stopped, reusing one WaitForSeconds. Unity also ends it when this GameObject is
    /// deactivated, and the next Show restarts it.
    /// </summary>
    IEnumerator UpdateRoutine()
    {
        WaitForSeconds w = new WaitForSeconds(1f);
        while (true)
        {
            UpdateAntimatterGen();

            UpdateShieldLabInfo();

            yield return w;
        }
    }

    /// <summary>
    /// Shows the refresh popup once a lab sync is due. It skips the tick if that popup is already
    /// up, or if a make/upgrade popup or any sub-panel is open, so it retries every second until
    /// the screen is back at the menu. The generator popup is closed first.
    /// </summary>
    void UpdateShieldLabInfo()
    {
        if (Global.IsPrefabShow<RefreshShieldInfoPopup>() == true)
        {
            return;
        }

        if (Global.timerManager.CheckRemainShieldLabSync() == false)
        {
            return;
        }

        if (Global.IsPrefabShow<ShieldLabMakePopup>() || Global.IsPrefabShow<ShieldLabUpgradePopup>()
            || panelDimensionShifting.gameObject.activeSelf
            || panelDimensionShop.gameObject.activeSelf
            || panelConverter.gameObject.activeSelf)
        {
            return;
        }

        if (Global.IsPrefabShow<ShieldAntimatterGeneratorPopup>())
        {
            Global.GetPrefab<ShieldAntimatterGeneratorPopup>().Close();
        }

        Global.GetPrefab<RefreshShieldInfoPopup>().Show();
    }

    bool IsCollectable()
    {
        return Global.me.shieldLabInfo.IsCollectable;
    }

    /// <summary>
    /// True once produced antimatter reaches the generator's icon threshold. For example, amount 5
    /// with ShowIconAmount 5 returns true. It returns false while generator data is null.
    /// </summary>
    bool IsShowCollectableEff()
    {
        if (Global.me.shieldLabInfo.AntimatterGenerateData == null)
        {
            return false;
        }

        return (Global.me.shieldLabInfo.AntimatterProductAmount >= Global.me.shieldLabInfo.AntimatterGenerateData.ShowIconAmount);
    }

    void UpdateAntimatterGen()
    {
        Global.timerManager.UpdateAntimatterGenerateTimer();

        // The effect is only switched on here; OnEnable and CollectAntimatterOk switch it off.
        if (effCollectableAntimatter && IsShowCollectableEff())
        {
            if (effCollectableAntimatter.activeSelf == false)
            {
                effCollectableAntimatter.SetActive(true);
            }
        }

        if (spriteAntimatterProductRemainTime)
        {
            float time = Global.timerManager.GetAntimatterGenRemainSecond();
            // A full store pins the gauge at 1. Otherwise it shows the elapsed fraction of one
            // cycle: with time 60 and 15 s remaining, (60 - 15) / 60 = 0.75.
            if (Global.me.shieldLabInfo.IsAntimatterProductFull() == true)
            {
                spriteAntimatterProductRemainTime.fillAmount = 1f;
            }
            else
            {
                float oneTime = Global.me.shieldLabInfo.AntimatterGenerateData.time;
                spriteAntimatterProductRemainTime.fillAmount = (oneTime - time) / oneTime;
            }
        }

        UpdateButtonCollect();
    }

    void UpdateButtonCollect()
    {
        bool isEnable = IsCollectable();
        // Only assigns isEnabled when it changes, since this runs every second.
        if (isEnable != btnCollect.isEnabled)
        {
            btnCollect.isEnabled = isEnable;
        }

        if (spriteAntimatterProductRemainTime)
        {
            spriteAntimatterProductRemainTime.gameObject.SetActive(IsEnableRemainTimeGauge());
        }

        if (spriteAntimatterProductRemainTimeBG)
        {
            spriteAntimatterProductRemainTimeBG.gameObject.SetActive(IsEnableRemainTimeGauge());
        }
    }

    /// <summary>
    /// The gauge shows only while nothing waits to be collected and the generator is built. Once
    /// any amount is produced it hides and the collectable effect takes over.
    /// </summary>
    bool IsEnableRemainTimeGauge()
    {
        if (0 < Global.me.shieldLabInfo.AntimatterProductAmount)
        {
            return false;
        }

        if (Global.me.shieldLabInfo.IsMakeCompleted(SHIELD_LAB.ANTIMATTER_GENERATOR) == false)
        {
            return false;
        }

        return true;
    }

    void UpdateAntimatterLabel()
    {
        // At or above capacity the max value is wrapped in NGUI colour markup.
        if (Global.me.shieldLabInfo.Antimatter >= Global.me.shieldLabInfo.AntimatterMax)
        {
            lbAntimatter.text = string.Format("{0}/[FF0000]{1}[-]", Global.me.shieldLabInfo.Antimatter, Global.me.shieldLabInfo.AntimatterMax);
        }
        else
        {
            lbAntimatter.text = string.Format("{0}/{1}", Global.me.shieldLabInfo.Antimatter, Global.me.shieldLabInfo.AntimatterMax);
        }
    }

    public override void Hide(bool isBack)
    {
        if (isBack == true)
        {
            // Toggles are cleared only when leaving through back navigation.
            CommonUtil.ResetToggles(this.gameObject, -1); // -1이면 선택된 항목 모두 UnToggle 시킴
        }

        Global.sceneMgr.ResetDefaultLightColor();

        base.Hide(isBack);
    }

    /// <summary>
    /// Applies the same gauge visibility as UpdateButtonCollect without touching the collect
    /// button.
    /// </summary>
    void UpdateEquipmentState()
    {
        if (spriteAntimatterProductRemainTime)
        {
            spriteAntimatterProductRemainTime.gameObject.SetActive(IsEnableRemainTimeGauge());
        }

        if (spriteAntimatterProductRemainTimeBG)
        {
            spriteAntimatterProductRemainTimeBG.gameObject.SetActive(IsEnableRemainTimeGauge());
        }
    }

    // 각 페이지 통합 컨트롤
    public void ShowPanel(LAB_PANEL panel)
    {
        // Info, Make, Upgrade and AntimatterGenerator keep the shield info panel visible. Every
        // other panel hides it, along with any running gain effect.
        switch (panel)
        {
            case LAB_PANEL.Info:
            case LAB_PANEL.Make:
            case LAB_PANEL.Upgrade:
            case LAB_PANEL.AntimatterGenerator:
                panelShieldInfo.SetActive(true);
                break;

            default:
                panelShieldInfo.SetActive(false);

                if (effGetAntimatter.activeSelf)
                {
                    effGetAntimatter.SetActive(false);
                }
                break;
        }

        switch (panel)
        {
            case LAB_PANEL.Make:
                Global.GetPrefab<ShieldLabMakePopup>().Show(this, curLab);
                // When the make popup closes, ShowMenuButton runs again, so a machine just built
                // switches from its make button to its menu.
                Global.GetPrefab<ShieldLabMakePopup>().SetOnCloseDelegate(delegate()
                    {
                        ShowMenuButton(curLab);
                    });
                break;

            case LAB_PANEL.Upgrade:
                Global.GetPrefab<ShieldLabUpgradePopup>().Show(this, curLab);
                break;

            case LAB_PANEL.AntimatterGenerator:
                Global.GetPrefab<ShieldAntimatterGeneratorPopup>().Show();
                break;

            case LAB_PANEL.Info:
                // Returning to Info broadcasts SHIELD_LAB_USE_EQUIP_CHANGED and recomputes the
                // badges.
                CustomEventObj dispatchEventObj = new CustomEventObj(CUSTOM_EVENT.SHIELD_LAB_USE_EQUIP_CHANGED);
                Global.Event.dispatchEvent(dispatchEventObj);

                UpdateButtonAlarm();
                break;
        }

        // panelHelp.activeSelf still holds the previous state here, because panelHelp.Show runs at
        // the end. Entering help switches to the default light, and leaving help restores the lab
        // colour.
        if (panel == LAB_PANEL.Help)
        {
            if (panelHelp.gameObject.activeSelf == false)
            {
                Global.sceneMgr.ResetDefaultLightColor();
            }
        }
        else
        {
            if (panelHelp.gameObject.activeSelf)
            {
                Global.sceneMgr.SetDefaultLightColor(backGroundLightColor);
            }
        }

        // The model cannot rotate while a full-screen panel or help covers it.
        rotateModel.SetLock(panel == LAB_PANEL.DimensionShifting || panel == LAB_PANEL.DimensionShop
            || panel == LAB_PANEL.Converter || panel == LAB_PANEL.Help);

        // Each panel gets a bool, so at most one of these panels is left visible and the others
        // are hidden.
        panelDimensionShifting.Show(panel == LAB_PANEL.DimensionShifting);
        panelDimensionShop.Show(panel == LAB_PANEL.DimensionShop);
        panelConverter.Show(panel == LAB_PANEL.Converter);

        panelHelp.Show(panel == LAB_PANEL.Help);
    }

    public void OnClickMake()
    {
        ShowPanel(LAB_PANEL.Make);
    }

    /// <summary>
    /// Called after a machine is built. The generator also restarts the timer, which
    /// ResetTimeSchedule only allows once the generator is complete. Each case then reselects that
    /// machine.
    /// </summary>
    public void OnMakeOk(SHIELD_LAB type)
    {
        UpdateEquipmentState();

        UpdateAntimatterLabel();

        switch (type)
        {
            case SHIELD_LAB.ANTIMATTER_GENERATOR:
                ResetTimeSchedule();
                ActiveAntimatterGenerator();
                break;
            case SHIELD_LAB.DIMENSION_SHIFTING:
                ActiveDimensionShifting();
                break;
            case SHIELD_LAB.DIMENSION_SHOP:
                ActiveDimensionShop();
                break;
            case SHIELD_LAB.CONVERTER:
                ActiveConverter();
                break;
        }
    }

    /// <summary>
    /// Unbuilt machine: shows the make button, lights its alarm when the requirement data allows
    /// making, names it at level 0 and hides every menu group.
    /// </summary>
    void ShowMakeButton(SHIELD_LAB type)
    {
        if (objMakeAlarm)
        {
            ShieldUpgradeRequiredData upgradeData = Global.me.shieldLabInfo.GetUpgradeRequiredData(type);
            objMakeAlarm.SetActive(upgradeData != null && upgradeData.IsEnableMake());
        }

        if (objMake)
        {
            objMake.SetActive(true);
        }

        if (lbLabName)
        {
            lbLabName.text = MyShieldLabInfo.GetName(type, 0);
        }

        if (listLabButtons != null)
        {
            for (int i = 0; i < listLabButtons.Length; ++i)
            {
                listLabButtons[i].SetActive(false);
            }
        }
    }

    void ShowMenuButton(SHIELD_LAB type)
    {        
        // NONE clears the name and all menu groups, and leaves curLab unchanged.
        if (type == SHIELD_LAB.NONE)
        {
            lbLabName.text = string.Empty;
            if (listLabButtons != null)
            {
                for (int i = 0; i < listLabButtons.Length; ++i)
                {
                    listLabButtons[i].SetActive(false);
                }
            }
        }
        else
        {
            // curLab is set before the build check so the make popup and alarms target this
            // machine too.
            curLab = type;

            if (Global.me.shieldLabInfo.IsMakeCompleted(type) == false)
            {
                ShowMakeButton(type);
                return;
            }

            // For example, the machine with enum value 1 uses element 0 of listLabButtons.
            int listIndex = (int)type - 1;
            int level = Global.me.shieldLabInfo.GetMachineLevel(type);
            int maxLevel = Global.db.GetShieldLabMaxLevel(type);
            // The upgrade button is hidden once level reaches the database max. The remaining
            // buttons in that row are then re-centred.
            bool isMaxLevel = maxLevel <= level;
            switch (type)
            {
                case SHIELD_LAB.ANTIMATTER_GENERATOR:
                    btnUpgradeAntimatter.gameObject.SetActive(isMaxLevel == false);
                    UpdateButtonPosition(btnUpgradeAntimatter);
                    UpdateButtonCollect();
                    break;
                case SHIELD_LAB.DIMENSION_SHIFTING:
                    btnUpgradeDimension.gameObject.SetActive(isMaxLevel == false);
                    UpdateButtonPosition(btnUpgradeDimension);
                    break;
                case SHIELD_LAB.CONVERTER:
                    btnUpgradeConverter.gameObject.SetActive(isMaxLevel == false);
                    UpdateButtonPosition(btnUpgradeConverter);
                    break;
                case SHIELD_LAB.DIMENSION_SHOP:
                    btnUpgradeShop.gameObject.SetActive(isMaxLevel == false);
                    UpdateButtonPosition(btnUpgradeShop);
                    break;
            }

            lbLabName.text = MyShieldLabInfo.GetName(type, level);    
            if(listLabButtons != null)
            {
                for (int i = 0; i < listLabButtons.Length; ++i)
                {
                    if (i == listIndex)
                    {
                        listLabButtons[i].SetActive(true);
                    }
                    else
                    {
                        listLabButtons[i].SetActive(false);
                    }
                }
            }            
        }

        // Reached only for NONE or a built machine, since the unbuilt case returned early, so the
        // make button is hidden only here.
        objMake.SetActive(false);
        UpdateButtonAlarm();
    }

    void UpdateButtonAlarm()
    {
        // Each machine shows two badges. Upgrade badges light when requirement data exists and
        // IsEnableMake holds. The converter badge also needs the cached material flag from Show.
        ShieldUpgradeRequiredData upgradeData = Global.me.shieldLabInfo.GetUpgradeRequiredData(curLab);

        switch (curLab)
        {
            case SHIELD_LAB.ANTIMATTER_GENERATOR:
                if (objCollectAntimatterAlarm)
                {
                    objCollectAntimatterAlarm.SetActive(IsCollectable());
                }

                if (objUpgradeAntimatter)
                {
                    objUpgradeAntimatter.SetActive(upgradeData != null && upgradeData.IsEnableMake());
                }

                break;

            case SHIELD_LAB.DIMENSION_SHIFTING:
                if (objRewardDispatchAlarm)
                {
                    objRewardDispatchAlarm.SetActive(Global.me.shieldLabInfo.IsShowAlarmInMission());
                }

                if (objUpgradeDispatchAlarm)
                {
                    objUpgradeDispatchAlarm.SetActive(upgradeData != null && upgradeData.IsEnableMake());
                }

                break;

            case SHIELD_LAB.CONVERTER:
                if (objAvailableConverterAlarm)
                {
                    objAvailableConverterAlarm.SetActive(isExistConvertMaterial && Global.me.shieldLabInfo.IsShowAlarmInConverter(false));
                }

                if (objUpgradeConverterAlarm)
                {
                    objUpgradeConverterAlarm.SetActive(upgradeData != null && upgradeData.IsEnableMake());
                }

                break;

            case SHIELD_LAB.DIMENSION_SHOP:
                if (objUpgradeShopAlarm)
                {
                    objUpgradeShopAlarm.SetActive(upgradeData != null && upgradeData.IsEnableMake());
                }

                if (objRefreshShopAlarm)
                {
                    objRefreshShopAlarm.SetActive(Global.me.shieldLabInfo.shopTimer.CheckRemainTime());
                }

                break;
        }
    }

    /// <summary>
    /// Centres every active button under the upgrade button's parent on one row.
    /// GetComponentsInChildren(true) also returns inactive buttons, so y comes from the last button
    /// found, active or not. With 3 active buttons the first x is -(3 - 1) * 262.5 / 2 = -262.5,
    /// then 0 and 262.5.
    /// </summary>
    void UpdateButtonPosition(UIButton btnUpgrade)
    {
        GameObject root = btnUpgrade.gameObject.transform.parent.gameObject;
        UIButton[] listUIButton = root.GetComponentsInChildren<UIButton>(true);

        float x = 0;
        float y = 0;
        int activeCount = 0;
        for (int i = 0; i < listUIButton.Length; ++i)
        {
            if (listUIButton[i].gameObject.activeSelf)
            {
                ++activeCount;
            }

            y = listUIButton[i].gameObject.transform.localPosition.y;
        }

        x -= (activeCount - 1) * ButtonWidth / 2f;        
        for (int i = 0; i < listUIButton.Length; ++i)
        {
            if (listUIButton[i].gameObject.activeSelf == false)
            {
                continue;
            }

            listUIButton[i].gameObject.transform.localPosition = new Vector3(x, y, 0);
            // After each move, any UIButtonOffset on the button has ResetTweenTarget called.
            UIButtonOffset offset = listUIButton[i].GetComponent<UIButtonOffset>();
            if (offset)
            {
                offset.ResetTweenTarget();
            }

            x += ButtonWidth;
        }
    }

    void SelectEquip(SHIELD_LAB selectType)
    {
        curLab = selectType;
    }

    public void CollectAntimatter()
    {
        // A full store shows a popup and sends nothing.
        if (Global.me.shieldLabInfo.AntimatterMax <= Global.me.shieldLabInfo.Antimatter)
        {
            Global.popup.ShowOk(Localization.Get("MACHINE_ANTIMATTER_FULL"));
            return;
        }

        // collectAmount only gates the request and is not sent. For example, max 100, stored 90
        // and produced 25 gives 115 > 100, so it collects 10. With nothing produced no request is
        // made.
        int collectAmount = 0;
        int maxAmount = Global.me.shieldLabInfo.AntimatterMax;
        if (maxAmount < Global.me.shieldLabInfo.Antimatter + Global.me.shieldLabInfo.AntimatterProductAmount)
        {
            collectAmount = maxAmount - Global.me.shieldLabInfo.Antimatter;
        }
        else
        {
            collectAmount = Global.me.shieldLabInfo.AntimatterProductAmount;
        }

        if (collectAmount > 0)
        {
            Global.packetTransfer.CollectAntimatter(gameObject);
        }
    }

    /// <summary>
    /// Not called within this class. It displays AntimatterGain, ignores result, and refreshes the
    /// label, collect button and badges.
    /// </summary>
    void CollectAntimatterOk(string result)
    {
        Global.audioMgr.PlaySFX("ui_antimatter_get", 0f, false);

        lbGetAntimatter.text = Global.me.shieldLabInfo.AntimatterGain.ToString();

        // Switching the effect off then on restarts it even if it was already showing, and the
        // TweenAlpha is rewound to its start.
        effGetAntimatter.SetActive(false);
        effGetAntimatter.SetActive(true);

        TweenAlpha ta = effGetAntimatter.GetComponent<TweenAlpha>();
        if (ta)
        {
            ta.ResetToBeginning();
            ta.enabled = true;
        }

        UpdateAntimatterLabel();

        if (effCollectableAntimatter.activeSelf)
        {
            effCollectableAntimatter.SetActive(false);
        }

        UpdateButtonCollect();

        UpdateButtonAlarm();
    }

    /// <summary>
    /// Unlike CollectAntimatter, a full store with the check on returns silently with no popup.
    /// Collection only happens while the generator is selected and the icon threshold is reached.
    /// </summary>
    public void CollectAntimatterIcon(bool checkCapacityBeforeCollect)
    {
        if (checkCapacityBeforeCollect && Global.me.shieldLabInfo.AntimatterMax <= Global.me.shieldLabInfo.Antimatter)
        {
            return;
        }

        if (curLab == SHIELD_LAB.ANTIMATTER_GENERATOR && IsShowCollectableEff() == true)
        {
            CollectAntimatter();
        }
    }

    public void ActiveAntimatterGenerator()
    {
        SelectEquip(SHIELD_LAB.ANTIMATTER_GENERATOR);
        ShowMenuButton(SHIELD_LAB.ANTIMATTER_GENERATOR);
    }

    public void OnShowPanelAntimatterGenerator()
    {
        ShowPanel(LAB_PANEL.AntimatterGenerator);
    }

    public void ActiveDimensionShifting()
    {
        SelectEquip(SHIELD_LAB.DIMENSION_SHIFTING);
        ShowMenuButton(SHIELD_LAB.DIMENSION_SHIFTING);
    }

    public void OnShowPanelDimensionShifting()
    {
        ShowPanel(LAB_PANEL.DimensionShifting);
    }

    public void OnClickUpgrade()
    {
        int maxLevel = Global.db.GetShieldLabMaxLevel(curLab);
        int level = Global.me.shieldLabInfo.GetMachineLevel(curLab);
        // At max level a popup replaces the upgrade popup.
        if (maxLevel <= level)
        {   // 최대레벨 도달상태
            Global.popup.ShowOk(Localization.Get("SHIELDLAB_MAX_LEVEL")); 
            return;
        }

        ShowPanel(LAB_PANEL.Upgrade);
    }

    /// <summary>
    /// After an upgrade the timer is rescheduled. Shifting reloads its missions, and the shop is
    /// flagged to refresh. ShowMenuButton then hides the upgrade button if max level is now
    /// reached.
    /// </summary>
    public void OnUpgradeOk()
    {
        ResetTimeSchedule();

        switch (curLab)
        {
            case SHIELD_LAB.DIMENSION_SHIFTING:
                panelDimensionShifting.RefreshMissionList();
                break;

            case SHIELD_LAB.DIMENSION_SHOP:
                panelDimensionShop.refresh = true;
                break;
        }

        ShowMenuButton(curLab);

        UpdateAntimatterLabel();
    }

    void ActiveDimensionShop()
    {
        SelectEquip(SHIELD_LAB.DIMENSION_SHOP);
        ShowMenuButton(SHIELD_LAB.DIMENSION_SHOP);
    }

    public void OnShowPanelDimensionShop()
    {
        ShowPanel(LAB_PANEL.DimensionShop);
    }

    public void OnClickHelp()
    {
        ShowPanel(LAB_PANEL.Help);
    }

    void ActiveConverter()
    {
        SelectEquip(SHIELD_LAB.CONVERTER);
        ShowMenuButton(SHIELD_LAB.CONVERTER);
    }
    
    public void OnShowPanelConverter()
    {
        ShowPanel(LAB_PANEL.Converter);
    }

    /// <summary>
    /// If any of the four full-screen panels is open, back returns to Info and reports the press as
    /// handled (true). Otherwise it returns false.
    /// </summary>
    public override bool OnPrevSceneClick()
    {
        bool isClose = false;
        bool isPopupExist = false;

        if (panelDimensionShifting.gameObject.activeSelf == true)
        {
            isClose = true;
            isPopupExist = true;
        }
        else if (panelConverter.gameObject.activeSelf == true)
        {
            isClose = true;
            isPopupExist = true;
        }
        else if (panelDimensionShop.gameObject.activeSelf == true)
        {
            isClose = true;
            isPopupExist = true;
        }
        else if (panelHelp.gameObject.activeSelf == true)
        {
            isClose = true;
            isPopupExist = true;
        }

        if (isClose == true)
        {
            ShowPanel(LAB_PANEL.Info);
            return true;
        }

        return isPopupExist;
    }
}
