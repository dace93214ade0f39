/*
 * Shows one deck slot, either a hero card with level, name, grade, class and best condition, or an
 * empty panel. The slot is also set up as a drag-drop item. A heroId of -1 marks the slot as
 * empty. Clicks are forwarded to eventTarget through SendMessage or, while the join card is shown,
 * ask Global.me.ChangeDeck to put the requested hero into this slot. ChangeDeck dispatches a
 * DRAG_START event carrying HeroId 0 when the hero is already here or the change returns false.
 */
using UnityEngine;

public class HeroManageDeckHero : MonoBehaviour
{
    public BestCondition	bestCondition;
    public GameObject       emptyCard;
    public HeroClassIcon    classIcon;
    public UILabel          level;
    public UILabel          name;
    public HeroGrade        grade;
	public GameObject 		infoPanel;
	public GameObject 		emptyPanel;
    
    private int         deckIndex;
    /// <summary>
    /// -1 means the slot is empty; SetData keeps this in step with the hero passed in.
    /// </summary>
    private int         heroId = -1;
    private GameObject  eventTarget;

    void Awake()
    {
        if (null != this.emptyCard)
        {
            this.emptyCard.gameObject.SetActive(false);
        }
    }

    public void SetData(GameObject eventTarget, MyHeroInfo heroInfo, int deckIndex)
    {
        this.eventTarget = eventTarget;
        this.deckIndex = deckIndex;

        if (heroInfo != null)
            heroId = heroInfo.HeroId;
        else
            heroId = -1;

        // emptyPanel is shown whenever infoPanel is hidden.
        infoPanel.SetActive(heroInfo != null);
		if (emptyPanel != null)
			emptyPanel.SetActive(!infoPanel.activeSelf);
		
        if (heroInfo == null)
        {
	        if(bestCondition != null)
				bestCondition.SetData(0, false, false);
	        if( classIcon != null ) 
				classIcon.SetEmpty();
        }
        else
        {
            if(bestCondition != null)
            {
                bestCondition.SetData(heroInfo.Level, heroInfo.IsBestCondition(), heroInfo.IsBestCondition());
            }
            level.text = string.Format(Localization.Get("COMMON_LV"), heroInfo.Level);
            name.text = heroInfo.Name;
            if( classIcon != null ) 
            classIcon.SetData(heroInfo);
            grade.SetGrade(heroInfo.Grade, heroInfo.AwakenGrade);
        }
        
        SetDrag(heroInfo);

        if (null != this.emptyCard)
        {
            this.emptyCard.gameObject.SetActive(false);
        }
    }

    void SetDrag(MyHeroInfo heroInfo)
    {
        // The drag component is added on the first call and reused afterwards; each call resets
        // its hero and restriction.
        HeroDeckDragDropItem item = this.gameObject.GetComponent<HeroDeckDragDropItem>();
        if (null == item)
        {
            item = this.gameObject.AddComponent<HeroDeckDragDropItem>();
        }

        if (item)
        {
            item.HeroInfo = heroInfo;
            item.isInDeck = false;
            item.restriction = UIDragDropItem.Restriction.BothDirection;
        }
    }

    public void EnableJoinButton(bool enable)
    {
        if (this.emptyCard != null)
        {
            this.emptyCard.gameObject.SetActive(enable);
        }

        // The tween restarts from the beginning each time the join card is shown.
        if (enable && this.emptyCard != null)
        {
			UITweener tweener = this.emptyCard.GetComponentInChildren<UITweener>();
			if (tweener != null)
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
        }
    }

    public void OnClick()
    {
        // When emptyCard is missing or visible, a click tries the deck change instead of
        // forwarding it.
        if (this.emptyCard != null && !this.emptyCard.activeSelf)
        {
            if (heroId != -1) // 들어 있으면 영웅 카드 놔두기로
            {
                this.eventTarget.SendMessage("OnClickHeroCard", this.heroId);
            }
            else // 비어 있으면 누름 처리
            {
                this.eventTarget.SendMessage("OnClickEmptyDeck", this.deckIndex, SendMessageOptions.DontRequireReceiver);
            }   
        }
        else
        {
            ChangeMyHeroDeck(deckIndex);
        }
    }

    public void ChangeDeck(int heroId)
    {
        // 자기가 구성한 영웅과 같은 영웅을 넣으려 하므로 애니메이션 처리도 없이 이동 완료...
        if (this.heroId == heroId)
        {
            DispatchEvent();
        }
        else
        {
            // The requested hero is stored on Global.me because ChangeMyHeroDeck reads it from
            // there.
            Global.me.joinRequestHeroId = heroId;
            if (false == ChangeMyHeroDeck(this.deckIndex))
            {
                DispatchEvent();
            }
        }
    }

    private void DispatchEvent()
    {
        CustomEvent e = new CustomEventObj(CUSTOM_EVENT.DRAG_START, null, null);
        e.arguments.Add("HeroId", 0);
        Global.Event.dispatchEvent(e);
    }

    private bool ChangeMyHeroDeck(int slot)
    {
        return Global.me.ChangeDeck(slot, Global.me.joinRequestHeroId, this.eventTarget, false);
    }
}
