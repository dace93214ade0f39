using Xunit;

/// <summary>
/// The friend screen's making tab: the requests other players made to this one, refused on their rows, and the
/// recommended players, asked on theirs.
/// </summary>
public class FriendRequestsTests
{
    /// <summary>
    /// The friend screen with what its scene holds, opened on its game friends (listed once, so kept), then its making tab.
    /// </summary>
    internal static SceneFriendList MakeFriendTab(Game game, out MakeFriendPanel making)
    {
        Game.OnScene<SceneFriendList>(f =>
        {
            Game.Fill(f, "tabs", 4);
            f.gameFriends.GetComponent<GameFriendPanel>();
            f.makeFriends.GetComponent<MakeFriendPanel>();
        });
        Global.sceneMgr.SwitchSceneWithOption(SCENE.FriendList, SceneFriendList.Tabs.GameFriends, false);
        SceneFriendList scene = game.Shown<SceneFriendList>();
        game.StepUntil(() => !Global.userMgr.IsOverTimer((int)USER_STATE.FRIEND));
        scene.OnClickTab3();
        making = scene.makeFriends.GetComponent<MakeFriendPanel>();
        return scene;
    }

    [Fact]
    public void ARefusedFriendRequestLeaves()
    {
        using (Game game = Game.ToLobby())
        {
            SocialTests.Other(game, 200002, "ReqBuddy?buddyUID=" + Global.me.userId);
            MakeFriendTab(game, out MakeFriendPanel making);
            game.StepUntil(() => making.requestScrollView.ItemCount == 1);
            Assert.True(making.alram.activeSelf);

            making.requestScrollView.mList[0].GetContent<FriendRequestScrollItem>().OnClickDeny();
            Global.popup.OnClickOk();
            game.StepUntil(() => making.requestScrollView.ItemCount == 0);
            Assert.False(making.alram.activeSelf);
            Assert.Null(Global.userMgr.FindUserData(200002));
            GameServer.Player me = game.Server.PlayerOf(Global.me.userId);
            Assert.Empty(me.FriendRequests);
            Assert.Empty(me.Friends);
        }
    }

    [Fact]
    public void ASuggestedPlayerIsAskedAndHasTheRequest()
    {
        using (Game game = Game.ToLobby())
        {
            game.Server.PlayerOf(200003);   // another player of the server, neither friend nor asked
            MakeFriendTab(game, out MakeFriendPanel making);
            game.StepUntil(() => making.recommandScrollView.ItemCount == 1);
            FriendRecommandedScrollItem row = making.recommandScrollView.mList[0].GetContent<FriendRecommandedScrollItem>();
            Assert.Equal(200003, row.User.userId);

            row.OnClickRequest();
            Global.popup.OnClickOk();
            game.StepUntil(() => making.recommandScrollView.ItemCount == 0);
            Assert.Equal(USER_STATE.REQUEST, Global.userMgr.FindUserData(200003).state);
            Assert.Contains(Global.me.userId, game.Server.PlayerOf(200003).FriendRequests);
        }
    }
}
