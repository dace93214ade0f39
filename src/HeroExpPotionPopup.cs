/*
 * Lets the player choose experience potions for one hero. The level and exp gain is previewed on a
 * copy of the hero, and then one use request is sent. Show stores the real hero and a clone, then
 * fills the grid with potion rows. Each row reports count changes through OnItemCountChanged,
 * which limits the count so it stops at the level cap. The AnimateExp coroutine then advances the
 * clone's exp and level while the gauge animates. isAnimating is shared state: it blocks further
 * count changes, and the rows read it through IsButtonClickable. DoUseExpChips reads each row's
 * total to build the request, and the reply closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class HeroExpPotionPopup : PopupBase
{
    public UIScrollView scrollView;
    public GameObject listItemPrefab;

    public UILabel level;
    public UILabel lbMaxLevel;
    public UILabel lbExpPercent;
    public UISprite spriteExp;
    public UISprite spriteBase;
    public UIButton useBtn;
    public UILabel title;

    private UIGrid grid;

    private MyHeroInfo heroInfo;
    /// <summary>
    /// Working copy that counts and animation change, so the real hero stays as it was until the
    /// server applies the potions.
    /// </summary>
    private MyHeroInfo heroInfoClone;

    private int usedItemCount = 0;
    private bool isAnimating = false;

    public float ExpGauge {
        set {            
            // value is a 0 to 1 fill. The percent is floored, so 0.456 shows 45%.
            lbExpPercent.text = string.Format("{0}%", (int)Mathf.Floor(value * 100));
            spriteExp.fillAmount = value;
        }
    }

    public int HeroLevel {
        get { return heroInfoClone.Level; }
        set {
            heroInfoClone.Level = value;

            // A level above the real hero's level gets the increase color, marking the preview
            // gain.
            if (heroInfoClone.Level > heroInfo.Level)
                level.text = string.Format("{0}{1}[-] / {2}", CommonColor.Increase, heroInfoClone.Level, heroInfoClone.LevelMax);
            else
                level.text = string.Format("{0} / {1}", heroInfoClone.Level, heroInfoClone.LevelMax);

            if (heroInfoClone.Level == heroInfoClone.LevelMax)
            {
                spriteBase.gameObject.SetActive(false);
                lbMaxLevel.gameObject.SetActive(true);
                lbExpPercent.gameObject.SetActive(false);
            }
            else
            {
                lbMaxLevel.gameObject.SetActive(false);
                spriteBase.gameObject.SetActive(true);
                lbExpPercent.gameObject.SetActive(true);
            }

            // Each row is asked to update its buttons after every level change, since the clone
            // the rows hold has just changed.
            var childList = grid.GetChildList();
            for (int i = 0, max = childList.Count; i < max; ++i)
            {
                var gbItem = childList[i].gameObject;
                var script = gbItem.GetComponent<HeroExpPotionListItem>();
                if (script == null)
                    continue;

                script.UpdateButtonEnable();
            }
        }
    }

    public void Show(MyHeroInfo heroInfo, List<MyItem> itemList = null)
    {
        base.Show();

        // The grid is looked up once and reused on later openings.
        if (grid == null)
        {
            grid = scrollView.GetComponentInChildren<UIGrid>();
        }

        this.heroInfo = heroInfo;
        heroInfoClone = heroInfo.Copy();

        HeroLevel = heroInfo.Level;
        useBtn.isEnabled = false;
        usedItemCount = 0;
        // Float division sets the starting fill. Example: 150 of 300 exp gives 0.5.
        ExpGauge = (float)heroInfo.Exp / heroInfo.ExpMax;

        title.text = Localization.Get(heroInfo.IsNewTier ? "POPUP_HERO_TIER_TITLE_EXP" : "EXP_POTION_POPUP");

        InitList(itemList);
    }

    private void InitList(List<MyItem> itemList)
    {
        // 경험치 포션은 인벤토리에서 버튼을 눌러서 사용될수도 있기 때문에 itemList가 넘어오게 된다
        // (이미 Show로 떠있는 Popup에 itemList만 바꿔서 다시 보여줌)
        if (itemList == null)
        {
            // 사용가능한 경험치 포션 목록 출력   
            itemList = new List<MyItem>();
            Global.me.inventory.GetItemList(ref itemList, heroInfo.expPotionType);
            // Inventory potions are listed in ascending item id order.
            itemList.Sort(delegate(MyItem s1, MyItem s2)
            {
                return (s1.itemId.CompareTo(s2.itemId));
            });
        }        

        // 최소한 두세줄은 보이게 해서... 포션이 3개라도 한 줄만 보이지 않도록 한다
        grid.ClearChildAll();
        // The row count is at least 2. One potion gives two rows, and the second row is cleared
        // with InitData.
        for (int i=0, max=Mathf.Max(itemList.Count, 2); i<max; ++i)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, listItemPrefab);
            grid.AddChild(obj.transform);
        }

        var childList = grid.GetChildList();
        for (int i = 0, max = childList.Count; i < max; ++i)
        {
            var gbItem = childList[i].gameObject;
            var script = gbItem.GetComponent<HeroExpPotionListItem>();
            if (null == script)
                continue;

            // Rows beyond the item list are shown empty.
            if (itemList.Count <= i)
            {
                script.InitData();
                continue;
            }

            script.SetData(itemList[i], heroInfoClone, OnItemCountChanged, IsButtonClickable);            
        }

        scrollView.ResetPosition(true);
    }

    public void OnClickUse()
    {
        Global.popup.ShowOkCancel(Localization.Get(heroInfo.IsNewTier ? "EXPCHIP_1_1" : "EXPCHIP_1"), gameObject, "DoUseExpChips");
    }

    public void DoUseExpChips()
    {
        // 경험치 포션 사용 패킷
        StringBuilder builder = new StringBuilder();
        int totalCount = 0;
        var childList = grid.GetChildList();
        for (int i = 0, max = childList.Count; i < max; ++i)
        {
            var gbItem = childList[i].gameObject;
            var script = gbItem.GetComponent<HeroExpPotionListItem>();
            if (script == null)
                continue;
            // Rows with no potions chosen are left out of the request.
            if (script.UseCountTotal == 0)
                continue;

            if (builder.Length > 0)
                builder.Append(",");

            // Entries are comma-separated. Old-tier heroes get the entry form group-isn-count;
            // new-tier heroes get isn-count, with the group sent separately. Example: group 7 with
            // isn 1001 ×3 and isn 1002 ×1 gives "7-1001-3,7-1002-1" and totalCount 4.
            if (heroInfo.IsNewTier == false)
            {
                builder.Append(heroInfo.HeroGroupId);
                builder.Append("-");
            }
            builder.Append(script.itemInfo.isn);
            builder.Append("-");
            builder.Append(script.UseCountTotal);
            totalCount += script.UseCountTotal;
        }

        if (heroInfo.IsNewTier)
        {
            Global.packetTransfer.T2UseHeroMap(gameObject, builder.ToString(), totalCount, heroInfo.HeroGroupId);
        }
        else
        {
            Global.packetTransfer.UseItemExpPotion(gameObject, builder.ToString(), totalCount, 1);
        }
    }

    public void OnUseExpPotionOk(ExpPotionResult result)
    {
        // The current scene is refreshed with whether this hero's group is in the result's
        // best-condition bonus list.
        Global.sceneMgr.SendMessageToCurrentScene("Refresh", result.bestConditionBonusHero.Contains(heroInfo.HeroGroupId));

        if (result.levelUpHeroList.Count > 0)
        {
            Global.GetPrefab<HeroLevelUpPopup>().Show(result.levelUpHeroList);
        }

        OnClickCancel();
    }

    private void OnItemCountChanged(int exp, ref int useCountTotal, int useCount)
    {
        // 증가 중에는 사용 숫자를 늘리지 못함
        if (isAnimating)
            return;

        int newUseCount = 0;

        // n개 이상을 누른 경우
        if (useCount > 0)
        {
            // A hero already at max level accepts no more potions.
            int tmpLevel = heroInfoClone.Level;
            if (tmpLevel == heroInfoClone.LevelMax)
                return;

            int tmpExp = heroInfoClone.Exp;
            int tmpExpMax = heroInfoClone.ExpMax;

            // Adds potions one at a time on a scratch copy of level and exp, and stops as soon as
            // the cap is reached. Example: each potion gives 100, exp is 250/300 and the hero is
            // one level below max, with a request for 5. The first potion reaches 350, which
            // levels up to max, so only 1 is counted.
            for (int i = 0; i < useCount; ++i)
            {
                tmpExp += exp;
                ++newUseCount;

                while (tmpExp >= tmpExpMax)
                {
                    if (++tmpLevel >= heroInfoClone.LevelMax)
                        break;

                    tmpExp -= tmpExpMax;
                    tmpExpMax = heroInfoClone.Data.GetExpMax(tmpLevel);
                }

                if (tmpLevel >= heroInfoClone.LevelMax)
                    break;
            }
        }
        else
        {
            // A zero or negative count, meaning removal, is taken as given with no cap check.
            newUseCount = useCount;
        }

        usedItemCount += newUseCount;
        useCountTotal += newUseCount;

        useBtn.isEnabled = usedItemCount > 0;
        // The animation receives the signed exp change, so removals run the gauge backwards.
        StartCoroutine(AnimateExp(exp * newUseCount));       
    }

    private IEnumerator AnimateExp(int exp)
    {
        isAnimating = true;

        // destExp can pass ExpMax, which means level-ups to animate, or drop below 0, which means
        // level-downs.
        int destExp = heroInfoClone.Exp + exp;
        float t = 0;
        float velocity = ComputeVelocity(exp);
        if (exp > 0)
        {
            // Each pass fills the gauge to full over 1/velocity seconds. It then carries the
            // excess into the next level. ExpMax is read again after HeroLevel++, so the next
            // level's size is used. Example: 0/300 +450 fills to 300, levels up, and leaves
            // destExp at 150.
            while (destExp >= heroInfoClone.ExpMax)
            {
                t += Time.deltaTime * velocity;
                if (t >= 1)
                    t = 1;

                float curExp = Mathf.Lerp((float)heroInfoClone.Exp, heroInfoClone.ExpMax, t);
                ExpGauge = curExp / heroInfoClone.ExpMax;

                if (t == 1.0f || curExp >= heroInfoClone.ExpMax)
                {
                    destExp -= heroInfoClone.ExpMax;
                    heroInfoClone.Exp = 0;
                    HeroLevel++;
                    t = 0;
                    // At the level cap the gauge ends empty; the clone keeps the leftover exp so
                    // that minus and cancel take back exactly what was added.
                    if (heroInfoClone.Level == heroInfoClone.LevelMax)
                    {
                        ExpGauge = 0;
                        heroInfoClone.Exp = destExp;
                        isAnimating = false;
                        yield break;
                    }
                }
                yield return 0;
            }            
        }
        else
        {
            // Mirrors the level-up loop: the gauge drains to 0, a level is removed, and the clone
            // restarts full at that level's ExpMax.
            while (destExp < 0)
            {
                t += Time.deltaTime * velocity;
                if (t >= 1)
                    t = 1;

                float curExp = Mathf.Lerp((float)heroInfoClone.Exp, 0, t);
                ExpGauge = curExp / heroInfoClone.ExpMax;
                if (t == 1.0f)
                {
                    HeroLevel--;
                    destExp += heroInfoClone.ExpMax;
                    heroInfoClone.Exp = heroInfoClone.ExpMax;
                    t = 0;
                }
                yield return 0;
            }
        }
        // The final segment moves the gauge from the clone's current exp to destExp within the
        // current level.
        while (destExp != heroInfoClone.Exp)
        {
            t += Time.deltaTime * velocity;
            if (t >= 1)
                t = 1;

            float curExp = Mathf.Lerp((float)heroInfoClone.Exp, (float)destExp, t);
            ExpGauge = curExp / heroInfoClone.ExpMax;
            if (t == 1.0f)
                break;
            yield return 0;
        }
        heroInfoClone.Exp = destExp;

        isAnimating = false;
    }

    private float ComputeVelocity(int changedExp)
    {
        // t grows by deltaTime × velocity, so each gauge segment lasts 0.2 seconds, or 0.1 seconds
        // for changes of 1000 exp or more in either direction.
        int absChangedExp = Mathf.Abs(changedExp);
        
        // 1000 이상의 경험치는 가속도를 2배 부여
        if (absChangedExp >= 1000)            
            return 10.0f;       

        return 5.0f;
    }

    private bool IsButtonClickable()
    {
        // Passed to each row so its buttons ignore input while the gauge animates.
        return !isAnimating;
    }

    public void TutorialEnd()
    {
        OnClickCancel();
        // Closes the popup before the dummy hero is reverted.
        Global.me.RevertDummyHero();
    }
}
