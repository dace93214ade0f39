/*
 * Displays one obtained reward with a title, descriptions, an icon and an intro animation, on a
 * single reused instance reached through static overloads. Each overload resets the jackpot state
 * and animation name, calls a Show_ variant that resets the buttons and hides the VIP gauge, and
 * then replaces the close callback. SetVipInfo can show the gauge afterwards, and
 * ItemRewardVipGauge animates consumption across VIP levels. While a jackpot icon is still fading
 * in or the gauge is animating, IsWaiting blocks closing by button or back key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 아이템 보상 팝업.
/// 아이템 얻는 팝업 재활용시 이 스크립트 사용할 것.
/// 기존 스크립트는 리팩토링여부 상관 없이 레거시 처리.
/// </summary>
public class ItemRewardPopup : AbstractPopupUI_NonDestroy<ItemRewardPopup>
{
    public UILabel titleLabel;
    public UILabel descLable1;
    public UILabel descLabel2;
    public UILabel descLabel3;

    public GameObject buttonSetDefault;
    public GameObject buttonSetRepurchase;
    public UILabel repurchasePrice;
    public UISprite repurchasePriceType;

    public ItemIcon itemIcon;

    public Animation ani;

    public ItemRewardVipGauge vipGauge;

    private ShopItemData shopItemData;
    private bool isJackPot = false;
    private string aniName = string.Empty;

    #region static - 영웅이 보상에 포함된경우 InvenSlot에 Hero 아이콘을 표시해줌. HeroData에 표시할 HeroMapID가 없을 경우 찾는 방법이 없음.
    /// <summary>
    /// The shop goods path always plays the default animation and clears any previous close
    /// callback.
    /// </summary>
    public static void Show(ShopItemData goodsData, string title, string desc, string desc2 = "", int grade = 0)
    {
        instance.isJackPot = false;
        instance.aniName = string.Empty;
        instance.Show_(goodsData, title, desc, desc2, grade);
        instance.SetOnCloseDelegate(null);
    }

    /// <summary>
    /// Wraps an item id and quantity into an ITEM reward and takes the reward path.
    /// </summary>
    public static void Show(int itemID, int qty, string title, string desc2 = "")
    {
        instance.isJackPot = false;
        instance.aniName = string.Empty;
        RewardData reward = new RewardData();
        reward.type = REWARD_TYPE.ITEM;
        reward.value = itemID;
        reward.qty = qty;
        instance.Show_(title, reward, desc2);
        instance.SetOnCloseDelegate(null);
    }

    /// <summary>
    ///  리워드 데이터로 아이템 팝업을 호출할때.
    /// 아이템이 아닌 리워드가 들어올 경우 Special 입력값을 통한 처리가 필요.
    /// 현재는 Special은 공백을 넣어 아이템 처리로 넘어가고, Icon 처리 및 설명 처리만 진행.
    /// </summary>
    /// <param name="reward"></param>
    /// <param name="desc2"></param>
    public static void Show(string title, RewardData reward, string desc2 = "")
    {
        instance.isJackPot = false;
        instance.aniName = string.Empty;
        instance.Show_(title, reward, desc2);
        instance.SetOnCloseDelegate(null);
    }

    public static void Show(string title, RewardData reward, string desc2, OnCloseDelegate onCloseDelegate, string aniName = "")
    {
        instance.isJackPot = false;
        // A non-empty aniName overrides the jackpot-based animation choice and marks the popup as
        // a jackpot, so closing waits for the icon.
        instance.aniName = aniName;
        instance.Show_(title, reward, desc2);
        instance.SetOnCloseDelegate(onCloseDelegate);
    }

    public static void ShowBuyResult(string title, RewardData reward, string desc2, OnCloseDelegate onCloseDelegate, ShopItemData shopItemData, bool freeBuyYN = false, string aniName = "")
    {
        instance.isJackPot = false;
        instance.aniName = aniName;
        instance.Show_(title, reward, desc2);
        instance.SetOnCloseDelegate(onCloseDelegate);
    }

    /// <summary>
    /// Must run after a Show overload, because Show_ hides the gauge. It does nothing when no gauge
    /// is assigned.
    /// </summary>
    public static void SetVipInfo(int prevVipConsumption, int curVipConsumption)
    {
        if (instance.vipGauge == null)
            return;

        instance.vipGauge.gameObject.SetActive(true);
        instance.vipGauge.SetGauge(prevVipConsumption, curVipConsumption);
    }
    #endregion

    private void Show_(ShopItemData goodsData, string title, string desc, string desc2 = "", int grade = 0, bool isHeroMap = false)
    {
        buttonSetDefault.SetActive(true);
        buttonSetRepurchase.SetActive(false);

        vipGauge.gameObject.SetActive(false);

        OnShow();

        titleLabel.text = title;
        descLable1.text = desc;
        // The second description is shown only when non-empty; the third is always hidden on this
        // path.
        descLabel2.gameObject.SetActive(!string.IsNullOrEmpty(desc2));
        descLabel2.text = desc2;
        descLabel3.gameObject.SetActive(false);
        itemIcon.Init(goodsData);

        if (ani != null)
        {
            ani.Play("ItemRewardPopUp");
        }
    }

    /// <summary>
    /// Fills the labels first. For rewards backed by the item table, it then works out the icon's
    /// star grade or hero-map flag and an optional third line from the hero description. Finally it
    /// sets the icon, its texture and the animation.
    /// </summary>
    private void Show_(string title, RewardData reward, string desc2 = "")
    {
        buttonSetDefault.SetActive(true);
        buttonSetRepurchase.SetActive(false);

        vipGauge.gameObject.SetActive(false);

        OnShow();

        titleLabel.text = title;
        descLable1.text = reward.desc;
        descLabel2.gameObject.SetActive(!string.IsNullOrEmpty(desc2));
        descLabel2.text = desc2;

        bool isHeroMap = false;
        int itemGrade = 0;
        descLabel3.gameObject.SetActive(false);

        bool isDisplayGradeStar = false;

        if (RewardData.IsItemTable(reward.type))
        {
            ItemData itemData = Global.db.GetItemData(reward.value);
            if(itemData != null)
            {
                // CommonData/MaterialInfo/GACHA.txt의 isThreeStarDisplay 칼럼이 true이면 
                // 위의 InvenSlot.displayGradeStar 대신 CommonData/MaterialInfo/ITEM.txt의 grade 칼럼을 표시
                if(itemData.DisplayGradeStar())
                {
                    // Items that display grade stars pass their own grade; hero maps only set the
                    // flag and leave the grade at 0.
                    itemGrade = itemData.grade;
                }
                else if (itemData.IsHeroMap())
                {
                    isHeroMap = true;
                }

                isDisplayGradeStar = itemData.DisplayGradeStar();
            }

            // Errors from the hero description lookup are logged and swallowed, so the icon and
            // animation steps below still run.
            try
            {
                // [contents]:[W18] New Tier, Evo_NoCoin(설명) - 북 다녀온 경우에 coin 소비하지 않고 획득했을 경우 표시
                HeroList.Desc desc = reward.GetHeroDesc();
                if (desc != null)
                {
                    // Only the first matching case is shown: ownable first, then tier-up without
                    // coin, then evolution without coin, whose text takes the next evolution
                    // grade.
                    if (desc.Ownable)
                    {
                        descLabel3.text = Localization.Get("SHOP_EXTRA_1");
                        descLabel3.gameObject.SetActive(true);
                    }
                    else if (desc.tierUpNoCoinCheck)
                    {
                        descLabel3.text = string.Format(Localization.Get("SHOP_EXTRA_3"));
                        descLabel3.gameObject.SetActive(true);
                    }
                    else if (desc.evoNoCoinCheck)
                    {
                        descLabel3.text = string.Format(Localization.Get("SHOP_EXTRA_2"), desc.nextEvoGrade);
                        descLabel3.gameObject.SetActive(true);
                    }
                }
            }
            catch(System.Exception e)
            {
                Debug.LogError(e.ToString(), LogFilter.SYSTEM);
            }
        }

        // The icon is initialised without item data and then takes its texture from the reward.
        itemIcon.Init(null, null, itemGrade, 0, 0, isHeroMap,displayGradeStar : isDisplayGradeStar);

        reward.SetTexture(itemIcon.icon);

        // isJackPot decides whether IsWaiting holds the popup open. An explicit aniName or
        // JACKPOT_01 sets it; JACKPOT_02 plays its clip without setting it; without an Animation
        // component it stays false.
        isJackPot = false;
        if (ani != null)
        {
            if (aniName != string.Empty)
            {
                ani.Play(aniName);
                isJackPot = true;
            }
            else if (reward.jackpot == REWARD_JACKPOT.JACKPOT_01)
            {
                ani.Play("ItemRewardPopUpJackpot01");
                isJackPot = true;
            }
            else if (reward.jackpot == REWARD_JACKPOT.JACKPOT_02)
            {
                ani.Play("ItemRewardPopUpJackpot02");
            }
            else
            {
                ani.Play("ItemRewardPopUp");
            }
        }
    }

    /// <summary>
    /// Shows the repurchase buttons and the price, using SalePrice when it is non-zero; for
    /// example, price 100 with SalePrice 80 shows 80.
    /// </summary>
    private void ShowRepurchase(ShopItemData shopItemData)
    {
        this.shopItemData = shopItemData;

        buttonSetDefault.SetActive(false);
        buttonSetRepurchase.SetActive(true);

        vipGauge.gameObject.SetActive(false);

        int price = shopItemData.price;
        if (shopItemData.SalePrice != 0)
        {
            price = shopItemData.SalePrice;
        }

        repurchasePriceType.spriteName = CommonUtil.GetPriceTypeSpriteName(shopItemData.priceType);
        repurchasePrice.text = CommonUtil.GetRequiredPrice(shopItemData.priceType, price, shopItemData.priceTypeValue, false);
    }

    public void OnClickClose()
    {
        if (IsWaiting())
            return;


        OnClose();
    }

    /// <summary>
    /// Forwards the goods to the current scene as a "Repurchase" message, clears the reference and
    /// closes; ignored while waiting.
    /// </summary>
    public void OnClickRepurchase()
    {
        if (IsWaiting())
            return;

        // sceneOut은 해당 Scene에서 구현해야한다.
        Global.sceneMgr.SendMessageToCurrentScene("Repurchase", shopItemData);
        shopItemData = null;

        OnClose();
    }

    protected override void Update()
    {
        if (CommonUtil.IsBackKeyPressed(gameObject) && !IsWaiting())
        {
            OnClickClose();
        }
    }

    private bool IsWaiting()
    {
        // 아이콘 애니메이션이 끝날때까지 기달려야한다.
        if ( isJackPot == true && itemIcon != null && itemIcon.SlotSprite != null && itemIcon.SlotSprite.alpha < 0.8f)
            return true;

        // VIP 게이지 연출이 완전히 끝날때까지 기달려야한다.
        if (vipGauge != null && vipGauge.gameObject.activeSelf == true && vipGauge.Animating == true)
            return true;

        return false;
    }
}

public class ItemRewardSlot : cUIScrollListBase
{
    public ItemIcon itemIcon;
    public Tooltip tip;

    public void SetData(RewardData reward)
    {
        itemIcon.Init(reward);
        // The tooltip shows the reward name with an empty second line.
        tip.SetData(reward.name, string.Empty, null);
    }
}

/// <summary>
/// Animates VIP consumption from a previous total to a new one, filling the bar level by level.
/// Animating tells the popup to wait until the run ends.
/// </summary>
public class ItemRewardVipGauge : MonoBehaviour
{
    public UILabel labelVipGrade;
    public UILabel labelVipGauge;
    public UISlider sliderGauge;

    private int mCurConsumption = 0;
    private int mDestConsumption = 0;
    private int mCurVipLevel = 0;

    private bool mIsAnimating = false;

    public bool Animating { get { return mIsAnimating; } }
    public float VipGauge { set { sliderGauge.value = value; } }
    /// <summary>
    /// This is the requirement for the level after mCurVipLevel, capped at LevelMax, so it changes
    /// each time the animation raises the level.
    /// </summary>
    private int NextRequiredConsumption
    {
        get
        {
            int nextVipLevel = Mathf.Min(mCurVipLevel + 1, Global.me.vipSystem.LevelMax);
            return Global.db.GetVipRequiredConsumptionByLevel(nextVipLevel);
        }
    }

    public void SetGauge(int curConsumption, int destConsumption)
    {
        mIsAnimating = false;

        mCurConsumption = curConsumption;
        mDestConsumption = destConsumption;

        mCurVipLevel = Global.db.GetVipLevelByConsumption(mCurConsumption);
        SetGaugeInfo(mCurConsumption, NextRequiredConsumption, mCurVipLevel);

        // Draws the starting state at once and starts the animation half a second later. Invoke
        // finds StartAnimation by name, so renaming that method breaks the call.
        Invoke("StartAnimation", 0.5f);
    }

    private void StartAnimation()
    {
        StartCoroutine("AnimateVipGauge");
    }

    /// <summary>
    /// In phase one, while the target reaches the next requirement, the bar lerps from the start
    /// toward that requirement, then the level rises and t resets, stopping at LevelMax. Phase two
    /// lerps from the start toward the target. Finally, the labels are set from the live VIP system
    /// values.
    /// </summary>
    private IEnumerator AnimateVipGauge()
    {
        mIsAnimating = true;

        float t = 0f;
        float velocity = 1.5f;

        while (mDestConsumption >= NextRequiredConsumption)
        {
            if (t == 0f)
            {
                // Speed is computed once at the start of each level step.
                velocity = ComputeVelocity(mCurConsumption - NextRequiredConsumption);
            }

            t += Time.deltaTime * velocity;
            if (t >= 1f)
            {
                t = 1f;
            }

            float curConsumption = Mathf.Lerp(mCurConsumption, NextRequiredConsumption, t);
            SetGaugeInfo((int)curConsumption, NextRequiredConsumption, mCurVipLevel);

            if (t == 1f || curConsumption >= NextRequiredConsumption)
            {
                mCurVipLevel++;
                t = 0f;

                if (mCurVipLevel >= Global.me.vipSystem.LevelMax)
                {
                    mCurVipLevel = Global.me.vipSystem.LevelMax;
                    VipGauge = 1f;
                    mIsAnimating = false;
                    break;
                }
            }

            yield return 0;
        }

        velocity = ComputeVelocity(mCurConsumption - mDestConsumption);
        while (mDestConsumption != mCurConsumption)
        {
            t += Time.deltaTime * velocity;
            if (t >= 1f)
            {
                t = 1f;
            }

            float curConsumption = Mathf.Lerp(mCurConsumption, mDestConsumption, t);
            SetGaugeInfo((int)curConsumption, NextRequiredConsumption, mCurVipLevel);

            if (t == 1f)
            {
                break;
            }

            yield return 0;
        }

        int nextComsumption = Global.me.vipSystem.nextComsumption;
        // When no next requirement is reported above level 0, the requirement of the current
        // level, capped at LevelMax, is shown instead.
        if (nextComsumption == 0 && Global.me.vipSystem.Level > 0)
        {
            int nextCurVipLevel = Mathf.Min(Global.me.vipSystem.Level, Global.me.vipSystem.LevelMax);
            nextComsumption = Global.db.GetVipRequiredConsumptionByLevel(nextCurVipLevel);
        }

        SetGaugeInfo(Global.me.vipSystem.currentConsumption, nextComsumption, Global.me.vipSystem.Level);

        mIsAnimating = false;
    }

    // 소모 양을 기반으로 속도 도출
    private float ComputeVelocity(float changedConsumption)
    {
        if (changedConsumption == 0f)
            return 1.5f;

        // Speed is inversely proportional to the change. A next requirement of 1000 and a change
        // of 500 give 1000 / 500 * 3 = 6, so t runs from 0 to 1 in about a sixth of a second. A
        // zero change uses 1.5.
        return NextRequiredConsumption / Mathf.Abs(changedConsumption) * 3f;
    }

    private void SetGaugeInfo(int curComption, int nextConsumption, int level)
    {
        // For example, 250 of 1000 gives a bar value of 0.25 and the label "250/1000", with the
        // level formatted into VIP_GAGE_RANK.
        VipGauge = (float)curComption / nextConsumption;
        labelVipGauge.text = string.Format("{0}/{1}", curComption, nextConsumption);
        labelVipGrade.text = string.Format(Localization.Get("VIP_GAGE_RANK"), level);
    }
}
