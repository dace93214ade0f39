/*
 * Drag-and-drop behavior for hero cards, built on NGUI's UIDragDropItem. Dragging makes a clone,
 * which takes the hero id from the source card and announces DRAG_START with it. On release the
 * clone does one of three things: it removes its hero from the deck, hands the id to the surface
 * it was dropped on, or destroys itself. DRAG_START with id 0 marks the end of a drag on every
 * path except an accepted drop, which returns before it.
 */
using System;
using UnityEngine;


public class HeroCardDragDropItem : UIDragDropItem
{
    /// <summary>
    /// Tells release whether a missed drop should remove the hero from the deck or only discard the
    /// clone.
    /// </summary>
    public bool isInDeck = true;
    public bool isChangeDeck;
    /// <summary>
    /// The leader, in deck slot 0, can be removed only when this is true.
    /// </summary>
    public bool leaveLeaderEnabled;
    public bool leaveDeckEnabled = true;
    /// <summary>
    /// Uniform local scale applied to the card while it is dragged.
    /// </summary>
    public float scale = 1.1f;

    /// <summary>
    /// Captured at clone time; the release logic uses it rather than reading the card again.
    /// </summary>
    int HeroId;
    bool isDragging;
    Vector3 beginPosition;

    // Use this for initialization
    void Start()
    {
        cloneOnDrag = true;     // 끌기를 시작하면 복제
    }

    void OnDisable()
    {
        // A clone disabled mid-drag destroys itself.
        if (isDragging)
        {
            Destroy(gameObject);
        }
    }

    int GetHeroId(GameObject go)
    {
        HeroCard heroCard = GetHeroCard(go);
        if (null == heroCard) return -1;

        return heroCard.HeroId;
    }

    HeroCard GetHeroCard(GameObject go)
    {
        if (null == go) return null;

        HeroCard heroCard = go.GetComponent<HeroCard>();
        if (null == heroCard)
        {
            heroCard = go.GetComponentInChildren<HeroCard>();
        }

        return heroCard;
    }
    
    protected override bool IsDraggable()
    {
        bool ret = true;
        int heroId = GetHeroId(gameObject);
        // Cards with no hero (-1) or with id 0 cannot be dragged.
        if (heroId <= 0)
            ret = false;

        return ret;
    }

    protected override void OnCloned(GameObject prefab, GameObject clone)
    {
        HeroId = GetHeroId(prefab);
        if (-1 == HeroId)
        {
            // Falls back to the clone when the source object has no HeroCard.
            HeroId = GetHeroId(clone);
        }
    }

    protected override void OnDragDropTry()
    {
        base.OnDragDropTry();

        int heroId = GetHeroId(gameObject);
        DispatchEventDragTry(heroId);
    }

    protected override void OnDragDropStart()
    {
        isDragging = true;
        // World position at drag start, compared on release to detect an upward swipe.
        beginPosition = gameObject.transform.position;

        if (collider2D)
        {
            // Turning the collider off keeps the dragged card from being hit itself while it moves
            // over drop targets.
            collider2D.enabled = false;
        }

        base.OnDragDropStart();

        DispatchEventDragStart(HeroId);

        gameObject.transform.SetLocalScale(scale, scale);
    }

    bool equalHeroCardType(HeroCard.Type cardType)
    {
        HeroCard heroCard = GetHeroCard(this.gameObject);
        if (heroCard != null && heroCard.heroCardType == cardType)
        {
            return true;
        }
        return false;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        isDragging = false;

        // The swipe-out check applies only when dragging is allowed in both directions.
        bool draggable = (restriction == UIDragDropItem.Restriction.BothDirection) ;

        if (draggable && CheckLeaveDeck())
        {
            SendLeaveDeckHero();
        }
        else if (surface != null)
        {
            // Accepted targets are any surface when isChangeDeck is set, a surface whose name
            // contains "HERO", or one tagged DragDropTarget.
            if (isChangeDeck || surface.name.Contains("HERO") || surface.tag.Equals(Tag.DragDropTarget))
            {
                // Unity defers Destroy to the end of the frame, so the event or message below
                // still goes out.
                Destroy(gameObject);

                if (equalHeroCardType(HeroCard.Type.Costume))
                {
                    HeroData heroData = Global.db.GetHeroData(HeroId);
                    if (heroData != null)
                    {
                        CustomEvent evt = new CustomEventObj(CUSTOM_EVENT.COSTUME_CHANGE_SHOWED_HERO);
                        evt.arguments.Add("HeroGroupId", heroData.HeroGroupId);
                        evt.arguments.Add("HeroId", heroData.heroId);
                        Global.Event.dispatchEvent(evt);
                    }
                }
                else
                {
                    surface.SendMessage("ChangeDeck", HeroId);
                }

                return;
            }
            else
            {
                if (isInDeck)
                {
                    SendLeaveDeckHero();
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            if (isInDeck)
            {
                SendLeaveDeckHero();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        DispatchEventDragStart(0);
    }

    bool CheckLeaveDeck()
    {
        Vector3 dragDir = gameObject.transform.position - beginPosition;

        // Example: a move of (0.1, 0.6) counts as a swipe out, while (0.4, 0.6) and (0, 0.5) do
        // not.
        if (dragDir.y > 0.5f && Mathf.Abs(dragDir.x) < 0.3f)
            return true;
        else
            return false;
    }

    void SendLeaveDeckHero()
    {
        // When the leader is protected or leaving the deck is disabled, only the clone is removed
        // and the deck stays as it is.
        if ((!leaveLeaderEnabled && Global.me.GetCurrentDeckHeroSlot(HeroId) == 0) || (!leaveDeckEnabled))
        {
            Destroy(gameObject);
        }
        else
        {
            Global.me.LeaveDeckHero(HeroId);

            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));

            OnChangeDeckOk(string.Empty);
        }
    }

    /// <summary>
    /// The string argument is ignored, and this only destroys the object.
    /// </summary>
    public void OnChangeDeckOk(string result)
    {
        Destroy(gameObject);
    }

    void DispatchEventDragStart(int HeroId)
    {
        CustomEventObj customEvent = new CustomEventObj(CUSTOM_EVENT.DRAG_START);
        customEvent.arguments.Add("HeroId", HeroId);
        Global.Event.dispatchEvent(customEvent);
    }

    void DispatchEventDragTry(int HeroId)
    {
        CustomEventObj customEvent = new CustomEventObj(CUSTOM_EVENT.DRAG_TRY);
        customEvent.arguments.Add("HeroId", HeroId);
        Global.Event.dispatchEvent(customEvent);
    }
}
