/*
 * Holds an item's rolled options as a list of Ability values and a list of random skill ids. They
 * are parsed from comma-separated "group-type-value" entries and written back in that format by
 * GetOptionAsString. ReadOption tries each entry as an ability first and, failing that, as a skill
 * id. It notes whether the first entry was an ability or a skill, and DescForSpecialEquip uses
 * that to show the first entry in the base colour ahead of the rest. The array properties tagged
 * with CustomBuffMemberAttribute copy to and from the two lists.
 */
using System.Collections.Generic;
using System.Text;

[CustomBuffContractAttribute]
public class RandomOption
{
    /// <summary>
    /// Records which kind of entry came first in the parsed text. Only ReadOption sets it, and Copy
    /// carries it over.
    /// </summary>
    enum UnchangedOption
    {
        None,

        FirstAbility,
        FirstRandomSkill,
    }
    UnchangedOption unchangedOption = UnchangedOption.None;
    public List<Ability> abilities = new List<Ability>();
    public List<int> randomSkills = new List<int>();

    /// <summary>
    /// The getter returns a new array each time, and the setter replaces the list contents.
    /// </summary>
    [CustomBuffMemberAttribute(1)]
    public Ability[] abilities_
    {
        get
        {
            return abilities.ToArray();
        }
        set
        {
            abilities.Clear();
            abilities.AddRange(value);
        }
    }

    [CustomBuffMemberAttribute(2)]
    public int[] randomSkills_
    {
        get
        {
            return randomSkills.ToArray();
        }
        set
        {
            randomSkills.Clear();
            randomSkills.AddRange(value);
        }
    }

    /// <summary>
    /// Plain description: all abilities, then all skills, with no first-entry highlighting.
    /// </summary>
    public string Desc
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            GetAbilityDesc(ref sb);
            GetRandomSkillDesc(ref sb);

            return sb.ToString();
        }
    }

    enum AbilityDescOption
    {
        All,
        FirstOnly,
        FirstExcept,
    }

    /// <summary>
    /// All describes every ability. FirstOnly describes just the first one, wrapped in the
    /// abilityBase colour and "[-]". FirstExcept starts at index 1. Any mode stops at the first
    /// ability whose Id is 0, so later entries are not shown.
    /// </summary>
    private void GetAbilityDesc(ref StringBuilder sb, AbilityDescOption descOption = AbilityDescOption.All)
    {
        int index = 0;
        if( descOption == AbilityDescOption.FirstExcept )
        {
            index = 1;
        }

        int count = abilities.Count;
        for (int i = index; i < count; ++i)
        {
            Ability ability = abilities[i];
            if (ability.Id == 0)
            {
                break;
            }

            if( i == index && descOption == AbilityDescOption.FirstOnly)
            {
                StringBuilder sbSub = new StringBuilder();
                // Composed in its own builder so the text can be wrapped in a colour tag.
                Ability.ComposeAbilityDesc(ability.Id, ability.Param, 0, ref sbSub);
                sb.Append(string.Format("{0}{1}[-]", CommonColor.abilityBase, sbSub.ToString()));
                
                break;
            }
            
            Ability.ComposeAbilityDesc(ability.Id, ability.Param, 0, ref sb);
        }
    }

    /// <summary>
    /// Skills whose id is not in the database are skipped. Entries are separated by newlines, and a
    /// newline also separates the skill block from the ability text already in sb.
    /// </summary>
    private void GetRandomSkillDesc(ref StringBuilder sb, AbilityDescOption descOption = AbilityDescOption.All)
    {
        if (randomSkills.Count > 0)
        {
            int index = 0;
            if (descOption == AbilityDescOption.FirstExcept)
            {
                index = 1;
            }
            
            StringBuilder sbSub = new StringBuilder();
            for (int i = index; i < this.randomSkills.Count; ++i)
            {
                SkillData randomSkill = Global.db.GetSkillData(randomSkills[i], false, false);
                if (randomSkill == null)
                    continue;

                // Adds a newline only if the text does not already end with one, so blank lines
                // never appear.
                int curLength = sbSub.Length;
                if (curLength > 0 && sbSub[curLength - 1] != '\n')
                    sbSub.Append("\n");

                if (i == index && descOption == AbilityDescOption.FirstOnly)
                {
                    sbSub.AppendFormat("{0}{1}[-]", CommonColor.abilityBase, randomSkill.GetDesc(SKILL_KIND.EquipSkill, true, true, false));
                    break;
                }
                else
                {
                    sbSub.AppendFormat("{0}{1}[-]", CommonColor.abilityRandomSkill, randomSkill.GetDesc(SKILL_KIND.EquipSkill, true, true, false));    
                }
                
            }
            
            if (sb.Length > 0 && sb[sb.Length - 1] != '\n')
                sb.Append("\n");

            sb.Append(sbSub);
        }   
    }
    
    public string DescForSpecialEquip
    {
        get
        {
            StringBuilder sb = new StringBuilder();

            // For FirstRandomSkill, the output order is the first skill, then all abilities, then
            // the remaining skills. For FirstAbility it is the first ability, then the other
            // abilities, then the skills.
            switch (this.unchangedOption)
            {
                case UnchangedOption.FirstAbility:
                    this.GetAbilityDesc(ref sb, AbilityDescOption.FirstOnly);
                    this.GetAbilityDesc(ref sb, AbilityDescOption.FirstExcept);
                    this.GetRandomSkillDesc(ref sb);                    
                    break;
                case UnchangedOption.FirstRandomSkill:
                    this.GetRandomSkillDesc(ref sb, AbilityDescOption.FirstOnly);
                    this.GetAbilityDesc(ref sb);                    
                    this.GetRandomSkillDesc(ref sb, AbilityDescOption.FirstExcept);
                    break;
                default:
                    this.GetAbilityDesc(ref sb);
                    this.GetRandomSkillDesc(ref sb);
                    break;
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Abilities are copied through Ability.Copy and null entries are dropped. Skill ids are
    /// integers, so AddRange copies their values.
    /// </summary>
    public RandomOption Copy()
    {
        RandomOption newRandomOption = new RandomOption();

        int count = abilities.Count;
        for (int i = 0; i < count; ++i)
        {
            if (abilities[i] != null)
            {
                newRandomOption.abilities.Add(abilities[i].Copy());
            }
        }
        newRandomOption.unchangedOption = this.unchangedOption;
        newRandomOption.randomSkills.AddRange(this.randomSkills);

        return newRandomOption;
    }

    /// <summary>
    /// For example, "12-5-300" gives group 12 and ability 5, with a Param of 300, or 300 passed
    /// through GetNormalizedPermillage if the ability is a percent type. Fewer than three parts,
    /// skill types, or a parse exception (which is logged) all return null.
    /// </summary>
    public static Ability ReadNewAbility(string opt)
    {
        // randomOptionGroupId-type-value
        try
        {
            char[] cSplitToken = new char[] { '-' };
            string[] dataArray = opt.Split(cSplitToken);
            if (dataArray.Length < 3)
            {
                return null;
            }

            // '99999' and '0' are skills
            if (dataArray[1] == "99999" || dataArray[1] == "0")
            {
                return null;
            }

            Ability ability = new Ability();
            ability.RandOptionGroupId = int.Parse(dataArray[0]);
            ability.Id = (ABILITY)int.Parse(dataArray[1]);
            if (ability.IsPercent())
            {
                ability.Param = CommonUtil.GetNormalizedPermillage(float.Parse(dataArray[2]));
            }
            else
            {
                ability.Param = float.Parse(dataArray[2]);
            }

            return ability;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e, LogFilter.SYSTEM);
        }

        return (null);
    }

    /// <summary>
    /// Type 99999 carries the skill id itself in the third field. Type 0 looks the skill up by the
    /// group id in the first field. Any other type, or a failure, returns 0, which ReadOption
    /// treats as no skill.
    /// </summary>
    private static int ReadRandomSkillId(string opt)
    {
        // randomOptionGroupId-type-value
        try
        {
            char[] cSplitToken = new char[] { '-' };
            string[] dataArray = opt.Split(cSplitToken);
            if (dataArray.Length < 3)
            {
                return 0;
            }

            // '99999' and '0' are skills
            if (dataArray[1] == "99999")
            {
                // 이제 스킬 아이디를 준다.
                return int.Parse(dataArray[2]);
            }
            else if (dataArray[1] == "0")
            {
                return Global.db.GetRandomOptionSkillId(int.Parse(dataArray[0]));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e, LogFilter.SYSTEM);
        }

        return (0);
    }

    /// <summary>
    /// TryOption 형식의 데이터에서 선택한 쪽의 옵션을 읽는다. CsvTable에서 읽으면 자동으로 Option까지 확장되서 옴. 불편.
    /// </summary> 
    public void ReadTryOption(string dest, string tryOption, int idx)
    {
        string[] options = tryOption.Split(CommonUtil.split_comma, System.StringSplitOptions.RemoveEmptyEntries);
        int len = options.Length;

        // The last comma entry is the text to replace, and the entry at idx is the replacement.
        // With tryOption "A,B,C" and idx 0, every "C" in dest becomes "A" before parsing.
        ReadTryOption(dest, options[len - 1], options[idx]);
    }

    /// <summary>
    /// TryOption 형식의 데이터에서 선택한 쪽의 옵션을 읽는다. CsvTable에서 읽으면 자동으로 Option까지 확장되서 옴. 불편.
    /// </summary> 
    public void ReadTryOption(string dest, string replaceOption, string tryOption)
    {
        // string.Replace swaps every occurrence, and the whole result is then parsed from scratch.
        string newText = dest.Replace(replaceOption, tryOption);
        ReadOption(newText);
    }
    

    /// <summary>
    /// Empty text, or any text containing "NULL", leaves the current options untouched. Otherwise
    /// both lists are rebuilt, and entries that are neither an ability nor a nonzero skill id are
    /// dropped.
    /// </summary>
    public void ReadOption(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        if (text.Contains("NULL"))
            return;

        randomSkills.Clear();
        abilities.Clear();

        char[] cSplitToken = new char[] { ',' };
        string[] ability_array = text.Split(cSplitToken);
        // Only entry 0 can set this, so if the first entry is dropped it stays None.
        this.unchangedOption = UnchangedOption.None;
        for (int i = 0, count = ability_array.Length; i < count; ++i)
        {
            Ability ability = ReadNewAbility(ability_array[i]);
            if (ability != null)
            {
                if (i == 0)
                {
                    this.unchangedOption = UnchangedOption.FirstAbility;
                }
                
                this.abilities.Add(ability);
            }
            else
            {
                int randomSkillID = ReadRandomSkillId(ability_array[i]);
                if (randomSkillID != 0)
                {
                    if (i == 0)
                    {
                        this.unchangedOption = UnchangedOption.FirstRandomSkill;
                    }

                    this.randomSkills.Add(randomSkillID);
                }
            }
        }
    }

    /// <summary>
    /// Abilities are written first with their own group and type. Every skill is written as
    /// "0-99999-id", so a type-0 entry read earlier comes back in the 99999 form with group 0.
    /// Percent params are converted back with GetNormalizedToPermillage.
    /// </summary>
    public string GetOptionAsString()
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < this.abilities.Count; i++)
        {
            if (i > 0)
            {
                sb.Append(",");
            }

            Ability option = this.abilities[i];
            sb.Append(option.RandOptionGroupId).Append("-");
            sb.Append((int)option.Id).Append("-");

            
            if (option.IsPercent())
            {
                sb.Append(CommonUtil.GetNormalizedToPermillage(option.Param));
            }
            else
            {
                sb.Append(option.Param);
            }
        }

        if (this.randomSkills.Count > 0)
        {
            for (int i = 0; i < this.randomSkills.Count; ++i)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append("0").Append("-");
                sb.Append("99999").Append("-");
                sb.Append(this.randomSkills[i].ToString());
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Returns the first ability in list order with that group, or null when none matches.
    /// </summary>
    public Ability FindAbilityWithOptionGroupId(int optionGroupId)
    {
        foreach (Ability ability in abilities)
        {
            if (ability.RandOptionGroupId == optionGroupId)
            {
                return ability;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects distinct positive group ids, from abilities first and then from each skill's
    /// database entry. Ids of 0 or below, null abilities and unknown skills are skipped.
    /// </summary>
    public List<int> GetOptionGroupIds()
    {
        List<int> list = new List<int>();

        int count = abilities.Count;
        for (int i = 0; i < count; ++i)
        {
            Ability ability = abilities[i];
            if(ability == null)
                continue;

            if (ability.RandOptionGroupId > 0 && !list.Contains(ability.RandOptionGroupId))
            {
                list.Add(ability.RandOptionGroupId);
            }
        }

        count = this.randomSkills.Count;
        for (int i = 0; i < count; ++i)
        {
            SkillData skill = Global.db.GetSkillData(this.randomSkills[i], false, false);
            if(skill == null)
                continue;

            if (skill.RandomOptionGroupId > 0 && !list.Contains(skill.RandomOptionGroupId))
            {
                list.Add(skill.RandomOptionGroupId);
            }
        }

        return list;
    }

    /// <summary>
    /// Only abilities can change. The first ability with a matching group takes the new Id and
    /// Param but keeps its own group id. The method returns false when opt is not an ability or no
    /// group matches.
    /// </summary>
    public bool ChangeOption(int optionGroupId, string opt)
    {
        Ability ability = ReadNewAbility(opt);
        if (ability != null)
        {
            foreach (Ability subAbility in abilities)
            {
                if (subAbility.RandOptionGroupId == optionGroupId)
                {
                    subAbility.Id = ability.Id;
                    subAbility.Param = ability.Param;
                    return true;
                }
            }
        }

        return false;
    }
}
