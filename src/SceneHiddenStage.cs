/*
 * Lists the player's hidden stages (the dimension rift list) in a reusable scroll view with VIP
 * info and a countdown to the next midnight reset. UpdateList either asks the server for the list
 * or rebuilds it from cached data. During the early hidden-stage tutorial it shows only the
 * tutorial entry. ListHiddenStageSuccess and the HIDDENSTAGELIST_UPDATED event both rebuild
 * through updateList, which filters the entries and goes through InitScrollView, where Sort runs.
 * The tutorial callbacks find buttons in the built scroll items, so they rely on the list having
 * been built first.
 */
using System.Collections.Generic;
using System.Text;

public class SceneHiddenStage : SceneBase<SceneHiddenStage>
{
    /// <summary>
    /// Tutorial UI step up to which the list stays in tutorial mode and the server is not asked.
    /// </summary>
    private const int StepHiddenStageTutorialStart = 4605;

    public UIReuseScrollView scrollView;
    public UnityEngine.GameObject[] sortTimeIcons;
    public UnityEngine.GameObject vipBenefit;
    public UnityEngine.GameObject vipIcon;
    public UILabel leftDimensionRiftEncounters;
    public UILabel resetTimeLabel;

    private bool sortTimeAsc;
    private bool isStart;
    /// <summary>
    /// Set by the tutorial callbacks; ListHiddenStageSuccess advances the tutorial only while this
    /// is non-null.
    /// </summary>
    private TutorialComponent evt_;
    
    /// <summary>
    /// Rows currently bound to the scroll view, in sorted order; every rebuild clears it.
    /// </summary>
    private List<MyHiddenStageData> list = new List<MyHiddenStageData>();

    private void Awake()
    {
        AddScene(SCENE.HiddenStage);
        vipBenefit.SetActive(false);
    }
    /// <summary>
    /// The list is refreshed only once Start has run.
    /// </summary>
    override public void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);
        Global.me.hiddenStage.Off();

        if (isStart)
        {
            UpdateList();
        }
    }
    
    private void Start()
    {
        isStart = true;
        
        // Rebuilds are requested through this event as renewals, which skip the opening animation.
        Global.Event.addEventListener(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED, this.gameObject, "UpdateHiddenStageList", 9999999);
    }
    
    void OnBack()
    {
        Global.me.hiddenStage.Off();
    }
    
    //  등장 주기 갱신
    private void UpdateTime()
    {
        base.CancelInvoke("UpdateTime");
        resetTimeLabel.text = TimerManager.GetRemainTimeString((int)Global.timerManager.GetNextMidnightRemainSeconds(), true);
        base.Invoke("UpdateTime", 1f);
    }
    
    // 빈스테이지
    private void CheckEmpty()
    {
        if (!Global.me.hiddenStage.IsExist() && !Global.me.hiddenStage.CheckAvailableSearchCondition())
        {
            Global.popup.ShowOk(Localization.Get("HIDDENSTAGE_19"), this.gameObject, "OnEmptyList");
        }
    }
    
    private void ListHiddenStageSuccess(string text)
    {
        // 1. 탐색 리스트 데이터 갱신
        Global.me.ListHiddenStageSuccess(text);
        
        // 2. 갱신된 리스트로 테이블 갱신.
        updateList();
        
        // 3. 튜토리얼 중이면 다음 스탭 시작
        // 주의) updateList 후에 튜토리얼 스탭을 시작해야 한다. 
        // 튜토리얼 스탭 시작으로 UI 콜라이더 처리시 버튼을 다시 찾는데 버튼이 아직 살아있지 않을 때 문제가 생긴다.
        if (evt_ != null && Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_HIDDEN_STAGE))
        {
            Global.Tutorial.comMgr.StepStart();
        }
        
        // 4. 튜토리얼 종료 후 리스트 체크
        CheckEmpty();
    }
    
    private void OnEmptyList()
    {
        Global.sceneMgr.SwitchToPrevScene(true);
    }
    
    /// <summary>
    /// Builds up to two lines, one per VIP benefit the player has, joined by a newline. With none,
    /// the VIP block is hidden.
    /// </summary>
    private void ShowVIPInfo()
    {
        VIPSystem vip = Global.me.vipSystem;
        VIPBenefitInfo benefit = vip.GetBenefit(ABILITY.VIPDimensionRiftDailySearchCountUp,0);

        StringBuilder sb = new StringBuilder();
        if (benefit != null)
        {
            sb.Append(string.Format(Localization.Get("VIP_10"), Global.me.hiddenStage.remainOpenChanceCount));
        }

        benefit = vip.GetBenefit(ABILITY.VIPDimensionRiftAdmissionUp,0);
        if (benefit != null)
        {
            if (sb.Length > 0)
                sb.Append("\n");

            sb.Append(string.Format(Localization.Get("VIP_20"), benefit.GetParam1()));
        }

        if (sb.Length > 0)
        {
            leftDimensionRiftEncounters.text = sb.ToString();

            // 텍스트 나열후, 레이아웃을 조정해줌. 특정위치 캐릭 밑에 오는 식이라.. X축만 계산..
            vipIcon.transform.SetLocalPositionX(- (leftDimensionRiftEncounters.printedSize.x + 40));

            vipBenefit.SetActive(true);
        }
        else
        {
            vipBenefit.SetActive(false);
        }
    }
    
    /// <summary>
    /// Shows only the tutorial stage entry and does not contact the server.
    /// </summary>
    private void tutorialUpdateList()
    {
        list.Clear();
        ShowVIPInfo();

        MyHiddenStageData tutoData = Global.Tutorial.GetHiddenStageTutoData();
        list.Add(tutoData);
        
        InitScrollView(false);
    }
    
    /// <summary>
    /// Event stages are dropped only when their event time has run out. All other stages need a
    /// Success result. The client's own not-found stage, if any, is added last; sorting then fixes
    /// the order.
    /// </summary>
    private void updateList(bool isRenew = false)
    {
        // 튜토리얼이면서 튜토리얼 시작 전이면 리스트 갱신을 막는다.
        if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HIDDEN_STAGE) && 
           Global.Tutorial.UI.CurrentStep <= StepHiddenStageTutorialStart)
        {
            return;
        }

        list.Clear();
        
        ShowVIPInfo();

        List<MyHiddenStageData> serverList = Global.me.hiddenStage.dataList;
        for(int i = 0; i < serverList.Count; ++i)
        {
            MyHiddenStageData data = serverList[i];
            MyHiddenStageData.EnableResult result = data.IsEnableResult;

            // 이벤트 스테이지인 경우, 리스트에서 시간 오버되면 삭제된다.
            if(data.IsServerEvent)
            {
                if (result == MyHiddenStageData.EnableResult.Fail_RemainTimeByEvent)
                {
                    continue;
                }
            }
            else if(result != MyHiddenStageData.EnableResult.Success)
            {   
                continue;
            }

            list.Add(data);
        }

        MyHiddenStageData clientData = Global.me.hiddenStage.GetMyClientStageData(true, MyHiddenStageData.State.NotFound);
        if (clientData != null)
        {
            list.Add(clientData);
        }
        
        InitScrollView(isRenew);
    }
    
    private void Sort()
    {
        SortTime();
    }
    
    /// <summary>
    /// Every timer is updated before sorting so remainSecond is current. Order of precedence:
    /// tutorial entries first, then the player's own stages, then higher type values, then joinable
    /// stages, then remaining time. Remaining time is ascending when sortTimeAsc is set and
    /// descending otherwise; for example 30s comes before 90s when ascending.
    /// </summary>
    private void SortTime()
    {
        // 생존 시간 갱신
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].timer.Elapse();
        }
        
        list.Sort((MyHiddenStageData lhs, MyHiddenStageData rhs) =>
        {
            // 튜토리얼 항목은 항상 위에

            if (rhs.tutorial != lhs.tutorial)
            {
                return rhs.tutorial.CompareTo(lhs.tutorial);
            }

            bool lhsMine = Global.me.userId == lhs.uID;
            bool rhsMine = Global.me.userId == rhs.uID;
            if(lhsMine != rhsMine)
            {
                if (lhsMine) return -1;
                else if (rhsMine) return 1;
            }
            
            if (rhs.type != lhs.type)
            {
                return ((int)rhs.type).CompareTo((int)lhs.type);
            }
            
            if (rhs.isEnableJoin != lhs.isEnableJoin)
            {
                return rhs.isEnableJoin.CompareTo(lhs.isEnableJoin);
            }
            
            int result = lhs.timer.remainSecond.CompareTo(rhs.timer.remainSecond);
            if (result != 0 && !sortTimeAsc)
            {
                result = -result;
            }

            return result;
        });
    }
    
    private void InitScrollView(bool isRenew)
    {
        Sort();
        
        scrollView.Init(list.Count, (item, index) =>
        {
            HiddenStageScrollItem content = item.GetContent<HiddenStageScrollItem>();
            // The index check keeps a stale scroll index from reading past the list's end.
            if (content != null && index < list.Count)
            {
                content.SetData(list[index]);
            }
        }, null, false);

        //  갱신 요청이 아니면, 처음 여는 연출.
        if (!isRenew)
        {
            for(int i = 0, max = scrollView.mList.Count; i < max; ++i)
            {
                HiddenStageScrollItem item = scrollView.mList[i].GetContent<HiddenStageScrollItem>();
                item.OpenAnimation();
            }
        }
    }
    
    private void UpdateHiddenStageList()
    {
        updateList(true);
    }

    /// <summary>
    /// During the early tutorial the local list is used and the method returns before the countdown
    /// starts. When a request is needed, the friend list is fetched before the hidden stage list is
    /// requested, and the result arrives at ListHiddenStageSuccess. Otherwise the cached data is
    /// shown directly.
    /// </summary>
    public void UpdateList()
    {
        // 튜토리얼 경우, 서버통신 없이 씬에 데이터만 갱신한다.
        if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HIDDEN_STAGE) && 
           Global.Tutorial.UI.CurrentStep <= StepHiddenStageTutorialStart)
        {
            tutorialUpdateList();
            return;
        }
        
        if (Global.me.hiddenStage.IsRequest())
        {
            Global.userMgr.GetUserList(USER_STATE.FRIEND, users =>
            {
                Global.packetTransfer.ListHiddenStage(gameObject,true);
            });
        }
        else
        {
            updateList();
            CheckEmpty();
        }
        
        UpdateTime();
    }

    /// <summary>
    /// Flips the time order and swaps which of the two icons shows. The scroll view is only
    /// refreshed, not rebuilt, so no opening animation plays.
    /// </summary>
    public void OnClickSortRemainTime()
    {
        sortTimeAsc = !sortTimeAsc;
        sortTimeIcons[0].gameObject.SetActive(sortTimeAsc);
        sortTimeIcons[1].gameObject.SetActive(!sortTimeAsc);
        Sort();
        scrollView.Refresh();        
    }

    public void OnClickRewardView()
    {
        HiddenStageRewardPopup.Show();
    }

    public void OnClickVIPBenefit()
    {
        Global.GetPrefab<VIPBenefitPopup>().Show();
    }

    public void OnClickShowGuide()
    {
        HiddenStageGuidePopup.Show();
    }

    /// <summary>
    /// Points the tutorial arrow, click target and cutout at the enter button of the first tutorial
    /// entry it finds.
    /// </summary>
    private void OnTutorialHiddenStage(TutorialComponent evt)
    {
        evt_ = evt;

        //  여러 항목 중 튜토리얼 항목을 찾는다.
        List<UIListItem> items = scrollView.mList;
        for (int i = 0; i < items.Count; ++i)
        {
            HiddenStageScrollItem item = items[i].GetContent<HiddenStageScrollItem>();
            if (item.Data.tutorial)
            {
                evt.arrowTarget = item.enterBtn.transform;
                evt.onClickTarget = item.enterBtn.gameObject;
                evt.cutoutTarget = item.gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// Always targets the first scroll item's open button.
    /// </summary>
    private void OnTutorialHiddenStageOpen(TutorialComponent evt)
    {
        evt_ = evt;

        // 탐색이 튜토리얼 항목인 경우
        List<UIListItem> items = scrollView.mList;
        HiddenStageScrollItem item = items[0].GetContent<HiddenStageScrollItem>();
        if (item != null)
        {
            evt.arrowTarget = item.openBtn.transform;
            evt.onClickTarget = item.openBtn.gameObject;
            evt.cutoutTarget = item.gameObject;
        }
    }

    /// <summary>
    /// Forces the first item into its ready-to-enter state: the enter button is shown, open and
    /// research are hidden, and the tutorial group's thumbnail and name are set before the tutorial
    /// is pointed at it.
    /// </summary>
    private void OnTutorialHiddenStageGoToStage(TutorialComponent evt)
    {
        evt_ = evt;

        List<UIListItem> items = scrollView.mList;
        HiddenStageScrollItem item = items[0].GetContent<HiddenStageScrollItem>();
        if (item != null)
        {
            item.enterBtn.gameObject.SetActive(true);
            item.openBtn.gameObject.SetActive(false);
            item.researchBtn.gameObject.SetActive(false);
            item.SetTumnailAndName(Global.constant.TutorialOpenHiddenGroup, false);
            
            evt.arrowTarget = item.enterBtn.transform;
            evt.onClickTarget = item.enterBtn.gameObject;
            evt.cutoutTarget = item.gameObject;
        }
    }
}
