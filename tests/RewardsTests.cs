using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Rewards the lobby's screens give from the shipped tables, against the game server stand-in: the mission list's
/// weekly, sequence and event missions, a choice mail's hero, the hero guide's quest.
/// </summary>
public class RewardsTests
{
    [Fact]
    public void TheMissionListsWeeklySequenceAndEventTabsGiveTheirMissionsRewards()
    {
        using (Game game = Game.ToLobby())
        {
            SceneMissionList missions = game.Open<SceneMissionList>(SCENE.MissionList);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            int cash = Global.me.Cash, coin = Global.me.Coin, energy = Global.me.Energy;

            // Each tab's login mission (ACHIEVEMENTS.csv), claimed for the reward of its row.
            void Claim(System.Action tab, int id)
            {
                tab();
                MissionScrollItem mission = missions.scrollView.mList.Single().GetContent<MissionScrollItem>();
                mission.OnClickReward();
                game.StepUntil(() => Global.me.FindMission(id).status == MISSION_STATUS.COMPLETE);
                Assert.Equal(2, player.Missions[id].State);
            }
            Claim(missions.OnClickTabButton2, 110001);
            Assert.Equal((cash + 20, cash + 20), (Global.me.Cash, player.Cash));
            Claim(missions.OnClickTabButton3, 120001);
            Assert.Equal((coin + 2000, coin + 2000), (Global.me.Coin, player.Gold));
            Claim(missions.OnClickTabButton4, 130001);
            Assert.Equal((energy + 10, energy + 10), (Global.me.Energy, player.Energy));
            Assert.True(missions.scrollView.mList.Single().GetContent<MissionScrollItem>().complete.activeSelf);
        }
    }

    [Fact]
    public void AChoiceMailGivesTheHeroPickedFromItsTicket()
    {
        // A mail of a hero ticket (ITEM.csv 3140001, whose pick group 1071 of RANDOM_PICK.csv offers hero 4 and hero 1).
        using (Game game = Game.ToLobby(p => p.Mails.Add(new GameServer.Mail { No = 2, RewardType = (int)REWARD_TYPE.SELECT_HERO_ITEM, RewardValue = 3140001, RewardQty = 1, Title = "Pick" })))
        {
            // The picker's hero cells and preview slot, as its prefab holds them; the hero result screen's.
            SelectHeroGradePopup picker = Global.GetPrefab<SelectHeroGradePopup>();
            picker.prefabRanker1.GetComponent<SelectHeroListItem>();
            Game.Fill(picker.preview, "previewDatas", 1);
            Game.OnScene<SceneHeroResult>(s => { Game.Fill(s.preview, "previewDatas", 1); Game.FillAll(s.gotHeroPanel.heroResultDefaultPanel, 1); });
            SceneMailBox mailBox = game.Open<SceneMailBox>(SCENE.Mail);
            game.StepUntil(() => mailBox.scrollView.mList.Count == 2);

            // The ticket's mail opens the picker; hero 4 picked and confirmed.
            mailBox.OnMessageReceive(Global.me.myMail.defaultMailList.Single(m => m.mailNo == 2));
            game.StepUntil(() => picker.grid.GetComponentsInChildren<SelectHeroListItem>().Length == 2);
            picker.grid.GetComponentsInChildren<SelectHeroListItem>().Single(i => i.RewardData.value == 1000401).SendMessage("OnClick");
            picker.OnClickSelect();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(SceneHeroResult.RESULT.GotHero, result.resultType);
            Assert.NotNull(Global.me.GetHero(1000401));
            Assert.NotNull(game.Server.PlayerOf(Global.me.userId).HeroById(1000401));
            Assert.DoesNotContain(game.Server.PlayerOf(Global.me.userId).Mails, m => m.No == 2);
        }
    }

    [Fact]
    public void TheHeroGuideGivesThePickedHeroAndItsQuestsReward()
    {
        // A player whose third hero is hero 4: hero 3 of the guide's pick (RANDOM_PICK.csv 1070) is not owned, so the lobby
        // offers the hero guide.
        GuideQuestButton button = null;
        using (Game game = Game.ToLobby(p => { GameServer.Hero third = p.Heroes[2]; p.Decks[2] = third.Id = 1000401; third.Gid = 4; },
            () => Game.OnScene<SceneLobby>(lobby => button = Game.Part<GuideQuestButton>(lobby))))
        {
            GuideQuestPopup popup = Global.GetPrefab<GuideQuestPopup>();
            Game.Lists(popup);
            Game.Fill(popup.preview, "previewDatas", 1);
            // Its stat rows and skill slots, as its prefab holds them.
            Game.Fill(popup, "statLabelList", 5); Game.Fill(popup, "valueLabelList", 5); Game.Fill(popup, "activeSkillItemList", 2);
            Game.OnScene<SceneHeroResult>(s => { Game.Fill(s.preview, "previewDatas", 1); Game.FillAll(s.gotHeroPanel.heroResultDefaultPanel, 1); });
            game.StepUntil(() => popup.scrollView.mList.Count == 1, 1000);
            // The offered hero shown at its group's top grade of tier one (HERO_LIST.csv 1000306) and top level, with its skills.
            Assert.Equal("8690", popup.valueLabelList[popup.statLabelList.FindIndex(l => l.text == Localization.Get("STAT_HP"))].text);
            Assert.All(popup.activeSkillItemList, s => Assert.True(s.gameObject.activeSelf));

            // The offered hero, picked and confirmed: it joins the player, the guide's first quest starts with it.
            popup.OnSelectHero();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.NotNull(Global.me.GetHero(1000301));
            Assert.NotNull(player.HeroById(1000301));
            Assert.Equal((310001, 1000301), (Global.me.guideQuest.curQuestId, Global.me.guideQuest.selectHeroId));
            Assert.Equal(((310001, false), 1000301), (player.GuideQuest, player.GuideHero));

            // Back in the lobby, its guide button (a part of its scene) opens the guide's panel on the quest: not achieved yet, its
            // reward not offered.
            result.OnClickClose();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            GuideQuestInfoPopup info = button.guideQuestInfo;
            Assert.False(info.gameObject.activeSelf);
            button.OnClickGuideQuest();
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal(("0/1", false), (info.progressText.text, info.rewardButton.isEnabled));

            // Its goal (GUIDE_QUEST.csv: open the inventory) reached, which the alarm's labels announce; back in the lobby, the
            // panel offers its reward, claimed: the gold of its row, and the guide is over.
            Game.Fill(AbstractSigletonUI<MissionAlarmUI>.instance, "desc", 3);
            Game.OnScene<SceneInventory>(s => Game.Fill(s, "panels", 6));
            game.Open<SceneInventory>(SCENE.Inventory);
            game.StepUntil(() => Global.me.guideQuest.IsComplete());
            game.Step(10);   // the back button takes no second press within 0.3 s
            Global.sceneMgr.topMenu.OnClickBack();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null && info.rewardButton.isEnabled);
            Assert.Equal(("1/1", true), (info.progressText.text, info.gameObject.activeInHierarchy));
            int coin = Global.me.Coin;
            info.OnClickGuideQuestReward();
            game.StepUntil(() => Global.me.Coin == coin + 1000);
            Assert.Equal(coin + 1000, player.Gold);
            Assert.False(Global.me.enableGuideQuest());
            Assert.False(info.gameObject.activeSelf);
        }
    }
}
