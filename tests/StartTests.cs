using System.Collections;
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

    /// <summary>
    /// A new player (no tutorial step done): the title loads the tutorial battle (stage 80101, three tutorial heroes in
    /// deck 2) instead of the lobby. Once the battle gives the player control, the player clicks the tutorial's skip
    /// button: the tutorial stage is recorded as cleared (FinishTutorial, answered) and the battle exits to the lobby.
    /// </summary>
    [Fact]
    public void ANewPlayerStartsInTheTutorialBattleAndSkipsItIntoTheLobby()
    {
        bool tutorialBattle = false;
        using (Game game = Game.ToLobby(player => player.Tutorial = 0, () =>
        {
            Battle.Lay();
            Battle.LayTutorial();
            Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.StartCoroutine(SkipOnceInControl(() => tutorialBattle = true)));
        }))
        {
            Assert.True(tutorialBattle);
            Assert.Equal((long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1, game.Server.PlayerOf(Global.me.userId).Tutorial);
            Assert.Equal((long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1, Global.me.TutorialMainStep);
            Assert.Equal(1, Global.me.currentDeckNo);
        }
    }

    /// <summary>The player's hand in the tutorial battle: once its first steps give control, the skip button.</summary>
    static IEnumerator SkipOnceInControl(System.Action seen)
    {
        while (!(LevelManager.Instance is LevelManagerTutorial tutorial && tutorial.isControlEnabled()))
            yield return null;
        seen();
        Assert.Equal(Global.constant.TutorialStage, LevelPlayData.StageIndex);
        UICamera.Click(LevelUIManager.Instance.tutorialUI.skipButton.gameObject);
    }
}
