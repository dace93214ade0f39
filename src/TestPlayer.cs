using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.Text;

[System.Serializable]
public class CharacterTestData
{
    public int heroGroupId;
    public int grade = 6;
    public TIER tier = TIER.ONE;
    public int awaken = 0;
    public int level = 10;
    public int costumeId;
    public int exp;
    public bool isMob = false;

    public int applySkillLevel = 1;
    public int applyEquipLevel = 1;
    public int testSkill;
    public int isoSetId;
    [Tooltip("특수 장비스킬ID.\n 특수 장비스킬 테스트할때 사용")]
    public int equipSpecialItemId;
    [Tooltip("특수 장비 랜덤 스킬\n특수 장비스킬 테스트할때 사용")]
    public int[] equipSpecialRandomSkills;
}

[System.Serializable]
public class RepeatStageTestData
{
    public int repeatCount;
    public bool saveCSV;
    public bool ApplyCharacterList; // INI파일의 적용캐릭터 리스트를 활성화/비활성화.
    public bool UsingINIFile; // INI파일 적용여부.
    public List<CharacterTestData> heroList = new List<CharacterTestData>();
}

[System.Serializable]
public class SimulationTestSet
{
    [Tooltip("It shall be activated in REPEAT_STAGE mode only.")]
    public bool saveCSV;
    [Tooltip("It shall be activated in REPEAT_STAGE mode only.")]
    public int repeatCount = 1;
    [Tooltip("It shall be activated in (REPEAT_STAGE mode & OneVersusOneMode ) only.")]
    public bool EasySimulation;
    [Tooltip("It shall be activated in REPEAT_STAGE mode only.\ntrue:1vs1 false:3vs3")]
    public bool OneVersusOneMode = true;

    public bool UsingINIFile;           // INI파일 적용여부.
    public bool ApplyCharacterList;     // INI파일의 적용캐릭터 리스트를 활성화/비활성화.
    public CoolTimeTest playerCoolTime;
    public CoolTimeTest enemyCoolTime;
}

[System.Serializable]
public class CoolTimeTest
{
    public int skill1_CoolTime;
    public int skill2_CoolTime;
    public int skill3_CoolTime;
    public int skill4_CoolTime;
    public int skill5_CoolTime;
}

public class ApplyListTestData
{
    public string idText;
    public int grade;
    public int awaken;
    public int level;
    public int skillLevel;
    public int equipLevel;
    public bool tier;
}

public abstract class TestPlayer   
{
    protected TestPlayer() { }

    public virtual bool allDamageLogVisible { get; set; }
    public virtual bool damageLogVisible { get ; set ; }
    public virtual bool hitLogVisible { get; set; }
    public virtual bool skillLogVisible { get; set; }
    public virtual bool pvpHeroCountBonusApplied { get; set; }
    public virtual bool pvpBalanceTest { get; set; }
    public virtual bool isUIVisible { get; set; }
    public virtual int testDamage { get; set; }
    public virtual string attacker { get; set; }
    public virtual string target { get; set; }
    public virtual string damageLogs { get; set; }
    public virtual string accumDamageLogs { get ; set ; }
    public virtual string accumGiveDamageLogs { get; set; }
    public virtual string accumGivePureDamageLogs { get; set; }
    public virtual string hitLogs { get; set; }
    public virtual string skillLogs { get; set; }
    public virtual string playerSkillLogs { get; set; }
    public virtual string applyCharactersLogs { get; set; }
    public virtual string filterByCharacterId { get; set; }
    public virtual SceneLevel sceneLevel { get; set; }
    public virtual SkillTestHelper skillTestHelper { get; set; }
    public virtual List<string> dataCheckErrorList { get; set; }
    public virtual StringBuilder sbErrorMsg { get; set; }
    public virtual List<int> stageList { get; set; }
    public virtual List<CharacterTestData> heroList { get; set; }

    virtual public int TestMobPlayerId
    {
        get { return 0; }
    }
	virtual public bool IsTestStageMode
    {
        get { return false; }
    }

    virtual public bool IsTestDamageIs1
    {
        get { return false; }
    }
    virtual public bool IsTestPlayerForEditor
    {
        get { return false; }
    }

    virtual public bool ShowPopupCsvCheckErrorResult(int index = 0)
    {
        return true;
    }

    virtual public void AddPopupCsvCheckErrorResult(string res) { }

    virtual public void SetTestMode(TestMode mode) { }
    virtual public bool IsTestMode(TestMode mode) { return false; }
    virtual public int GetStageStartLevel() { return 0; }
    virtual public bool IsTestIso8(int heroGroupId) { return false; }
    virtual public void SetAutoPlay(ClickAutoPlay autoPlay) { }
    virtual public bool TestPVPBalance(ref bool isWin, ref bool isDefeat) { return false; }
    virtual public bool IsTestEasySimulation() { return false; }
    virtual public bool IsTestPvpOneVersusOneMode() { return false; }
    virtual public bool IsTestEnemySortAutoSkill() { return false; }
    virtual public bool IsTestPVPRepeatMode() { return false; }
    virtual public void UpdateHp(AI ai, ref int newHp) { }

    virtual public void LateUpdate() { }
    virtual public bool IsMobSkillTest(PartyIndex.TYPE partyIndex) { return false; }
    virtual public bool CheckSkillRangeGizmoVisible(HitData hitData) { return false; }
    virtual public void ChangeSkillOrder(PartyIndex.TYPE partyIndex, SkillManager skillManager, ref int numSkillButton) { }
    virtual public bool IsTestPVPResetCoolTime(ref float cooltime, float skillCooltime, int skillIndex, bool isEnemy) { return false; }
    virtual public void TestRandomSkill(ref List<int> autoSkillList) { }
    virtual public int TestEnemySortAutoSkill(SkillInfo skillInfoL, SkillInfo skillInfoR) { return 0; }
    virtual public void RetryTest() { }
    virtual public void RetryPVPTest() { }

    virtual public void Update(bool hideUI) { }
    virtual public void Init(SceneLevel sceneLevel) { }
    virtual public void SetTestPVPHeroes(SceneLevel_pvp sceneLevel) { }
    virtual public void AddHero(CHARACTER_TYPE type, int idx, CharacterTestData testData, bool clearDeck = false, Deck.DeckGroup deckGroup = Deck.DeckGroup.MainDeck) { }
    virtual public void LogSkillReport(AI ai, SkillInfo info) {}
    virtual public void LogSkillPvpReport(AI ai) { }
    virtual public void LogSkillPvpReportList(List<AI> ai, bool isEnemy) { }
    virtual public string BuildSkillReport(AI hero) { return string.Empty; }
    virtual public string BuildSkillInfoLog(SkillInfo skillInfo, bool isMob = false) { return string.Empty; }
    virtual public void LogDamageReportDot(AI hitterAI, AI targetAI, int damage) { }
    virtual public void LogDamageReport(AI hitterAI, AI targetAI, HitData hitData, DamageResult damageResult) {}
    virtual public void LogHitReport(AI hitterAI, AI targetAI, HitData hitData) {}
    virtual public string BuildHitDataLog(HitData hitData) { return string.Empty; }
    virtual public string BuildAbilityLog(AI ai) { return string.Empty; }
    virtual public bool CheckDataValidation_SCeneBundleList() { return false; }
}

public class TestPlayerForDevice : TestPlayer
{
    public TestPlayerForDevice() { }

    public override bool allDamageLogVisible
    {
        get { return false; }
    }
    public override bool damageLogVisible
    {
        get { return false; }
    }
    public override bool hitLogVisible
    {
        get { return false; }
    }
    public override bool skillLogVisible
    {
        get { return false; }
    }
    public override bool pvpHeroCountBonusApplied
    {
        get { return false; }
    }
    public override bool pvpBalanceTest
    {
        get { return false; }
    }
    public override bool isUIVisible
    {
        get { return true; }
    }
    public override int testDamage
    {
        get { return 0; }
    }
    public override string attacker
    {
        get { return string.Empty; }
    }
    public override string target
    {
        get { return string.Empty; }
    }
    public override string damageLogs
    {
        get { return string.Empty; }
    }
    public override string hitLogs
    {
        get { return string.Empty; }
    }
    public override string skillLogs
    {
        get { return string.Empty; }
    }
    public override string playerSkillLogs
    {
        get { return string.Empty; }
    }
    public override string applyCharactersLogs
    {
        get { return string.Empty; }
    }
    public override string filterByCharacterId
    {
        get { return string.Empty; }
    }
    public override SceneLevel sceneLevel
    {
        get { return null; }
    }
    public override SkillTestHelper skillTestHelper
    {
        get { return null; }
    }
    public override List<string> dataCheckErrorList
    {
        get { return null; }
    }
    public override StringBuilder sbErrorMsg
    {
        get { return null; }
    }
    public override List<int> stageList
    {
        get { return null; }
    }
    public override List<CharacterTestData> heroList
    {
        get { return null; }
    }
}

public class TestPlayerForEditor : TestPlayer
{
    public TestPlayerForEditor() { }
}
