using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens that live on the shipped data rows, from the lobby: the next stage of the story, the arena's unlock stage,
/// the news, the library, the arena's rank rewards, the skill preview, where a hero map is got and the shop's package.
/// </summary>
public class DataRowsTests
{
    /// <summary>Plays the stage shown on the ready screen to its result: the player holds the attack button until it is cleared.</summary>
    static LevelResultPanel Play(Game game, SceneStageReady ready)
    {
        ready.OnClickStart();
        game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
            && LevelRoundData.Instance.GetMobAIList().Count == 2);
        Battle.HoldAttack();
        game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
        Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
        LevelResultPanel result = LevelUIManager.Instance.ResultPanel;
        game.StepUntil(() => result.gameObject.activeInHierarchy);
        return result;
    }

    [Fact]
    public void TheNextMissionOfStageOneIsPlayed()
    {
        using (Game game = Game.ToLobby())
        {
            Battle.Lay();
            LevelPlayData.StageIndex = 10101;
            LevelResultPanel result = Play(game, game.Open<SceneStageReady>(SCENE.StageReady));
            // The panel's exit, retry and next mission buttons, as its prefab holds them.
            Game.Fill(result, "buttons", 3);
            game.StepUntil(() => result.successPanel.activeSelf);
            Assert.True(result.buttons[2].gameObject.activeSelf);

            // The result's next mission: the ready screen of 10202 (STAGE.csv: it asks 10101 cleared), and its battle.
            result.OnClickNextMission();
            SceneStageReady ready = game.Shown<SceneStageReady>(600);
            Assert.Equal(10202, LevelPlayData.StageIndex);
            Play(game, ready);
            Assert.Contains(10202, game.Server.PlayerOf(Global.me.userId).ClearedStages);
        }
    }

    [Fact]
    public void TheLockedArenaShowsItsUnlockStage()
    {
        using (Game game = ModesTests.ToLobby())
        {
            SceneLobby.Instance.OnClickModeList();
            ModeScrollItem arena = game.Shown<SceneModeList>().grid.GetComponentsInChildren<ModeScrollItem>().Single(t => t.mode == ModeScrollItem.Mode.PVP);
            arena.OnClick();
            // TIMELINE_BATTLE_UNLOCK's stage, 10205: chapter 2, step 1 of STAGE.csv.
            Assert.Equal("Arena opens once stage 2-1 Story 2-1 is cleared.", Global.popup.labelMsg.text);
            Assert.Equal(SCENE.ModeList, Global.sceneMgr.CurScene);
        }
    }

    [Fact]
    public void TheNewsPagesAreShownOnEnteringTheLobby()
    {
        // Past the story stage, attended today: the lobby's entry shows the news of NEWS_ID, its two pages of NEWS.csv.
        using (Game game = Game.ToLobby(ItemsTests.PastTheStory))
        {
            NewsPopup news = null;
            game.StepUntil(() => (news = Object.FindObjectsOfType<NewsPopup>().FirstOrDefault(n => n.IsVisible())) != null);
            Assert.Equal(("News, page 1", "Page 1 of the update news.", false, true), (news.title.text, news.desc.text, news.btnPrev.activeSelf, news.btnNext.activeSelf));
            news.OnClickNext();
            Assert.Equal(("News, page 2", "Page 2 of the update news.", true, false), (news.title.text, news.desc.text, news.btnPrev.activeSelf, news.btnNext.activeSelf));
            news.OnClickClose();
            Assert.True(NewsData.IsCurrentNewsRead());
        }
    }

    [Fact]
    public void TheLibraryListsTheStoryDialogs()
    {
        // Stage 10205 cleared: its dialog (DIALOG.csv group 1), the library's chapter 2 (LIBRARY.csv), is open.
        using (Game game = Game.ToLobby(p => p.ClearedStages.Add(10205)))
        {
            // The screen's two tabs; its chapter cell holds the list of the chapter's stages.
            Game.OnScene<SceneLibrary>(s =>
            {
                s.toggles.Add(Game.Part<TabItem>(s, "Tab0"));
                s.toggles.Add(Game.Part<TabItem>(s, "Tab1"));
                Game.Lists(s.view.TemplatePrefab.GetComponent<DialogChapterListItem>());
            });
            SceneLobby.Instance.OnClickLibrary();
            SceneLibrary library = game.Shown<SceneLibrary>();
            library.OnClickTab0();
            game.Step(5);
            DialogChapterListItem chapter = library.view.mList.Single().GetContent<DialogChapterListItem>();
            Assert.Equal("Chapter 2", chapter.lbChapterNumber.text);
            DialogStageListItem stage = chapter.view.mList.Single().GetContent<DialogStageListItem>();
            Assert.Equal("Story 2-1", stage.lbStageName.text);
            Assert.False(stage.objLock.activeSelf);
            Assert.False(library.toggles[1].gameObject.activeSelf);

            // Its replay (a stage-start dialog, DIALOG.csv startPoint 0) read to its end closes, back on the library.
            // The dialog's five character views, as its prefab holds them.
            Global.dialog.viewDataList = Enumerable.Range(0, 5).Select(i => new DialogCharacterViewData { parent = Game.Part(Global.dialog, "view"), activeList = new GameObject[0] }).ToArray();
            stage.SendMessage("OnClick");
            Global.popup.OnClickOk();
            Assert.True(Global.dialog.gameObject.activeSelf);
            game.StepUntil(() => { Global.dialog.OnClickBackGround(); return !Global.dialog.gameObject.activeSelf; }, 50);
            Assert.Same(library, Game.Screen<SceneLibrary>());
        }
    }

    [Fact]
    public void TheArenaListShowsTheLeaguesRewards()
    {
        // Stage 10205 cleared: the arena's tile opens its list, whose reward button shows ARENA_RANK_REWARD.csv's rows of the
        // player's league (bronze, 1) and of each league tab.
        using (Game game = ModesTests.ToLobby())
        {
            Global.me.stagePlayInfo.ClearStage(Global.constant.UnlockPVPStageId, 3);
            SceneLobby.Instance.OnClickModeList();
            game.Shown<SceneModeList>().grid.GetComponentsInChildren<ModeScrollItem>().Single(t => t.mode == ModeScrollItem.Mode.PVP).OnClick();
            ScenePvPEnemyList arena = game.Shown<ScenePvPEnemyList>();
            PVPLeagueRewardPopup rewards = Global.GetPrefab<PVPLeagueRewardPopup>();
            Game.Lists(rewards);
            arena.OnClickShowReward();
            string[] Rows(UIReuseScrollView list) => list.mList.Select(i => i.GetContent<ArenaRewardListItem>().rankLabel.text).ToArray();
            Assert.Equal(PVPLeague.Bronze, Global.me.myPVP.prevWeekLeague);
            Assert.Equal(new[] { "Rank 1", "Rank 2~Rank 10" }, Rows(rewards.rankRewardScrollbar));
            Assert.Equal(new[] { "Play 5 times" }, Rows(rewards.participationRewardScrollbar));
            Assert.False(rewards.rewardItem.gameObject.activeSelf);

            rewards.OnClickLeague5();
            ArenaRewardListItem top = rewards.rankRewardScrollbar.mList[0].GetContent<ArenaRewardListItem>();
            Assert.Equal("500", top.itemIcon.labelCount.text);
        }
    }

    [Fact]
    public void ASkillPreviewIsPlayedAndLeftToTheHeroInfo()
    {
        using (Game game = Game.ToLobby())
        {
            Battle.Lay();
            SceneHeroInfo_Intergration info = HeroesTests.OpenLeaderInfo(game);
            info.OnClickSkillPreview();
            game.StepUntil(() => LevelManager.Instance is LevelManagerSkillPreview && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
            Assert.Equal((210101, GAMEMODE.SkillPreview), (LevelPlayData.StageIndex, LevelPlayData.GameMode));

            // The hero tries its attacks on the stage's mob (STAGE.csv's skill preview stage, text/level/210101.txt): the
            // preview counts each attack's hits, and the mob takes no damage.
            AI mob = LevelRoundData.Instance.GetMobAIList()[0];
            UILabel hits = Object.FindObjectsOfType<InGameHitCount>().Single().labelHitCount;
            Battle.HoldAttack();
            game.StepUntil(() => int.TryParse(hits.text, out int n) && n > 0, 1200);
            Assert.Equal(mob.status.MaxHp, mob.GetHP());

            Object.FindObjectsOfType<LevelUISkillPreview>().Single().OnClickExit();
            Global.popup.OnClickOk();
            game.StepUntil(() => Application.loadedLevelName == "lobby" && Game.Screen<SceneHeroInfo_Intergration>() != null, 1200);
        }
    }

    [Fact]
    public void TheEvolutionMapSlotShowsTheStagesThatGiveTheMap()
    {
        using (Game game = Game.ToLobby())
        {
            // The leader's next grade asks hero map 1060001 (HERO_LIST.csv); its slot shows the stages of OBTAIN.csv that give
            // it, the normal ones on the first tab, once its toggle has started (the popup's list as its prefab holds it).
            SceneHeroInfo_Intergration info = HeroesTests.OpenLeaderInfo(game);
            ItemGatherInfoPopup gather = Global.itemGatherInfo;
            Game.Lists(gather);
            info.statButtonPanel.heroMapForEvolution.heroMapSlot.OnClick();
            game.Step(2);
            gather.OnClickTab1();
            ItemGatherInfoItem stage = gather.scrollView.mList.Single().GetContent<ItemGatherInfoItem>();
            Assert.Equal((10205, "Drops often"), (stage.stageId, stage.stageName.text));
        }
    }

    [Fact]
    public void TheShopsPackageGivesItsRows()
    {
        using (Game game = Game.ToLobby())
        {
            // The package tab's package for cash (item 5000001): previewed, then bought after the confirm popup, its three rows of ITEM_PACKAGE.csv
            // come (costume 1001, 5000 gold, five exp potions), each shown on the reward popup (four icons, as its prefab holds).
            Global.sceneMgr.MoveShop(SHOP_CATEGORY.PACKAGE, REWARD_TYPE.NONE);
            ShopScrollItem Package() => Global.sceneMgr.GetCurrentScene().GetComponentsInChildren<ShopScrollItem>(true).FirstOrDefault(i => i.Data.id == 213);
            game.StepUntil(() => Package() != null);
            // Its package button's preview lists the three rows (its list's cells as the prefab sets them), the costume by its ITEM.csv name.
            Game.Lists(PackageItemPopup.instance);
            Package().OnClickPackage();
            Assert.Equal(new[] { "", "5000", "5" }, PackageItemPopup.instance.scrollView.mList.Select(i => i.GetContent<PackageItemScrollItem>().icon.labelCount.text));
            Assert.Equal(string.Format(Localization.Get("PACKAGE_03"), Localization.Get("ITEM_1001"), 1), PackageItemPopup.instance.scrollView.mList[0].GetContent<PackageItemScrollItem>().desc.text);
            PackageItemPopup.instance.OnClickClose();
            Game.Fill(PackageItemRewardPopup.instance, "itemIcons", 4);
            int cash = Global.me.Cash, coin = Global.me.Coin, potions = Global.me.inventory.GetItemCount(3020001);
            Package().OnClickBuy();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.Cash == cash - 200);
            game.Step(5);
            Assert.Equal(new[] { "", "5000", "5", "" }, PackageItemRewardPopup.instance.itemIcons.Select(i => i.labelCount.text));
            Assert.Equal((cash - 200, coin + 5000, potions + 5, true), (Global.me.Cash, Global.me.Coin, Global.me.inventory.GetItemCount(3020001), Global.me.myCostume.HasCostume(1001)));
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((cash - 200, coin + 5000, potions + 5, 1), (player.Cash, player.Gold, player.Items.Single(i => i.Id == 3020001).Qty, player.Costumes[1001]));
        }
    }
}
