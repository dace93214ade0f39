extern alias room;

using UnityEngine;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The battles of the other modes, from their start to the finish request and the result screen: each mode's level manager
/// runs the battle the level script brings, the player holds the attack button until the foes are dead.
/// </summary>
public class BattlesTests
{
    [Fact]
    public void TheVillainSiegeIsFoughtToItsResult()
    {
        // The villain siege tab of the stage list (open once VILLAIN_SIEGE_UNLOCK's stage is cleared) shows a card a chapter.
        using (Game game = ModesTests.ToLobby(p => p.ClearedStages.Add(10305)))
        {
            Battle.Lay();
            Game.OnScene<SceneStageList>(list =>
            {
                Game.Fill(list.stageListNormalMission, "villanSiegeItemList", 3);
                foreach (VillanSiegeScrollItem card in list.stageListNormalMission.villanSiegeItemList)
                    Game.Fill(card, "icons", 2);
            });
            Game.OnScene<SceneChaoticReady>(r =>
            {
                Game.Fill(r.preview, "previewDatas", 1);   // where the boss stands
                Game.Fill(r, "selectHeroes", 3);   // the team's slots
            });
            SceneChaoticReady Ready(int chapter)
            {
                game.StepUntil(() => Game.Screen<SceneLobby>() != null, 1200);
                SceneLobby.Instance.OnClickStageList();
                StageListNormalMission stages = game.Shown<SceneStageList>().stageListNormalMission;
                stages.OnClickBossMode();
                game.Step(5);
                stages.villanSiegeItemList[chapter - 1].OnClick();
                return game.Shown<SceneChaoticReady>();
            }
            // Chapter 2's card opens its ready screen: its boss (STAGE_INFO.csv) and the heroes recommended today (groups 2 and 3),
            // each beside the reward it brings (BOSS_REWARD_REC.csv); the arrows go to chapter 3 and back.
            SceneChaoticReady ready = Ready(2);
            void Shows(int stage, string reward)
            {
                ChaoticRecommandHero[] recommended = ready.recomListScrollView.mList.Select(i => i.GetContent<ChaoticRecommandHero>()).ToArray();
                Assert.Equal(Global.db.GetStageData(stage).Name, ready.title.text);
                Assert.EndsWith(Global.db.GetMobData(2000101).Name, ready.bossName.text);
                Assert.Equal((2, reward), (recommended.Length, recommended[0].rewardIcon.labelCount.text));
            }
            Shows(90201, "150");
            ready.OnClickNext();
            Shows(90301, "200");
            ready.OnClickPre();
            Shows(90201, "150");
            ready.OnClickNext();

            // The hero of a group alone in the team (the slots' heroes taken out, the group's taken from the list) fights: holds
            // attack to the win, or lets go at the boss, which beats it (the retry with another hero offered is declined). The
            // boss's HP at the start and the result panel with its bonus row.
            void Team(int group)
            {
                foreach (ChaoticReadyHeroCard slot in ready.selectHeroes.Where(s => Global.me.IsCurrentDeckHero(s.heroCard.HeroId)).ToArray())
                    slot.OnClick();
                ready.heroListScrollView.mList.Select(i => i.GetContent<ChaoticReadyHeroCard>())
                    .Single(c => Global.me.GetHero(c.heroCard.HeroId).HeroGroupId == group).OnClick();
            }
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            (int, PanelBossLevelResult) Fight(int group, bool win)
            {
                Team(group);
                ready.OnClickStart();
                game.StepUntil(() => LevelManager.Instance is LevelManagerChaotic && LevelManager.Instance.isControlEnabled()
                    && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
                (AI boss, AI hero) = (LevelManager.Instance.GetBossAI(), LevelManager.Instance.GetActiveHeroAI());
                int hp = boss.GetHP();
                Game.Lists(LevelUIManager.Instance.StageRetry);
                Game.Fill(LevelUIManager.Instance.BossResultPanel, "bonusItemIcons", 3);
                Battle.HoldAttack();
                if (!win)
                {
                    game.StepUntil(() => Vector3.Distance(boss.GetPosition(), hero.GetPosition()) < 4f);
                    game.Step(30);
                    Battle.HoldAttack(false);
                    game.StepUntil(() => LevelUIManager.Instance.StageRetry.gameObject.activeInHierarchy, 6000);
                    LevelUIManager.Instance.StageRetry.OnClickCancel();
                }
                game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
                PanelBossLevelResult result = LevelUIManager.Instance.BossResultPanel;
                game.StepUntil(() => result.gameObject.activeInHierarchy && result.exitBtn.isEnabled);
                return (hp, result);
            }

            // Chapter 3 lost with group 3, recommended: the panel shows the bonus row the win would have brought (200 gold,
            // BOSS_REWARD_REC.csv). The boss's HP left is the chapter's for today, on both sides.
            (_, PanelBossLevelResult result) = Fight(3, false);
            int left = Global.me.stagePlayInfo.GetVillainSiegeBossHp(3), percent = Global.me.stagePlayInfo.GetVillainSiegeBossHpPrecent(3);
            (int Chapter, bool Won, int BossHp, int BossHpPercent, long) finish = player.SiegeFinishes.Single();
            Assert.Equal((LEVEL_RESULT.Fail, percent + "%", (3, false, left, percent)), (LevelPlayData.levelResult, result.bossHPLabel.text,
                (finish.Chapter, finish.Won, finish.BossHp, finish.BossHpPercent)));
            Assert.InRange(percent, 1, 99);
            Assert.Equal((true, "200"), (result.bonusItemIconRoot.gameObject.activeSelf, result.bonusItemIcons[0].labelCount.text));
            result.OnClickExit();
            // Fought again with group 2, not recommended there: the boss comes back at that HP. The win pays chapter 3's 700 gold
            // (BOSS_REWARD.csv) and no bonus, on both sides.
            ready = Ready(3);
            Assert.Equal(percent + "%", ready.bossHpLabel.text);
            int coin = Global.me.Coin, hp;
            (hp, result) = Fight(2, true);
            Assert.Equal((left, LEVEL_RESULT.Clear, "0%", false), (hp, LevelPlayData.levelResult, result.bossHPLabel.text,
                result.bonusItemIconRoot.gameObject.activeSelf));
            Assert.Equal((coin + 700, coin + 700), (Global.me.Coin, player.Gold));
            result.OnClickExit();
            // Won today, chapter 3 is refused (VILLAINSIEGE_TODAY_MAX), also once signed in again.
            for (int signIn = 0; ; signIn++)
            {
                ready = Ready(3);
                Team(1);
                ready.OnClickStart();
                Assert.Equal(Localization.Get("LB_ERR_W0200041"), Global.popup.labelMsg.text);
                Global.popup.OnClickOk();
                if (signIn == 1)
                    break;
                LevelLoader.LoadTitleLevel();
                game.StepUntil(() => Application.loadedLevelName == "lobby" && Global.me.userId != 0, 3000);
            }
            // Chapter 1 won with group 1, recommended there first: its 500 gold and the bonus row of the hero's 100, on both sides
            // (its second's row, group 2's, not in the team, is not shown). The heroes that fought stay used.
            ready.OnClickPre();
            ready.OnClickPre();
            (_, result) = Fight(1, true);
            Assert.Equal((true, "100", false), (result.bonusItemIconRoot.gameObject.activeSelf, result.bonusItemIcons[0].labelCount.text,
                result.bonusItemIcons[1].gameObject.activeSelf));
            Assert.Equal((coin + 1300, coin + 1300), (Global.me.Coin, player.Gold));
            Assert.Equal(("1,2,3", "1,2,3"), (string.Join(",", Global.me.stagePlayInfo.VillainSiegeModeUsedHeroList.Order()),
                string.Join(",", player.VillainSiegeUsed.Order())));
        }
    }

    [Fact]
    public void TheBossRaidIsFoughtToItsResult()
    {
        using (Game game = Game.ToLobby())
        {
            ToRaid(game, 3);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            int potions = Global.me.inventory.GetItemCount(3020001);
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            // FinishRaid counted the boss's kill: the raid's score is renewed, against its goal (WORLD_BOSS_RAID_DIFFICULTY.csv's
            // killCount); the raid result panel shows its success and its reward, the exp potion the raid's stage lists (STAGE_INFO.csv).
            Assert.Equal((1, "1/1"), (game.Server.RaidKills, Global.me.raidData.GetRaidStage(1).GetStringScore()));
            Assert.Equal((potions + 1, potions + 1), (Global.me.inventory.GetItemCount(3020001), player.Items.Where(i => i.Id == 3020001).Sum(i => i.Qty)));
            PanelRaidLevelResult result = LevelUIManager.Instance.RaidResultPanel;
            game.StepUntil(() => result.gameObject.activeInHierarchy && result.successPanel.activeSelf);
            Assert.Equal(1, result.scrollview.ItemCount);
        }
    }

    /// <summary>
    /// Into the boss raid's battle from the stage list's raid tab: a raid on now, and the first heroes (of the top grade a
    /// raid takes) in its team, the next ones on its assist deck; the ready screen's three view roots and its boss card's
    /// stage ability slots, which show the raid stage's STAGE_ABILITY.csv row.
    /// </summary>
    static void ToRaid(Game game, int heroes, int assists = 0)
    {
        Battle.Lay();
        game.Server.Raid = (1, 2000101, 80201);
        GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
        for (int i = 0; i < 3 + assists; i++)
            Global.me.myHeroes[i].SetData(player.Heroes[i].Id += 5, 1, 0);
        Game.OnScene<SceneRaidReady>(r =>
        {
            Game.Fill(r, "viewRoot", 3);
            Game.Fill(r.bossInfo_bossView.stageAbiiltys, "slotList", 2);
            Game.Fill(r.bossInfo_bossView.stageAbiiltys, "lbName", 2);
        });
        Global.sceneMgr.SwitchSceneWithOption(SCENE.StageList, STAGE_TYPE.Raid);
        game.StepUntil(() => Global.me.raidData.IsOpenCurrentStage());
        game.Step(5);
        Game.Screen<SceneStageList>().stageListNormalMission.raidScrollView.mList[0].GetContent<RaidBossCard>().OnClickSingle();
        SceneRaidReady ready = game.Shown<SceneRaidReady>();
        StageAbilityIconList abilities = ready.bossInfo_bossView.stageAbiiltys;
        Assert.Equal((true, false), (abilities.slotList[0].activeSelf, abilities.slotList[1].activeSelf));
        Assert.StartsWith(Localization.Get("ABILITY_183"), abilities.lbName[0].text);
        ready.OnClickGoTeamDeck();
        foreach (UIListItem hero in ready.selectHeroDeck.heroScrollview.mList.Take(heroes))
            hero.GetContent<ReadyHeroCard>().OnClick();
        ready.OnClickGoAssistDeck();
        foreach (UIListItem hero in ready.selectHeroDeckAssist.heroScrollview.mList.Take(assists))
            hero.GetContent<ReadyHeroCard>().OnClick();
        ready.OnClickStart();
        Global.popup.OnClickOk();
        game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
            && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
        Assert.True(LevelPlayData.IsRaid());
        Game.Lists(LevelUIManager.Instance.RaidResultPanel);   // its reward list, as the battle scene holds it
    }

    [Fact]
    public void TheBossRaidLostIsContinuedForItsStagesPriceToItsMax()
    {
        using (Game game = Game.ToLobby(p => p.Cash = 47))
        {
            // The first hero goes up to the boss, and the player lets go of the pad; the boss beats the team of three, one
            // after another as they tag in. The raid's result panel offers to continue for the raid stage's reviveCost
            // (STAGE.csv: 10 cash), beside the player's cash, three times (GAME_CONFIG.csv's RAID_CONTINUE_MAX).
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            ToRaid(game, 3);
            AI hero = null;
            PanelRaidLevelResult result = null;
            void Fight()
            {
                game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                    && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
                (hero, result) = (LevelManager.Instance.GetActiveHeroAI(), LevelUIManager.Instance.RaidResultPanel);
                Battle.HoldAttack();
                game.StepUntil(() => Vector3.Distance(LevelRoundData.Instance.GetMobAIList()[0].GetPosition(), hero.GetPosition()) < 4f);
                Battle.HoldAttack(false);
            }
            void Lost(int used, int cash)
            {
                game.StepUntil(() => LevelPlayData.levelResult == LEVEL_RESULT.Fail && result.gameObject.activeInHierarchy, 15000);
                Assert.Equal((true, "10", cash.ToString(), string.Format(Localization.Get("RAID_CONTINUE_COUNT"), 3 - used)),
                    (result.revive_hasCashRoot.activeSelf, result.revive_lbCash.text, result.revivie_lbHasCash.text, result.revive_lbRemainCount.text));
            }
            // Each continue takes the price on both sides and brings the team back.
            void Continue(int used, int cash)
            {
                Lost(used - 1, cash + 10);
                result.OnClickRevive();
                game.StepUntil(() => LevelManager.Instance.isControlEnabled() && !result.gameObject.activeInHierarchy);
                Assert.Equal((cash, cash, 2200), (player.Cash, Global.me.Cash, hero.GetHP()));
                Assert.Equal((3 - used, used), (LevelPlayData.GetReviveRemainCount(), player.RaidContinues));
            }
            Fight();
            for (int used = 1; used <= 3; used++)
                Continue(used, 47 - 10 * used);
            // Past the max the continue is refused, and nothing is taken; the player gives up, and the raid is lost.
            Lost(3, 17);
            result.OnClickRevive();
            game.StepUntil(() => Global.popup.labelMsg.text == Localization.Get("LB_ERR_W0230036"));
            Global.popup.OnClickOk();
            Assert.Equal((17, 17, 3), (player.Cash, Global.me.Cash, player.RaidContinues));
            result.OnClickReviveCancel();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk && result.failPanel.activeInHierarchy, 3000);
            Assert.Equal((LEVEL_RESULT.Fail, 0), (LevelPlayData.levelResult, game.Server.RaidKills));
            // Tried again: a continue leaves 7 cash, less than the price, so the next loss ends the raid at once (no revive panel), lost.
            result.OnClickRetry();
            game.Shown<SceneRaidReady>().OnClickStart();
            Global.popup.OnClickOk();
            Fight();
            Continue(1, 7);
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk && result.failPanel.activeInHierarchy, 15000);
            Assert.Equal((LEVEL_RESULT.Fail, false, 7, 7), (LevelPlayData.levelResult, result.revivePanel.activeSelf, player.Cash, Global.me.Cash));
        }
    }

    [Fact]
    public void TheEventStageIsFoughtToItsResult()
    {
        using (Game game = Game.ToLobby())
        {
            Battle.Lay();
            // The events start while the program is in the background; back in front, the lobby's event stage button.
            game.Server.EventsRunning = true;
            Player.Pause(true);
            Player.Pause(false);
            game.StepUntil(() => Global.me.serverEventManager.IsActive(EVENT_TYPE.EVENT_STAGE));
            EventButton button = Game.Part<EventButton>(SceneLobby.Instance);
            button.eventType = EVENT_TYPE.EVENT_STAGE;
            button.OnClickEventStage();
            game.Shown<SceneEventStageList>().stageScrollView.mList[0].GetContent<EventStageListItem>().OnClickEnter();
            game.Shown<SceneStageReady>().OnClickStart();

            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
            Assert.Equal(STAGE_TYPE.EventStage, LevelPlayData.StageType);
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            Assert.Contains(100101, game.Server.PlayerOf(Global.me.userId).ClearedStages);
            game.StepUntil(() => LevelUIManager.Instance.ResultPanel.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void TheCoopVillainSiegeIsFoughtToItsResultAndAgainInItsRoom()
    {
        var rooms = new room::GameRoomService();
        rooms.Start(0);
        try
        {
            // The fever gauge is 40 short of full (MULTI_BEST_REWARD_MAX), as earlier wins left it; the player's day holds two
            // co-op entries (the server's limit: no table holds one).
            using (Game game = ModesTests.ToLobby(p => (p.SiegeFever, p.SiegeMultiLimit) = (80, 2)))
            {
                PvpBattlesTests.LayRoom(game, rooms);
                ModesTests.GrowHero(game);
                ModesTests.GrowHero(game, 1);   // a second, for the retry
                Game.OnScene<SceneChaoticMultiReady>(r => Game.Fill(r.preview, "previewDatas", 3));
                SceneChaoticMultiReady ready = game.Open<SceneChaoticMultiReady>(SCENE.ChaoticMultiReady);
                ready.heroListScrollView.mList[0].GetContent<HeroManageHeroListItem>().OnClick();
                ready.OnClickCreateSecretRoom();
                game.StepUntil(() => Monster.MonsterNetwork.isInRoom && Monster.MonsterNetwork.player.isReady);
                uint room = Monster.MonsterNetwork.roomIndex = Monster.MonsterNetwork.netPeer.currentRoom.roomNumber;
                // Two friends join and show their decks (the player's own).
                ModesTests.Friend[] friends = { new ModesTests.Friend("friend1", 900001), new ModesTests.Friend("friend2", 900002) };
                foreach (ModesTests.Friend f in friends)
                {
                    Object.DontDestroyOnLoad(f.peer.gameObject);   // other clients: the game's scene changes don't end them
                    f.Do(() => f.peer.TryConnectAndJoinRoom());
                    ModesTests.Pump(game, () => f.peer.isInRoom, friends);
                    f.Do(() =>
                    {
                        f.peer.localPlayer.properties_0.SetValueProtoBuf(Monster.CustomProperty.MY_PLAYER_SS, PvePlayer.CreateMy());
                        f.peer.UpdatePlayerPropertiesImmediately();
                    });
                }
                GameServer.Player player = game.Server.PlayerOf(Global.me.userId);

                // The friends get ready and the master starts; the friends' clients place their heroes and report them loaded
                // (their own level runs elsewhere), then they are left alone: their views of the battle would be this process's
                // own objects. The player holds the attack button; the key mob's death ends the game on the room server, the
                // clear is reported and the co-op result panel shows, with its reward slots as the battle scene holds them.
                PanelMultiLevelResult Fight(SceneChaoticMultiReady screen)
                {
                    foreach (ModesTests.Friend f in friends)
                        f.Do(() => f.peer.SetReady(true));
                    ModesTests.Pump(game, () => screen.readyButton.isEnabled, friends);
                    screen.OnClickReady();
                    ModesTests.Pump(game, () => LevelManager.Instance is LevelManagerChaoticMulti, friends);
                    foreach (ModesTests.Friend f in friends)
                        f.Do(() => { f.peer.isClientLoadLevelComplete = false; NetworkController.CreateMyPlayer(Vector3.zero, Quaternion.identity); });
                    ModesTests.Pump(game, () => friends.All(f => f.peer.currentRoom.HasSceneObjectWithCreatorAndGroup(f.peer.localPlayer.userId, eObjectGroup.OG_MyPlayer)), friends);
                    foreach (ModesTests.Friend f in friends)
                        f.Do(() => f.peer.currentRoom.sceneObjects.Where(o => o.creater_uid == f.peer.localPlayer.userId).ToList()
                            .ForEach(o => f.peer.SetLoadingState(o.view_id, eLoadingState.LS_Complete)));
                    game.StepUntil(() => LevelManager.Instance.isControlEnabled() && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
                    PanelMultiLevelResult panel = LevelUIManager.Instance.MultiLevelResultPanel;
                    Game.Fill(panel, "itemIcons", 3);
                    Game.Fill(panel, "btnGroups", 2);   // the retry group, the other
                    Battle.HoldAttack();
                    game.StepUntil(() => LevelPlayData.levelResult == LEVEL_RESULT.Clear, 3000);
                    game.StepUntil(() => panel.gameObject.activeInHierarchy);
                    return panel;
                }

                (int gold, int maps) = (player.Gold, Global.me.inventory.GetItemCount(1060004));
                PanelMultiLevelResult result = Fight(ready);
                // First in damage (rank 1), the win's 40 fever points (BOSS_REWARD_MULTI.csv) fill the gauge: the fever rewards of
                // chapter 1's rank 1, a reward of each row's RANDOM_PICK.csv group: 500 gold, 5 hero maps and one more.
                Assert.Equal((1, 120, 120), (Global.me.VillainSiegeRank, Global.me.VillainSiegeFeverPoint, player.SiegeFever));
                Assert.Equal((gold + 500, gold + 500), (player.Gold, Global.me.Coin));
                Assert.Equal((maps + 6, maps + 6), (Global.me.inventory.GetItemCount(1060004), player.Items.Where(i => i.Id == 1060004).Sum(i => i.Qty)));
                game.StepUntil(() => result.itemIcons[0].labelCount.text == "500");
                Assert.Equal(("5", false, "BioMetrics_frame"), (result.itemIcons[1].labelCount.text, result.itemIcons[2].labelCount.enabled,
                    result.itemIcons[2].SlotSprite.spriteName));

                // The hero that fought is used for today's co-op siege, on both sides. Everyone asks to play again, the player with
                // its other grown hero (the friends with its third): the room goes back to its lobby and the co-op ready screen
                // shows, in the same room, the used hero greyed out of the list's drag to the slot.
                int used = Monster.MonsterNetwork.player.userHeroGroupId, other = used == 1 ? 2 : 1;
                Assert.Equal((true, used), (Global.me.IsChaoticMultiUsedHero(used), player.VillainSiegeMultiUsed.Single()));
                game.StepUntil(() => result.retryGameBtn.isEnabled && result.btnGroups[0].activeSelf);
                result.OnClickRetryGame();
                PkHeroInfo third = Global.me.myHeroes[2].CreatePkHeroInfo();
                foreach (ModesTests.Friend f in friends)
                    f.Do(() => f.peer.RetryGame(third.ToList()));
                ModesTests.Pump(game, () => Game.Screen<SceneChaoticMultiReady>() != null, friends);
                ready = game.Shown<SceneChaoticMultiReady>();
                Assert.Equal((true, room, other), (Monster.MonsterNetwork.isInRoom, Monster.MonsterNetwork.netPeer.currentRoom.roomNumber,
                    Monster.MonsterNetwork.player.userHeroGroupId));
                int Drags(int group) => ready.heroListScrollView.mList.Select(i => i.GetContent<HeroManageHeroListItem>())
                    .Single(h => Global.me.GetHero(h.heroCard.HeroId).HeroGroupId == group).GetComponents<HeroCardDragDropItem>().Length;
                Assert.Equal((0, 1), (Drags(used), Drags(other)));

                // The second win starts the gauge again from empty: the rewards of rank 1 without fever, 500 gold and a hero map.
                (gold, maps) = (player.Gold, Global.me.inventory.GetItemCount(1060004));
                result = Fight(ready);
                Assert.Equal((40, 40), (Global.me.VillainSiegeFeverPoint, player.SiegeFever));
                Assert.Equal((gold + 500, gold + 500, maps + 1, maps + 1), (player.Gold, Global.me.Coin, Global.me.inventory.GetItemCount(1060004),
                    player.Items.Where(i => i.Id == 1060004).Sum(i => i.Qty)));

                // Both grown heroes used, and the day's last co-op entry: no retry is offered, but once the rewards are revealed
                // the player may leave. A new game leaves for the co-op ready screen as well. Signed in again, the screen refuses
                // both: the slot's hero stays.
                Assert.Equal((false, "0/2"), (Global.me.multiVillain.CanEnter(), Global.me.multiVillain.GetRemainEnterCountString()));
                game.StepUntil(() => result.itemIcons[0].labelCount.text == "500");
                Assert.Equal((true, true, false), (result.newGameBtn.isEnabled, result.exitBtn.isEnabled, result.retryGameBtn.isEnabled));
                Assert.Equal((false, "1,2", "1,2"), (result.btnGroups[0].activeSelf, string.Join(",", player.VillainSiegeMultiUsed.Order()),
                    string.Join(",", Global.me.stagePlayInfo.GetChaoticModeUsedHeroList(true).Order())));
                result.OnClickNewGame();
                Assert.NotNull(game.Shown<SceneChaoticMultiReady>());
                LevelLoader.LoadTitleLevel();
                game.StepUntil(() => Application.loadedLevelName == "lobby" && Global.me.userId != 0, 3000);
                ready = game.Open<SceneChaoticMultiReady>(SCENE.ChaoticMultiReady);
                int slot = Global.me.GetCurrentDeckHeroId(0);
                foreach (HeroManageHeroListItem hero in ready.heroListScrollView.mList.Select(i => i.GetContent<HeroManageHeroListItem>()).ToArray())
                    hero.OnClick();
                game.Step(5);
                Assert.Equal((2, slot, ready), (ready.heroListScrollView.mList.Count, Global.me.GetCurrentDeckHeroId(0), Game.Screen<SceneChaoticMultiReady>()));
            }
        }
        finally
        {
            rooms.Stop();
        }
    }

    [Fact]
    public void TheEventArenaBattleIsFoughtToItsResult()
    {
        // Two more heroes (groups 4 and 5 of HERO_LIST.csv) make the team of five the event arena asks for.
        using (Game game = Game.ToLobby(SocialTests.FiveHeroes))
        {
            Battle.Lay();
            // A running event arena against computer opponents: a team of five matched with an opponent, started.
            SocialTests.EventArenaMatched(game).matchRoot.OnClickStart();

            // The battle world's stage: two heroes of each side fight on the common AI, the others wait to tag in; the
            // player holds the attack button (again after each tag-in) until one side is down.
            game.StepUntil(() => LevelManager.Instance is LevelManagerEvent && LevelManager.Instance.isControlEnabled()
                && LevelManager.Instance.GetActiveEnemyAI() != null, 1500);
            Assert.Equal((201, STAGE_TYPE.BattleWorld), (LevelPlayData.StageIndex, LevelPlayData.StageType));
            WonToTheEventArenaResult(game);
        }
    }

    /// <summary>
    /// The player holds the attack button (again after each tag-in) until one side is down and wins; the victory text hands
    /// on to the finish request, whose answer shows the event arena result with the points won.
    /// </summary>
    internal static void WonToTheEventArenaResult(Game game)
    {
        game.StepUntil(() =>
        {
            if (!ClickSkill.isNormalPressing && LevelManager.Instance.isControlEnabled())
                Battle.HoldAttack();
            return LevelPlayData.levelResult != LEVEL_RESULT.None;
        }, 20000);
        Assert.Equal(LEVEL_RESULT.Win, LevelPlayData.levelResult);
        PanelEventArenaLevelResult result = LevelUIManager.Instance.eventArenaResultPanel;
        game.StepUntil(() => result.gameObject.activeInHierarchy);
        Assert.Equal((20, 20), (Global.me.eventArena.myRank_.eventArenaPoint, game.Server.PlayerOf(Global.me.userId).EventArenaPoint));
        Assert.Equal((true, "+20"), (result.victory.gameObject.activeSelf, result.labelWinPoint.text));
    }

    [Fact]
    public void TheDimensionRiftIsFoughtToItsResult()
    {
        using (Game game = ModesTests.ToLobby())
        {
            Battle.Lay();
            // The rift opens once its unlock stage is cleared: searched and opened on its screen (shown twice, as ModesTests does).
            game.Server.PlayerOf(Global.me.userId).ClearedStages.Add(Global.constant.DimensionRiftUnlock);
            Global.me.stagePlayInfo.ClearStage(Global.constant.DimensionRiftUnlock, 3);
            game.Open<SceneHiddenStage>(SCENE.HiddenStage);
            Global.sceneMgr.SwitchToPrevScene(true);
            game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            SceneHiddenStage screen = game.Open<SceneHiddenStage>(SCENE.HiddenStage);
            HiddenStageScrollItem Rift() => screen.scrollView.mList[0].GetContent<HiddenStageScrollItem>();
            Rift().OnClickSearch();
            game.StepUntil(() => Rift().openBtn.gameObject.activeSelf);
            Rift().OnClickOpen();
            Global.popup.OnClickOk();
            game.StepUntil(() => Rift().enterBtn.gameObject.activeSelf);
            // The reward view lists the rewards of the rifts attained (HIDDEN_STAGE_REWARD.csv).
            HiddenStageRewardPopup rewards = HiddenStageRewardPopup.instance;
            Game.Lists(rewards);
            screen.OnClickRewardView();
            Assert.Equal(3, rewards.scrollView.ItemCount);
            rewards.OnClose();
            // The rift stands at 600 of its 1000 attainment points (GAME_CONFIG.csv) when it is fought.
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            player.RiftAttainment = 600;
            int coin = Global.me.Coin;

            // Its entrance lists the rift's stage; its battle button leads to the ready screen, whose start loads the battle.
            HiddenStageSelectPopup select = HiddenStageSelectPopup.instance;
            Game.Lists(select);
            Rift().OnClickEnter();
            game.StepUntil(() => select.scrollView.ItemCount == 1);
            select.scrollView.mList[0].GetContent<HiddenStageSelectScrollItem>().OnClickBattle();
            game.Shown<SceneStageReady>().OnClickStart();

            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
            Assert.Equal((70101, STAGE_TYPE.DimensionRift, 1), (LevelPlayData.StageIndex, LevelPlayData.StageType, Global.me.hiddenStage.ActiveGroupId));
            LevelResultPanel result = Battle.LayResultPanel();
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            Assert.Contains(70101, player.ClearedStages);
            game.StepUntil(() => result.successPanel.activeInHierarchy);
            // The clear at three stars (STAGE_CLEAR_REWARD.csv) paid 300 gold and added 500 points: the rift, cleared once, is the
            // first attained and paid the first reward's 1000 gold; each deck hero gained the mob's 10 exp (MOB_STATUS.csv).
            MyHiddenStageData rift = Global.me.hiddenStage.GetActive();
            Assert.Equal((3, 300 + 1000 + result.finishStageResult.addCoinMob), (LevelPlayData.ResultRank, Global.me.Coin - coin));
            Assert.Equal((1, 1100, 1, player.Gold), (rift.joined, rift.attainment, Global.me.hiddenStage.attainmentCount, Global.me.Coin));
            Assert.Equal((1, 1100, 1), (player.RiftClears, player.RiftAttainment, player.RiftAttainments));
            Assert.All(new[] { 0, 1, 2 }, slot => Assert.Equal((10, 10), (Global.me.GetCurrentDeckHero(slot).Exp,
                player.HeroById(Global.me.GetCurrentDeckHeroId(slot)).Exp)));
        }
    }

    [Fact]
    public void TheDailyMissionIsFoughtToItsResult()
    {
        using (Game game = ModesTests.ToLobby())
        {
            Battle.Lay();
            // Today is the first day of the week (the daily missions' chapter 1); the weekly stages open once their unlock stage is cleared.
            (game.Server.PlayerOf(Global.me.userId).DayOfWeek, Global.me.dayOfWeek) = (1, 1);
            Global.me.stagePlayInfo.ClearStage(Global.constant.UnlockWeeklyStageId, 3);
            SceneLobby.Instance.OnClickStageList();
            StageListNormalMission list = game.Shown<SceneStageList>().stageListNormalMission;
            list.OnClickDaily();
            game.Step(5);
            UIListItemButtonStage stage = list.scrollView.mList[0].GetContent<UIListItemButtonStage>();
            Assert.Equal(30101, stage.Data.stageId);
            // The tab's weekly bonus gauge lists the daily missions' rewards (STAGE_SPECIAL_REWARD.csv): gold, and the hero map of
            // the pick of its second row.
            ItemRewardListPopup rewards = AbstractSigletonUI<ItemRewardListPopup>.instance;
            Game.Lists(rewards);
            list.dailyAttainmentGage.GetComponent<DailyStageAttainmentGage>().OnClickRewardInfo();
            game.Step(5);
            Assert.Equal(new[] { "common_slot02", "BioMetrics_frame" }, rewards.scrollview.mList.Select(i => i.GetContent<ItemRewardSlot>().itemIcon.SlotSprite.spriteName));
            rewards.OnClose();
            // The stage's ready screen shows its stage ability (STAGE_ABILITY.csv).
            Game.OnScene<SceneStageReady>(r => { Game.Fill(r.stageAbilityIconList, "slotList", 2); Game.Fill(r.stageAbilityIconList, "lbName", 2); });
            stage.OnClick();
            SceneStageReady ready = game.Shown<SceneStageReady>();
            Assert.Equal((true, false), (ready.stageAbilityIconList.slotList[0].activeSelf, ready.stageAbilityIconList.slotList[1].activeSelf));
            Assert.StartsWith(Localization.Get("ABILITY_183"), ready.stageAbilityIconList.lbName[0].text);
            ready.OnClickStart();

            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
            Assert.Equal(STAGE_TYPE.DailyMission, LevelPlayData.StageType);
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            // The clear used one of the week's two entries.
            Assert.Contains(30101, game.Server.PlayerOf(Global.me.userId).ClearedStages);
            Assert.Equal((1, 1), (Global.me.stagePlayInfo.WeeklyDungeonTicketCount, game.Server.PlayerOf(Global.me.userId).WeeklyTickets));
            game.StepUntil(() => LevelUIManager.Instance.ResultPanel.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void TheSpecialMissionIsFoughtToItsResult()
    {
        using (Game game = ModesTests.ToLobby())
        {
            Battle.Lay();
            // The special mission tab: a sub tab for each of its two acts; act 2's tab lists its chapter, whose popup lists its stage.
            SceneLobby.Instance.OnClickStageList();
            StageListNormalMission list = game.Shown<SceneStageList>().stageListNormalMission;
            list.OnClickSpecial();
            game.Step(5);
            SpecialMissionSubTab[] acts = list.specialSubTabGrid.GetComponentsInChildren<SpecialMissionSubTab>();
            Assert.Equal(new[] { 1, 2 }, acts.Select(t => t.StageAct));
            Assert.Equal("2/2", list.labelCount.text);
            acts[1].OnClick();
            game.Step(5);
            SpecialMissionSelectPopup popup = Global.GetPrefab<SpecialMissionSelectPopup>();
            Game.Lists(popup);
            list.specialScrollViewDefault.mList.Single().GetContent<SpecialMissionScrollItem>().OnClick();
            game.Step(5);
            SpecialMissionSelectScrollItem stage = popup.scrollView.mList.Single().GetContent<SpecialMissionSelectScrollItem>();
            Assert.Equal(130201, stage.stageData.stageId);
            stage.OnClickBattle();
            game.Shown<SceneStageReady>().OnClickStart();

            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
            Assert.Equal(STAGE_TYPE.SpecialMission, LevelPlayData.StageType);
            LevelResultPanel result = Battle.LayResultPanel();
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            // The clear used one of the day's two plays and raised act 2's attainment; the result panel shows the gain.
            Assert.Equal((1, 100), (Global.me.specialMission.TicketCount, Global.me.specialMission.GetAttainment(2).attainment));
            SpecialMissionAttainment gauge = result.specialMissionAttainment;
            game.StepUntil(() => result.gameObject.activeInHierarchy && gauge.percent.text == "10%", 1200);
            Assert.Equal("+100", gauge.increasePoint.text);
        }
    }
    [Fact]
    public void AStageLostIsRevivedFromItsResultAndWon()
    {
        // Past the shield level that revives for free, a revive costs the stage's cash. The stage was played yesterday and today.
        using (Game game = Game.ToLobby(p =>
        {
            (p.ShieldLevel, p.Decks[1], p.Decks[2]) = (16, 0, 0);
            p.StagePlays.AddRange(new[] { (10101, GameServer.WebServer.Now - 86400), (10101, GameServer.WebServer.Now) });
        }))
        {
            Battle.Lay();
            LevelPlayData.StageIndex = 10101;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 2);
            // A team of one: its hero goes up to the mobs, and the player lets go of the pad; the mobs beat it. The loss is
            // reported (StatStageClear, without a friend's hero); the result panel offers the paid revive.
            AI hero = LevelManager.Instance.GetActiveHeroAI();
            Battle.HoldAttack();
            game.StepUntil(() => LevelRoundData.Instance.GetMobAIList().Any(m => Vector3.Distance(m.GetPosition(), hero.GetPosition()) < 4f));
            Battle.HoldAttack(false);
            game.StepUntil(() => LevelPlayData.levelResult == LEVEL_RESULT.Fail, 3000);
            LevelResultPanel result = LevelUIManager.Instance.ResultPanel;
            game.StepUntil(() => result.gameObject.activeInHierarchy);
            Assert.True(result.btnRevive.activeSelf && !result.btnFreeRevive.activeSelf);
            game.StepUntil(() => game.Server.StageStats.Count == 1);
            Assert.Equal((10101, 0, 0, 0L), game.Server.StageStats[0]);
            int cash = game.Server.PlayerOf(Global.me.userId).Cash;
            result.OnClickRevival();
            game.StepUntil(() => LevelManager.Instance.isControlEnabled() && !result.gameObject.activeInHierarchy);
            Assert.Equal((cash - 10, cash - 10, 1000), (game.Server.PlayerOf(Global.me.userId).Cash, Global.me.Cash, hero.GetHP()));
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            Assert.Contains(10101, game.Server.PlayerOf(Global.me.userId).ClearedStages);
            // The revived play is today's second of the stage.
            Assert.Equal((2, 3), (Global.me.stagePlayInfo.GetTodayStagePlayCount(10101), game.Server.PlayerOf(Global.me.userId).StagePlays.Count));
        }
    }
    [Fact]
    public void AHeroTaggedBackInAfterTheReviveStillSoundsTheHitsOnIt()
    {
        using (Game game = Game.ToLobby())
        {
            // The common effects' hit effect carries a sound: a hit on a hero plays it from the hero's audio source, at the
            // effects volume of the options (here 0.8).
            Battle.Lay();
            Player.PlaceholderLoaded += (path, prefab) =>
            {
                if (path == "fx/common_effect")
                    prefab.GetComponent<CommonEffect>().effectList = new[] { new EffectData { id = "hit", audioName = "hit01", PrefabPath = "fx/hit01" } };
            };
            Global.audioMgr.sfxVolume = 0.8f;
            LevelPlayData.StageIndex = 10101;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 2);
            AI first = LevelManager.Instance.GetActiveHeroAI();
            AudioSource source = first.aniCtrl.GetComponent<AudioSource>();
            // The hero in play strikes a mob, and the player lets go of the pad: the mobs fight back.
            AI Strike()
            {
                AI fighter = LevelManager.Instance.GetActiveHeroAI();
                int mobs = LevelRoundData.Instance.GetMobAIList().Sum(m => m.GetHP());
                Battle.HoldAttack();
                game.StepUntil(() => LevelRoundData.Instance.GetMobAIList().Sum(m => m.GetHP()) < mobs, 1200);
                Battle.HoldAttack(false);
                return fighter;
            }
            // The mobs beat each hero of the team of three in turn, as they tag in; the hits on the first one sounded.
            while (LevelPlayData.levelResult == LEVEL_RESULT.None)
            {
                AI fighter = Strike();
                game.StepUntil(() => fighter.IsDead() && (LevelManager.Instance.GetActiveHeroAI() != fighter
                    || LevelPlayData.levelResult != LEVEL_RESULT.None), 6000);
            }
            Assert.Equal((LEVEL_RESULT.Fail, 0.8f), (LevelPlayData.levelResult, source.volume));
            // Revived, the team's tag buttons bring the first hero back in; the effects volume turned down, the mobs' hits
            // on it sound at the new volume.
            LevelResultPanel result = LevelUIManager.Instance.ResultPanel;
            game.StepUntil(() => result.gameObject.activeInHierarchy);
            result.OnClickRevival();
            game.StepUntil(() => LevelManager.Instance.isControlEnabled() && !result.gameObject.activeInHierarchy);
            LevelUIManager.Instance.tagButtonList.Single(b => b.heroId == first.characterId).SendMessage("OnClick");
            game.StepUntil(() => LevelManager.Instance.GetActiveHeroAI() == first && first.GetRootGameObject().activeSelf);
            Global.audioMgr.sfxVolume = 0.5f;
            int hp = Strike().GetHP();
            game.StepUntil(() => first.GetHP() < hp, 3000);
            Assert.Equal(0.5f, source.volume);
        }
    }
    [Fact]
    public void TheSpecialMissionHotTimeIsEntered()
    {
        // Act 2's attainment is full: the special mission tab offers its hot time.
        using (Game game = Game.ToLobby(p => p.SpecialMissionAp[2] = 1000))
        {
            Game.OnScene<SceneStageList>(list => list.stageListNormalMission.stageTypes = new[] { STAGE_TYPE.Normal, STAGE_TYPE.SpecialMission });
            SceneLobby.Instance.OnClickStageList();
            StageListNormalMission list = game.Shown<SceneStageList>().stageListNormalMission;
            list.OnClickSpecial();
            game.Step(5);
            list.specialSubTabGrid.GetComponentsInChildren<SpecialMissionSubTab>()[1].OnClick();
            game.StepUntil(() => list.specialHotTime_Btn.activeSelf);
            list.OnClickSpecialMissionHotTime();
            Global.popup.OnClickOk();
            // The hot time runs for its hour: the act's attainment is spent, the tab shows the hot time on.
            AttainmentPoint act = Global.me.specialMission.GetAttainment(2);
            game.StepUntil(() => act.IsHotTime && list.specialHotTime_Ing.activeSelf && !list.specialHotTime_Btn.activeSelf);
            Assert.Equal((0, 0), (act.attainment, game.Server.PlayerOf(Global.me.userId).SpecialMissionAp[2]));
            Assert.InRange(act.hotTimer.remainSecondInt, 3500, 3600);
        }
    }

    [Fact]
    public void TheRaidAssistStrikesTheBossAndLeaves()
    {
        using (Game game = Game.ToLobby(p => p.Heroes.Add(new GameServer.Hero { Id = 1000401, Gid = 4, Skills = { 10001101, 10001201 } })))
        {
            // A fourth hero of the raid's grade: the team takes three, the assist deck the one left, whom STRIKER.csv ties
            // to each of the team on a strike. The active hero's first strike on the boss summons it beside the hero; it
            // strikes the boss with its skill, and leaves once the skill is over.
            ToRaid(game, 3, 1);
            AI boss = LevelRoundData.Instance.GetMobAIList()[0];
            AI striker = LevelManager.Instance.summoners.GetSummoner(false, PartyIndex.TYPE.Summoner1);
            Assert.Equal(1000106, striker.characterId);
            Battle.HoldAttack();
            game.StepUntil(() => striker.GetRootGameObject().activeSelf, 3000);
            Battle.HoldAttack(false);
            int hp = boss.GetHP();
            game.StepUntil(() => boss.myHitterObject.ai == striker, 60);
            Assert.True(boss.GetHP() < hp);
            game.StepUntil(() => !striker.GetRootGameObject().activeSelf, 120);
            Assert.False(striker.IsStriker);
        }
    }

    [Fact]
    public void TheUnionSkillHitsTheFoes()
    {
        using (Game game = Game.ToLobby())
        {
            // UNION.csv joins the first two heroes of the team: the level UI's union button fires the active hero's union
            // skill (its second skill) on the stage's mobs, and the union cooldown starts.
            Battle.Lay();
            Game.OnScene<SceneLevel>(level => Game.Fill(LevelUIManager.Instance, "skillButtonList", 2));
            LevelPlayData.StageIndex = 10101;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 2);
            ClickSkill union = LevelUIManager.Instance.skillButtonList.Find(b => b.unionSkill);
            AI mob = LevelRoundData.Instance.GetMobAIList()[0];
            int hp = mob.GetHP();
            union.gameObject.SendMessage("OnPress", true);
            game.StepUntil(() => mob.GetHP() < hp, 300);
            Assert.True(LevelManager.Instance.Cooltime.IsUnionSkillCooltimeRunning() && !LevelManager.Instance.isUnionEnabled());
        }
    }

    [Fact]
    public void TheFriendTakenOnTheReadyScreenIsSummonedFightsAndLeaves()
    {
        using (Game game = Game.ToLobby(p => p.Friends.Add(200002)))
        {
            // The ready screen's friend list takes friend 200002 (StartStages with isBuddy/buddyUID). In battle the summon
            // button brings the friend's hero beside the active hero; it fights the mobs and leaves when its time is up.
            Battle.Lay();
            Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.summonButton.disabledObject.SetActive(false));
            LevelPlayData.StageIndex = 10101;
            SceneStageReady ready = game.Open<SceneStageReady>(SCENE.StageReady);
            game.StepUntil(() => ready.takenFriendPanel.scrollview.ItemCount == 1);
            Assert.Equal(200002, ready.takenFriendPanel.TakenUserId);   // the first friend free to take is taken
            ready.OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 2);
            Assert.Equal(200002, LevelPlayData.TakenUserId);
            LevelUIManager.Instance.summonButton.SendMessage("OnClick");
            AI friend = LevelManager.Instance.summoners.GetSummoner(false, PartyIndex.TYPE.Friend);
            Assert.True(friend.GetRootGameObject().activeSelf);
            Battle.HoldAttack();   // the friend takes the hero's target
            game.StepUntil(() => LevelRoundData.Instance.GetMobAIList().Any(m => m.myHitterObject.ai == friend), 300);
            game.StepUntil(() => !friend.GetRootGameObject().activeSelf, 600);
            Assert.False(LevelManager.Instance.summoners.isFriendSummonPlaying);
        }
    }
}
