/*
 * Lets the player place owned materials into a fixed set of material slots and convert them on the
 * server into rewards from the day's random pick list, on a Biometrics or a Nornstone tab. Rows of
 * the owned-items scroll call OnClickMyItemSlot, which fills an empty material slot and counts the
 * item in listSelectedItem; material slots call OnClickMaterialSlot to take one back. Convert
 * buttons are enabled only when no material slot is empty and the button's daily-limit, material
 * and antimatter checks pass. Convert spreads the needed amount over the owned stacks of the
 * selected ids and sends it as isn-count strings. ConvertMachineOk then shows the rewards and
 * resets the selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldLabConverterPanel : MonoBehaviour
{
    public UILabel lbRemainTime;
    public UIReuseScrollView scrollVIewResultBiometrics;
    public UIReuseScrollView scrollViewMyBiometrics;    
    public UILabel lbDayLimit;
    public GameObject objNoBiometrics;
    public UIToggle[] tabs;
    public UILabel lbOutputItemGroupName;
    
    public UILabel lbMachineDesc;
    public UILabel lbSelectInputItemDesc;
    public UILabel lbNoInputItem;


    /// <summary>
    /// Random pick id of today's conversion for the current tab, set in UpdateResultBiometrics;
    /// Convert sends nothing while it is zero or below.
    /// </summary>
    int pickId;
    public List<ShieldLabConvertMaterialSlot> listMaterialSlot = new List<ShieldLabConvertMaterialSlot>();
    public ConvertButton[] convertButtons;

    /// <summary>
    /// Maps each item id to the number of material slots holding that item; an entry is removed
    /// when its count drops to zero.
    /// </summary>
    Dictionary<int, int> listSelectedItem = new Dictionary<int, int>();
    /// <summary>
    /// Stacks and counts of the last conversion request; ConvertMachineOk passes the list to
    /// ParseConvertResult and to logging, then clears it.
    /// </summary>
    List<MyItem> listMaterialItem = new List<MyItem>();
    List<MyItem> listMyBioMetrics = new List<MyItem>();

    /// <summary>
    /// Daily conversion limit of the current tab, set in ChangeTab and printed by
    /// UpdateDayLimitCount.
    /// </summary>
    int limitCount;
    /// <summary>
    /// Show sets this after SetActive, so the OnEnable raised by that call still sees the previous
    /// value.
    /// </summary>
    bool isShow;
    public SHIELDCONVERTER_TYPE currentConvertType = SHIELDCONVERTER_TYPE.Biometrics;

    #region 시작
    void Start()
    {
        // Listens for the day change so the pick list and the remaining count follow the new day.
        Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, gameObject, "OnDayChanged", 9999999);
    }


    void OnDayChanged()
    {
        UpdateResultBiometrics();
        UpdateDayLimitCount();
    }
    void Init()
    {
        listSelectedItem.Clear();

        for (int i = 0; i < listMaterialSlot.Count; ++i)
        {
            listMaterialSlot[i].Init(null, SHIELDCONVERTER_TYPE.None);
        }

        InitConvertButtons(currentConvertType);
    }

    void ChangeTab(SHIELDCONVERTER_TYPE convertType)
    {
        // currentConvertType is set first because Init, the list refreshes and the labels all read
        // it; the toggle index passed is the enum value minus one.
        currentConvertType = convertType;

        CommonUtil.ResetToggles(gameObject, (int)currentConvertType - 1);
        Init();
        RefreshMyBiometricsList(true);
        UpdateResultBiometrics();

        UpdateLabels();
        // limitCount must be set before UpdateDayLimitCount prints it.
        limitCount = Global.me.shieldLabInfo.GetConvertData(currentConvertType).convertCount;
        UpdateDayLimitCount();
    }

    #endregion



    public void Show(bool show)
    {
        gameObject.SetActive(show);

        isShow = show;
        if (false == show)
            return;

        // Each show opens on the Biometrics tab with an empty selection.
        ChangeTab(SHIELDCONVERTER_TYPE.Biometrics);

        var e = new CustomEventObj(CUSTOM_EVENT.SHIELD_LAB_USE_EQUIP_CHANGED, null, null);
        e.arguments.Add("name", 3); // 생체석 추출, 0..n 은 HERO
        Global.Event.dispatchEvent(e);
    }

    /// <summary>
    /// Restarts the midnight countdown on each activation; when the panel was already shown, the
    /// owned list is refreshed and keeps its scroll position.
    /// </summary>
    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine("UpdateTimer");

        if (isShow)
            RefreshMyBiometricsList(false);
    }
    #region 데이터 갱신
    void RefreshMyBiometricsList(bool clearPosition)
    {
        listMyBioMetrics.Clear();
        Global.me.shieldLabInfo.GetConvertMaterialList(currentConvertType, ref listMyBioMetrics);

        //메세지
        if (objNoBiometrics)
            objNoBiometrics.SetActive(listMyBioMetrics.Count == 0);

        // Position and head index are read before RemoveAll so that a refresh with clearPosition
        // false can scroll back to where the player was.
        float x = null != scrollViewMyBiometrics ? scrollViewMyBiometrics.LocalPosition.x : 0f;
        int idx = null != scrollViewMyBiometrics ? scrollViewMyBiometrics.HeadIndex : 0;
        scrollViewMyBiometrics.RemoveAll();


        this.scrollViewMyBiometrics.Init(listMyBioMetrics.Count, (item, index) =>
        {
            var slot = item.GetContent<ConverterBiometricsSlot>();
            // A row is marked selected when its item id has an entry in listSelectedItem.
            if (slot)
                slot.Init(this, listMyBioMetrics[index], IsSelectedItem(listMyBioMetrics[index].itemId), currentConvertType);
        });

        if (false == clearPosition)
            scrollViewMyBiometrics.MoveByIndex(idx, x);
    }


    void UpdateResultBiometrics()
    {
        scrollVIewResultBiometrics.RemoveAll();

        // Without a pick id for today, the result view stays empty.
        pickId = Global.me.shieldLabInfo.GetTodayConvertRandomPickId(currentConvertType);
        if (pickId > 0)
        {
            List<RewardData> itemList = Global.db.GetRandomPickList(pickId);
            if (null != itemList)
            {
                // Nornstone results are centred in the view; others are aligned left.
                if(currentConvertType == SHIELDCONVERTER_TYPE.Nornstone)
                {
                    scrollVIewResultBiometrics.contentPivot = UIWidget.Pivot.Center;                    
                }
                else
                {
                    scrollVIewResultBiometrics.contentPivot = UIWidget.Pivot.Left;
                }
                scrollVIewResultBiometrics.Init(itemList.Count, (item, index) =>
                {
                    int id = itemList[index].value;
                    var slot = item.GetContent<ConverterResultBiometricsSlot>();
                    slot.Init(id, currentConvertType);
                });                
            }
        }
    }

    void UpdateDayLimitCount()
    {
        if (lbDayLimit)
        {
            // Shows remaining over limit; for example, a limit of 5 with 2 used prints "3 / 5".
            lbDayLimit.text = string.Format("{0} / {1}", limitCount - Global.me.shieldLabInfo.convertCount, limitCount);
        }
    }

    void UpdateLabels()
    {
        switch(currentConvertType)
        {
            case SHIELDCONVERTER_TYPE.Biometrics: 
            {
                lbMachineDesc.text = Localization.Get("MACHINE_BIOMETRICS_DESC");
                lbSelectInputItemDesc.text = Localization.Get("MACHINE_BIOMETRICS_SELECT_BIOMETRICS");
                lbNoInputItem.text = Localization.Get("MACHINE_BIOMETRICS_NO_BIOMETRICS");
                // The key suffix is dayOfWeek minus one; for example, a dayOfWeek of 3 gives
                // LAB_BIOMETRICS_2.
                lbOutputItemGroupName.text = Localization.Get(string.Format("LAB_BIOMETRICS_{0}",Global.me.dayOfWeek-1));                                   
            }
            break;
            case SHIELDCONVERTER_TYPE.Nornstone:
            {
                lbMachineDesc.text = Localization.Get("MACHINE_NORNSTONE_MAIN");
                lbSelectInputItemDesc.text = Localization.Get("MACHINE_SELECT_NORNSTONE");
                lbNoInputItem.text = Localization.Get("MACHINE_BIOMETRICS_NO_NORNSTONE");
                lbOutputItemGroupName.text = Localization.Get(string.Format("LAB_NORNSTONE_{0}",Global.me.dayOfWeek-1));                                                             
            }
            break;
        }
    }
    #endregion

    #region 타이머
    /// <summary>
    /// Updates the time remaining until next midnight once a second while the panel is active.
    /// </summary>
    IEnumerator UpdateTimer()
    {
        WaitForSeconds w = new WaitForSeconds(1f);

        while (true)
        {
            if (lbRemainTime)
            {
                lbRemainTime.text = Global.timerManager.GetNextMidnightRemainTimeString();
            }

            yield return w;
        }
    }
    #endregion

    #region 버튼이벤트

    /// <summary>
    /// The three buttons map to convertButtons indices 0, 1 and 2.
    /// </summary>
    public void OnClickConvert1()
    {
        Convert(0);
    }

    public void OnClickConvert2()
    {
        Convert(1);
    }
    public void OnClickConvert3()
    {
        Convert(2);
    }

    public void OnClickTabBioMetrics()
    {
        ChangeTab(SHIELDCONVERTER_TYPE.Biometrics);
    }

    public void OnClickTabNornStone()
    {
        ChangeTab(SHIELDCONVERTER_TYPE.Nornstone);
    }

    #endregion    
    /// <summary>
    /// Removes the first entry with the given isn; it is not called inside this class.
    /// </summary>
    void RemoveMyBioMetricsInList(long isn)
    {
        for (int i = 0; i < listMyBioMetrics.Count; ++i)
        {
            if (listMyBioMetrics[i].isn == isn)
            {
                listMyBioMetrics.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 뽑기 후 결과를 보여준다.
    /// </summary>
    void ConvertMachineOk(string result)
    {
        List<RewardData> rewardList = new List<RewardData>();
        // ParseConvertResult fills rewardList and may change listMaterialItem through the ref
        // parameters.
        Global.me.shieldLabInfo.ParseConvertResult(result, ref listMaterialItem, ref rewardList);

        // 결과화면
        if (rewardList.Count > 0)
        {
            // The owned list is refreshed when a reward popup closes, through OnCloseRewardPopup,
            // rather than right away.
            if (rewardList.Count == 1)
            {
                ItemRewardPopup.Show(Localization.Get("POPUP_MACHINE_BIOMETRICS_CONVERT_COMPLETE")
                                    , rewardList[0]
                                    , rewardList[0].option > 0 ? Localization.Get("MAIL_8") : string.Empty
                                    , OnCloseRewardPopup
                                    , "ItemRewardPopUpBioMetricsConvert"
                                    );
            }
            else
            {
                // The close delegate is set before Show so that closing the package popup also
                // refreshes the owned list.
                AbstractSigletonUI<PackageItemRewardPopup>.instance.SetOnCloseDelegate(OnCloseRewardPopup);
                PackageItemRewardPopup.Show(rewardList, null, null);
            }
        }

        // 뽑기 카운트
        UpdateDayLimitCount();

        // 선택했던 재료는 초기화
        Init();

        // Logging runs before listMaterialItem is cleared because it reads the materials that were
        // sent.
        Global.nmlog.HeroMapConvert(listMaterialItem, rewardList);        
        listMaterialItem.Clear();
    }

    void OnCloseRewardPopup()
    {
        // 새로 갱신
        RefreshMyBiometricsList(false);
    }

    /// <summary>
    /// Two result codes show a failure popup whose OK reloads today's result list through
    /// UpdateResultBiometrics; any other code goes to PacketErrorcode.
    /// </summary>
    void ConvertMachineFail(string result)
    {
        if ("W0180043" == result ||
            "W0180044" == result)
        {
            Global.popup.ShowOk(Localization.Get("POPUP_MACHINE_BIOMETRICS_CONVERT_FAIL"), Localization.Get("POPUP_MACHINE_BIOMETRICS_CONVERT_FAIL_DESC"), gameObject, "UpdateResultBiometrics");
        }
        else
        {
            PacketErrorcode.Show(result);
        }
    }

    #region 재료슬롯(MyBioMetric Slot) 선택
    /// <summary>
    /// Called by a material slot before it clears itself. It takes one count of the item back; at
    /// zero the id leaves listSelectedItem and its row in the owned list is deselected. A slot is
    /// now empty, so every convert button is disabled.
    /// </summary>
    public void OnClickMaterialSlot(int itemId)
    {
        if (itemId == 0)
            return;

        if (false == listSelectedItem.ContainsKey(itemId))
            return;

            
        --listSelectedItem[itemId];

        // 0이면 제거               
        if (listSelectedItem[itemId] == 0)
        {            
            listSelectedItem.Remove(itemId);

            for (int i = 0; i < scrollViewMyBiometrics.ItemCount; ++i)
            {
                UIListItem item = scrollViewMyBiometrics.GetItem(i);
                if (null != item)
                {
                    ConverterBiometricsSlot slotC = item.GetContent<ConverterBiometricsSlot>();
                    if (null != slotC)
                    {
                        if (itemId == slotC.ItemId)
                        {
                            slotC.Select(false);
                            break;
                        }
                    }
                }
            }
        }


        // 뽑기 활성화 버튼 처리
        EnableConvertButtons(false);
    }

    #endregion

    // MyBioMetricsSlot 진입
    // 선택되있는지 체크
    // MyBioMetricsSlot에서서 호출
    bool IsSelectedItem(int itemId)
    {
        return listSelectedItem.ContainsKey(itemId);
    }


    /// <summary>
    /// Returns the first slot with ItemId zero, or null when all slots are filled; Convert requires
    /// the null result.
    /// </summary>
    ShieldLabConvertMaterialSlot GetEmptySlot()
    {
        for (int i = 0; i < listMaterialSlot.Count; ++i)
        {
            if (listMaterialSlot[i].ItemId == 0)
            {                
                return listMaterialSlot[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 뽑기 재료(내 보유 아이템 슬롯) 선택
    /// </summary>
    public bool OnClickMyItemSlot(ItemData itemData)  // MyBioMetricsSlot에서 호출
    {
        // Places one more unit only when an empty slot exists and fewer slots hold this item than
        // the inventory count. For example, with 2 owned and 2 placed, a third is refused. Returns
        // whether a slot was filled.
        int itemId = itemData.itemID;

        var slot = GetEmptySlot();        
        if (null != slot)
        {
            int count = 0;
                
            if (listSelectedItem.ContainsKey(itemId))
                count = listSelectedItem[itemId];
            else
                listSelectedItem.Add(itemId, 0);
			int controlCount = Global.me.inventory.GetItemCount (itemId);
			if (count < controlCount) {
                listSelectedItem[itemId]++;
				slot.Init(itemData, currentConvertType);

                // 뽑기 활성화 버튼 처리
                EnableConvertButtons(true);

                return true;
			}
        }

        // 뽑기 활성화 버튼 처리
        EnableConvertButtons(true);

        return false;
    }    

    /// <summary>
    /// One convert button with its labels. convertCount is the number of conversions the button
    /// runs at once, and it scales both the button's material need and its price.
    /// </summary>
    [System.Serializable]
    public class ConvertButton
    {
        public UIButton btnConvert;
        public UILabel lbConvert;
        public UILabel lbPrice;
        public GameObject alarm;

        // 1회에 소모하는 생체석 갯수
        public int convertCount;

        int price;
        SHIELDCONVERTER_TYPE convertType;

        // 초기화
        public void Init(SHIELDCONVERTER_TYPE convertType)
        {
            this.convertType = convertType;

            lbConvert.text = string.Format(Localization.Get("MACHINE_BTN_BIOMETRICS_2"), convertCount);

            // Price is the per-conversion antimatter times convertCount; for example, 100
            // antimatter with a count of 3 gives 300.
            price = Global.me.shieldLabInfo.GetConvertData(convertType).antimatter * convertCount;
            lbPrice.text = CommonUtil.GetRequiredAntimatter(price);            
        }

        public void EnableButton(bool enable)
        {
            btnConvert.isEnabled = enable;
        }

        public void EnableAlarm(bool enable)
        {
            alarm.SetActive(enable);
        }

        /// <summary>
        /// Checks the daily remaining conversions, then the material count (convertCount times
        /// MATERIAL_COUNT_FOR_CONVERT), then antimatter. It returns at the first check that fails,
        /// so with showPopup only that failure's popup appears.
        /// </summary>
        public bool IsEnableConvert(int materialCount, bool showPopup = false)
        {
            // 뽑기의 수량을 검사한다.
            int limitCount = Global.me.shieldLabInfo.GetConvertData(convertType).convertCount;
            int remainCount = limitCount - Global.me.shieldLabInfo.convertCount;
            // ConvertCount만큼 뽑기가 가능할 수 있는지 리턴
            if (remainCount < convertCount)
            {
                if (showPopup)
                    Global.popup.ShowOk(Localization.Get("LAB_BIOMETRICS_ALERT_03"));
                return false;
            }

            // 수량확인
            // 먼저 뽑기에 필요한 재료가 충분한지 검사한다.
            if (materialCount < convertCount * Global.me.shieldLabInfo.MATERIAL_COUNT_FOR_CONVERT)
            {
                if (convertType == SHIELDCONVERTER_TYPE.Biometrics)
                {
                    if (showPopup)
                        Global.popup.ShowOk(Localization.Get("LAB_BIOMETRICS_ALERT_02"));
                }
                else if (convertType == SHIELDCONVERTER_TYPE.Nornstone)
                {
                    if (showPopup)
                        Global.popup.ShowOk(Localization.Get("LAB_BIOMETRICS_ALERT_04"));
                }
                else
                {
                }

                return false;
            }

            // 비용확인
            if (Global.me.shieldLabInfo.Antimatter < price)
            {
                if (showPopup)
                    Global.popup.ShowOk(Localization.Get("LAB_BIOMETRICS_ALERT_01"));
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Refreshes each button's label and price for the tab and leaves it disabled with no alarm
    /// until materials are placed.
    /// </summary>
    void InitConvertButtons(SHIELDCONVERTER_TYPE convertType)
    {
        if (null == convertButtons)
            return;

        for (int i = 0, iMax = convertButtons.Length; i < iMax; ++i)
        {
            ConvertButton btn = convertButtons[i];
            if (null == btn)
                continue;

            btn.Init(convertType);
            btn.EnableButton(false);
            btn.EnableAlarm(false);
        }
    }

    /// <summary>
    /// enable acts only as a gate: a button is enabled when enable is true, no material slot is
    /// empty, and the button's own checks pass for the selected material count.
    /// </summary>
    void EnableConvertButtons(bool enable)
    {
        if (null == convertButtons)
            return;

        List<MyItem> result = null;
        int selectCount = GetSelectedMaterialCount(out result);
        bool bExistEmptySlot = null != GetEmptySlot();

        for (int i = 0, iMax = convertButtons.Length; i < iMax; ++i)
        {
            ConvertButton btn = convertButtons[i];
            if (null == btn)
                continue;

            btn.EnableButton(enable && bExistEmptySlot == false && btn.IsEnableConvert(selectCount, false));
        }
    }

    /// <summary>
    /// Runs only for a valid button index with every material slot filled; the popup version of the
    /// checks then decides whether the request goes out.
    /// </summary>
    void Convert(int index)
    {
        if (false == convertButtons.Valid(index))
            return;

        if (null != GetEmptySlot())
            return;

        ConvertButton btn = convertButtons[index];
        if (null == btn)
            return;

        // 아이템을 가져오고
        List<MyItem> result = null;
        int selectCount = GetSelectedMaterialCount(out result);
        // resultCount is the number of inventory stacks found for the selected ids, not the number
        // of slots.
        int resultCount = result.Count;

        // 유효한지 체크
        if (false == btn.IsEnableConvert(selectCount, true))
            return;

        // 나누는 단위만큼 증감하여 저장하기
        int needCount = btn.convertCount * Global.me.shieldLabInfo.MATERIAL_COUNT_FOR_CONVERT;
        // The needed amount is first split evenly over the stacks, and mod holds what is still to
        // place. Example: a need of 10 over stacks of 2, 5 and 8 gives 3 each with mod 1. The
        // first stack can give only 2, which raises mod to 2; the second takes that and gives 5,
        // bringing mod to 0; the third gives 3, for a total of 10.
        int divideCount = needCount / resultCount;        
        int mod = needCount % resultCount;

        // 총 2회 반복한다.
        // 1회차에는 선택한 재료들의 개수를 살펴 배분한다.
        // 2회차에는 1회차에서 재료가 턱없이 부족한경우 처리할 수 있도록한다.
        listMaterialItem.Clear();
        int cmdSendCount = 2;
        // A second pass runs only when mod is still above zero, letting stacks already in
        // listMaterialItem take more, up to what they hold.
        while (cmdSendCount-- > 0)
        {
            for (int i = 0; i < resultCount; ++i)
            {
                MyItem itm = result[i];
                if (null == itm || itm.itemCount <= 0)
                    continue;

                MyItem item = listMaterialItem.Find((d) => { return (d.isn == itm.isn); });
                if (null == item)
                {
                    // Each stack gives its even share, at most what it holds; the part it cannot
                    // give is added to mod for later stacks.
                    int safeCnt = Mathf.Min(divideCount, itm.itemCount);
                    mod += divideCount - safeCnt;
                    item = itm.Copy(true);
                    item.itemCount = safeCnt;
                    listMaterialItem.Add(item);                    
                }
                
                int itemCount = item.itemCount;
                if (mod > 0)
                {
                    // A stack takes as much of mod as it still holds, at least one, and mod falls
                    // by what it added.
                    int safeCnt = Mathf.Max(Mathf.Min(itemCount + mod, itm.itemCount), 1);
                    mod -= safeCnt - itemCount;
                    itemCount = safeCnt;

                    item.itemCount = itemCount;
                }
            }
            if (mod == 0)
                break;
        }

        // Each stack with a positive count becomes an isn-count string for the request.
        List<string> str = new List<string>();
        for (int i = 0, iMax = listMaterialItem.Count; i < iMax; ++i)
        {
            MyItem item = listMaterialItem[i];
            if (null == item || item.itemCount <= 0)
                continue;

            str.Add( string.Format("{0}-{1}", item.isn, item.itemCount) );
        }

        if (str.Count > 0)
        {
            // Nothing is sent without a pick id for today.
            if(pickId > 0)
                Global.packetTransfer.ConvertMachine(gameObject, pickId, str, (int)currentConvertType);
        }        
    }

    #region 아이템선택 갯수 계산

    /// <summary>
    /// Collects the inventory stacks of each selected item id into myItems and sums their positive
    /// counts, so the total covers every owned unit of those ids.
    /// </summary>
    int GetSelectedMaterialCount(out List<MyItem> myItems)
    {
        myItems = new List<MyItem>();

        // 배열에 넣기
        Dictionary<int, int>.Enumerator e = listSelectedItem.GetEnumerator();
        while (e.MoveNext())
        {
            int itemId = e.Current.Key;
            Global.me.inventory.GetItemListWithItemId(ref myItems, itemId);
        }

        // 갯수계산
        int count = 0;
        for (int i = 0, iMax = myItems.Count; i < iMax; ++i)
        {
            MyItem item = myItems[i];
            if (null == item || item.itemCount <= 0)
                continue;

            count += item.itemCount;
        }

        return count;
    }
    #endregion
}
