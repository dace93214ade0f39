/*
 * Hosts a multiplayer raid room scene and forwards most of its work to a MultiRoom component. Show
 * resets the room deck state, wires the title, master-kick, event, player and send-fail delegates,
 * and forwards the show to the room. It then re-selects the slot 0 hero. The master client's ready
 * button starts the game through a packet, and the results come back to the Ok and Fail handlers,
 * which pass them to the room. Other clients only mark themselves ready. Every delegate logs its
 * event, and disconnect, UI-refresh and player events refresh the player list.
 */
using UnityEngine;

public class SceneMultiRaidRoom : SceneBase<SceneMultiRaidRoom>
{
    public MultiRoom multiRoom;
    public UILabel lbTitle;
    public Animation aniTitle;

    public MultiRoom MultiRoom_
    {
        get { return multiRoom; }
    }

    //-------------------------------------------------
    // 개발용
    int testDeckCount = 0;

    void Awake()
    {
        AddScene(SCENE.MultiRaidRoom);
    }

    //-------------------------------------------------
    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        // The deck state is set to DEFAULT before the delegates are wired, and deck.SetState below
        // reads that value.
        MultiRoom_.DeckState = Deck.STATE.DEFAULT;
        MultiRoom_.SetDelegateTitle(OnMultiRoom_TitleDelegate);
        MultiRoom_.SetDelegateMasterKick(OnMultiRoom_MasterKickDelegate, 5, 3);
        MultiRoom_.SetDelegates(OnMultiRoom_EventDelegate, OnMultiRoom_WithNetPlayer, OnMultiRoom_SendFail);
        MultiRoom_.OnSceneShow(isBack);

        Global.me.deck.SetState(MultiRoom_.DeckState, !isBack);
        MyHeroInfo myHeroInfo = Global.me.GetCurrentDeckHero(0);
        if (myHeroInfo != null)
        {
            // Re-selects the current slot 0 hero, so the room deck reflects that hero on each
            // show.
            Global.me.ChangeDeck(myHeroInfo.HeroId, 0, 0, gameObject, true);
        }
    }

    public override void Hide(bool isBack)
    {
        base.Hide(isBack);

        MultiRoom_.OnSceneHide(isBack);
    }

    void RefreshUI()
    {

    }

    //-------------------------------------------------
    public void OnClickConnect()
    {
        MultiRoom_.TryConnect(Global.me.GetCurrentDeckHero());
        MultiRoom_.Print_MonsterNetworkState();
    }

    public void OnClickDisconnect()
    {
        MultiRoom_.TryDisconnect();
        MultiRoom_.Print_MonsterNetworkState();
    }

    public void OnClickReady()
    {
        // The master client sends the start packet from the TryStart callback, and the result
        // returns to OnStartVillainSiegeMultiOk or OnStartVillainSiegeMultiFail. Other clients
        // only send ready.
        if (Monster.MonsterNetwork.isMasterClient)
        {
            MultiRoom_.TryStart(() => 
            {
                Global.packetTransfer.StartVillainSiegeMulti(gameObject);
            });
        }
        else
        {
            MultiRoom_.TryReady();
        }

    }

    public void OnClickStartGame()
    {

    }

    public void OnClickChangeDeck()
    {
        // The counter is incremented before the modulo. Successive clicks give slots 1, 2, 0, 1
        // and so on.
        int deckSlot = ++testDeckCount % 3;
        // The deck is dropped to DEFAULT while the join hero is changed, then restored to the
        // room's deck state.
        Global.me.SetDeckState(Deck.STATE.DEFAULT, false);

        MyHeroInfo heroInfo = Global.me.GetCurrentDeckHero(deckSlot);
        if (heroInfo != null)
        {
            Global.me.joinRequestHeroSlot = 0;
            Global.me.joinRequestHeroId = heroInfo.HeroId;

            MultiRoom_.Deck_ChangeMyHero();
            Global.me.SetDeckState(MultiRoom_.DeckState, false);
        }
    }


    //-------------------------------------------------
    public void OnStartVillainSiegeMultiOk(string text)
    {
        MultiRoom_.OnTryStartOk(text);
    }

    public void OnStartVillainSiegeMultiFail(string text)
    {
        MultiRoom_.OnTryStartFailed(text);
    }



    //-------------------------------------------------
    public void OnMultiRoom_TitleDelegate(MultiRoom.NetEvent evt, string title, string chatmsg, long userId)
    {
        MultiRoom_.PrintLog(string.Format("event={0}\n * title={1}\n * chatmsg={2}\n * userId={3}", evt.ToString(), title, chatmsg, userId));
        switch (evt)
        {
        case MultiRoom.NetEvent.Title_SetText:
            {
                if (lbTitle != null)
                {
                    lbTitle.SetText(title);
                    if (aniTitle != null)
                    {
                        aniTitle.Play();
                    }
                }
            }
            break;
        }
    }

    public void OnMultiRoom_MasterKickDelegate(MultiRoom.NetEvent evt, int param1)
    {
        MultiRoom_.PrintLog(string.Format("event={0}, param1={1}", evt.ToString(), param1));
        switch (evt)
        {
        case MultiRoom.NetEvent.MasterKick_MasterKickTimer_Start:
            break;
        case MultiRoom.NetEvent.MasterKick_MasterKickTimer_RemainSecondCount:
            break;
        case MultiRoom.NetEvent.MasterKick_MasterKickTimer_Kicked:
            break;
        }
    }

    public void OnMultiRoom_EventDelegate(MultiRoom.NetEvent evt, object param1)
    {
        MultiRoom_.PrintLog(string.Format("event={0}, param1={1}", evt.ToString(), param1));
        switch (evt)
        {
        case MultiRoom.NetEvent.Event_Connected:
            break;
        case MultiRoom.NetEvent.Event_ReconnectFailed:
            break;
        case MultiRoom.NetEvent.Event_DisconnectedFromClient:
            MultiRoom_.RefreshPlayers();
            break;
        case MultiRoom.NetEvent.Event_DisconnectedFromServer:
            MultiRoom_.RefreshPlayers();
            break;
        case MultiRoom.NetEvent.Stage_Upated:
            break;
        case MultiRoom.NetEvent.Stage_Started:
            break;
        case MultiRoom.NetEvent.Event_UI_Refresh:
            MultiRoom_.RefreshPlayers();
            RefreshUI();
            break;
        }
    }

    public void OnMultiRoom_WithNetPlayer(MultiRoom.NetEvent evt, Monster.NetworkPlayer newPlayer)
    {
        // Logs "newPlayer is null" instead of calling ToString on a null player.
        MultiRoom_.PrintLog(string.Format("event={0}, NetworkPlayer={1}", evt.ToString(), newPlayer != null ? newPlayer.ToString() : "newPlayer is null"));
        switch (evt)
        {
        case MultiRoom.NetEvent.Player_JoinRoom:
            break;
        case MultiRoom.NetEvent.Player_KickRoom:
            break;
        case MultiRoom.NetEvent.Player_ExitRoom:
            break;
        case MultiRoom.NetEvent.Player_ChangedMaster:
            break;
        }
        // Runs after every player event, whichever case matched.
        MultiRoom_.RefreshPlayers();
        RefreshUI();
    }

    public void OnMultiRoom_SendFail(object[] result)
    {
        MultiRoom_.PrintLog("OnMultiRoom_SendFail, result.Length=" + result.Length);
    }
}
