/*
 * Mailbox scene. Show clears cached mail and, after a delay, asks the server for the mail list.
 * OnMessageMailListOk parses the reply and chooses a category. ShowCategory stores it in
 * curCategory, syncs the tabs, sorts the mail and rebuilds the scroll view from the matching list
 * on Global.me.myMail. Claiming one mail or all mail sends a request carrying this gameObject. The
 * OnMessage handlers then parse the rewards, remove or rebuild rows, show reward popups and log
 * the result. curCategory is shared state: it decides which list is shown, whether the receive-all
 * button appears and which list the empty-text check uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMailBox : SceneBase<SceneMailBox>
{
    public UIReuseScrollView scrollView;

    public GameObject receiveAllBtn;
    public GameObject friendAlarm;
    public GameObject randomPickAlarm;
    public GameObject defaultAlarm;
    public GameObject noticeAlarm;
    public UIToggle[] tabItems;
    public GameObject noMailText;

    private MAIL_CATEGORY curCategory;
    /// <summary>
    /// Stored by Show so that OnMailListComplete, which runs only after the server reply, knows
    /// whether to keep the previous category.
    /// </summary>
    private bool isBack;

    /// <summary>
    /// Only the friendship and normal categories act here. Friendship mail is claimed straight away
    /// once the caps allow it. Normal mail first asks for confirmation, and the popup calls
    /// DoReceiveAll by name, so that method must keep its name.
    /// </summary>
    public void OnClickReceiveAll()
    {
        if (curCategory == MAIL_CATEGORY.FRIENDSHIPPOINT)
        {
            if (!Global.me.myMail.HasFriendShipMail())
            {
                return;
            }
            // The total friendship cap is checked before the daily cap, so only one popup appears
            // even when both are reached.
            if (Global.me.FriendshipPoint >= Global.constant.FriendshipPointMax)
            {
                Global.popup.ShowOk(string.Format(Localization.Get("MAIL_2"), Global.constant.FriendshipPointMax), null, string.Empty, NGUIText.Alignment.Automatic);
                return;
            }
            if (Global.me.todayBuddyPoint >= Global.constant.FriendshipPointDailyMax)
            {
                Global.popup.ShowOk(string.Format(Localization.Get("MAIL_1"), Global.constant.FriendshipPointDailyMax), null, string.Empty, NGUIText.Alignment.Automatic);
                return;
            }

            DoReceiveAll();
        }
        else if (curCategory == MAIL_CATEGORY.NORMAL)
        {
            if (!Global.me.myMail.HasPresentMail())
            {
                return;
            }
            //인벤토리가 가득차서 모두 받을 수 없다는 팝업
            if (Global.me.myMail.EqualAllTypeFromDefaultList(REWARD_TYPE.ITEM) && !Global.me.inventory.CheckCapacity(true, true))
            {
                return;
            }

            Global.popup.ShowOkCancel(Localization.Get("MAIL_9"), gameObject, "DoReceiveAll", string.Empty);
        }
    }

    void DoReceiveAll()
    {
        Global.packetTransfer.MailReceiveItemAll(gameObject, curCategory);
    }

    /// <summary>
    /// The index must match the order of tabItems, because ShowCategory passes the category's
    /// integer value. An index outside the array turns every tab off.
    /// </summary>
    public void SwitchTab(int idx)
    {
        for (int i = 0;i < tabItems.Length;i++)
        {
            if (idx == i)
                tabItems[i].value = true;
            else
                tabItems[i].value = false;
        }
    }

    public void OnClickTab1()
    {
        ShowCategory(MAIL_CATEGORY.FRIENDSHIPPOINT);
    }

    public void OnClickTab2()
    {
        ShowCategory(MAIL_CATEGORY.RANDOMPICK);
    }

    public void OnClickTab3()
    {
        ShowCategory(MAIL_CATEGORY.NORMAL);
    }

    public void OnClickTab4()
    {
        ShowCategory(MAIL_CATEGORY.NOTICE);
    }

    /// <summary>
    /// The reply is parsed into myMail before OnMailListComplete builds the UI. The tutorial
    /// advances only after the list is shown.
    /// </summary>
    public void OnMessageMailListOk(string text)
    {
        Global.me.myMail.LoadMailListJson(text);

        OnMailListComplete();

        // 튜토리얼 처리
        if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HERO_SELECT_MAIL))
        {
            Global.Tutorial.UI.Next();
        }
    }

    public void OnMessageMailListFail(string text)
    {
        // 튜토리얼 처리
        if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HERO_SELECT_MAIL))
        {
            Global.Tutorial.OnErrorFinish();
        }
    }

    /// <summary>
    /// Claims one mail. Notice mail opens a popup instead of sending a claim. Hero-select rewards
    /// may send their own claim with the chosen hero. Every other case falls through to the plain
    /// claim request at the end, unless a cap check returns early.
    /// </summary>
    public void OnMessageReceive(MailData mailData)
    {
        if (mailData == null)
        {
            Debug.LogError("MailData is null", LogFilter.SYSTEM);
            return;
        }

        //인벤토리 가득참 막기
        if (mailData.FirstAttachedRewardType == REWARD_TYPE.ITEM && !Global.me.inventory.CheckCapacity(true, true))
        {
            return;
        }

        if (mailData.category == MAIL_CATEGORY.NOTICE)
        {
            // When the notice popup closes, the current category is rebuilt so read state and
            // alarms update.
            Global.GetPrefab<NoticeMailPopup>().Show(mailData, (sender) =>
            {
                ShowCategory(curCategory);
            });
        }
        else
        {
            switch (mailData.FirstAttachedRewardType)
            {
                case REWARD_TYPE.SELECT_HERO_ITEM:
                    {
                        RewardData rewardData = mailData.FirstAttachedReward;
                        // If the selector popup is shown, the claim is sent from its callback with
                        // the selected value. If it is not shown, execution breaks out and sends
                        // the plain claim below.
                        bool shown = SelectHeroPopup.Show(rewardData.value, (RewardData selected, ItemSelectChosenType chosenType, int index) =>
                        {
                            Global.packetTransfer.MailReceiveItem(gameObject, mailData.mailNo, selected.value, chosenType);
                        }, null);
                        if (shown)
                        {
                            return;
                        }
                    }
                    break;

                case REWARD_TYPE.FRIENDSHIPPOINT:
                    if (Global.me.FriendshipPoint >= Global.constant.FriendshipPointMax)
                    {
                        Global.popup.ShowOk(string.Format(Localization.Get("MAIL_2"), Global.constant.FriendshipPointMax), null, string.Empty, NGUIText.Alignment.Automatic);
                        return;
                    }
                    // The total cap applies to every friendship reward. The daily cap applies only
                    // when sendType is FRIENDSHIPPOINT.
                    if (mailData.sendType == MAIL_SEND_TYPE.FRIENDSHIPPOINT && Global.me.todayBuddyPoint >= Global.constant.FriendshipPointDailyMax)
                    {
                        Global.popup.ShowOk(string.Format(Localization.Get("MAIL_1"), Global.constant.FriendshipPointDailyMax), null, string.Empty, NGUIText.Alignment.Automatic);
                        return;
                    }
                    break;
            }

            Global.packetTransfer.MailReceiveItem(gameObject, mailData.mailNo);
        }
    }
    public void OnMessageReceiveOk(string result)
    {
        List<MailData> delList;
        List<RewardData> list;
        Global.me.myMail.ParseReward(result, out list, out delList);
                
        if (list.Count > 0)
        {
            // Only the row of the first deleted mail is removed.
            RemoveMailScrollItem(delList[0].mailNo);

            foreach (RewardData rd in list)
            {
                if (rd.type == REWARD_TYPE.HERO)
                {
                    int heroId = rd.value;
                    HeroData heroTable = Global.db.GetHeroData(heroId);
                    // Heroes at or above the gacha broadcast grade are announced in lobby chat.
                    // The item id is 0 when the claimed mail's item cannot be found.
                    if (heroTable != null && heroTable.grade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.GACHA))
                    {
                        ItemData itemData = null;
                        if (delList.Valid(0))
                        {
                            itemData = Global.db.GetItemData(delList[0].FirstAttachedRewardItemId);
                        }

                        if (itemData != null)
                        {
                            ChatSystem.SendHeroLinkChat(CHAT_TYPE.GACHA, heroId, itemData.itemID, 0, CHAT_SERVER_TYPE.LOBBY);
                        }
                        else
                        {
                            ChatSystem.SendHeroLinkChat(CHAT_TYPE.GACHA, heroId, 0, 0, CHAT_SERVER_TYPE.LOBBY);
                        }
                    }
                }
            }

            // A single hero reward switches to the hero result scene. A single other reward shows
            // a one-item popup, and several rewards show the package popup.
            if (list.Count == 1)
            {
                if (list[0].type == REWARD_TYPE.HERO)
                {
                    int heroId = list[0].value;
                    // A hero id of 0 skips the scene switch, so no popup is shown for that reward.
                    if (heroId != 0)
                    {
                        LobbyPreviewManager.PreviewHeroId = heroId;
                        Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
                        // "Show" and "UsedItemId" are sent by name to the new scene, so they reach
                        // it only if it has methods with those names.
                        Global.sceneMgr.GetCurrentScene((scene) =>
                        {
                            scene.SendMessage("Show", SceneHeroResult.RESULT.GotHero);
                            if (delList.Valid(0))
                            {
                                ItemData itemData = Global.db.GetItemData(delList[0].FirstAttachedRewardItemId);
                                if (itemData != null)
                                {
                                    scene.SendMessage("UsedItemId", itemData.itemID);
                                }
                            }
                        });
                    }
                }
                else
                {
                    // The MAIL_8 subtitle is added only when the reward's option is positive.
                    ItemRewardPopup.Show(Localization.Get("MAIL_7"), list[0], list[0].option > 0 ? Localization.Get("MAIL_8") : string.Empty);
                }
            }
            else
            {
                PackageItemRewardPopup.Show(list, null, null);
            }
        }

        // Log
        Global.nmlog.MailBoxRewardLoop(delList, list);

        if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HERO_SELECT_MAIL))
        {
            Global.Tutorial.UI.Next();
        }
    }

    /// <summary>
    /// Unlike a single claim, the whole current category is rebuilt here rather than removing rows
    /// one by one.
    /// </summary>
    public void OnMessageReceiveAllOk(string text)
    {
        List<RewardData> list;
        List<MailData> delList;
        Global.me.myMail.ParseReward(text, out list, out delList);

        // Log
        Global.nmlog.MailBoxRewardLoop(delList, list);

        if (list.Count > 0)
        {
            Global.popup.ShowRewardListOk(list, null);
        }

        //모두 받고 메일이 하나도 없을 경우 null 처리하여 newsBubble icon 없앰
        if (Global.me.myMail.UnreadMailCount == 0)
        {
            Global.me.myMail.Clear();
        }

        InitCurrentCategoryScrollView();
    }

    /// <summary>
    /// The mail is removed from the data first, then its row, so the counters refreshed at the end
    /// see the updated lists.
    /// </summary>
    public void OnMessageRemoveMail(MailData mailData)
    {
        // list에서 삭제한다

        Global.me.myMail.RemoveMail(mailData);

        RemoveMailScrollItem(mailData.mailNo);
    }

    /// <summary>
    /// Searches the visible rows for the first one with a matching mailNo and removes only that
    /// row. The alarms and the receive-all button are refreshed even when no row matched.
    /// </summary>
    private void RemoveMailScrollItem(long mailNo)
    {
        List<UIListItem> items = scrollView.mList;
        int n = items.Count;
        for (int i = 0;i < n;i++)
        {
            UIListItem item = items[i];
            MailBoxScrollItem mbsi = item.GetContent<MailBoxScrollItem>();
            if (mbsi.mailData.mailNo == mailNo)
            {
                scrollView.RemoveItem(item);
                break;
            }
        }
        UpdateMailCount();
        UpdateReceiveAllButtonEnable();
    }

    /// <summary>
    /// Registers the scene and hides every alarm until a mail list has loaded.
    /// </summary>
    void Awake()
    {
        AddScene(SCENE.Mail);
        if (friendAlarm)
        {
            friendAlarm.SetActive(false);
        }
        if (randomPickAlarm)
        {
            randomPickAlarm.SetActive(false);
        }
        if (defaultAlarm)
        {
            defaultAlarm.SetActive(false);
        }
        if (noticeAlarm)
        {
            noticeAlarm.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing the mail and hiding the scroll view keeps stale mail from showing until the new
    /// list arrives. The list request is delayed 0.5 seconds and invoked by name. It is skipped
    /// during the reward-mail tutorial, which supplies its own data.
    /// </summary>
    public override void Show(bool isBack, System.Object opt)
    {
        base.Show(isBack, opt);
        this.isBack = isBack;
        if (isBack)
        {
            CommonUtil.ResetToggles(gameObject);
        }

        Global.me.myMail.Clear();
        scrollView.gameObject.SetActive(false);

        PackageItemPopup.StoredShow(SCENE.Mail);

        // 튜토리얼 중에는 패킷을 보내지 않는다.
        if (!Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.REWARD_MAIL))
        {
            Invoke("RequestMailList", 0.5f);
        }

        // 캔슬로 와도 히어로 보상이 대기중이면 표시
        if (isBack)
        {
            Invoke("ShowNextHeroReward", 0.1f);
        }
    }

    /// <summary>
    /// A fresh entry opens the first category with an alarm, or friendship if none has one. Coming
    /// back keeps the last category.
    /// </summary>
    private void OnMailListComplete()
    {
        scrollView.gameObject.SetActive(true);

        if (!isBack)
        {
            MAIL_CATEGORY alarmCategory = GetAlarmCategory();
            if (alarmCategory != MAIL_CATEGORY.NONE)
            {
                ShowCategory(alarmCategory);
            }
            else
            {
                ShowCategory(MAIL_CATEGORY.FRIENDSHIPPOINT);
            }
        }
        else
        {
            ShowCategory(curCategory);
        }
    }

    private void ShowNextHeroReward()
    {
        Global.popup.ShowNextHeroReward();
    }

    /// <summary>
    /// Going back clears every tab's selected state before the base hide.
    /// </summary>
    public override void Hide(bool isBack)
    {
        // 뒤로 나갈때 선택했음을 해제
        if (isBack)
        {
            for (int i = 0;i < tabItems.Length;i++)
            {
                tabItems[i].SetState(false);
            }
        }
        base.Hide(isBack);
    }

    /// <summary>
    /// The notice read list is loaded before the notice rows are drawn. All lists are sorted by
    /// expiry before the scroll view is rebuilt.
    /// </summary>
    private void ShowCategory(MAIL_CATEGORY category)
    {
        curCategory = category;
        if (category == MAIL_CATEGORY.NOTICE)
        {
            Global.me.myMail.LoadReadNoticeList();
        }
        SwitchTab((int)category);
        Global.me.myMail.SortAllByExpireDate();

        InitCurrentCategoryScrollView();
    }
    
    /// <summary>
    /// Rows are filled on demand by index from the captured list. The bounds check skips rows whose
    /// index no longer exists in that list.
    /// </summary>
    void InitScrollView(List<MailData> list)
    {
        scrollView.Init(list.Count, (item, index) =>
        {
            MailBoxScrollItem s = item.GetContent<MailBoxScrollItem>();
            if (s != null &&
                list.Valid(index) &&
                index < list.Count)
            {
                s.SetData(gameObject, list[index]);
            }
        }, null);
    }
    /// <summary>
    /// The old rows are cleared so they do not stay on screen while the new request is pending.
    /// </summary>
    void RequestMailList()
    {
        scrollView.RemoveAll();
        Global.packetTransfer.MailList(gameObject);
    }

    /// <summary>
    /// Receive-all exists only for normal and friendship mail. Every other category hides the
    /// button.
    /// </summary>
    private void UpdateReceiveAllButtonEnable()
    {
        switch (curCategory)
        {
            case MAIL_CATEGORY.NORMAL:
                receiveAllBtn.SetActive(Global.me.myMail.HasPresentMailPossibleToReceiveAll());
                break;

            case MAIL_CATEGORY.FRIENDSHIPPOINT:
                receiveAllBtn.SetActive(Global.me.myMail.HasFriendShipMail());
                break;

            default:
                receiveAllBtn.SetActive (false);
                break;
        }
    }

    /// <summary>
    /// A category outside these four builds no list, but the counters and the button are still
    /// refreshed.
    /// </summary>
    private void InitCurrentCategoryScrollView()
    {
        switch (curCategory)
        {
            case MAIL_CATEGORY.NORMAL:
                InitScrollView(Global.me.myMail.defaultMailList);
                break;

            case MAIL_CATEGORY.FRIENDSHIPPOINT:
                InitScrollView(Global.me.myMail.friendshipPointMailList);
                break;

            case MAIL_CATEGORY.RANDOMPICK:
                InitScrollView(Global.me.myMail.randomPickMailList);
                break;

            case MAIL_CATEGORY.NOTICE:
                InitScrollView(Global.me.myMail.mailboxNoticeList);
                break;
        }

        UpdateMailCount();
        UpdateReceiveAllButtonEnable();
    }

    /// <summary>
    /// Alarms show mail in every category, not just the current one. The friendship alarm stays
    /// hidden while a cap is reached, even when friendship mail exists. For a category that matches
    /// no case, the empty text is shown.
    /// </summary>
    private void UpdateMailCount()
    {
        friendAlarm.SetActive(Global.me.myMail.HasFriendShipMail() && CanReceiveBuddyPoint());
        randomPickAlarm.SetActive(Global.me.myMail.HasRandomPickMail());
        defaultAlarm.SetActive (Global.me.myMail.HasPresentMail ());
        noticeAlarm.SetActive(Global.me.myMail.HasAnyUnclaimedMailBoxNotice());

        switch(curCategory)
        {
            case MAIL_CATEGORY.NORMAL:
                noMailText.SetActive(Global.me.myMail.defaultMailList.Count == 0);
                break;

            case MAIL_CATEGORY.FRIENDSHIPPOINT:
                noMailText.SetActive(Global.me.myMail.friendshipPointMailList.Count == 0);
                break;

            case MAIL_CATEGORY.RANDOMPICK:
                noMailText.SetActive(Global.me.myMail.randomPickMailList.Count == 0);
                break;

            case MAIL_CATEGORY.NOTICE:
                noMailText.SetActive(Global.me.myMail.mailboxNoticeList.Count == 0);
                break;

            default:
                noMailText.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Refreshes the rows, then points the tutorial arrow, click target and cutout at the first row
    /// whose first reward type matches. If no row matches, evt is left unchanged.
    /// </summary>
    private void TutorialMailItemSelect(REWARD_TYPE type, TutorialComponent evt)
    {
        scrollView.Refresh();

        List<UIListItem> data = scrollView.mList;
        if (data.Count == 0)
        {
            return;
        }

        foreach (UIListItem item in data)
        {
            MailBoxScrollItem s = item.GetContent<MailBoxScrollItem>();
            if (s.mailData.FirstAttachedRewardType == type)
            {
                evt.arrowTarget = (s.claimBtnLabel as UIRect).transform.parent;
                evt.onClickTarget = evt.arrowTarget.gameObject;
                evt.cutoutTarget = s.gameObject;
                break;
            }
        }
    }

    void TutorialMailItem(TutorialComponent evt)
    {
        TutorialMailItemSelect(REWARD_TYPE.CASH, evt);
    }

    void TutorialMailItemWithHeroSelect(TutorialComponent evt)
    {
        TutorialMailItemSelect(REWARD_TYPE.SELECT_HERO_ITEM, evt);
    }

    /// <summary>
    /// Forces tab 2 and fills the view with tutorial data instead of server mail. It then targets
    /// the first row's claim button.
    /// </summary>
    void TutorialRewardMail(TutorialComponent evt)
    {
        scrollView.gameObject.SetActive(true);

        // 튜토리얼 메일 탭
        SwitchTab(2);
        InitScrollView(Global.Tutorial.GetRewardMailTutoData());
        noMailText.SetActive(false);  // 튜토리얼중에 보여지는 것을 방지하기 위해

        List<UIListItem> data = scrollView.mList;
        if (data.Count == 0)
        {
            return;
        }

        MailBoxScrollItem s = data[0].GetContent<MailBoxScrollItem>();
        evt.cutoutTarget = (s.claimBtnLabel as UIRect).transform.parent.gameObject;
        evt.tooltipWidget = (s.claimBtnLabel as UIRect).transform.parent.GetComponent<UIWidget>();
    }

    /// <summary>
    /// Requesting the list again replaces the tutorial rows with the real mail.
    /// </summary>
    public void TutorialRewardMailEnd()
    {
        // 원래 메일 카테고리로 복귀
        RequestMailList();
    }

    /// <summary>
    /// Priority is friendship, then random pick, then normal, then notice. For example, if both
    /// friendship and notice mail exist, friendship is returned. NONE is returned when no category
    /// has anything.
    /// </summary>
    MAIL_CATEGORY GetAlarmCategory()
    {
        if (Global.me.myMail.HasFriendShipMail())
        {
            return MAIL_CATEGORY.FRIENDSHIPPOINT;
        }
        else if (Global.me.myMail.HasRandomPickMail())
        {
            return MAIL_CATEGORY.RANDOMPICK;
        }
        else if (Global.me.myMail.HasPresentMail())
        {
            return MAIL_CATEGORY.NORMAL;
        }
        else if (Global.me.myMail.HasAnyUnclaimedMailBoxNotice())
        {
            return MAIL_CATEGORY.NOTICE;
        }
        return MAIL_CATEGORY.NONE;
    }

    /// <summary>
    /// Applies the same two caps as the receive-all check. For example, a point total equal to
    /// FriendshipPointMax returns false.
    /// </summary>
    private bool CanReceiveBuddyPoint()
    {
        if (Global.me.FriendshipPoint >= Global.constant.FriendshipPointMax)
        {
            return false;
        }
        if (Global.me.todayBuddyPoint >= Global.constant.FriendshipPointDailyMax)
        {
            return false;
        }
        return true;
    }
}
