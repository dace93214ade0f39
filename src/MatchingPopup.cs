/*
 * Runs a matchmaking attempt on start and shows one of four panels for searching, auto-start
 * searching, success or failure. Each attempt calls the stored match delegate. A failure under
 * auto-start retries automatically, and a final failure shows the reason and resets the auto-start
 * run count.
 */
using UnityEngine;

public class MatchingPopup : AbstractPopupUI<MatchingPopup>
{
    private enum UI_STATE
    {
        Searching,
        AutoStartSearching,
        Success,
        Fail,
    }
    
    public delegate void OnMatchDelegate();
    private OnMatchDelegate onMatchDelegate = null;

	public GameObject searchingRoot;
	public GameObject autoStartSearchingRoot;
	public GameObject successRoot;
	public GameObject failRoot;
    public UILabel labelFailTitle;
    public UILabel labelClearTicketCount;
	private int tryCount;

    public void Show(OnMatchDelegate onMatchDelegate, OnCloseDelegate onCloseDelegate)
    {
        this.onMatchDelegate = onMatchDelegate;
        SetOnCloseDelegate(onCloseDelegate);
        base.OnShow(null, string.Empty);
    }

    void Start()
    {
        labelClearTicketCount.text = CommonUtil.GetNumFromLanguage(Global.me.clearTicketCount);
        OnClickMatch();
    }

    public override void OnCancel()
    {
        // Cancel is ignored once the success panel is visible; otherwise auto-start is reset
        // before closing.
        if (successRoot.activeSelf)
        {
            return;
        }

        Global.me.autoStartStage.Reset();
        base.OnCancel();
    }

    public void OnClickCancel()
    {
        OnCancel();
    }

    public void OnClickMatch()
    {
		++tryCount;
        this.onMatchDelegate();
        SetState(Global.me.autoStartStage.On ? UI_STATE.AutoStartSearching : UI_STATE.Searching);
    }

    public void OnMatchSuccess()
    {
        SetState(UI_STATE.Success);
    }

    public void OnMatchFail(string reason)
    {
        // Under auto-start there are at most ten attempts in all: a failure at tryCount 9 retries,
        // and a failure at 10 shows the fail panel.
        if (Global.me.autoStartStage.On && tryCount < 10)
        {
            OnClickMatch();
            return;
        }

        SetState(UI_STATE.Fail);
        this.labelFailTitle.text = reason;
        Global.me.autoStartStage.RunCount = 0;
    }

    private void SetState(UI_STATE state)
    {
        searchingRoot.SetActive(state == UI_STATE.Searching);
        autoStartSearchingRoot.SetActive(state == UI_STATE.AutoStartSearching);
        successRoot.SetActive(state == UI_STATE.Success);
        failRoot.SetActive(state == UI_STATE.Fail);
    }
}
