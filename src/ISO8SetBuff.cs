/*
 * Holds one set-buff row: up to five stat abilities, plus an optional auto ability with a trigger
 * condition, rate, ability group and cooltime. LoadCSV groups rows by buffGroupID. GetDesc builds
 * display text and caches it per hero group and color flag. The two static checks fire an AI's set
 * auto ability: the realtime path polls conditions, while the event path also matches the event
 * condition and rolls the rate. Both paths then check and set a per-AI cooltime through
 * LevelManager, add the buff group and show the HUD text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ISO8SetBuff
{
    public int buffID;
    public int buffGroupID;
    public int gradeSumMin;
    public int gradeSumMax;
    public ABILITY[] abilityID = new ABILITY[5];
    public float[] abilityParam = new float[5];
    public AUTOABILITY_CONDITION autoAbilityID;
    public AutoAbilityParam autoAbilityParam;
    public float autoAbilityRate;
    public int autoAbilityGroupId;
    public int autoAbilityCooltime;

    /// <summary>
    /// These two fields record the arguments the cached desc was built with.
    /// </summary>
    private int heroGroupId;
    private bool bColorTag;
    string desc;
    public string GetDesc(int _heroGroupId, bool _bColorTag)
    {
        // Any change in either argument clears the cache, so callers that alternate arguments
        // rebuild the text on every call.
        if (heroGroupId != _heroGroupId || bColorTag != _bColorTag)
        {
            heroGroupId = _heroGroupId;
            bColorTag = _bColorTag;
            desc = null;
        }

        if (desc == null)
        {
            StringBuilder builder = new StringBuilder();

            int count = abilityID.Length;
            List<Ability> abilities = new List<Ability>();
            // Collection stops at the first NULL id, so abilities in later slots are ignored even
            // if they are set.
            for (int i = 0; i < count; ++i)
            {
                if (abilityID[i] == ABILITY.NULL)
                    break;
                
                Ability ability = new Ability(abilityID[i], abilityParam[i]);
                abilities.Add(ability);
            }
			
            if (abilities.Count > 0)
            {
                builder.Append(Ability.GetDesc(ref abilities));
            }

            // The auto-ability section always starts with a newline; when there are no stat
            // abilities, the text begins with that newline.
            if (autoAbilityID != AUTOABILITY_CONDITION.NULL)
            {
                AbilityGroupData groupData = Global.db.GetAbilityGroupData(autoAbilityGroupId);

                builder.Append("\n");
                // With _bColorTag the auto-ability text is wrapped in a white color tag, which the
                // trailing [-] closes.
                if (_bColorTag)
                    builder.Append("[FFFFFF]");
                // The text uses the heroGroupId field, which was just set to _heroGroupId.
                builder.Append(AutoAbility.GetDesc(autoAbilityID, autoAbilityParam, autoAbilityRate, heroGroupId));
                builder.Append("\n");
                builder.Append(groupData.GetDesc(false, null));
                if (_bColorTag)
                    builder.Append("[-]");
            }

            desc = builder.ToString();
        }

        return desc;
    }

    public static void LoadCSV(string path, ref Dictionary<int, List<ISO8SetBuff>> list)
    {
        var reader = new CSVReadValue();
        var loader = new CSVLoader();
        if (false == loader.Load(ref reader, path))
            return;

        while (true != reader.IsEOF())
        {
            ISO8SetBuff data = new ISO8SetBuff();

            int index = 0;
            data.buffID = reader.GetInt(index);
            data.buffGroupID = reader.GetInt(++index);
            data.gradeSumMin = reader.GetInt(++index);
            data.gradeSumMax = reader.GetInt(++index);
            // Each of the five slots takes two columns, id then parameter. With the 4 leading and
            // 5 trailing columns, a row has 19 columns.
            for (int i = 0; i < data.abilityID.Length; ++i)
            {
                data.abilityID[i] = (ABILITY)reader.GetInt(++index);
                // Percent abilities read their parameter as a normalized permillage; all others
                // read it as a float.
                if (Ability.IsPercent(data.abilityID[i]))
                    data.abilityParam[i] = reader.GetNormalizedPermillage(++index);
                else
                    data.abilityParam[i] = reader.GetFloat(++index);
            }
            data.autoAbilityID = (AUTOABILITY_CONDITION)reader.GetInt(++index);
            // The raw cell is handed to autoAbilityParam.Set rather than parsed here.
            data.autoAbilityParam.Set(reader.GetValue(++index, false));
            data.autoAbilityRate = reader.GetNormalizedPermillage(++index);
            data.autoAbilityGroupId = reader.GetInt(++index);
            data.autoAbilityCooltime = reader.GetInt(++index);
            
            // The group list is created on the first row of each buffGroupID, and later rows
            // append in file order.
            if (false == list.ContainsKey(data.buffGroupID))
            {
                list.Add(data.buffGroupID, new List<ISO8SetBuff>());
            }
            
            list[data.buffGroupID].Add(data);

            reader.MoveNext();
        }
    }

    public static void CheckConditionWhenRealTime(AI ai)
    {
        // Any missing link from the AI to its set buff ends the check quietly.
        if (null == ai)
            return;

        if (ai.status == null)
            return;

        if (ai.status.statusData == null)
            return;

        ISO8SetBuff data = ai.status.statusData.iso8SetBuff;
        if (data == null)
            return;

        // Unlike CheckConditionAndApply, this path has no rate roll and does not compare against
        // an event condition; only the realtime validity check gates it.
        if (false == AutoAbilityChecker.IsValidConditionWhenRealTime(ai, data.autoAbilityID, data.autoAbilityParam))
            return;

        // 내 오토어빌리티 쿨타임이 다되었는지 조사
        if (false == LevelManager.Instance.Cooltime.IsOverIso8AutoAbilityCoolTime(ai.UID))
            return;

        // 오토어빌리티 쿨타임 설정
        if (data.autoAbilityCooltime > 0)
        {
            // A cooltime is recorded only when positive, so with 0 the buff can fire on every
            // check that passes.
            AutoAbilityCooltimeData cooltime = new AutoAbilityCooltimeData();
            // The cooltime entry also carries buffID.
            cooltime.SetData(data.autoAbilityCooltime, data.buffID);
            LevelManager.Instance.Cooltime.SetIso8AutoAbilityCoolTime(ai.UID, cooltime);
        }

        // 오토어빌리티 버프 실행
        BuffManager.AddBuffWithAbilityGroupId(ai, data.autoAbilityGroupId, true);

        // 스킬 발동 말풍선
        if (ai.autoAbilityHudText != null)
            ai.ShowAutoAbilityHudText(SKILL_KIND.ISO8SetSkill);
    }

    /// <summary>
    /// Runs when an event of the given condition occurs. The self buff is used, and other is passed
    /// only to the condition check.
    /// </summary>
    public static void CheckConditionAndApply(AUTOABILITY_CONDITION condition, AI self, AI other)
    {
        if (null == self)
            return;

        ISO8SetBuff data = self.status.statusData.iso8SetBuff;
        if (data == null)
            return;

        // The order of gates is: condition match, condition validity, then the rate roll. With
        // autoAbilityRate 0.3, a roll of 0.5 exceeds it and returns, so about 30% of valid events
        // proceed to the cooltime check.
        if (data.autoAbilityID != condition)
            return;

        // 발동조건 체크
        if (false == AutoAbilityChecker.IsValidConditionWhenEvent(self, other, condition, data.autoAbilityParam))
            return;

        // 발동조건 확률
        if (Random.Range(0f, 1f) > data.autoAbilityRate)
            return;

        // 내 오토어빌리티 쿨타임이 다되었는지 조사
        if (false == LevelManager.Instance.Cooltime.IsOverIso8AutoAbilityCoolTime(self.UID))
            return;

        // 오토어빌리티 쿨타임 설정
        if (data.autoAbilityCooltime > 0)
        {
            // This mirrors the realtime path: a positive cooltime blocks further triggers for this
            // AI's UID until LevelManager reports it is over.
            AutoAbilityCooltimeData cooltime = new AutoAbilityCooltimeData();
            cooltime.SetData(data.autoAbilityCooltime, data.buffID);
            LevelManager.Instance.Cooltime.SetIso8AutoAbilityCoolTime(self.UID, cooltime);
        }

        // 오토어빌리티 버프 실행
        BuffManager.AddBuffWithAbilityGroupId(self, data.autoAbilityGroupId, true);

        // 스킬 발동 말풍선
        if (self.autoAbilityHudText != null)
            self.ShowAutoAbilityHudText(SKILL_KIND.ISO8SetSkill);
    }
}
