// ゲーム成長ガイドシーン

using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one guide panel at a time beside a scroll list of every guide in the same group. It keeps
/// a back-navigation history of guide IDs in idList.
/// </summary>
public class SceneGrowingGuide : SceneBase<SceneGrowingGuide>
{
	// 使用するサブ画面の定義
	[Serializable]
	public class Guide
	{
		public int id;
		public GameObject panel;
	}
	public Guide[] guides;

	public PlaySFX playSfx;

	public UIReuseScrollView scrollView;

	public UIButton btnTutorial;
	public UIButton btnShortcut;

	// 現在選択されているガイドID
	private int currentID = 0;

	/// <summary>
	/// Group of the current guide. SetCurrentID updates it only when the guide data exists, so an
	/// unknown ID keeps the previous group and the previous list.
	/// </summary>
	private int groupID = 0;

	/// <summary>
	/// History stack of guide IDs, where the last entry is the guide on screen. A fresh Show pushes
	/// an entry, OnClickGuide overwrites the top and OnPrevSceneClick pops.
	/// </summary>
	private List<int> idList = new List<int>();

	// 現在選択されているガイドのデータ
	private GrowingGuideData currentData { get { return Global.db.GetGrowingGuide(currentID); } }

	private void Awake()
	{
		AddScene(SCENE.GrowingGuide);
	}

	// 画面初期化
	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		int guideId = 0;
		if (opt != null)
		{
			// 指定のガイドを開く処理
			guideId = (int)opt;
		}
		else if (isBack)
		{
			// 前のシーンから戻ってきた時は最後に開いていたIDを開く
			guideId = currentID;
		}
		else
		{
			// 最初のガイドを開くで指定などせずに開いたら最初の項目を開く
			if (Global.db.growingGuideList.Valid(0))
			{
				guideId = Global.db.growingGuideList[0].id;
			}
		}

		// A fresh open clears the history and pushes the opened ID. A return from another scene
		// keeps the history untouched.
		Show(guideId, !isBack, !isBack);
	}

	/// <summary>
	/// The order matters. SetCurrentID must run first because GenerateList filters by groupID and
	/// highlights currentID. ChangeGuide then marks the selection in the items just built.
	/// </summary>
	public void Show(int id, bool clear, bool add)
	{
		if (clear)
			idList.Clear();
		if (add)
			idList.Add(id);

		SetCurrentID(id);

		GenerateList();

		ChangeGuide();

		// 表示中のグループIDをタイトルにも反映
		Global.sceneMgr.SetSceneName(SCENE.GrowingGuide, GetSceneNameAppend());
	}

	private void SetCurrentID(int id)
	{
		currentID = id;

		var growingGuide = Global.db.GetGrowingGuide(currentID);
		if (growingGuide != null)
			groupID = growingGuide.group;
	}

	public void OnClickGuide(int id)
	{
		// Overwrites the top instead of pushing, so picks from the side list add no back steps.
		// With an empty history nothing is recorded.
		if (idList.Count > 0)
			idList[idList.Count - 1] = id;

		SetCurrentID(id);

		ChangeGuide();
	}

	// ガイド切り替え
	private void ChangeGuide()
	{
		int targetindex = 0;
		int guideLen = guides.Length;
		for (int i = 0; i < guideLen; i++)
		{
			// Panels are matched by id. If no entry matches currentID, every panel is hidden.
			if (guides[i].id == currentID)
			{
				targetindex = i;
				guides[i].panel.SetActive(true);
			}
			else
			{
				guides[i].panel.SetActive(false);
			}
		}

		int count = scrollView.mList.Count;
		for (int i = 0; i < count; ++i)
		{
			var item = scrollView.mList[i];
			if (item != null)
			{
				var content = item.GetContent<GrowingGuideListItem>();
				content.SetSelect(currentID);
			}
		}

		// Stopping first makes the sound restart from the beginning on each switch.
		playSfx.Stop();
		playSfx.Play();

		var is_show_tutorial_btn = false;
		if (currentData != null)
		{
			if (currentData.tutorialId != 0)
			{
				// tutorialId is used as a bit position, so tutorialId 3 gives the flag 1L << 3 =
				// 8. The button shows only while that tutorial is not locked.
				var mainstepFlag = (TUTORIAL_MAINSTEP)(1L << currentData.tutorialId);
				is_show_tutorial_btn = !Global.Tutorial.IsLockTutorial(mainstepFlag);
			}
		}
		btnTutorial.gameObject.SetActive(is_show_tutorial_btn);

		btnShortcut.gameObject.SetActive(currentData != null ? (currentData.sceneId != SCENE.None) : false);
		if (btnShortcut.gameObject.activeSelf)
		{
			// The shortcut moves to x=600 when the tutorial button is visible and to x=300
			// otherwise. The tween target is then reset after the move.
			btnShortcut.transform.SetLocalPositionX(btnTutorial.gameObject.activeSelf ? 600f : 300f);
			var offset = btnShortcut.GetComponent<UIButtonOffset>();
			if (offset)
				offset.ResetTweenTarget();
		}
	}

	// スクロールリスト生成
	private void GenerateList()
	{
		var growingGuideList = Global.db.GetGrowingGuideWithGroup(groupID);

		// The callback fills each item that the scroll view asks for. It skips any index outside
		// the group list.
		scrollView.Init(growingGuideList.Count, (item, index) => {
			if (growingGuideList.Valid(index))
			{
				var content = item.GetContent<GrowingGuideListItem>();
				if(content != null)
				{
					content.SetData(this.gameObject, growingGuideList[index], growingGuideList[index].id == this.currentID );
				}
			}

		});

		// 現在表示中のアイテムまでスクロールで移動しておく
		try
		{
			// FindIndex returns -1 when the current guide is not in the group. Valid rejects that,
			// so the list is not scrolled, and any exception is only logged.
			int index = growingGuideList.FindIndex((GrowingGuideData d) => { return d.id == this.currentID; });
			if (growingGuideList.Valid(index))
			{
				scrollView.MoveByIndex(index);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}

	}

	// ガイド選択シーンに飛ぶボタン
	public void OnClickGuideSelect()
	{
		Global.sceneMgr.SwitchScene(SCENE.GrowingGuideMenu, true);
	}

	public void OnClickTutorial()
	{
		if (currentData == null)
			return;

		var tutorialId = currentData.tutorialId;
		if (tutorialId == 0)
			return;

		var mainstepFlag = (TUTORIAL_MAINSTEP)(1L << tutorialId);
		Global.Tutorial.ReserveTutorial(mainstepFlag);

		if (!Global.sceneMgr.SwitchToPrevScene(SCENE.Lobby))
			Global.sceneMgr.SwitchScene(SCENE.Lobby, false);
	}

	public void OnClickShortcut()
	{
		if (currentData == null || currentData.sceneId == SCENE.None)
			return;

		Global.sceneMgr.SwitchSceneWithCondition(currentData.sceneId, currentData.sceneOption);
	}

	/// <summary>
	/// The scene title suffix is the current group ID.
	/// </summary>
	public override string GetSceneNameAppend() { return groupID.ToString(); }

	/// <summary>
	/// With 0 or 1 entries this returns 0 and leaves the list as it is. Otherwise it drops the top
	/// and returns the new top, so [5, 9, 12] becomes [5, 9] and returns 9.
	/// </summary>
	private int RemoveAndPopID()
	{
		if (idList.Count <= 1)
			return 0;

		idList.RemoveAt(idList.Count - 1);
		return idList[idList.Count - 1];
	}

	public override bool OnPrevSceneClick()
	{
		if (idList.Count > 1)
		{
			int id = RemoveAndPopID();
			if (id != 0)
			{
				// Shows the popped guide without pushing it again and consumes the back press.
				// Returning false leaves the back press to the scene manager, which also happens
				// when the popped ID is 0.
				Show(id, false, false);
				return true;
			}
		}

		return false;
	}
}
