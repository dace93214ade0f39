/*
 * A popup for choosing the player's main character. Show loads the current main hero into the
 * preview, builds two hero lists sorted by group (owned heroes and costume variants), then starts
 * the InitUI coroutine to fill the scroll view with the active list. Clicking a cell only updates
 * mainHeroId and the preview. OnClickSelect checks the remaining change count, asks for
 * confirmation, and sends ChangeMainHero with this object as the target. Closing also shows
 * ConfigUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SelectMainCharPopup : PopupBase
{
    [SerializeField]
    public UIReuseScrollView scrollView;
    [SerializeField]
    public UITexture representativeHero;
    [SerializeField]
    public UILabel representativeHeroName;
    [SerializeField]
    public GameObject representativeHeroTier2;
    [SerializeField]
    public UIToggle toggle;

    /// <summary>
    /// True while the costume list is shown; OnClickDefault and OnClickUniform switch it.
    /// </summary>
    private bool uniformHero = false;
    /// <summary>
    /// The hero id picked in this popup but not yet sent; it starts as the player's current main
    /// hero.
    /// </summary>
    private int mainHeroId = 0;
        
    private List<HeroData> normalHeroList;
    private List<HeroData> uniformHeroList;

    public override void Show()
    {
        base.Show();

        SetMainHeroId(Global.me.mainHeroId);
        GenerateList();
        
        // Stops any InitUI still running before starting it again.
        StopAllCoroutines();
        StartCoroutine("InitUI");
    }

    public void OnClickSelect()
    {
        // A remaining count of zero or less blocks the change with an error popup.
        if (Global.me.mainHeroChangeRemainCount <= 0)
        {
            Global.popup.ShowOk(Localization.Get("ERR_MAINHEROCHANGECOUNT"));
            return;
        }

        HeroData heroData = Global.db.GetHeroData(mainHeroId);
        if (heroData != null)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append(string.Format(Localization.Get("Main_Char_Select_03"), heroData.NameWithCostume));
            msg.Append("\n\n");
            msg.Append(string.Format(Localization.Get("HERO_DAILY_CHANGE"), Global.me.mainHeroChangeRemainCount));

            Global.popup.ShowOkCancel(msg.ToString(), delegate() {
                Global.packetTransfer.ChangeMainHero(gameObject, mainHeroId);
            }, null, null);
        }
    }

    private void ChangeMainHeroOk()
    {
        Close();
    }

    /// <summary>
    /// Rebuilds only when the costume list was showing, so repeated clicks do nothing.
    /// </summary>
    public void OnClickDefault()
    {
        if (uniformHero)
        {
            uniformHero = false;
            StartCoroutine("InitUI");
        }
    }

    public void OnClickUniform()
    {
        // With no costume heroes, this shows a notice and sets the toggle back on once the notice
        // is dismissed; the shown list does not change.
        if (uniformHeroList == null || uniformHeroList.Count == 0)
        {
            Global.popup.ShowOk(Localization.Get("MAIN_CHAR_NOUNIFORM"), delegate()
            {
                toggle.value = true;
            });
            return;
        }

        if (!uniformHero)
        {
            uniformHero = true;
            StartCoroutine("InitUI");
        }
    }

    /// <summary>
    /// Empties the view and waits one frame before Init. The list is chosen when the coroutine
    /// resumes. Each cell click sets the new main hero and selects that index in the view.
    /// </summary>
    private IEnumerator InitUI()
    {
        scrollView.RemoveAll();
        yield return null;

        List<HeroData> list = uniformHero ? uniformHeroList : normalHeroList;
        scrollView.Init(list.Count, (UIListItem item, int index) =>
        {
            SelectMainCharList content = item.GetContent<SelectMainCharList>();
            // Cells whose index fails list.Valid are left unbound.
            if (list.Valid(index))
            {
                content.SetData(list[index], (int heroId) =>
                {
                    SetMainHeroId(heroId);
                    scrollView.SelectItem(index, UIReuseScrollView.SelectFrom.Click);
                }, mainHeroId);
            }
        });
    }

    /// <summary>
    /// Owned heroes that are natively tier 2 keep their own data; others are looked up again from
    /// group, grade and tier grade. Costume heroes use the owner's group, tier and grade when the
    /// group is owned, and group 0, TIER.ONE and grade 1 when it is not; costumes that resolve to
    /// null are dropped. List.Sort is not stable, so the order within one group id is not
    /// guaranteed.
    /// </summary>
    private void GenerateList()
    {
        normalHeroList = new List<HeroData>();
        uniformHeroList = new List<HeroData>();

        List<MyHeroInfo> list = Global.me.myHeroes;
        for (int i = 0, count = list.Count; i < count; ++i)
        {
            if (list[i].IsNativelyTier2)
            {
                normalHeroList.Add(list[i].Data);
            }
            else
            {
                normalHeroList.Add(Global.db.FindHeroData(list[i].HeroGroupId, list[i].Grade, 0, list[i].TierGrade));
            }
        }

        var enumerator = Global.me.myCostume.tableHasCostume.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int heroGroupId = enumerator.Current.Key;
            MyHeroInfo hero = Global.me.GetHeroByGroupId(heroGroupId);

            for (int i = 0, count = enumerator.Current.Value.Count; i < count; ++i)
            {
                HeroData heroData = null;
                if (hero != null)
                {
                    heroData = Global.db.GetHeroDataByCostumeId(enumerator.Current.Value[i], hero.HeroGroupId, hero.TierGrade, hero.Grade);
                }
                else
                {
                    heroData = Global.db.GetHeroDataByCostumeId(enumerator.Current.Value[i], 0, TIER.ONE, 1);
                }

                if (heroData != null)
                {
                    uniformHeroList.Add(heroData);
                }
            }
        }

        normalHeroList.Sort(delegate (HeroData lhs, HeroData rhs)
        {
            return lhs.HeroGroupId.CompareTo(rhs.HeroGroupId);
        });
        uniformHeroList.Sort(delegate (HeroData lhs, HeroData rhs)
        {
            return lhs.HeroGroupId.CompareTo(rhs.HeroGroupId);
        });
    }

    /// <summary>
    /// Updates the preview; an unknown id blanks it but is still stored as mainHeroId.
    /// </summary>
    private void SetMainHeroId(int heroId)
    {
        HeroData heroData = Global.db.GetHeroData(heroId);
        if (heroData != null)
        {
            CommonUtil.SetCharacterTexture(representativeHero, heroData);
            representativeHeroTier2.SetActive(heroData.IsNewTier);
            representativeHeroName.text = heroData.NameWithCostume;
        }
        else
        {
            representativeHero.mainTexture = null;
            representativeHeroTier2.SetActive(false);
            representativeHeroName.text = string.Empty;
        }

        mainHeroId = heroId;
    }

    /// <summary>
    /// Shows ConfigUI before the base close, so every call to Close returns to it.
    /// </summary>
    public override void Close()
    {
        Global.GetPrefab<ConfigUI>().Show();
        base.Close();
    }
}
