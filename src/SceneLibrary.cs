/*
 * Shows the dialog library as tabs over a reusable scroll view. The tabs are built once, on first
 * Show, to match the number of dialog library entries. Each tab fills the view with that entry's
 * chapter list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLibrary : SceneBase<SceneLibrary>
{
	public List<TabItem> toggles = new List<TabItem>();
	public UIReuseScrollView view;
	public GameObject tabItemPrefab;

	bool init;
	int curTab;
	
	void Awake()
	{
		AddScene(SCENE.Library);
	}

	void Start()
	{
	}
	
	override public void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		
		if (!init)
		{
			Init();
			init = true;
		}
	}

	public void OnStretchStarted()
	{
		ChangeTab(0);
	}
	
	override public void Hide(bool isBack)
	{
		if (isBack)
		{
			CommonUtil.ResetToggles(gameObject);
			ChangeTab(0);
		}
		base.Hide(isBack);
	}

	void Init()
	{
		// Needs at least one toggle. The spacing below is taken from the first two.
		if (toggles == null || toggles.Count < 1)
			return;

		int max = Global.db.dialogLibrary.Count;

		if (max > toggles.Count)
		{
			Transform a = toggles[0].transform;
			Transform b = toggles[1].transform;
			// Example: toggles at x 0 and 120 give a step of 120, so the first added tab sits at
			// 240 and the next at 360.
			float offsetX = b.localPosition.x - a.localPosition.x;
			float startX = b.localPosition.x;
			float startY = b.localPosition.y;

			GameObject parent = a.parent.gameObject;

			int addCount = max - toggles.Count;
			for (int i=0; i<addCount; ++i)
			{
				GameObject go = NGUITools.AddChild(parent, tabItemPrefab);

				startX += offsetX;
				go.transform.localPosition = new Vector3(startX, startY);
				
				TabItem item = go.GetComponent<TabItem>();
				// The index is the list size before the add, so new tabs continue the numbering.
				item.index = toggles.Count;
				item.eventReceiver = gameObject;
				item.methodName = "OnClickTab";

				if (item)
					toggles.Add(item);
			}
		}
		else if (max < toggles.Count)
		{
			// Toggles beyond the entry count are hidden, not removed.
			for (int i=toggles.Count-1; i > max-1; --i)
				toggles[i].gameObject.SetActive(false);
		}

		for (int i=0; i<toggles.Count; ++i)
			toggles[i].Text = Localization.Get( string.Format( "LIBRARY_TAB_{0}", i ) );
	}
	
	void ChangeTab(int tab)
	{
		curTab = tab;

		if (! Global.db.dialogLibrary.ContainsKey(tab))
		{
			// A missing entry leaves the view empty.
			view.Init(0, (item, index) => {});

			return;
		}

		view.Init(Global.db.dialogLibrary[curTab].Count, (item, index) => {
			
			var content = item.GetContent<DialogChapterListItem>();
			if (content)
			{
				// Indexes outside the chapter list are ignored.
				if (Global.db.dialogLibrary[curTab].Count <= index || index < 0)
					return;
				
				content.Init(Global.db.dialogLibrary[curTab][index], view);
			}
		});
	}
	
	#region UI Events

	public void OnClickTab3()
	{
		ChangeTab(3);
	}
	
	public void OnClickTab2()
	{
		ChangeTab(2);
	}

	public void OnClickTab0()
	{
		ChangeTab(0);
	}
	
	public void OnClickTab1()
	{
		ChangeTab(1);
	}

	public void OnClickTab(int tab)
	{
		ChangeTab(tab);
	}
	#endregion
}
