/*
 * Shows a hero book split into hero-class tabs, where each tab has its own scroll view indexed by
 * the class value. The per-class lists of hero group IDs are built once and kept, and the label
 * shows how many heroes in the tab are owned. The last tab is saved on disable and restored on
 * enable. SetPrevHero and SetNextHero step the lobby preview hero through the current tab, and
 * past either end they move into the neighbouring non-empty tab.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SceneHeroBook : SceneBase<SceneHeroBook>
{
	// テーブルデータ参照用
	public UILabel labelCount;
	public UIToggle[] toggleList;    // タブToggle.

	public List<UIReuseScrollView> listScrollView = new List<UIReuseScrollView>();

	HERO_CLASS curTab = HERO_CLASS.AllKind;
	/// <summary>
	/// Copied from curTab in OnDisable and back into curTab in OnEnable, so the tab survives the
	/// scene being hidden.
	/// </summary>
	HERO_CLASS tab; // 直近で開いていたタブ.

	/// <summary>
	/// listHero maps each class to its ordered hero group IDs. dicHero caches HeroData per group ID
	/// as items are first drawn.
	/// </summary>
	Dictionary<HERO_CLASS, List<int>> listHero = new Dictionary<HERO_CLASS, List<int>>();
	Dictionary<int, HeroData> dicHero = new Dictionary<int, HeroData>();

	void Awake()
	{
		AddScene(SCENE.HeroBook);
	}

	void OnEnable()
	{
		curTab = tab;

		// The lists are built only on the first enable and are reused afterwards.
		if (listHero.Count == 0)
		{
			InitList();
		}

		UpdateList();
	}

	void OnDisable()
	{
		tab = curTab; // 直近のタブ.
	}

	/// <summary>
	/// Resets both tab fields to AllKind and turns on only the toggle whose index equals the value
	/// of AllKind.
	/// </summary>
	void OnBack()
	{
		curTab = HERO_CLASS.AllKind;
		tab = HERO_CLASS.AllKind;
		for (int i = 0; i < toggleList.Length; ++i)
		{
			toggleList[i].value = (i == (int)curTab);
		}
	}

	void InitList()
	{
		var dicOwnAsstHeroList = new List<HeroHaveData>();  // 所持アシストキャラ
		Global.db.GetAllHeroListInSceneHeroList(ref dicOwnAsstHeroList);
		dicOwnAsstHeroList.Sort(
			(lhs, rhs) =>
			{
				return lhs.CompareByNew(rhs);
			});

		int targetHeroclass = 0;
		// Class values 0 to 4 each get a list, in the order given by CompareByNew. The AllKind
		// list takes every hero, and the other lists take only heroes of their class.
		for (int ci = targetHeroclass, cm = 5; ci < cm; ++ci)
		{
			var heroClass = (HERO_CLASS)ci;
			List<int> add = new List<int>();
			for (int i = 0; i < dicOwnAsstHeroList.Count; ++i)
			{
				if (ci != (int)HERO_CLASS.AllKind && dicOwnAsstHeroList[i].heroClass != heroClass)
				{
					continue;
				}
				add.Add(dicOwnAsstHeroList[i].heroGroupId);
			}
			listHero.Add(heroClass, add);
		}
		for (int i = 0; i < listScrollView.Count; ++i)
		{
			listScrollView[i].gameObject.SetActive(false);
		}

	}

	HeroData GetHeroData(int heroGroupId)
	{
		return Global.db.FindHeroData(heroGroupId, 6, 0, TIER.NONE);
	}

	void UpdateList()
	{
		for (int i = 0; i < listScrollView.Count; ++i)
		{
			// The scroll view index equals the class value, so the list needs one view for each of
			// the five values.
			listScrollView[i].gameObject.SetActive(i == (int)curTab);
		}
		// A view is initialised on its first visit and refreshed on later visits. listTab is
		// captured so the callback keeps reading its own tab's list after curTab changes.
		if (!listScrollView[(int)curTab].init)
		{
			var listTab = curTab;
			listScrollView[(int)curTab].Init(listHero[curTab].Count, (item, index) =>
			{
				int heroGroupId;
				var content = item.GetContent<HeroBookListItem>();
				if (index < listHero[listTab].Count)
				{
					heroGroupId = listHero[listTab][index];
					if (!dicHero.ContainsKey(heroGroupId))
					{
						dicHero.Add(heroGroupId, GetHeroData(heroGroupId));
					}
					content.SetData(dicHero[heroGroupId], HeroBookListItem.Type.Book);
				}
			});
		}
		else
		{
			listScrollView[(int)curTab].Refresh();
		}

		// Counts the entries that Global.heroList reports as owned, which gives the label text
		// "owned / total".
		int localhaveCount = 0;
		for (int i = 0; i < listHero[curTab].Count; ++i)
		{
			var heroGoupId = listHero[curTab][i];
			var haveState = Global.heroList.GetHeroDesc(heroGoupId);
			if (haveState.Own)
			{
				localhaveCount++;
			}
		}
		labelCount.text = String.Format("{0} / {1}", localhaveCount, listHero[curTab].Count);
	}

	// OnClick イベントで指定されている
	public void OnClickTab1()
	{
		ChangePanel(HERO_CLASS.Combat);
	}
	public void OnClickTab2()
	{
		ChangePanel(HERO_CLASS.Blast);
	}
	public void OnClickTab3()
	{
		ChangePanel(HERO_CLASS.Speed);
	}
	public void OnClickTab4()
	{
		ChangePanel(HERO_CLASS.Universe);
	}
	public void OnClickTab5()
	{
		ChangePanel(HERO_CLASS.AllKind);
	}

	void ChangePanel(HERO_CLASS heroClass)
	{
		listScrollView[(int)curTab].gameObject.SetActive(false);
		curTab = heroClass;
		UpdateList();
	}

	/// <summary>
	/// 切り替え
	/// </summary>
	public void SetPrevHero()
	{
		// 一つ戻る
		int lasetHeroId = 0;
		// Remembers the base-costume hero of each entry that comes before the entry in the preview
		// hero's group. For [A, B, C] with B previewed, the result is A. A match at index 0, or no
		// match at all, leaves 0 and triggers the wrap below.
		for (int i = 0; i < listHero[curTab].Count; ++i)
		{
			// 切り替えるヒーローがプレビュー中のキャラの場合
			var heroGroupId = listHero[curTab][i];
			var h_heroid = Global.db.GetHeroDataByGroupId(heroGroupId).heroId;
			// ※名前で比較でも
			if (IsSameGroup(LobbyPreviewManager.PreviewHeroId, h_heroid))
			{
				break;
			}
			lasetHeroId = GetPreviewHeroId(heroGroupId);
		}

		if (lasetHeroId == 0)
		{
			// 一番うしろのリストへ戻る.
			if (curTab == HERO_CLASS.AllKind)
			{
				lasetHeroId = GetPreviewHeroId(listHero[curTab][listHero[curTab].Count - 1]);
			}
			else
			{
				// curTabをキャラ持っているタブに移動
				var targetTab = curTab;
				// Walks backward through the tabs and skips empty ones. From class value 0 it
				// jumps to AllKind.
				while (true)
				{
					if (targetTab == 0)
					{
						targetTab = HERO_CLASS.AllKind;
					}
					else
					{
						targetTab = (HERO_CLASS)(targetTab - 1);
					}
					if (0 < listHero[targetTab].Count)
					{
						break;
					}
				}
				int tabCount = listHero[targetTab].Count;
				if (targetTab != curTab)
				{
					curTab = targetTab;
				}
				// タブ数がないといけない
				// 一番うしろのリストへ戻る.
				lasetHeroId = GetPreviewHeroId(listHero[targetTab][tabCount - 1]);
			}

		}

		LobbyPreviewManager.PreviewHeroId = lasetHeroId;
	}

	/// <summary>
	/// 切り替え
	/// </summary>
	public void SetNextHero()
	{
		int heroid = 0;
		var beforeHeroId = 0;
		// 一つ進む
		for (int i = 0; i < listHero[curTab].Count; ++i)
		{
			// 切り替えるヒーローがプレビュー中のキャラの場合
			var heroGroupId = listHero[curTab][i];

			// beforeHeroId holds the previous entry's hero, so a match means the current entry is
			// the next one. For [A, B, C] with B previewed, the match comes at i=2 and gives C.
			// With C previewed there is no match, and the wrap below applies.
			if (IsSameGroup(LobbyPreviewManager.PreviewHeroId, beforeHeroId))
			{
				heroid = GetPreviewHeroId(heroGroupId);
				break;
			}
			beforeHeroId = Global.db.GetHeroDataByGroupId(heroGroupId).heroId;
		}
		if (heroid == 0)
		{
			// 一番最初へ戻る
			if (curTab == HERO_CLASS.AllKind)
			{
				heroid = GetPreviewHeroId(listHero[curTab][0]);
			}
			else
			{
				// curTabをキャラ持っているタブに移動
				var targetTab = curTab;
				while (true)
				{
					// Walks forward through the tabs and skips empty ones, wrapping from Universe
					// to Combat.
					if (targetTab == HERO_CLASS.Universe)
					{
						targetTab = HERO_CLASS.Combat;
					}
					else
					{
						targetTab = (HERO_CLASS)(targetTab + 1);
					}
					if (0 < listHero[targetTab].Count)
					{
						break;
					}
				}
				if (targetTab != curTab)
				{
					curTab = targetTab;
				}
				// 一番最初へ戻る
				heroid = GetPreviewHeroId(listHero[targetTab][0]);
			}
		}
		LobbyPreviewManager.PreviewHeroId = heroid;
	}

	// グループIDから基本衣装のヒーローIDを返す
	private int GetPreviewHeroId(int heroGroupId)
	{
		return Global.db.GetHeroDataByGroupIdAndCostumeId(heroGroupId, 0).heroId;
	}

	bool IsSameGroup( int heroId1, int heroId2 )
	{
		HeroData data1 = Global.db.GetHeroData(heroId1);
		HeroData data2 = Global.db.GetHeroData(heroId2);
		// The result is false if either ID has no hero data.
		if ( data1 == null || data2 == null  ) return false;
		return data1.HeroGroupId == data2.HeroGroupId ? true : false;
	}
}
