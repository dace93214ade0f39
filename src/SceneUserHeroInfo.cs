/*
 * Shows a user's heroes as a scroll list, a preview model and a stat panel for the selected hero.
 * Show(object[]) takes the UserInfoData and a starting hero id, sorts the hero list and fills the
 * scroll view. The ShowHero coroutine is started by name from list items, the arrow buttons and
 * returns to this scene. It falls back to the first hero when the id is missing and goes to the
 * lobby when the list is empty. Sorting reorders userInfo.heroes in place, so the arrows follow
 * the order on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneUserHeroInfo : SceneBase<SceneUserHeroInfo>
{
    public LobbyCharacterView preview;
    public HeroInfoStatPanel statPanel;
    public UIReuseScrollView scrollview;
    public GameObject checkLevel;
    public GameObject checkGrade;
    public GameObject sortMode;
    private UserInfoData userInfo;
    private int curHeroId;

    public float slotScale = .8f;

    private bool sortLevel = true;

    #region 버튼이벤트

    public void OnClickPrevHero()
    {
        // Finds the previewed hero and steps back one, wrapping from index 0 to the last; with 5
        // heroes, index 0 goes to 4. If the previewed hero is not in the list, nothing happens.
        StopCoroutine("ShowHero");
        List<MyHeroInfo> list = userInfo.heroes;
        int heroId = LobbyPreviewManager.PreviewHeroId;
        for (int i = 0, len = list.Count; i < len; ++i)
        {
            if (list[i].HeroId != heroId) continue;
            if (--i < 0) i = len - 1;
            StartCoroutine("ShowHero", list[i].HeroId);
            break;
        }
    }

    public void OnClickNextHero()
    {
        StopCoroutine("ShowHero");
        List<MyHeroInfo> list = userInfo.heroes;
        int heroId = LobbyPreviewManager.PreviewHeroId;
        for (int i = 0, len = list.Count; i < len; ++i)
        {
            if (list[i].HeroId != heroId) continue;
            // Wraps past the end to the first hero; with 5 heroes, index 4 goes to 0.
            if (++i >= len) i = 0;
            StartCoroutine("ShowHero", list[i].HeroId);
            break;
        }
    }

    #endregion

    public void Show(object[] args)
    {
        userInfo = (UserInfoData)args[0];
        // args[0] must be a UserInfoData and args[1] a boxed int; any other type makes the casts
        // throw.
        curHeroId = (int)args[1];
        StartCoroutine("ShowHero", curHeroId);

        Sort();
        scrollview.Init(userInfo.heroes.Count, delegate (UIListItem item, int index)
        {
            UserInfoHeroListItem content = item.GetContent<UserInfoHeroListItem>();
            if (content != null) {
                content.SetData(userInfo.heroes[index], delegate (int heroId) {
                    StartCoroutine("ShowHero", heroId);
                });
                // Each row is scaled by slotScale, which is 0.8 unless set in the inspector.
                content.gameObject.transform.localScale = new Vector3(slotScale, slotScale, slotScale);
            }
        });
    }

    void Awake()
    {
        AddScene(SCENE.UserHeroInfo);
    }

    IEnumerator ShowHero(int heroId)
    {
        if (userInfo.heroes.Find(e => { return e.HeroId == heroId; }) == null)
        {
            if (userInfo.heroes.Count > 0)
            {
                heroId = userInfo.heroes[0].HeroId;
            }
            else
            {
                Global.sceneMgr.SwitchScene(SCENE.Lobby);
                yield break;
            }
        }
        // The shared PreviewHeroId is also the value the arrow buttons search for, so it must be
        // set to the hero actually shown.
        curHeroId = LobbyPreviewManager.PreviewHeroId = heroId;
        preview.LoadPreviewMyHero();
        preview.PlayAnimation(0, "idle");
        statPanel.SetData(userInfo.GetHero(heroId), userInfo.inventory, userInfo);

        yield return 0;
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        // 타인, 룬 화면 갔다 돌아온 경우 리프레시
        if (isBack && userInfo != null) StartCoroutine("ShowHero", curHeroId);
    }

    public override void Hide(bool isBack)
    {
        StopCoroutine("ShowHero");
        base.Hide(isBack);
    }

    public void OnClickSortLevel()
    {
        // A click on the mode that is already active is ignored, which skips a needless sort and
        // refresh.
        if (sortLevel) return;
        sortLevel = true;
        Sort();
        scrollview.Refresh();
    }

    public void OnClickSortGrade()
    {
        if (!sortLevel) return;
        sortLevel = false;
        Sort();
        scrollview.Refresh();
    }

    private void Sort()
    {
        // Level mode puts higher Level first and breaks ties by higher Grade; grade mode swaps the
        // two keys.
        userInfo.heroes.Sort((MyHeroInfo lhs, MyHeroInfo rhs) =>
        {
            if (sortLevel)
            {
                if (rhs.Level != lhs.Level) return rhs.Level.CompareTo(lhs.Level);
                return rhs.Grade.CompareTo(lhs.Grade);
            }
            else
            {
                if (rhs.Grade != lhs.Grade) return rhs.Grade.CompareTo(lhs.Grade);
                return rhs.Level.CompareTo(lhs.Level);
            }
        });
        checkLevel.SetActive(sortLevel);
        checkGrade.SetActive(!sortLevel);
    }

    public void OnClickSortMode()
    {
        sortMode.SetActive(!sortMode.activeSelf);
    }

}
