/*
 * Switches the card screen between the equip-card manager panel and the card list panel, based on
 * a STATE value whose tens digit selects the tab toggle. Callers can set the static
 * FORCE_INIT_STATE and FORCE_INIT_STATE_PARAM before entering the scene. Start, or a later Show,
 * applies them once and then resets them to NONE and null.
 */
using UnityEngine;

public class SceneComicsCard : SceneBase<SceneComicsCard>
{
	/// <summary>
	/// Values are grouped by tens, one group per panel, so dividing the state by 10 gives the tab
	/// index.
	/// </summary>
	public enum STATE
	{
		NONE = -1,

		// panelManageEquipCard
		MANAGE_EQUIP_CARD_DEFAULT = 0,
		MANAGE_EQUIP_CARD_EQUIP,

		// panelCardList
		CARD_LIST = 10,
	}

	public PanelComicsCard_ManageEquipCard panelManageEquipCard;
	public PanelComicsCard_CardList panelCardList;

	public void OnClickGuide()
	{
		Global.GetPrefab<ComicsCardGuidePopup>().Show();
	}

	/// <summary>
	/// Read once by Start or Show and then cleared; NONE means keep the current state.
	/// </summary>
	public static SceneComicsCard.STATE FORCE_INIT_STATE = STATE.MANAGE_EQUIP_CARD_DEFAULT;
	public static MyItem FORCE_INIT_STATE_PARAM = null;

	bool started = false;
	STATE state = STATE.MANAGE_EQUIP_CARD_DEFAULT;
	MyItem stateParam = null;

	public STATE State
	{
		get { return state; }
		set
		{
			// NONE is ignored. The setter passes no param and keeps the scroll positions.
			if (value == STATE.NONE) return;
			InitState(value);
		}
	}

	public MyItem StateParam
	{
		get { return stateParam; }
	}

	/// <summary>
	/// Both panels are hidden first, so only the panel for the new state ends up active.
	/// </summary>
	void InitState(STATE state, MyItem stateParam = null, bool resetScrollViewPosition = false)
	{
		this.state = state;
		this.stateParam = stateParam;

		this.panelManageEquipCard.gameObject.SetActive(false);
		this.panelCardList.gameObject.SetActive(false);

		InitState_Internal(resetScrollViewPosition);
	}

	void InitState_Internal(bool resetScrollViewPosition)
	{
		// For example, MANAGE_EQUIP_CARD_EQUIP (1) gives (int)0.1, which is 0, and CARD_LIST (10)
		// gives 1.
		int toggleIndex   = (int)((int)state * 0.1);
		CommonUtil.ResetToggles(this.gameObject, toggleIndex);

		switch (state)
		{
			case STATE.MANAGE_EQUIP_CARD_DEFAULT:
			case STATE.MANAGE_EQUIP_CARD_EQUIP:
				this.panelManageEquipCard.gameObject.SetActive(true);
				break;

			case STATE.CARD_LIST:
				this.panelCardList.gameObject.SetActive(true);
				this.panelCardList.Init(resetScrollViewPosition);
				break;

			default :
				break;
		}
	}

	public void OnClickTab1()
	{
		InitState(STATE.MANAGE_EQUIP_CARD_DEFAULT);
	}

	public void OnClickTab2()
	{
		InitState(STATE.CARD_LIST, null, true);
	}

	public override void Show (bool isBack, object opt)
	{
		base.Show(isBack, opt);

		// Before Start has run, Show does nothing and leaves the forced state for Start to apply.
		if (started == false)
		{
			// 씬에 진입하기 전에 FORCE_INIT_STATE, FORCE_INIT_STATE_PARAM가 세팅될 경우에 대응
		}
		else
		{
			STATE initState  = (FORCE_INIT_STATE != STATE.NONE                  ? FORCE_INIT_STATE       : this.state);
			MyItem initParam = (FORCE_INIT_STATE_PARAM != null                  ? FORCE_INIT_STATE_PARAM : this.stateParam);
			// Scroll positions are reset except when returning with isBack.
			this.InitState(initState, initParam, !isBack);
			FORCE_INIT_STATE       = STATE.NONE;
			FORCE_INIT_STATE_PARAM = null;
		}
	}

	public override void Hide (bool isBack)
	{
		base.Hide (isBack);
	}

	private void Awake ()
	{
		AddScene(SCENE.ComicsCard);
		this.panelManageEquipCard.SetParent(this);
	}

	private void Start ()
	{
		this.started = true;

		STATE initState  = (FORCE_INIT_STATE != STATE.NONE                  ? FORCE_INIT_STATE       : this.state);
		MyItem initParam = (FORCE_INIT_STATE_PARAM != null                  ? FORCE_INIT_STATE_PARAM : this.stateParam);
		this.InitState(initState, initParam, true);
		FORCE_INIT_STATE       = STATE.NONE;
		FORCE_INIT_STATE_PARAM = null;
	}
}
