/*
 * One hero slot in a multiplayer deck, keyed by network member index, where a hero id of -1 means
 * empty. In a room it shows the owning player's nick, leader mark, ready state and a ping that
 * refreshes every second. A click joins by changing the local deck when the arrow is shown.
 * Otherwise it opens another player's menu, sends hero details to eventTarget, or opens the invite
 * popup. In a room, a hero change goes through MonsterNetwork.SetHero behind a progress indicator,
 * and OnMonsterNet_PlayerHeroUpdated applies the deck change once the hero update arrives. Outside
 * a room the deck changes directly.
 */
using UnityEngine;
using Monster;

using DeckIndex = System.Int32;
using HeroID = System.Int32;
using NetworkPlayer = Monster.NetworkPlayer;

public class HeroChaoticMultiDeckHero : MonoBehaviour
{

    #region UI
    public GameObject info;
    public GameObject arrow;
    public HeroClassIcon classIcon;
    public UILabel level;
    public UILabel name;       //영웅 이름
    public HeroGrade grade;
    public GameObject newTier;

    #region 슬롯이 네트워크 슬롯 일때
    public GameObject leader;   // 방장이라는 표시.
    public UILabel nick;        // 네트워크에 대한 닉네임
    public UISprite ping;       // 핑을 나타내주는 표시.
    public GameObject ready;    // 이 슬롯에 대한 영웅이 준비되었는지 여부.

    public GameObject invite;
    #endregion

    #endregion
    #region

    /// <summary>
    /// -1 marks an empty slot. OnClick and SetEmpty depend on this value.
    /// </summary>
    private HeroID mHeroId = -1;

    public HeroID HeroId { get { return mHeroId; } }

    private int mNetworkMemberIdx;

    private bool isMine
    {
        get { return mNetworkMemberIdx == MonsterNetwork.netPeer.myMemberIdx; }
    }

    private bool isInvite
    {
        // Only the master client of a secret room sees the invite button on empty slots.
        get { return MonsterNetwork.isInRoom && MonsterNetwork.room.isSecret && MonsterNetwork.isMasterClient; }
    }

    private BoxCollider2D collider2d;
    private float colliderSizeX;

    private GameObject eventTarget;

    #endregion

    private void Awake()
    {
        // Caches the collider's base width, which UpdateColliderSize doubles or restores.
        collider2d = GetComponent<BoxCollider2D>();
        colliderSizeX = collider2d.size.x;
    }

    #region setter
    public void SetEmpty()
    {
        arrow.gameObject.SetActive(false);
        info.SetActive(false);
        ready.SetActive(false);
        invite.SetActive(isInvite);
        mHeroId = -1;
    }

    private NetworkPlayer GetPlayer()
    {
        if (!MonsterNetwork.isInRoom)
            return null;

        return MonsterNetwork.netPeer.FindNetPlayerWithMemberIdx(mNetworkMemberIdx);
    }

    private int GetPingMs(NetworkPlayer player)
    {
        int _pingMs = player.pingMs;

        // A player ping of -1 is replaced by the server ping.
        if (_pingMs == -1)
            _pingMs = MonsterNetwork.netPeer.GetServerPingMs(true);

        return _pingMs;
    }

    public void ShowPing(bool visible, int pingMs = -1)
    {
        if (ping != null)
        {
            ping.gameObject.SetActive(visible);

            // Any pending refresh is cancelled, and a new one is scheduled only while the ping is
            // visible. Together with UpdateNetworkPing this makes a one-second loop that ends once
            // the ping is hidden. An empty sprite name keeps the previous sprite.
            CancelInvoke("UpdateNetworkPing");

            if (visible)
            {
                var pingName = CommonUtil.GetPingSpriteName(pingMs);

                if (!string.IsNullOrEmpty(pingName))
                    ping.spriteName = pingName;

                Invoke("UpdateNetworkPing", 1.0f);
            }
        }
    }

    public void UpdateNetworkPing()
    {
        if (!ping.gameObject.activeSelf)
            return;

        var player = GetPlayer();

        // A player without a signal shows ping -1. When the player is gone, the ping is hidden and
        // the loop stops.
        if (player != null)
        {
            if (!player.hasSignal)
                ShowPing(true, -1);
            else
                ShowPing(true, GetPingMs(player));
        }
        else
        {
            ShowPing(false, -1);
        }
    }

    public void SetData(GameObject eventTarget, DeckIndex networkMemberIdx, MyHeroInfo heroInfo)
    {
        arrow.gameObject.SetActive(false);
        invite.SetActive(false);

        this.eventTarget = eventTarget;
        mNetworkMemberIdx = networkMemberIdx;

        if (heroInfo == null)
        {
            SetEmpty();
        }
        else
        {
            mHeroId = heroInfo.HeroId;

            info.SetActive(true);
            this.level.text = string.Format( Localization.Get("COMMON_LV"), heroInfo.Level);
            this.name.text = heroInfo.Name;
            this.classIcon.SetData(heroInfo);
            this.grade.SetGrade(heroInfo.Grade, heroInfo.AwakenGrade);

            var player = GetPlayer();

            if (player != null)
            {
                ShowPing(true, GetPingMs(player));
                this.leader.SetActive(player.isMasterClient);
                this.nick.text = player.nick;

                // The master client shows the leader mark and never the ready mark.
                if (!player.isMasterClient)
                {
                    this.ready.SetActive(player.isReady);
                }
                else
                {
                    ready.SetActive(false);
                }
            }
            else
            {
                // With no network player, the slot shows the local player's own nick with no ping,
                // leader or ready mark.
                ShowPing(false, -1);
                this.ready.SetActive(false);
                this.leader.SetActive(false);
                this.nick.text = Global.me.nick;
            }

            // Only the local player's own slot in a room listens to network events, and so
            // receives OnMonsterNet_PlayerHeroUpdated. Other slots unregister, so that a reused
            // slot stops listening.
            if (MonsterNetwork.isInRoom && isMine)
            {
                MonsterNetwork.instance.AddEventListener(gameObject);
            }
            else
            {
                MonsterNetwork.instance.RemoveEventListener(gameObject);   
            }
        }
    }

    public void UpdateColliderSize(DeckIndex slot)
    {
        // Outside a room, slot 0 gets a collider of double width, so a base width of 100 becomes
        // 200. Every other case uses the base width.
        if (!MonsterNetwork.isInRoom && slot == 0)
            collider2d.SetSizeX(colliderSizeX * 2);
        else
            collider2d.SetSizeX(colliderSizeX);
    }

    public void EnableJoinButton(bool enable)
    {
        arrow.gameObject.SetActive(enable);

        if (enable)
        {
            var t = arrow.GetComponent<UITweener>();
            if (t != null)
            {
                t.ResetToBeginning();
                t.PlayForward();
            }
        }
    }

    public void OnClick()
    {
        // A visible arrow means this click is a join into the slot, not a look at the hero.
        if (!arrow.activeSelf)
        {
            if (mHeroId != -1)
            {
                // RoomScreen or GameScreen
                if (MonsterNetwork.isInRoom && !isMine)
                {
                    var player = MonsterNetwork.netPeer.FindNetPlayerWithMemberIdx(mNetworkMemberIdx);

                    if (player != null)
                    {
                        MultiUserMenu.Show(player.nick, (long)player.userId, gameObject);
                    }
                }
                // Show Details
                else
                {
                    eventTarget.SendMessage("OnClickHeroCard", mHeroId);
                }
            }
            else
            {
                if (isInvite)
                {
                    InviteSNSPopup.Show();
                }
            }
        }
        else
        {
            ChangeMyHeroDeck(mNetworkMemberIdx);
        }
    }

    public void ChangeDeck(int heroId)
    {
        // Dropping the slot's own hero only dispatches DRAG_START with HeroId 0. Any other hero is
        // stored as the join request and applied.
        if (mHeroId == heroId)
        {
            CustomEvent ev = new CustomEventObj(CUSTOM_EVENT.DRAG_START, null, null);
            ev.arguments.Add("HeroId", 0);

            Global.Event.dispatchEvent(ev);

            return;
        }

        Global.me.joinRequestHeroId = heroId;

        ChangeMyHeroDeck(mNetworkMemberIdx);
    }

    public void ChangeMyHeroDeck(DeckIndex memberID)
    {
        // In a room, SetHero is sent only when the requested hero's group differs from the
        // player's current group. The progress indicator is hidden again in
        // OnMonsterNet_PlayerHeroUpdated. Outside a room the deck changes directly.
        if (MonsterNetwork.isInRoom)
        {
            var hero = Global.db.GetHeroData(Global.me.joinRequestHeroId);
            
            if (hero != null)
            {
                if (MonsterNetwork.player.userHeroGroupId != hero.HeroGroupId)
                {
                    Global.progress.Show();
                    var myHeroinfo = Global.me.GetHero(Global.me.joinRequestHeroId);

                    MonsterNetwork.SetHero(myHeroinfo.CreatePkHeroInfo().ToList());
                }
            }
        }
        else
        {
            Global.me.ChangeDeck(Global.me.joinRequestHeroId, 0, 0, gameObject);
        }
    }

    public void OnMonsterNet_PlayerHeroUpdated(NetworkPlayer player)
    {
        // Runs only for the local player: it hides the progress indicator and then applies the
        // pending join request if one is set.
        if (player.isMine)
        {
            Global.progress.Hide();

            if (Global.me.joinRequestHeroId != 0)
            {
                Global.me.ChangeDeck(0, Global.me.joinRequestHeroId, gameObject);
            }
        }
    }
    #endregion
}
