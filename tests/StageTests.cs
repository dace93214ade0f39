using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The game's core job, from the lobby: the ready screen of stage 10101 starts it (StartStages to the game
/// server stand-in), the battle scene loads and the level script brings its two mobs. The player, on a first
/// play (no auto play yet) with the default pad controls, holds the attack button: the hero walks and dashes
/// to the nearest mob and attacks, the hits land on the clips' skill signals, the mobs fight back and die,
/// the stage is cleared, FinishStages is answered and the result panel shows.
/// </summary>
public class StageTests
{
    /// <summary>
    /// What the battle scene and the stage's map hold besides the scene's root script: the game root the units hang
    /// under, the level UI with its two tag buttons and the stage clear text whose tween hands on to the result panel,
    /// and the HUD (blank placeholders with their scripts); the map's door and two regen points.
    /// </summary>
    static void LayScenes()
    {
        Game.OnScene<SceneLevel>(level =>
        {
            new GameObject("SYSTEM_GAME");
            LevelUIManager levelUI = Game.Part<LevelUIManager>(null);
            levelUI.tagButtonList.Add(Game.Part<ClickTag>(null, "TagButton1"));
            levelUI.tagButtonList.Add(Game.Part<ClickTag>(null, "TagButton2"));
            StageClearTextPanel clearText = levelUI.stageClearTextPanel;
            clearText.gameObject.SetActive(false);
            clearText.tweenPos = clearText.gameObject.AddComponent<TweenPosition>();
            clearText.tweenPos.AddOnFinished(levelUI.OnStageClearFxEnded);
            Game.Part<HUDManager>(null);
        });
        Player.SceneLoading += (scene, root) =>
        {
            if (scene != "stage_1_1")
                return;
            new GameObject("Door1").transform.position = Vector3.zero;
            new GameObject("RegenPoint1").transform.position = new Vector3(0f, 0f, 12f);
            new GameObject("RegenPoint2").transform.position = new Vector3(3f, 0f, 14f);
        };
    }

    /// <summary>
    /// What the prefabs hold: a hero's or mob's model with its clips' object and the controller of its side (the
    /// clips' skill signals, the model's skills); its AI prefab with its state scripts; the battle camera.
    /// </summary>
    static void LayPrefab(string path, GameObject prefab)
    {
        string name = Path.GetFileName(path);
        bool mob = name.StartsWith("mob_");
        if (path.StartsWith("monster/ai/"))
        {
            AIData d = prefab.AddComponent<AI>().data;
            (d.idleScript, d.targetedScript, d.strikerScript, d.partyScript) = mob ? ("Wait", "ChaseAttack", "", "") : ("FreeMove", "", "", "");
            Player.Laid(prefab);
        }
        else if (path.StartsWith("monster/") && path.Split('/').Length == 2)
        {
            int id = int.Parse(name.Substring(name.IndexOf('_') + 1));
            prefab.AddComponent<NavMeshAgent>();
            Child(path, prefab, "model").AddComponent<Animation>();
            GameObject controllers = Child(path, prefab, mob ? "Controllers_mob" : "Controllers_player");
            controllers.AddComponent<AudioSource>();
            controllers.AddComponent<EffectController>();
            controllers.AddComponent<AnimationController>().signalDataList = mob
                ? new[] { Signal("atk01", "12") }
                : new[] { Signal("atk01", "9"), Signal("skill01", "6,15") };
            controllers.AddComponent<SkillManager>().SkillList = mob
                ? new[] { new SkillInfo { skillId = id * 100 + 1, aniName = "atk01", range = 2 } }
                : new[] { new SkillInfo { skillId = id * 1000 + 101, aniName = "atk01", range = 2 }, new SkillInfo { skillId = id * 1000 + 201, aniName = "skill01", range = 3 } };
            Player.Laid(prefab);
        }
        else if (path == "etc/CameraZoom")
            prefab.GetComponent<PlayerTargetCamera>();
    }

    /// <summary>A part of a prefab: a blank placeholder under it.</summary>
    static GameObject Child(string path, GameObject prefab, string name)
    {
        GameObject child = Resources.Load<GameObject>(path + "/" + name);
        child.transform.parent = prefab.transform;
        return child;
    }

    static AnimationSignalData Signal(string clip, string frames) =>
        new AnimationSignalData { aniName = clip, signalType = SIGNAL_TYPE.Skill, signalFrames = frames };

    [Fact]
    public void StageOneIsPlayedFromTheLobbyToItsResult()
    {
        using (Game game = Game.ToLobby())
        {
            LayScenes();
            Player.PlaceholderLoaded += LayPrefab;

            // The adventure map's stage button, then the ready screen's start.
            LevelPlayData.StageIndex = 10101;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 2);
            Assert.Equal(10101, LevelPlayData.StageIndex);
            Assert.False(LevelPlayData.AutoPlayOn);

            AI hero = LevelManager.Instance.GetActiveHeroAI();
            var mobs = new List<AI>(LevelRoundData.Instance.GetMobAIList());
            Vector3 start = hero.GetPosition();
            LevelUIManager.Instance.normalSkillButton.gameObject.SendMessage("OnPress", true);

            game.StepUntil(() => LevelPlayData.levelResult != LEVEL_RESULT.None, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            Assert.True(Vector3.Distance(start, hero.GetPosition()) > 8f);
            Assert.All(mobs, mob => Assert.Equal(0, mob.GetHP()));
            Assert.InRange(hero.GetHP(), 1, hero.status.MaxHp - 1);

            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk);
            Assert.Contains(10101, game.Server.PlayerOf(Global.me.userId).ClearedStages);
            game.StepUntil(() => LevelUIManager.Instance.ResultPanel.gameObject.activeInHierarchy);
        }
    }
}
