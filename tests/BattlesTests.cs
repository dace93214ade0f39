using UnityEngine;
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
        using (Game game = Game.ToLobby())
        {
            Battle.Lay();
            LevelPlayData.StageIndex = 90101;
            SceneChaoticReady ready = game.Open<SceneChaoticReady>(SCENE.ChaoticReady);
            ready.heroListScrollView.mList[0].GetContent<ChaoticReadyHeroCard>().OnClick();
            ready.OnClickStart();
            game.StepUntil(() => LevelManager.Instance is LevelManagerChaotic && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1200);
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            PanelBossLevelResult result = LevelUIManager.Instance.BossResultPanel;
            game.StepUntil(() => result.gameObject.activeInHierarchy);
            Assert.Equal((true, "0%"), (result.sucDesc.gameObject.activeSelf, result.bossHPLabel.text));
        }
    }
}
