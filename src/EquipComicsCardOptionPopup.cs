/*
 * Builds the combined option summary for a popup about equipped comics cards. Show_ and Start both
 * call Init, which calls GenerateData and hands its four lists to the OptionViewers. GenerateData
 * sums ability Params across all equipped cards by Id into the shared abilities list and collects
 * each card's random skills. It then sorts the abilities in the available-ability table into
 * attack, defence and CC lists, ordered by Id. Show_ only calls Init once Start has run, so the
 * first showing is filled by Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipComicsCardOptionPopup : AbstractPopupUI<EquipComicsCardOptionPopup>
{
    public OptionViewer optionAbilityAttack;
    public OptionViewer optionAbilityDefence;
    public OptionViewer optionAbilityCC;
    public OptionViewer optionSkill;

    /// <summary>
    /// Until Start sets this, Show_ leaves filling the viewers to Start, so Init runs once per
    /// showing either way.
    /// </summary>
    bool started = false;

    /// <summary>
    /// Holds running totals per ability Id and is cleared at the start of each GenerateData. The
    /// attack, defence and CC lists reference these same objects.
    /// </summary>
    List<Ability> abilities = new List<Ability>();
    DataReceiver dataReceiver = new DataReceiver();

    public static void Show()
    {
        instance.Show_();
    }

    void Show_()
    {
        OnShow(null, string.Empty);
        if (started)
        {
            Init();
        }
    }

    void Start()
    {
        started = true;
        Init();
    }

    void Init()
    {
        List<Ability> abilityAttacks;
        List<Ability> abilityDefences;
        List<Ability> abilityCCs;
        List<SkillData> skills;

        GenerateData(out abilityAttacks, out abilityDefences, out abilityCCs, out skills);

        optionAbilityAttack.SetAbilities(abilityAttacks, dataReceiver);
        optionAbilityDefence.SetAbilities(abilityDefences, dataReceiver);
        optionAbilityCC.SetAbilities(abilityCCs, dataReceiver);
        optionSkill.SetSkills(skills, null);
    }

    public void GenerateData(out List<Ability> abilityAttack, out List<Ability> abilityDefence, out List<Ability> abilityCC, out List<SkillData> skill)
    {
        abilityAttack = new List<Ability>();
        abilityDefence = new List<Ability>();
        abilityCC = new List<Ability>();
        skill = new List<SkillData>();

        abilities.Clear();

        List<MyItem> cards = Global.me.myComicsCard.GetEquipCards();
        if (cards == null)
            return;

        var num = cards.Count;
        for (int i = 0; i < num; ++i)
        {
            MyItem itemData = cards[i];
            if (itemData == null || itemData.initOption == null)
                continue;
            List<Ability> abilitiesData = itemData.initOption.abilities;
            if (abilitiesData != null)
            {
                var numData = abilitiesData.Count;
                for (int j = 0; j < numData; ++j)
                {
                    Ability abilityData = abilitiesData[j];
                    if (abilityData == null)
                        continue;

                    // The first occurrence of an Id is stored as a copy, so later additions do not
                    // change the card's own data. For example, Params 5 and 3 for one Id on two
                    // cards give a single entry of 8.
                    Ability ability = abilities.Find(d => d.Id == abilityData.Id);
                    if (ability != null)
                    {
                        ability.Param += abilityData.Param;
                    }
                    else
                    {
                        abilities.Add(abilityData.Copy());
                    }
                }
            }

            // Skills are not merged, so a skill present on two cards is listed twice.
            var numSkill = itemData.initOption.randomSkills.Count;
            if (numSkill > 0)
            {
                for (int j = 0; j < numSkill; ++j)
                {
                    SkillData data = Global.db.GetSkillData(itemData.initOption.randomSkills[j], false, false);
                    if (data != null)
                    {
                        skill.Add(data);
                    }
                }
            }
        }

        // Only Ids in this table are shown, each placed by its attribute's kind. An Id with no
        // attribute or another kind is dropped. An Id no card carries appears with value 0.
        List<ABILITY> availableAbilityTable = Global.db.ComicsCardAvailableAbilityTable;
        num = availableAbilityTable.Count;
        for (int i = 0; i < num; ++i)
        {
            ABILITY abilityId = availableAbilityTable[i];
            var attribute = Ability.GetAttribute(abilityId);
            if (attribute == null)
                continue;

            List<Ability> abilityKindList = null;
            switch (attribute.abilityKind)
            {
                case ABILITY_KIND.Attack: abilityKindList = abilityAttack; break;
                case ABILITY_KIND.Defence: abilityKindList = abilityDefence; break;
                case ABILITY_KIND.CC: abilityKindList = abilityCC; break;
            }

            if (abilityKindList == null)
                continue;

            Ability ability = abilities.Find(d => d.Id == abilityId);
            if (ability != null)
            {
                abilityKindList.Add(ability);
            }
            else
            {
                abilityKindList.Add(new Ability(abilityId, 0f));
            }
        }

        // Sorts ascending by the numeric value of the Id.
        System.Comparison<Ability> compare = (lhs, rhs) => {
            return (int)lhs.Id - (int)rhs.Id;
        };

        abilityAttack.Sort(compare);
        abilityDefence.Sort(compare);
        abilityCC.Sort(compare);
    }

    /// <summary>
    /// An empty subtype passed to the three ability viewers; the skill viewer gets null instead.
    /// </summary>
    public class DataReceiver : OptionViewer.DataReceiver
    {
    }
}
