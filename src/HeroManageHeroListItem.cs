/*
 * A reusable scroll-list row that shows one hero card, built from static HeroData or from an owned
 * MyHeroInfo, and mirrors the list's selection. Each SetData fills the card and adds or removes a
 * HeroCardDragDropItem based on card type and grey-scale state. It shows the "not have" marker
 * only on costume cards and moves the grade widget down when the card's slider is hidden. Awake
 * records the grade widget's starting Y so that move can always be undone.
 */
using UnityEngine;

public class HeroManageHeroListItem : cUIScrollListBase
{
    public HeroCard heroCard;
    public GameObject notHave;
    public GameObject selected;					// 선택 UI

    /// <summary>
    /// Baseline grade Y taken in Awake; offsets are always applied from it, so repeated SetData
    /// calls do not pile up.
    /// </summary>
    float originY;

    void Awake()
    {
        if (heroCard)
        {
            Transform grade = heroCard.heroGrade.gameObject.transform;
            originY = grade.localPosition.y;
        }
    }

    /// <summary>
    /// Static-data overload: level and awaken grade go to the card as 0, and the grade widget stays
    /// at its original height.
    /// </summary>
    public void SetData(GameObject eventTarget, HeroData heroData, bool greyScale = true, HeroCard.Type cardType = HeroCard.Type.Default, bool ignoreDrag = false)
    {
        if (heroCard == null)
        {
            return;
        }

        heroCard.Alarm = true;
        heroCard.SetData(heroData, 0, 0, greyScale, cardType);
        heroCard.eventTarget = eventTarget;

        // With ignoreDrag set, any drag component already on the row stays as it is.
        if (!ignoreDrag)
        {
            if(cardType == HeroCard.Type.Costume) EnableDrag(true);
            else EnableDrag(false);
        }
        SetNotHave(cardType);
        SetGradePositionY(false);
    }

    public void SetData(GameObject eventTarget, MyHeroInfo heroInfo, bool greyScale, HeroCard.Type cardType = HeroCard.Type.Default, bool ignoreDrag = false)
    {
        if (heroCard == null)
        {
            return;
        }

        heroCard.Alarm = true;
        // heroInfo is dereferenced here, so this overload needs a non-null hero.
        heroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, greyScale);
        heroCard.eventTarget = eventTarget;

        //드래그면 덱배치
        if (!ignoreDrag)
        {
            // Costume cards can always be dragged; other owned heroes only when not greyed out.
            if (cardType == HeroCard.Type.Costume) EnableDrag(true);
            else EnableDrag(!greyScale);
        }
        SetNotHave(cardType);
        // The grade widget is centered only when the card's slider is not active.
        SetGradePositionY(!heroCard.IsActiveSlider);
    }

    public void UpdateAlarm()
    {
        if (heroCard == null)
        {
            return;
        }
        heroCard.UpdateAlarm();
    }

    public void OnClick()
    {
        if (heroCard != null)
        {
            heroCard.OnClick();
        }
    }

    /// <summary>
    /// The component is configured only when first added, but its scale is reset on every enable.
    /// DestroyImmediate removes it at once, so a GetComponent later in the same frame no longer
    /// finds it.
    /// </summary>
    void EnableDrag(bool enable)
    {
        HeroCardDragDropItem dragItem = gameObject.GetComponent<HeroCardDragDropItem>();
        if (enable)
        {
            if (null == dragItem)
            {
                dragItem = gameObject.AddComponent<HeroCardDragDropItem>();
                dragItem.isInDeck = false;
                dragItem.restriction = UIDragDropItem.Restriction.Vertical;
            }
            if (dragItem)
                dragItem.scale = 1.4f;
        }
        else
        {
            if (null != dragItem)
                DestroyImmediate(dragItem);
        }
    }

    void SetGradePositionY(bool center)
    {
        if (heroCard)
        {
            Transform grade = heroCard.heroGrade.gameObject.transform;
            if (center)
            {
                // With an originY of 20, the centered grade sits at 4.
                grade.SetLocalPositionY(originY - 16);
            }
            else
            {
                grade.SetLocalPositionY(originY);
            }
        }
    }

    public override void Select(bool on, UIReuseScrollView.SelectFrom from)
    {
        if (selected != null)
        {
            selected.SetActive(on);
        }
    }

    private void SetNotHave(HeroCard.Type cardType)
    {
        if (notHave == null)
        {
            return;
        }

        if (cardType == HeroCard.Type.Costume)
        {
            // On a costume card the marker shows while the player owns no hero of that card's
            // group.
            notHave.SetActive(!Global.me.HasHeroByGroupId(heroCard.HeroGroupId));
        }
        else
        {
            notHave.SetActive(false);
        }
    }
}
