using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// What the battle scenes and the character prefabs hold, laid through the engine's hooks for the battles the tests play:
/// the battle scene of each mode, the map of the level scripts (stage_1_1), the heroes' and mobs' prefabs.
/// </summary>
public static class Battle
{
    /// <summary>Lays the battle scenes and the prefabs of the battles that load from now on.</summary>
    public static void Lay()
    {
        Game.OnScene<SceneLevel>(level => LayLevelUI(level));
        Game.OnScene<SceneLevel>(level => LayLevelUI(level), "sceneLevel_alliance");
        Game.OnScene<SceneLevel>(level => LayLevelUI(level), "scenelevel_raid");
        Game.OnScene<SceneLevel>(level => { LayLevelUI(level); LaySkillPreviewUI(); }, "skillpreview");
        Game.OnScene<SceneLevel_pvp>(level => LayLevelUI(level, pvp: true), "sceneLevel_pvp2");
        Game.OnScene<SceneLevel_event>(level => LayLevelUI(level, eventArena: true));
        Player.SceneLoading += (scene, root) =>
        {
            if (scene != "stage_1_1")
                return;
            new GameObject("Door1").transform.position = Vector3.zero;
            new GameObject("RegenPoint1").transform.position = new Vector3(0f, 0f, 12f);
            new GameObject("RegenPoint2").transform.position = new Vector3(3f, 0f, 14f);
        };
        Player.PlaceholderLoaded += LayPrefab;
    }

    /// <summary>
    /// What a battle scene holds besides its root script: the game root the units hang under, the level UI with its two tag
    /// buttons and the stage clear text whose tween hands on to the result panel (in PvP to the finish request), and the HUD
    /// (blank placeholders with their scripts). The scene's root holds the level's audio listener, which follows the active
    /// hero; the PvP result panels wait hidden. The event arena's victory text hands on to its finish
    /// request, its result panel waits hidden, its intro shows both teams, and its HUD holds the two fighting slots of each
    /// side and the awaiters of both teams of five.
    /// </summary>
    static void LayLevelUI(MonoBehaviour root, bool pvp = false, bool eventArena = false)
    {
        new GameObject("SYSTEM_GAME");
        new GameObject("AudioListener").AddComponent<AudioListener>().transform.parent = root.transform;
        LevelUIManager levelUI = Game.Part<LevelUIManager>(null);
        Game.Part<HUDRoot>(Game.Part<Camera>(null, "HUDCamera"));
        levelUI.tagButtonList.Add(Game.Part<ClickTag>(null, "TagButton1"));
        levelUI.tagButtonList.Add(Game.Part<ClickTag>(null, "TagButton2"));
        StageClearTextPanel clearText = levelUI.stageClearTextPanel;
        clearText.gameObject.SetActive(false);
        clearText.tweenPos = clearText.gameObject.AddComponent<TweenPosition>();
        clearText.tweenPos.AddOnFinished(pvp ? levelUI.OnPVPWinFxEnded : (EventDelegate.Callback)levelUI.OnStageClearFxEnded);
        if (pvp)
        {
            levelUI.pvpResultPanel.gameObject.SetActive(false);
            levelUI.tournamentResultPanel.gameObject.SetActive(false);
        }
        if (!eventArena)
        {
            Game.Part<HUDManager>(null);
            return;
        }
        clearText.tweenPos.SetOnFinished(levelUI.OnEventArenaFxEnded);
        levelUI.eventArenaResultPanel.gameObject.SetActive(false);
        // The intro of both teams, under a root of its own that its end hides; the camera setting the level's camera takes.
        EventArenaStartPanel intro = Game.Part<EventArenaStartPanel>(Game.Part(null, "IntroRoot").transform, "startPanel");
        levelUI.startPanel = intro.GetComponent<TweenScreenPosition>();
        intro.GetComponent<Animation>();
        Player.Laid(intro.gameObject);
        Game.Part<PlayerTargetCameraSetting>(null);
        HUDManagerEvent hud = Game.Part<HUDManagerEvent>(null);
        Game.FillAll(hud, 2);
        Game.Fill(hud, "playerAwaiter", 5);
        Game.Fill(hud, "enemyAwaiter", 5);
    }

    /// <summary>The skill preview's own UI, its hero picker hidden until its button opens it, and its hit counter.</summary>
    static void LaySkillPreviewUI()
    {
        GameObject ui = Game.Part(null, "LevelUISkillPreview");
        ui.SetActive(false);
        ui.GetComponent<LevelUISkillPreview>().selectHeroList.gameObject.SetActive(false);
        ui.SetActive(true);
        Game.Part<InGameHitCount>(null);
    }

    /// <summary>
    /// What the prefabs hold: a hero's or mob's body (its agent and character collider), model with its clips' object and the
    /// controller of its side (the clips' skill signals, the model's skills); its AI prefab with its state scripts; the common
    /// AI pattern; the battle camera.
    /// </summary>
    static void LayPrefab(string path, GameObject prefab)
    {
        string name = Path.GetFileName(path);
        bool mob = name.StartsWith("mob_");
        if (path.StartsWith("monster/ai/") && (name.EndsWith("_AI") || name.EndsWith("_MobAI")))
        {
            AIData d = prefab.AddComponent<AI>().data;
            (d.idleScript, d.targetedScript, d.strikerScript, d.partyScript) = mob ? ("Wait", "ChaseAttack", "", "") : ("FreeMove", "", "Striker", "PartyMove");
            Player.Laid(prefab);
        }
        else if (path.StartsWith("monster/") && path.Split('/').Length == 2)
        {
            int id = int.Parse(name.Substring(name.IndexOf('_') + 1));
            prefab.AddComponent<NavMeshAgent>();
            prefab.AddComponent<CharacterController>();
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
        else if (path == "monster/aipattern/common_AI")
        {
            // The common AI the battle world's heroes fight on: one phase, at any HP, of one pattern: chase the target, attack.
            var phase = new AIPhase { condition = AI_PHASECONDITION.HP, compareFunc = AI_COMPARE_FUNC.GreaterOrEqual };
            phase.patterns.Add(new AIPattern { percent = 100 });
            phase.patterns[0].AddInstruction(AI_INSTRUCTION.ChaseAttack, 0f);
            prefab.AddComponent<AIComponent>().phaseList.Add(phase);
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

    /// <summary>
    /// What the tutorial battle's scene holds besides the other battles': the level UI's skill row (a skill button and the
    /// union skill's), the tutorial UI's skip button, whose click ends the tutorial, its screen touch mark (hidden until a
    /// step shows it), click arrow and screen lock, whose taps it hands on to the step, the tag buttons' parents, and the
    /// tutorial's tooltip prefab; in the story stage's, the point (a trigger) its first step walks the hero to.
    /// </summary>
    public static void LayTutorial()
    {
        // The tutorial's tooltip prefab: its script under its own UI root (no popup: it takes no camera focus).
        Player.PlaceholderLoaded += (path, prefab) =>
        {
            if (Path.GetFileNameWithoutExtension(path) != "TutorialTooltipUI")
                return;
            prefab.GetComponent<TutorialTooltipUI>();
            prefab.GetComponent<UIRoot>();
            Player.Laid(prefab);
        };
        Game.OnScene<SceneLevel>(LayTutorialLevel);
    }

    static void LayTutorialLevel(SceneLevel level)
    {
        if (!LevelPlayData.IsTutorial())
            return;
        LevelUIManager levelUI = LevelUIManager.Instance;
        levelUI.skillButtonList.Add(Game.Part<ClickSkill>(null, "SkillButton1"));
        levelUI.skillButtonList.Add(Game.Part<ClickSkill>(null, "UnionSkillButton"));
        levelUI.skillButtonList[1].unionSkill = true;
        EventDelegate.Add(levelUI.tutorialUI.skipButton.onClick, levelUI.tutorialUI.OnClickSkipTutorial);
        levelUI.tutorialUI.screenTouchMark.AddComponent<TutorialButtonClick>();
        levelUI.tutorialUI.screenTouchMark.SetActive(false);
        levelUI.tutorialUI.click.gameObject.AddComponent<TutorialButtonClick>();
        levelUI.tutorialUI.screenLock.AddComponent<TutorialButtonClick>();
        // The tag buttons sit under a parent (the tutorial looks there for their animation).
        foreach (ClickTag tag in levelUI.tagButtonList)
            tag.transform.parent = new GameObject(tag.name + "Root").transform;
        if (Global.Tutorial.IsStage1())
            return;
        // The story stage's point the tutorial sends the hero to, a trigger a little ahead.
        GameObject point = new GameObject("click");
        point.AddComponent<TutorialTrigger>();
        point.AddComponent<BoxCollider>().isTrigger = true;
        point.transform.position = new Vector3(0f, 0f, 4f);
    }

    /// <summary>The stage result panel's buttons, grade stars and heroes, as the battle scene holds them; returns the panel.</summary>
    public static LevelResultPanel LayResultPanel()
    {
        LevelResultPanel result = LevelUIManager.Instance.ResultPanel;
        Game.FillAll(result, 3);
        Game.Fill(result, "grades", 3);
        Game.Fill(result, "heroInfoes", 3);
        return result;
    }

    /// <summary>The player holds (or lets go of) the attack button of the battle's pad: the active hero fights the nearest foe.</summary>
    public static void HoldAttack(bool hold = true) => LevelUIManager.Instance.normalSkillButton.gameObject.SendMessage("OnPress", hold);
}
