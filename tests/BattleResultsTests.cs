using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What battles leave behind beyond their own result screens: a stage repeated on auto with clear tickets, and the influence
/// war points that won battles bring to the war's ranking.
/// </summary>
public class BattleResultsTests
{
    /// <summary>Stage 10101 started from its ready screen, fought until its finish is answered.</summary>
    static void Fight(Game game)
    {
        game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
            && LevelRoundData.Instance.GetMobAIList().Count == 2, 1200);
        Battle.LayResultPanel();
        Battle.HoldAttack();
        game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
        Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
    }

    [Fact]
    public void AStageClearedBeforeIsRepeatedOnAutoWithClearTickets()
    {
        // Stage 10101 was cleared with three stars (Login carries it); the player holds five clear tickets (ITEM.csv 3010001).
        using (Game game = Game.ToLobby(p => p.ClearedStages.Add(10101)))
        {
            Battle.Lay();
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            int Tickets() => player.Items.Where(i => i.Id == 3010001).Sum(i => i.Qty);
            LevelPlayData.StageIndex = 10101;
            // The ready screen's auto button counts down and starts the first run with a clear ticket.
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickAutoState();
            Fight(game);
            Assert.Equal((1, 1), (Global.me.autoStartStage.RunCount, player.AutoRun.Count));
            // The battle won used a ticket; the result panel counts down to the next run, which starts as the second.
            Assert.Equal((4, 4), (Global.me.inventory.GetItemCount(3010001), Tickets()));
            game.StepUntil(() => player.AutoRun.Count == 2, 1200);
            Fight(game);
            Assert.Equal((2, 3, 3), (Global.me.autoStartStage.RunCount, Global.me.inventory.GetItemCount(3010001), Tickets()));
        }
    }

    [Fact]
    public void TheInfluenceWarRanksACampsPlayersByThePointsTheirBattlesWon()
    {
        using (Game game = Game.ToLobby())
        {
            Battle.Lay();
            Game.OnScene<SceneInfluenceWar>(war => Game.Lists(war.rank.GetComponent<InfluenceWarRankPanel>()));
            // The influence war runs; another player of the first camp won two stage battles (its client's requests). The
            // player picks the first camp too.
            game.Server.InfluenceWarNo = 3;
            foreach (string request in new[] { "FactionChoice?eventID=3&faction=1", "FinishStages?stageID=10101&finished=1", "FinishStages?stageID=10101&finished=1" })
                using (var http = new System.Net.Http.HttpClient())
                    http.GetStringAsync(game.Server.Url + request + "&uID=200002").Wait();
            InfluenceWarPreview preview = SocialTests.FirstCampPicked(game);

            // The player's stage battle won brings the points a normal stage is worth (FACTION_EVENT_STAGE.csv: 100).
            LevelPlayData.StageIndex = 10101;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            Fight(game);
            Assert.Equal((100, 100, 2), (Global.me.influenceWar.gainScore, Global.me.influenceWar.score, Global.me.influenceWar.rank));

            // Back in the lobby, the war's rank tab: the camp's players by their points, the other player first.
            LevelUIManager.Instance.ResultPanel.OnClickExit();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null, 900);
            preview.OnClickGotoScene();
            SceneInfluenceWar scene = game.Shown<SceneInfluenceWar>();
            scene.OnClickRank();
            InfluenceWarRankPanel panel = scene.rank.GetComponent<InfluenceWarRankPanel>();
            game.StepUntil(() => panel.rankScrollview.ItemCount == 2);
            RankSlot first = panel.rankScrollview.mList[0].GetContent<RankSlot>();
            Assert.Equal(("Player200002", "Rank 1"), (first.nick.text, first.rank.text));
            Assert.Equal("Rank 2", panel.myRank.rank.text);
            Assert.Equal((300L, 2), (Global.me.influenceWar.yesCampPoint, Global.me.influenceWar.yesCampUser));

            // Its MVP reward and the reward preview: FACTION_EVENT_REWARD.csv's rows of the war, those for taking part with the
            // player's one battle counted.
            Assert.Equal(Localization.Get("FACTION_EVENT_REWARD_MVP"), panel.mvpReward.name.text);
            UnityEngine.StandIn.Player.PlaceholderLoaded += (path, prefab) => { if (path.EndsWith("InfluenceWarRewardPreviewPopup")) Game.Lists(prefab.GetComponent<InfluenceWarRewardPreviewPopup>()); };
            panel.OnClickReward();
            InfluenceWarRewardPreviewPopup rewards = InfluenceWarRewardPreviewPopup.instance;
            game.Step(2);
            Assert.Equal(4, rewards.rewardScrollView.ItemCount);
            Assert.Equal(new[] { "Victory reward", "Defeat reward", "Draw reward" }, rewards.rewardScrollView.mList.Take(3).Select(i => i.GetContent<RankRewardSlot>().name.text));
            Assert.Equal(new[] { ("Take part 5 times", "1/5"), ("Take part 10 times", "1/10") },
                rewards.joinRewardScrollview.mList.Select(i => i.GetContent<RankRewardSlot>()).Select(r => (r.name.text, r.progressLabel.text)));
        }
    }
}
