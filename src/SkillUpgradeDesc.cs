using LitJson;

public class SkillUpgradeDesc
{
    public int skillId;         // 적용하는 스킬. 0이 아니면 전용 특수기나 힘디로 스킬 차수가 증가한상태임
    public int upgradeLevel;    // 00차 스킬로 되돌리기 위해 강화된 단계 저장. 예) 00차ID는 200001, 05차ID는 200006이 된다. 200001 + 5 . -1이 되지 않도록 0부터 저장 할 것.

    public int requiredHeroLevel;
    public bool isLeaderSkill;
    public bool isTierSkill;

    /// <summary>
    /// 진행도에 따른 정상적인 스킬인지 여부
    /// </summary>
    public bool own;

    public SkillUpgradeDesc(int skillId, bool isLeaderSkill, int requiredHeroLevel, bool own, bool isTierSkill)
    {
        this.skillId = skillId;
        this.isLeaderSkill = isLeaderSkill;
        this.isTierSkill = isTierSkill;
        this.own = own;
        this.upgradeLevel = 0;
        this.requiredHeroLevel = requiredHeroLevel;
    }

    /// <summary>
    /// Sums levelUpGold of steps skillId+1 through skillId+upgradeLevel. Example: upgradeLevel 2
    /// adds the gold of ids +1 and +2, skipping steps above heroLevel unless ignored.
    /// </summary>
    public int GetUpgradeCost(int heroLevel, bool igrnoreHeroLevel = false)
    {
        int newUpgradeCost = 0;
        var skillData = Global.db.GetSkillData(this.skillId, false, true);
        for (int i = 1; i <= this.upgradeLevel; i++)    // 차수 1부터 마지막 계단
        {
            // Stops at the first step whose previous data is missing or cannot level up further.
            if (skillData == null || !skillData.levelUpEnable)
                break;

            skillData = Global.db.GetSkillData(this.skillId + i, false, true);
            if (skillData != null)
            {
                if (igrnoreHeroLevel || skillData.levelUpRequiredLevel <= heroLevel)
                    newUpgradeCost += skillData.levelUpGold;
            }
        }
        return newUpgradeCost;
    }

    /// <summary>
    /// 단문으로 스킬 업그레이드 정보 출력.
    /// </summary>
    public string GetUpgradeInfo()
    {
        // Returns null when no upgrade has been applied; otherwise "base-current", e.g.
        // 200001-200006 at level 5.
        if (this.upgradeLevel == 0)
            return null;

        return string.Format("{0}-{1}", this.skillId, this.skillId + this.upgradeLevel);
    }

    /// <summary>
    /// 스킬 업그레이드 다음 단계의 SkillData 를 반환.
    /// </summary>
    public SkillData GetNextLevelSkillData()
    {
        // With no upgrades the next step is id+1; otherwise it is id+upgradeLevel.
        var next = (this.upgradeLevel > 0) ? this.upgradeLevel : 1;
        var data = Global.db.GetSkillData(this.skillId + next, false, true);
        return data;
    }

    /// <summary>
    /// SkillSet context menu의 item 또는 삭제 시 해당 SkillSet의 skill list에서 SkillCardSmall을 구성하기 위해 호출됨
    /// </summary>
    public static SkillUpgradeDesc MakeSkillUpgradeDesc(MyHeroInfo heroInfo, int skillId)
    {
        var learnedSkillId = heroInfo.GetLearnSkillId(skillId);
        if (learnedSkillId != 0)
        {
            var skillData = Global.db.GetSkillData(learnedSkillId, false, false);
            if (skillData != null)
            {
                var desc = new SkillUpgradeDesc(learnedSkillId, false, skillData.levelUpRequiredLevel, true, false);
                return desc;
            }
        }
        // Falls back to an unowned desc with required level 0 when the skill is not learned or has
        // no data.
        return new SkillUpgradeDesc(learnedSkillId != 0 ? learnedSkillId : skillId, false, 0, false, false);
    }
}
