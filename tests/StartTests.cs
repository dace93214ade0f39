using UnityEngine;
using Xunit;

/// <summary>
/// The program's start against the game server stand-in: logo, title (server data, patch, the
/// device's sign-in and channel login, PreLogin, Login), lobby.
/// </summary>
public class StartTests
{
    [Fact]
    public void TheStartGoesFromTheLogoThroughTheTitleIntoTheLobby()
    {
        using (Game game = Game.ToLobby())
        {
            Assert.Equal(game.Server.Url, ServerInfo.URL);
            Assert.StartsWith("local-", Plugins.FenretoS.PlayerId);
            Assert.Equal("lobby", Application.loadedLevelName);
            Assert.Equal(3, Global.me.myHeroes.Count);
        }
    }
}
