/*
 * Shows the result popup for an equipment rank-up and for a random-option change. ShowUpgraded
 * stores the old and resulting equipment and picks the icon, ability lists and buttons to show.
 * When points are involved, the old item stays on screen while the point gauge runs, and the gauge
 * calls OnIncreaseIndex, GetMaxValue and OnEndProgress to show the new rank, play the success
 * effect and enable the buttons. ShowOptionChanged shows a changed option; for consecutive tries a
 * coroutine replays each try before showing the OK or retry group. Buttons report back through the
 * stored close delegate with a retry flag, and input is ignored while the popup animation or the
 * gauge is playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class EquipUpgradeResult : PopupBase
{
    /// <summary>
    /// Close callback; bRetry is false when the popup is closed with OK or cancel, and true when an
    /// enhance button asks for another upgrade.
    /// </summary>
    public delegate void OnDelegate(EquipUpgradeResult sender, bool bRetry);

    public UILabel labelTitle;
    public ItemIcon itemIcon;
    public UILabel labelItemName;
    public AbilityListView defaultAbility;
    public AbilityListView randomAbility;

    public UIPanel panel;
    public Animation popupAni;

    public GameObject rankUpPoint;
    public ProgressAnimation progressPoint;
    public UILabel lbPointPercent;
    public UILabel lbAddExpMulti;

    public GameObject RankUpSuccessResult;              // 포인트 랜덤부여 성공 이펙트

    public UILabel lbRankUpresult;
    public UILabel lbEnhancePrice;
    public UILabel lbEnhanceCash;

    public GameObject consecutiveResult;
    public Animation consecutiveResultOk;
    public GameObject buttonGroup2;
    public GameObject buttonGroupChangeOptionRetry;
    public GameObject buttonGroupChangeOptionOk;

    public UILabel lbTargetAbility;
    public UILabel lbTargetRange;
    public UILabel lbTryCount;
    public UILabel lbUpgradeTryCount;
    public UIButton optionConsecutiveChangeBtn;

    public GameObject objButtonEnhance;
    public GameObject objButtonEnhanceCash;
    public GameObject objButtonOK;
    

    public PlaySFX playSfx;

    /// <summary>
    /// Equipment before the upgrade, or the equipment whose option changed; the progress callbacks
    /// and the option-change buttons read it.
    /// </summary>
    private EquipmentInfo mEquipInfo = null;
    public EquipmentInfo EquipInfo { get { return mEquipInfo; } }
    private EquipmentData mEquipData = null;
    public EquipmentData EquipData { get { return mEquipData; } }

    /// <summary>
    /// Equipment after the upgrade; only ShowUpgraded sets it, and SetEnhancePrice and
    /// OnEndProgress read it.
    /// </summary>
    private EquipmentInfo mResultEquipInfo = null;
    public EquipmentInfo ResultEquipInfo { get { return mResultEquipInfo; } }
    private EquipmentData mResultEquipData = null;
    public EquipmentData ResultEquipData { get { return mResultEquipData; } }

    /// <summary>
    /// Stored by each Show call; OnEquipChangeOptionOk passes it back into ShowOptionChanged when
    /// it reopens the popup.
    /// </summary>
    private EquipUpgradeResult.OnDelegate mCloseDelegate = null;

    public UILabel priceLabel;

    /// <summary>
    /// Kept so that a reopened option-change result uses the same option group.
    /// </summary>
    private Ability mChangedAbility;

    /// <summary>
    /// Set by ShowUpgraded; OnEndProgress uses it to choose between swapping in the new icon and
    /// abilities or only enabling the buttons.
    /// </summary>
    private bool bChangedRank = false;

    private const float RANKUPSUCCESS_ANI_TIME = 3.0f;              // 포인트 성공 애니메이션 보여주는 시간

    /// <summary>
    /// Fires the close callback before hiding, so the callback still sees this popup's stored
    /// equipment.
    /// </summary>
    public void OnClickOK()
    {
        if (mCloseDelegate != null)
        {
            mCloseDelegate(this, false);
        }

        panel.gameObject.SetActive(false);

        base.Hide();
    }

    /// <summary>
    /// Back/cancel does nothing while the opening animation or the point gauge plays, so the reveal
    /// cannot be cut short; otherwise it acts like OK.
    /// </summary>
    public override void OnClickCancel()
    {
        if (popupAni != null && popupAni.isPlaying == true) return;
        if (progressPoint != null && progressPoint.IsPlaying == true) return;

        OnClickOK();
    }

    /// <summary>
    /// successType above 0 picks a numbered title, and above 1 also shows the multiplier. The popup
    /// is shown first, so if either equipment info or any data lookup is missing it returns with
    /// the popup open and its contents as they were.
    /// </summary>
    public void ShowUpgraded(int successType, float epMagnification, EquipmentInfo oldEquipInfo, EquipmentInfo resultEquipInfo, OnDelegate onCloseDelegate, bool bCash, bool bAuto, int upgradeTryCount)
    {
        base.Show();

        panel.gameObject.SetActive(true);

        if (playSfx != null) playSfx.Play();

        mCloseDelegate = onCloseDelegate;

        // old
        mEquipInfo = oldEquipInfo;
        if (mEquipInfo == null) return;
        mEquipData = Global.db.GetEquipmentData(oldEquipInfo.ItemId);
        if (mEquipData == null) return;

        // result
        mResultEquipInfo = resultEquipInfo;
        if (mResultEquipInfo == null) return;
        mResultEquipData = Global.db.GetEquipmentData(resultEquipInfo.ItemId);
        if (mResultEquipData == null) return;

        // Hides the option-change elements, because the same popup also shows option results.
        if (this.consecutiveResult)
        {
            this.consecutiveResult.SetActive(false);
        }

        if (this.buttonGroupChangeOptionRetry)
        {
            this.buttonGroupChangeOptionRetry.SetActive(false);
        }

        if (this.buttonGroupChangeOptionOk)
        {
            this.buttonGroupChangeOptionOk.SetActive(false);
        }

        if (labelTitle)
        {
            // 주의..PopupQueue에서 사용하기 때문에
            // 모든 Call할 때 Hide상태 => Show상태 순서가 맞아야 한다.
            // 그렇지 않으면 팝업이 쌓이게 된다.
            if (0 < successType)
            {
                labelTitle.text = Localization.Get(string.Format("RANK_UP_RESULT_{0}", successType));                
            }
            else
            {
                labelTitle.text = Localization.Get("LB_EQUIPUPGRADE_2");
            }
        }

        ItemData oldItemData = Global.db.GetItemData(mEquipData.equipItemId);
        if (oldItemData == null) return;
        ItemData resultItemData = Global.db.GetItemData(mResultEquipData.equipItemId);
        if (resultItemData == null) return;


        // For example, old rank 7 and result rank 8 set this to true; a failed try that stays at 7
        // sets it to false.
        bChangedRank = (mEquipData.equipRank != mResultEquipData.equipRank);

        // Decides whether the point gauge shows and whether the buttons start disabled.
        bool isSuccessAnimation = (epMagnification > 0.0f || mResultEquipData.IsRequiredPoint() == true); // 포인트가 필요 있거나 포인트 확률 성공시 일때

        // 포인트 애니메이션 성공일때 99강 장비에서 100강으로 변경되었으면 이전 장비로 보여준다.
        bool bRankUpSuccessIcon = (isSuccessAnimation == false || bChangedRank == false);
        // The result item is shown unless a point animation runs and the rank changed; in that
        // case OnEndProgress sets the result icon later.
        if ( bRankUpSuccessIcon == true)
        {
            EquipmentInfo.SetIcon(itemIcon, labelItemName, resultItemData, mResultEquipData.equipRank, Global.lobbyPreviewMgr.GetPreviewHeroInfo());
        }
        else
        {
            EquipmentInfo.SetIcon(itemIcon, labelItemName, oldItemData, mEquipData.equipRank, Global.lobbyPreviewMgr.GetPreviewHeroInfo());
        }


        // Three cases: with the rank unchanged, show the result abilities. With the rank changed
        // and a point animation, show the old ones until OnEndProgress. With the rank changed and
        // no animation, show the old-versus-new comparison at once.
        if ( bChangedRank == false )
        {
            defaultAbility.SetBaseData(ref resultItemData.abilities);
            randomAbility.SetRandomData(ref resultEquipInfo.randomOption.abilities);
        }
        else if( isSuccessAnimation == true)
        {
            defaultAbility.SetBaseData(ref oldItemData.abilities);
            randomAbility.SetRandomData(ref oldEquipInfo.randomOption.abilities);
        }
        else
        {
            defaultAbility.SetChangedData(oldItemData.abilities, resultItemData.abilities);
            randomAbility.SetRandomAbilityData(resultEquipInfo.randomOption, oldEquipInfo.randomOption.abilities);
        }


        if (rankUpPoint)
        {
            rankUpPoint.SetActive( isSuccessAnimation );
        }

        if (lbAddExpMulti && isSuccessAnimation)            // 포인트 장비일때만
        {
            // Only successType 2 or more shows the multiplier, for example 2 with epMagnification
            // 1.5 formats RANK_UP_MULTIPLE with 1.5; type 1 clears the text.
            if (1 < successType)
            {
                lbAddExpMulti.text = string.Format(Localization.Get("RANK_UP_MULTIPLE"), epMagnification);
            }
            else
            {
                lbAddExpMulti.text = string.Empty;
            }
        }

        if(null != lbUpgradeTryCount )                      // 연속강화 표기
        {
            // The counter appears only for auto upgrades with a positive try count.
            if( bAuto == true && 0 < upgradeTryCount )
            {
                lbUpgradeTryCount.text = string.Format(Localization.Get("POPUP_RANKUP_RESULT_COUNT"), upgradeTryCount);
                lbUpgradeTryCount.gameObject.SetActive(true);               
            }
            else
            {
                lbUpgradeTryCount.gameObject.SetActive(false);
            }            
        }

        if (lbPointPercent)
        {
            // At or above the max rank the gauge shows the max label; otherwise it shows the old
            // equipment's percent text.
            if (Global.constant.MaxEnchantEquipmentRank <= mResultEquipData.equipRank)
            {
                lbPointPercent.text = Localization.Get("RANK_UP_MAXGAGE");
            }
            else
            {
                lbPointPercent.text = oldEquipInfo.PointPercentString;
            }
        }

        SetRankUpSuccessResultEffect(false);            // 포인트 성공 이펙트 연출

        // 포인트 애니메이션이 성공일때만 포인트변경해준다
        if (progressPoint && isSuccessAnimation )
        {
            // 포인트 초기화에 필요한 변수들
            int minValue = mEquipData.equipRank;
            // Example: old rank -3 and result 2 give minValue 1; old and result both 7 keep 7.
            if (minValue < mResultEquipData.equipRank)
            {
                // Before 장비랭크가 -일 경우 
                // 포인트에 쓸 유틸리티 함수들이 모두 memGrade의 +값에서만 처리 되도록 되어있음
                // 포인트에서만 필요하기 때문에 resultItemData.equipRank - 1으로 수정
                minValue = mResultEquipData.equipRank - 1;
            }
            // Passes the old and result upgrade points and the max point, and registers this
            // popup's three callbacks.
            progressPoint.Show( minValue, mResultEquipData.equipRank, Global.constant.MaxEnchantEquipmentRank, mEquipInfo.UpgradePoint, mResultEquipInfo.UpgradePoint, EquipmentInfo.GetMaxUpgradePoint(), OnIncreaseIndex, GetMaxValue, OnEndProgress, true);
        }

        bool bMaxRank = (mResultEquipData.equipRank >= Global.constant.MaxEnchantEquipmentRank);

        SetEnhancePrice();

        // 다음 강화로 진행할 수 있는지 체크한다.
        EquipmentData nextEquipData = Global.db.GetEquipmentDataWithRank(mResultEquipData.equipItemId, mResultEquipData.equipRank + 1);

        // Exactly one button is active: OK for max rank or auto, or for cash when the next rank
        // needs points; Enhance for a coin upgrade; the cash enhance button otherwise.
        objButtonEnhance.SetActive(!bMaxRank && !bCash && !bAuto);
        objButtonEnhanceCash.SetActive(!bMaxRank && bCash && !nextEquipData.IsRequiredPoint() && !bAuto);
        objButtonOK.SetActive(bMaxRank || (bCash && nextEquipData.IsRequiredPoint()) || bAuto);

        // During a point animation the visible button starts disabled; OnIncreaseIndex or
        // OnEndProgress enables it.
        if (objButtonEnhance.activeSelf)
        {
            SetBunttonsEnable(objButtonEnhance, isSuccessAnimation == false);
        }
        if(objButtonOK.activeSelf)
        {
            SetBunttonsEnable(objButtonOK, isSuccessAnimation == false);
        }

        if (popupAni)
        {
            // While this plays, cancel and both enhance handlers ignore input.
            popupAni.Play("EquipUpgradePopUp");
        }
    }

    public void ShowTest()
    { 

    }

    /// <summary>
    /// Gauge callback; it ignores the index and returns the same max upgrade point for every step.
    /// </summary>
    public int GetMaxValue(int param1)
    {        
        return EquipmentInfo.GetMaxUpgradePoint();
    }

    /// <summary>
    /// Gauge callback; an index below the max rank shows RANK_UP_RESULT_4 and the max shows
    /// RANK_UP_RESULT_5. It then plays the success effect and enables all three button groups.
    /// </summary>
    public void OnIncreaseIndex(int curIdx)
    {
        if (lbRankUpresult)
        {
            if (Global.constant.MaxEnchantEquipmentRank > curIdx)
            {
                lbRankUpresult.text = Localization.Get("RANK_UP_RESULT_4");
            }
            else
            {
                lbRankUpresult.text = Localization.Get("RANK_UP_RESULT_5");
            }
        }


        // 만충시 강화버튼 활성화
        SetRankUpSuccessResultEffect(true);             // 포인트 성공 이펙트 연출

        SetBunttonsEnable(objButtonEnhance, true);
        SetBunttonsEnable(objButtonEnhanceCash, true);
        SetBunttonsEnable(objButtonOK, true);
    }

    /// <summary>
    /// Gauge end callback; if the rank changed it swaps the icon to the result item and shows the
    /// old-versus-new comparison, and otherwise it only enables the buttons.
    /// </summary>
    public void OnEndProgress()
    {
        if (bChangedRank)
        {
            ItemData resultItemData = Global.db.GetItemData(mResultEquipData.equipItemId);

            // 포인트 애님이션이 끝났을때 등급이 변경되었으면 icon을 변경해라
            EquipmentInfo.SetIcon(itemIcon, labelItemName, resultItemData, mResultEquipData.equipRank, Global.lobbyPreviewMgr.GetPreviewHeroInfo());

            ItemData oldItemData = Global.db.GetItemData(mEquipData.equipItemId);
            if (oldItemData == null) return;

            defaultAbility.SetChangedData(oldItemData.abilities, resultItemData.abilities);
            randomAbility.SetRandomAbilityData(ResultEquipInfo.randomOption, mEquipInfo.randomOption.abilities);
        }
        else
        {
            SetBunttonsEnable(objButtonEnhance, true);
            SetBunttonsEnable(objButtonEnhanceCash, true);
            SetBunttonsEnable(objButtonOK, true);
        }
    }

    void SetConsecurityTryCount(int n)
    {
        lbTryCount.text = string.Format(Localization.Get("POPUP_OPTION_CHANGE_COUNT"), n);
    }

    /// <summary>
    /// The result is consecutive when result.tryOption is not empty; otherwise one plain change
    /// result is shown.
    /// </summary>
    public void ShowOptionChanged(EquipmentInfo equipInfo, Ability changedAbility, EquipUpgradeResult.OnDelegate onCloseDelegate, bool retry, EquipOptionChangeResult result)
    {
        base.Show();

        Extensions.SetButtonText(this.optionConsecutiveChangeBtn, string.Format(Localization.Get("BTN_APPLY_OPTION_AUTO"), Global.constant.EquipOptionConsecutiveChangeCount));

        if (rankUpPoint)
        {
            rankUpPoint.SetActive(false);
        }


        SetRankUpSuccessResultEffect(false);                // 포인트 성공 이펙트 연출
        panel.gameObject.SetActive(true);

        if (playSfx != null) playSfx.Play();

        if (labelTitle)
        {
            labelTitle.text = Localization.Get("LB_EQUIPUPGRADE_3");
        }


        bool consecutive = !string.IsNullOrEmpty(result.tryOption);
        if (this.consecutiveResult)
        {
            this.consecutiveResult.SetActive(consecutive);
        }

        if (consecutive)
        {
            this.lbTargetAbility.text = string.Format("{0}{1}[-]", CommonColor.abilityRandom, Ability.GetTypeName(EquipChangeRandomOption.SELECTED_ABILITY));
            this.lbTargetRange.text = RandomOptionData.GetMinMaxValue(EquipChangeRandomOption.SELECTED_GROUPID, EquipChangeRandomOption.SELECTED_ABILITY);
            // The counter starts one below the configured count; for example, a count of 10 shows
            // 9, and UpdateConsecutiveResult lowers it for each replayed try.
            this.SetConsecurityTryCount(Global.constant.EquipOptionConsecutiveChangeCount - 1);
        }

        this.mChangedAbility = changedAbility;

        this.mCloseDelegate = onCloseDelegate;

        // old
        this.mEquipInfo = equipInfo;
        if (this.mEquipInfo == null) return;
        this.mEquipData = Global.db.GetEquipmentData(equipInfo.ItemId);
        if (this.mEquipData == null)
        {
            return;
        }

        ItemData oldItemData = Global.db.GetItemData(equipInfo.ItemId);
        if (oldItemData == null) return;

        EquipmentInfo.SetIcon(this.itemIcon, this.labelItemName, oldItemData, this.mEquipData.equipRank, Global.lobbyPreviewMgr.GetPreviewHeroInfo());

        if( priceLabel )
        {
            // The price shown is that of the currently selected option index.
            EquipmentData mEquipData = Global.db.FindEquipmentDataWithOptionIndex(mEquipInfo.ItemId, EquipChangeRandomOption.SELECTED_OPTION_INDEX);
            if (mEquipData != null) priceLabel.text = CommonUtil.GetRequiredCoin(mEquipData.optionChangePrice);
        }

        List<Ability> abilities = oldItemData.abilities;
        this.defaultAbility.SetData(ref abilities, true);
        this.randomAbility.SetChangedRandomAbilityData(equipInfo.randomOption, changedAbility.RandOptionGroupId);

        // Every button group starts hidden; in the consecutive case UpdateConsecutiveResult shows
        // the OK or retry group when it ends.
        this.objButtonEnhance.SetActive(false);
        this.objButtonEnhanceCash.SetActive(false);
        this.objButtonOK.SetActive(false);
        if (this.buttonGroup2)
        {
            this.buttonGroup2.SetActive(false);
        }
        if (this.buttonGroupChangeOptionRetry)
        {
            this.buttonGroupChangeOptionRetry.SetActive(false);
        }
        if (this.buttonGroupChangeOptionOk)
        {
            this.buttonGroupChangeOptionOk.SetActive(false);
        }

        // Rewinds and stops the OK stamp and makes its sprite transparent, so a mark from an
        // earlier run does not show.
        if (this.consecutiveResultOk)
        {
            this.consecutiveResultOk.Rewind();
            this.consecutiveResultOk.Stop();

            UISprite okSprite = this.consecutiveResultOk.gameObject.GetComponent<UISprite>();
            if (okSprite != null)
            {
                okSprite.alpha = 0f;
            }
        }

        if (lbUpgradeTryCount != null)
        {
            lbUpgradeTryCount.gameObject.SetActive(false);
        }

        if (consecutive)
        {
            if (popupAni)
            {
                popupAni.Play("EquipUpgradePopUp04");
            }

            this.StartCoroutine(this.UpdateConsecutiveResult(result, changedAbility.RandOptionGroupId));
        }
        else
        {
            if (popupAni)
            {
                popupAni.Play("EquipUpgradePopUp02");
            }
        }
    }

    /// <summary>
    /// Waits for the opening animation to end, then replays tries 1 to tryCount-1 from the
    /// comma-separated tryOption, one per second. For example, tryCount 3 replays tokens 1 and 2,
    /// and the counter goes 8 then 7 for a count of 10.
    /// </summary>
    IEnumerator UpdateConsecutiveResult(EquipOptionChangeResult result, int randOptionGroupId)
    {
        Global.audioMgr.PlaySFX("ui_result_iso", 2.5f);

        while (popupAni.IsPlaying("EquipUpgradePopUp04"))
        {
            yield return null;
        }

        bool ok = false;

        string[] tryOptionTokens = result.tryOption.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);

        int len = tryOptionTokens.Length;

        string lastOption = tryOptionTokens[len-1];

        Ability lastAbility = RandomOption.ReadNewAbility(lastOption);

        // Success depends only on whether the last try's ability is the one the player selected.
        if(lastAbility.Id == EquipChangeRandomOption.SELECTED_ABILITY)
        {
            ok = true;
        }

        int totalTryCount = Global.constant.EquipOptionConsecutiveChangeCount - 1;
        
        for (int i = 1; i < result.tryCount; ++i )
        {
            this.mEquipInfo.randomOption.ReadTryOption(result.option, lastOption, tryOptionTokens[i]);

            this.SetConsecurityTryCount (totalTryCount - i);

            this.randomAbility.SetChangedRandomAbilityData(this.mEquipInfo.randomOption, randOptionGroupId);

            // Stopping first makes the change animation restart on every step.
            popupAni.Stop();

            popupAni.Play("EquipChangeOption");

            Global.audioMgr.PlaySFX("ui_result_iso", 0.3f);

            yield return new WaitForSeconds(1.0f);
        }

        // On success it plays the OK stamp and sound and waits half a second before the OK group
        // appears; otherwise the retry group appears at once.
        if (ok)
        {
            this.consecutiveResultOk.Rewind();
            this.consecutiveResultOk.Play();

            Global.audioMgr.PlaySFX("ui_result_cooperative");

            yield return new WaitForSeconds(0.5f);

            if (this.buttonGroupChangeOptionOk)
            {
                this.buttonGroupChangeOptionOk.SetActive(true);
            }
        }
        else
        {
            if (this.buttonGroupChangeOptionRetry)
            {
                this.buttonGroupChangeOptionRetry.SetActive(true);
            }
        }
    }

    void NextTutorial()
    {
        Global.Tutorial.UI.Next(true);
    }

    /// <summary>
    /// Checks coins against the selected option's change price, which is multiplied by the
    /// consecutive count when consecutive is true. For example, 1000 and a count of 10 need 10000.
    /// When coins are short it offers the gold shop and returns false; if no data is found it
    /// returns true.
    /// </summary>
    bool CheckCondition(bool consecutive = false)
    {
        EquipmentData mEquipData = Global.db.FindEquipmentDataWithOptionIndex(mEquipInfo.ItemId, EquipChangeRandomOption.SELECTED_OPTION_INDEX);

        if (mEquipData != null)
        {
            int price = mEquipData.optionChangePrice;

            if (consecutive)
            {
                price *= Global.constant.EquipOptionConsecutiveChangeCount;
            }

            if (price > Global.me.Coin)
            {
                Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), () =>
                {
                    Hide();
                    Global.sceneMgr.MoveToGoldShop();
                });

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sends a consecutive change request aiming at the selected ability, but only after the coin
    /// check and only when an option group is selected.
    /// </summary>
    public void OnClickRetryConsecutiveChangeOption()
    {
        if (this.CheckCondition(true) == false)
        {
            return ;
        }

        if (EquipChangeRandomOption.SELECTED_GROUPID > 0)
        {
            EquipmentData mEquipData = Global.db.FindEquipmentDataWithOptionIndex(mEquipInfo.ItemId, EquipChangeRandomOption.SELECTED_OPTION_INDEX);
            if (mEquipData != null) Global.packetTransfer.EquipChangeOption(this.gameObject, this.mEquipData, EquipChangeRandomOption.SELECTED_GROUPID, true, EquipChangeRandomOption.SELECTED_ABILITY);
        }
    }

    /// <summary>
    /// Single change with no target ability; it needs a selected group and enough coins for one
    /// change.
    /// </summary>
    public void OnClickDoChangeOptionAgain()
    {
        if (this.CheckCondition() == false)
        {
            return;
        }

        if (EquipChangeRandomOption.SELECTED_GROUPID > 0)
        {
            Global.packetTransfer.EquipChangeOption(this.gameObject, this.mEquipData, EquipChangeRandomOption.SELECTED_GROUPID, false, ABILITY.None);
        }
    }

    /// <summary>
    /// Applies the new option to the stored equipment and logs the old and new option strings. It
    /// then hides and reopens the popup with the same ability and close callback.
    /// </summary>
    public void OnEquipChangeOptionOk(EquipOptionChangeResult result)
    {
        if (this.mEquipInfo == null)
        {
            return;
        }

        // Snapshot taken before the option is changed, so the log gets the old option string.
        EquipmentInfo oldInfo = this.mEquipInfo.Copy(true);

        if (string.IsNullOrEmpty(result.tryOption))
        {
            this.mEquipInfo.randomOption.ReadOption(result.option);
        }
        else
        {
            // For a consecutive result, the stored equipment gets the first try token.
            this.mEquipInfo.randomOption.ReadTryOption(result.option, result.tryOption, 0);
        }

        Global.nmlog.EquipChangeOption(this.mEquipData, oldInfo.randomOption.GetOptionAsString(), this.mEquipInfo.randomOption.GetOptionAsString());

		// Hide comes before ShowOptionChanged to keep the hide-then-show order noted in
		// ShowUpgraded.
		this.Hide();

        this.ShowOptionChanged(this.mEquipInfo, this.mChangedAbility, this.mCloseDelegate, true, result);
    }

    /// <summary>
    /// Requests another upgrade without hiding; input is ignored while an animation or the gauge
    /// plays.
    /// </summary>
    public void OnEquipEnhanceOK()
    {
        if (popupAni != null && popupAni.isPlaying == true) return;
        if (progressPoint != null && progressPoint.IsPlaying == true) return;

        if (mCloseDelegate != null)
        {
            mCloseDelegate(this, true);
        }
    }

    public void OnEquipCashEnhanceOK()
    {
        if (popupAni != null && popupAni.isPlaying == true) return;
        if (progressPoint != null && progressPoint.IsPlaying == true) return;
        if (mCloseDelegate != null)
        {
            mCloseDelegate(this, true);
        }
    }

    /// <summary>
    /// The coin price comes from the next rank's data and the cash price from the result rank's own
    /// rankUpCashPrice.
    /// </summary>
    void SetEnhancePrice()
    {
        if (mResultEquipData == null) return;

        if (lbEnhancePrice)
        {
            EquipmentData nextEquipData = Global.db.GetNextRankEquipmentData(mResultEquipData.equipItemId);
            if (nextEquipData != null)
            {
                lbEnhancePrice.text = CommonUtil.GetRequiredCoin(nextEquipData.rankUpPrice);
            }
        }

        if (lbEnhanceCash)
        {
            lbEnhanceCash.text = CommonUtil.GetRequiredCash(mResultEquipData.rankUpCashPrice);
        }
    }

    /// <summary>
    /// Turns off the success effect and recalculates both prices.
    /// </summary>
    public void Refresh()
    {
        SetRankUpSuccessResultEffect(false);    // 포인트 애니메이션이 성공했을때 연출 하기 때문에 비활성화 해준다..

        SetEnhancePrice();
    }

    /// <summary>
    /// Only buttons on active objects are affected, because GetComponentsInChildren is called
    /// without includeInactive.
    /// </summary>
    void SetBunttonsEnable(GameObject Obj, bool enable)
    {
        UIButton[] childList = Obj.GetComponentsInChildren<UIButton>();

        for(int i = 0; i < childList.Length; ++i)
        {
            if (childList[i] != null)
            {
                childList[i].isEnabled = enable;
            }
        }
    }

    // 포인트 강화 성공 이펙트 끝나고 마무리
    IEnumerator EndRankUpSuccessResultEffect()
    {
        yield return new WaitForSeconds(RANKUPSUCCESS_ANI_TIME);

        // Back cancel comes back only after the fixed effect time.
        SetEnabledBackButtonCancel(true);

        RankUpSuccessResult.SetActive(false);
    }

    // 포인트 강화 성공 이펙트
    // 재생 중에는 뒤로가기 취소를 막고, 재생이 끝나면 이펙트를 끄고 다시 허용한다
    void SetRankUpSuccessResultEffect(bool visible)
    {
        // Without an effect object nothing changes, and back cancel stays as it was.
        if (RankUpSuccessResult == null) return;

        RankUpSuccessResult.SetActive(visible);
        if (visible == true)
        {
            SetEnabledBackButtonCancel(false);
            StartCoroutine("EndRankUpSuccessResultEffect");
        }
    }
}
