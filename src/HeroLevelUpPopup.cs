/*
 * Collects heroes that gained levels, keeps only those whose level-up unlocks a skill or equipment
 * upgrade, and shows one HeroLevelUpPanel per kept hero. Up to three heroes use fixed panels
 * placed by GetPosX; more use a reusable scroll view sorted by ascending level. Show records the
 * time scale and sets it to 1 while open, and Close restores the recorded value. An optional
 * countdown closes the popup by itself, and a click cancels the countdown and shows the OK button
 * instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class HeroLevelUpPopup : PopupBase
{
	public int xpos3 = 530;
	public int xpos2 = 265;

	public HeroLevelUpPanel[] panels;

	public UIReuseScrollView scrollView;

	public UIButton okButton;
	public UILabel autoCloseNotice;

	private Coroutine autoClose;
	private float oldTimeScale;

	/// <summary>
	/// Heroes that passed HasChangesByLevelUp, in display order; rebuilt on each Show.
	/// </summary>
	private List<HeroLevelUpInfo> levelUpInfoList = new List<HeroLevelUpInfo>();

	void Awake()
	{
	}

	// before and after MUST be copied obj
	public void Show(List<MyHeroInfo> before, List<MyHeroInfo> after, PopupBase.OnDelegate onCloseDelegate = null, int autoCloseTime = 0)
	{
		SetOnCloseDelegate(onCloseDelegate);
		
		// Recorded before the early Close below, so Close restores the same scale it found.
		oldTimeScale = TimerManager.GetTimeScale();

		if (before == null || after == null || before.Count == 0)
		{
			Close();
			return;
		}

		List<HeroLevelUpInfo> levelUpList = null;
		int heroCount = before.Count;
		// Heroes are paired by index, so after must list the same heroes in the same order and
		// hold at least before.Count entries.
		for (int i = 0; i < heroCount; ++i)
		{
			if (before[i].Level < after[i].Level)
			{
				if (levelUpList == null)
					levelUpList = new List<HeroLevelUpInfo>();
				// The old level comes from before and the hero data from after, giving the range
				// (old, new] that the panels scan.
				levelUpList.Add(new HeroLevelUpInfo(after[i], before[i].Level));
			}
		}

		// When no hero gained a level the popup closes.
		if (levelUpList != null)
			this.Show(levelUpList, onCloseDelegate, autoCloseTime);
		else
			Close();
	}

	/// <summary>
	/// HeroLevelUpInfo.oldLevel != HeroLevelUpInfo.heroInfo.Level 인 객체들만 넣어야함
	/// </summary>
	/// <param name="levelUpHeroList"></param>
	public void Show(List<HeroLevelUpInfo> levelUpHeroList, PopupBase.OnDelegate onCloseDelegate = null, int autoCloseTime = 0)
	{
		SetOnCloseDelegate(onCloseDelegate);

		oldTimeScale = TimerManager.GetTimeScale();

		levelUpInfoList.Clear();
		// All fixed panels and the scroll view are hidden first; only the branch chosen below
		// turns its own display back on.
		HidePanelList();

		int count = levelUpHeroList.Count;
		for (int i = 0; i < count; ++i)
		{
			if (HeroLevelUpPanel.HasChangesByLevelUp(levelUpHeroList[i]))
				levelUpInfoList.Add(levelUpHeroList[i]);
		}

		if (levelUpInfoList.Count == 0)
		{
			Close();
			return;
		}

		count = levelUpInfoList.Count;

		// 4명 이상인 경우, 스크롤뷰를 통해서 표시한다.
		if (count > 3)
		{
			// Sorted by current level, lowest first.
			levelUpInfoList.Sort((HeroLevelUpInfo lhs, HeroLevelUpInfo rhs) => { return lhs.heroInfo.Level.CompareTo(rhs.heroInfo.Level); });
			scrollView.gameObject.SetActive(true);
			scrollView.RemoveAll();
			scrollView.Init(count, delegate(UIListItem item, int index) {
				HeroLevelUpPanel panel = item.GetContent<HeroLevelUpPanel>();
				if (panel != null && levelUpInfoList.Valid(index))
					panel.SetData(levelUpInfoList[index], 0, scrollView);
			});
			scrollView.ResetPosition();
		}
		else
		{
			// Fewer than four heroes fit the fixed panels; panels must hold at least three entries
			// for this.
			for (int i = 0; i < count; ++i)
				panels[i].SetData(levelUpInfoList[i], GetPosX(i, count), null);
		}

		base.Show();

		TimerManager.SetTimeScale(1.0f);

		if (autoCloseTime > 0)
		{
			// With the popup as NGUI's generic event handler it receives every UI event, so any
			// tap reaches OnClick and stops the countdown.
			UICamera.genericEventHandler  = this.gameObject;
			autoCloseNotice.gameObject.SetActive(true);
			okButton.gameObject.SetActive(false);
			autoClose = StartCoroutine(AutoClose(autoCloseTime));
		}
		else
		{
			autoCloseNotice.gameObject.SetActive(false);
			okButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Clears the global handler and resets the scale to 1 whenever the popup is disabled,
	/// including when it is closed.
	/// </summary>
	void OnDisable()
	{
		UICamera.genericEventHandler = null;

		TimerManager.SetTimeScale(1.0f);
	}

	/// <summary>
	/// Stops the countdown and switches from the notice to the OK button, leaving the popup open.
	/// </summary>
	public void OnClick()
	{
		UICamera.genericEventHandler = null;
		if (autoClose != null)
		{
			StopCoroutine(autoClose);
			autoClose = null;
		}
		autoCloseNotice.gameObject.SetActive(false);
		okButton.gameObject.SetActive(true);
	}

	IEnumerator AutoClose(int autoCloseTime)
	{
		for (int i = 0; i < autoCloseTime; ++i)
		{
			// Shows the remaining seconds, counting down from autoCloseTime to 1, one step per
			// second.
			autoCloseNotice.text = string.Format("{0}\n{1}", string.Format(Localization.Get("MSG_RELAY_STAGE_6"), autoCloseTime - i), Localization.Get("HERO_LEVELUP_INFO"));
			yield return new WaitForSeconds(1);
		}
		Close();
	}

	public override void Close ()
	{
		TimerManager.SetTimeScale(oldTimeScale);
		base.Close ();
	}
	
	/// <summary>
	/// The countdown is stopped before the base cancel so it cannot call Close again later.
	/// </summary>
	public override void OnClickCancel()
	{
		if (autoClose != null)
			StopCoroutine(autoClose);
		autoClose = null;
		base.OnClickCancel();
		return ;
	}

	/// <summary>
	/// ScrollView는 별도로 Hide해줘야함
	/// </summary>
	void HidePanelList()
	{
		int panelCount = panels.Length;
		for (int i = 0; i < panelCount; ++i)
			panels[i].gameObject.SetActive(false);

		scrollView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Gives the x position of panel idx: one panel sits at 0; two sit at -265 and 265; three at
	/// -530, 0 and 530 with default values.
	/// </summary>
	float GetPosX(int idx, int panelCount)
	{
		if (panelCount == 1 || (panelCount == 3 && idx == 1))
			return 0;

		if (idx == 0)
			return panelCount == 3 ? -xpos3 : -xpos2;

		return panelCount == 3 ? xpos3 : xpos2;
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")] 
	void Test()
	{
		if (Global.me.isConnected)
			return ;

		Global.db.LoadDB();
		Global.me.AddTestHero(0, 3, 5, 3, 0, TIER.ONE);

		List<HeroLevelUpInfo> l = new List<HeroLevelUpInfo>();
		for (int i = 0; i < 10; ++i)
			l.Add(new HeroLevelUpInfo(Global.me.GetHeroAt(0), 1));

		this.Show(l, null, 5);
	}
}
