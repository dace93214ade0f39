using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The jobs that wait on the phone's platform (the device stand-in): push settings through the publisher's push server,
/// linking, unlinking and switching accounts by channel, the publisher's pages, the login's unfinished purchases.
/// </summary>
public class DeviceTests
{
    /// <summary>The lobby, with the settings popup's prefab as it is made: its script and its five tab buttons.</summary>
    static Game ToLobby() => Game.ToLobby(laying: () => Player.PlaceholderLoaded += (path, prefab) =>
    {
        if (System.IO.Path.GetFileNameWithoutExtension(path) != "ConfigUI")
            return;
        Game.Fill(prefab.GetComponent<ConfigUI>(), "buttons", 5);
        Player.Laid(prefab);
    });

    /// <summary>The settings popup opened on tab (2 game info, 3 account, 5 push).</summary>
    static ConfigUI Settings(Game game, int tab)
    {
        ConfigUI config = Global.GetPrefab<ConfigUI>();
        config.Show(tab);
        game.Step(5);
        return config;
    }

    [Fact]
    public void PushIsSwitchedOffAndOnInTheSettingsAndThePushServerKeepsIt()
    {
        using (Game game = ToLobby())
        {
            GameServer.Player me = game.Server.PlayerOf(Global.me.userId);
            ConfigUI config = Settings(game, 5);
            CheckButtonGroup push = config.pushPanel.pushNoti;
            game.StepUntil(() => push.IsOn());
            Assert.True(push.IsEnabled());

            push.SetOn(false);
            config.OnPushValueChanged();
            game.StepUntil(() => !me.Push["allowGamePush"]);
            Assert.All(me.Push.Values, allowed => Assert.False(allowed));
            game.StepUntil(() => !Plugins.FenretoS.allowGamePush);

            push.SetOn(true);
            config.OnPushValueChanged();
            game.StepUntil(() => me.Push["allowGamePush"]);
            Assert.All(me.Push.Values, allowed => Assert.True(allowed));
        }
    }

    [Fact]
    public void EachPublisherPageOpensAndTheSpinnerGoes()
    {
        using (Game game = ToLobby())
        {
            ConfigUIGameInfoPanel info = Settings(game, 2).gameInfoPanel;
            foreach (System.Action open in new System.Action[] { info.OnClickNotice, info.OnClickCS, info.OnClickCoupon, info.OnClickGuide })
            {
                open();
                Assert.True(Global.progress.gameObject.activeSelf);
                game.StepUntil(() => !Global.progress.gameObject.activeSelf, 5);
            }
        }
    }

    [Fact]
    public void FacebookIsLinkedAndUnlinkedInTheAccountTab()
    {
        using (Game game = ToLobby())
        {
            ConfigUIAccountPanel account = Settings(game, 3).accountOptionPanel;
            account.OnClickFacebook();
            game.StepUntil(() => Global.IsPrefabShow<PopupUI>());
            Global.popup.OnClickOk();
            Assert.True(Plugins.FenretoS.isFacebookConnected);
            Assert.Equal(Localization.Get("BTN_OPTION_CONNECTED"), account.fbLabel.text);

            account.OnClickFacebook();
            Assert.True(Global.progress.gameObject.activeSelf);
            game.StepUntil(() => !Global.progress.gameObject.activeSelf);
            Assert.False(Plugins.FenretoS.isFacebookConnected);
            Assert.Equal(Localization.Get("BTN_OPTION_NOTCONNECTED"), account.fbLabel.text);
        }
    }

    /// <summary>
    /// The title links Google+ to the phone's local player on the first start. Another local player made on the phone
    /// later (its app data cleared) meets that link in the account tab: the game shows whose it is, and loading it
    /// brings the title back signed in as that player.
    /// </summary>
    [Fact]
    public void AChannelLinkedByAnotherLocalPlayerIsMetAndItsPlayerLoaded()
    {
        using (Game game = ToLobby())
        {
            long first = Global.me.userId;
            string firstShown = string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel) + " " + Global.me.nick;
            Assert.True(Global.service.IsGooglePlusConnected());
            Player.NewLocalPlayer();
            LevelLoader.LoadTitleLevel();
            game.StepUntil(() => Application.loadedLevelName == "lobby" && Global.me.userId != 0 && Global.me.userId != first, 3000);
            Assert.False(Global.service.IsGooglePlusConnected());

            Settings(game, 3).accountOptionPanel.OnClickGooglePlus();
            ConfigUIAccountPopup used = Global.GetPrefab<ConfigUIAccountPopup>();
            game.StepUntil(() => used.gameObject.activeSelf);
            Assert.Contains(firstShown, used.labelMsg.text);
            used.OnClickYes();
            Global.popup.OnClickOk();   // the current player's data is left
            game.StepUntil(() => Global.IsPrefabShow<PopupUI>());
            Global.popup.OnClickOk();   // loaded: back to the title
            game.StepUntil(() => Application.loadedLevelName == "lobby" && Global.me.userId == first, 3000);
            Assert.Equal(game.Server.PlayerOf(first).Cid, Plugins.FenretoS.PlayerId);
            Assert.True(Global.service.IsGooglePlusConnected());
        }
    }

    [Fact]
    public void TheLoginsCheckForUnfinishedPurchasesFindsNone()
    {
        using (Game game = ToLobby())
        {
            // The store's answer was handled: the verification's retries readied, with nothing to verify.
            Assert.Equal(3, PluginsCallback.instance.retryCount_);
            Assert.Equal(0, PluginsCallback.instance.PurchaseTable.Count);
            Assert.True(Global.me.renewEnable);
        }
    }
}
