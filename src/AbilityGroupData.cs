/*
 * Holds one row of the ability group table, turns it into buffs, and builds the text that
 * describes it. LoadCSV reads rows into a dictionary keyed by groupId, and the ability attribute
 * for abilityId is looked up from Global.db on first use and cached. The Is* queries, IsPercent
 * and the effect getters read through that attribute, so abilityId has to be set before parameters
 * are parsed. CheckDataValidation scans a loaded table for inconsistent time and tick settings.
 * MakeHitBuffInfo wraps a group in a HitBuffInfo, Apply hands it to a target's buff manager, and
 * GetDesc, GetGroupDesc and FormatString expand localized templates that contain $ tokens.
 */
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class AbilityGroupData
{
    public int groupId = 0;                 // 그룹 ID
    public ABILITY abilityId;               // 어빌리티 종류
    /// <summary>
    /// Always three entries: LoadCSV fills exactly three columns into it, and FormatString, GetDesc
    /// and ToString index it directly.
    /// </summary>
    public float[] param = new float[3];    // 파라미터 (타입에 따라 사용법이 달라지며 최대 3개)
    /// <summary>
    /// Zero makes IsPersist true, and GetDesc then adds no duration sentence.
    /// </summary>
    public float time;                      // 해당 버프 유지 시간 (시간 단위 : 초단위)
    public float tick;                      // 틱당 발동 시간 (0 = 틱 없이 계속 발동)
    public bool keepWhenTagging;                      // 상시발동
    public bool isEffectDisable = false;           // 이펙트 미표시
    public string paramString;              // 파라미터 원본 스트링 (json 형태)
    /// <summary>
    /// Stays null unless the CSV cell is longer than two characters.
    /// </summary>
    public string commonEffect = null;              // 공통으로 사용할 이펙트 이름(파일명)
    public float delay = 0.0f;                      // 발동 딜레이 (단위: sec)
    public string endEffect = null;                 // 버프 종료 시 사용할 이펙트 이름(파일명)
    public bool isTeamBuff;                      // 팀전 버프 대상

    /// <summary>
    /// Only an exact time of 0 counts as persistent.
    /// </summary>
    public bool IsPersist   { get { return time == 0; } }   // 지속형(defalut) : true, 지점형 : false
    AbilityAttribute attributeData = null;
    public AbilityAttribute AttributeData
    {
        get
        {
            // A failed lookup leaves the field null, so every later access queries Global.db
            // again; the error is logged only once.
            if (attributeData == null)
            {
                attributeData = Global.db.GetAbilityAttribute(abilityId);
                if (attributeData == null)
                {
                    Debug.LogErrorOnce("[E] ability attribute data is null (groupId:" + groupId + ")");
                }
            }
            return attributeData;
        }
    }

	// 첫번째 값이 0 이 아니면 해당값을 리턴하고 전부 0 이면 0 을 리턴
	public float MainParamValue
	{
		get 
		{
			// Returns the first strictly positive entry in index order; negative entries are
			// skipped like zeros, so {-5, 0, 2} gives 2 and {0, 0, 0} gives 0.
			for(int i = 0 ; i < param.Length ; i++)
			{
				if (param[i] > 0)
				{
					return param[i];
				}
			}

			return 0f;
		}
		
	}

    // 스킬 레벨 별로 abilityGroupId가 다른 버프가 있음;
    public static int GetAbilityGroupIdWithSkillLevel(int abilityGroupId, int skillLevel)
    {
        // Replaces the tens digit with the skill level and keeps the rest, e.g. group 12345 at
        // level 3 becomes 12300 + 30 + 5 = 12335; a level of 10 or more carries into the hundreds
        // digit.
        int newAbilityGroupId = abilityGroupId/100*100 + skillLevel*10 + abilityGroupId%10;
        return newAbilityGroupId;
    }

    // CSV 로딩 에러 검사
    // 에러 검사 대상 : AbilityGroupData
    // 에러 검사 항목과 범위 : AbilityGroupData 테이블에서 AbilityData 가 없음, Dot인데 시간 ms은 0보다 커야함, Dot는 틱설정이 0보다 커야함, 
    //                        AccumDamage류는 시간이 0 보다 커야함, Tick은 0임.
    // param table : CSV로드된 Dictionary
    // return : table에서 에러발생한 개수
    public static int CheckDataValidation(Dictionary<int, AbilityGroupData> table)
    {
        // Checks each entry once and returns the number of entries with at least one problem, not
        // the number of problems; all findings go into one error log at the end.
        StringBuilder errorsList = new StringBuilder();
        errorsList.Append("[CSV CHECK] ").Append(" AbilityGroupData Data Errors = [").Append("\n");

        int errorCount = 0;
        System.Text.StringBuilder errorInfo = new System.Text.StringBuilder();
        
        foreach(KeyValuePair<int, AbilityGroupData> k in table)
        {
            // errorInfo is reused across entries, so it is emptied first to keep one entry's
            // messages out of the next.
            errorInfo.Remove(0, errorInfo.Length);
            bool isRaiseError = false;

            AbilityGroupData data = k.Value;

            // AbilityGroupData에 AbilityData가 없을시
            if (data.AttributeData == null) 
            {
                isRaiseError = true;
                errorInfo.Append("    Ability.csv에 어빌리티가(abilityId) 없음, groupId=").Append(k.Key);
                errorInfo.Append(", abilityId=").Append(data.abilityId).Append("\n");
            } 
            else 
            {
                // Dot인데 시간 혹은 틱이 정상이 아닐 경우
                if (data.AttributeData.IsDot()) 
                {
                    // The DoT check is separate from the chain below, so a RecoveryHPAdd or
                    // accumulation ability that is also a DoT can collect two messages.
                    if (data.time <= 0 || data.tick <= 0)
                    {
                        isRaiseError = true;
                        errorInfo.Append("    Dot time error, time=").Append(data.time);
                        errorInfo.Append(", tick=").Append(data.tick).Append("\n");
                    }
                }
                
                // ABILITY RecoveryHPAdd 전용 //
                if (data.abilityId == ABILITY.RecoveryHPAdd) 
                {
                    // RecoveryHPAdd needs both a positive duration and a positive tick, the same
                    // as a DoT.
                    if (data.time <= 0 || data.tick <= 0)
                    {
                        isRaiseError = true;
                        errorInfo.Append("    RecoveryHPAdd 시간 설정 필요, time=").Append(data.time);
                        errorInfo.Append(", tick=").Append(data.tick).Append("\n");
                    }
                }
                // // 프로포션 //
                else if (Ability.IsProportionDamage(data.abilityId))
                {
                    // 프로포션 데미지의 경우 time이 0 또는 tick이 0이 아니라면 잘못된것으로 공유 hitBuff로 소유자가 달라지는 상황 방지)
                    if (data.time > 0 || data.tick > 0)
                    {
                        // Proportional damage abilities must have time and tick both at zero or
                        // below.
                        isRaiseError = true;
                        errorInfo.Append("    시간 0 으로만 설정 가능함, abilityId=").Append(data.abilityId);
                        errorInfo.Append(", time=").Append(data.time);
                        errorInfo.Append(", tick=").Append(data.tick).Append("\n");
                    }
                } 
                // AccumDamage류는 시간은 0 보다, 틱은 0이여야함.
                else if (data.abilityId == ABILITY.AccumDamage || data.abilityId == ABILITY.AccumDamagePhysical
                    || data.abilityId == ABILITY.AccumDamageEnergy || data.abilityId == ABILITY.AccumDamagedRateMaxHPAddAtk || 
                        data.abilityId == ABILITY.AccumPureDamage || data.abilityId == ABILITY.AccumPureDamageEnergy || data.abilityId == ABILITY.AccumPureDamagePhysical) 
                {
                    // The accumulation abilities listed need a positive duration and no positive
                    // tick.
                    if (data.time <= 0 || data.tick > 0)
                    {
                        isRaiseError = true;
                        errorInfo.Append("    시간 0 보다 커야함, 틱은 0이어야함. abilityId=").Append(data.abilityId);
                        errorInfo.Append(", time=").Append(data.time);
                        errorInfo.Append(", tick=").Append(data.tick).Append("\n");
                    }
                }
            }
                
            if (isRaiseError)
            {
                errorsList.Append(++errorCount).Append(" : ")
                    .Append("abilityGroupId=").Append(data.groupId);
                errorsList.Append(", abilityId=").Append(data.abilityId).Append("\n");
                errorsList.Append("errors = [").Append("\n");
                errorsList.Append(errorInfo.ToString()).Append("]\n");
                
                // Scanning stops once the count passes 300, so the returned value is at most 301.
                if (errorCount > 300)
                {
                    Debug.LogError("AbilityGroupData 에러가 너무 많아서 에러검사를 중단하였습니다. 상세한 내용은 에러 콘솔로그를 확인하세요");
                    break;
                }
            }
        }
        errorsList.Append("] errorCount = ").Append(errorCount).Append("\n");
        if (errorCount > 0)
        {
            Debug.LogError(errorsList.ToString());
            // The editor test player also gets a popup with the count, in addition to the console
            // log.
            if (Global.TestPlayer.IsTestPlayerForEditor)
            {
                Global.TestPlayer.AddPopupCsvCheckErrorResult("AbilityGroupData Data ErrorCount = " + errorCount);
            }
        }

        return errorCount;
    }

    
    /// <summary>
    /// Reads columns in a fixed order: groupId, abilityId, time, tick, keepWhenTagging,
    /// isEffectDisable, three parameters, commonEffect, delay, endEffect, isTeamBuff. Each branch
    /// consumes exactly three parameter columns, so the later columns stay aligned. A failed load
    /// leaves list untouched.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, AbilityGroupData> list)
    {
        CSVReadValue read = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        bool ok = loader.Load(ref read, path);
        if (!ok) return;
        while (!read.IsEOF())
        {
            AbilityGroupData data = new AbilityGroupData();

            int i = 0;
            data.groupId                = read.GetInt(i);
            // abilityId must be set here before the parameter loop, because IsPercent resolves
            // AttributeData from it.
            data.abilityId              = (ABILITY)read.GetInt(++i);
            // Time and tick are read as long values and converted through
            // CommonUtil.GetMillisecond before being stored as floats.
            data.time                   = CommonUtil.GetMillisecond(read.GetLong(++i));
            data.tick                   = CommonUtil.GetMillisecond(read.GetLong(++i));
            data.keepWhenTagging        = read.GetBool(++i);
            data.isEffectDisable        = read.GetBool(++i);
            // ApplyOtherByTarget : 자신, 아군, 적군에게 다른 abilityGroup을 부여함.
            // param : abilityGroupId_ToSelf,  abilityGroupId_ToAlly,  abilityGroupId_ToEnemy
            if(data.abilityId == ABILITY.ApplyOtherByTarget) 
            {
                // 파라미터 세팅
                int param1 = read.GetInt(++i);      // abilityGroupId_ToSelf
                int param2 = read.GetInt(++i);      // abilityGroupId_ToAlly
                int param3 = read.GetInt(++i);      // abilityGroupId_ToEnemy
                
                // add
                ApplyOtherByTarget.AddToDBTable(data.groupId, param1, param2, param3);
            }
            else
            {
                // For ApplyOtherByTarget the three values go to the ApplyOtherByTarget table
                // instead, and param stays all zeros.
                for (int j = 0; j < data.param.Length; ++j)
                {
                    if (data.IsPercent(j))
                    {
                        // Columns the attribute marks as percentages are read as integers and
                        // passed through GetNormalizedPermillage; all others are read as plain
                        // floats.
                        data.param[j] = CommonUtil.GetNormalizedPermillage(read.GetInt(++i));

                    }
                    else
                    {
                        data.param[j] = read.GetFloat(++i);
                    }
                }
            }

            string commonEffect         = read.GetValue(++i, false);
            // Values of two characters or fewer are treated as empty, so the field stays null.
            if (commonEffect.Length > 2)
            {
                data.commonEffect = commonEffect;
            }
            
            data.delay                  = read.GetFloat(++i);
            string endEffect            = read.GetValue(++i, false);
            if (endEffect.Length > 2)
            {
                data.endEffect = endEffect;
            }
            data.isTeamBuff             = read.GetBool(++i);
            
            // On a duplicate groupId the first row is kept and the later one is only logged.
            if (list.ContainsKey(data.groupId))
            {
                Debug.LogError("ACTION_ABILITY.csv GroupId duplicated!! GroupId:" + data.groupId);
            }
            else
            {
                list.Add(data.groupId, data);
            }

            read.MoveNext();
        }
    }

    /// <summary>
    /// Prefers a localized entry named from groupId, e.g. groupId 1203 uses
    /// "ABILITY_GROUP_DESC_1203", and expands it with FormatString in its default colored mode.
    /// Without that entry the text is composed by Ability helpers from abilityId and the
    /// parameters.
    /// </summary>
    public string GetGroupDesc()
    {
        string descID = string.Format("ABILITY_GROUP_DESC_{0}", groupId);

        if (Localization.Exists(descID))
        {
            return FormatString(Localization.Get(descID));
        }
        else
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // These two abilities get the whole param array; every other ability is described from
            // param[0] alone.
            if (abilityId == ABILITY.TermTonyStark || abilityId == ABILITY.TermHeroMap)
            {
                Ability.ComposeFormattedAbilityDesc(abilityId, param, ref builder);
            }
            else
            {
                Ability.ComposeAbilityDesc(abilityId, param[0], 0, ref builder);
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Uses the ability-level template "ABILITY_DESC_&lt;abilityId&gt;". A "^" separates
    /// alternative segments, and empty segments are dropped. Each kept segment is formatted on its
    /// own, and the results are joined with nothing between them.
    /// </summary>
    public string GetDesc(bool useParamColor = true, SkillData skillData = null)
    {
        string abilityDesc = Localization.Get("ABILITY_DESC_" + (int)abilityId);
        string[] multiDesc = abilityDesc.Split(new string[] { "^" }, System.StringSplitOptions.RemoveEmptyEntries);

        System.Text.StringBuilder desc = new System.Text.StringBuilder();
        for (int i = 0; i < multiDesc.Length; ++i)
        {
            // Filtering applies only when there are several segments: a segment that refers to a
            // parameter equal to zero is left out. With param {10, 0, 0}, "A $P1^B $P2" keeps only
            // "A 10". A single segment is always kept.
            if (multiDesc.Length > 1)
            {
                if (multiDesc[i].Contains("$P1") && param[0] == 0)
                    continue;
                if (multiDesc[i].Contains("$P2") && param[1] == 0)
                    continue;
                if (multiDesc[i].Contains("$P3") && param[2] == 0)
                    continue;
            }

            string message = FormatString(multiDesc[i], useParamColor, skillData: skillData);

            // TIME 파라미터가 있으면 이 부분을 생략.
            if (this.time > 0 && !multiDesc[i].Contains("$TIME"))
            {
                // The duration sentence is added to each kept segment that does not already
                // contain $TIME, so a template with several segments can repeat it.
                message += string.Format(Localization.Get("ABILITY_DESC_TIME"), this.time.ToString());
            }

            desc.Append(message);
        }

        return desc.ToString();
    }

    /// <summary>
    /// Treats param1 as a list of decimal digits, lowest first, and stops at the first zero digit.
    /// Each digit d names the penetration flag 1 &lt;&lt; d. For example, 31 yields the names for d
    /// = 1 and then d = 3, while 105 yields only d = 5. Zero or negative input gives an empty
    /// string. Names are joined with ", ", and digits that map to ABILITY.None are skipped.
    /// </summary>
    private string GetDefensePenetrationParam(int param1)
    {
        bool nextString = true;

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (; param1 % 10 > 0; param1 /= 10)
        {
            ABILITY elementAbility = Ability.toAbility((DEFENCE_PENETRATION)(1 << param1 % 10));

            if (elementAbility != ABILITY.None)
            {
                if (!nextString)
                {
                    stringBuilder.Append(", ");
                }

                nextString = false;
                stringBuilder.Append(Ability.GetTypeName(elementAbility));
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Same digit walk as GetDefensePenetrationParam, but each digit is cast directly to the
    /// ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE value; digits that produce no name are
    /// skipped.
    /// </summary>
    private string GetAbilityUpParam(int param1)
    {
        bool nextString = true;

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (; param1 % 10 > 0; param1 /= 10)
        {
            string abilityName = Ability.toParamName((ABILITY_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE)(param1 % 10));

            if (!string.IsNullOrEmpty(abilityName))
            {
                if (!nextString)
                {
                    stringBuilder.Append(", ");
                }

                nextString = false;
                stringBuilder.Append(abilityName);
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Same digit walk, using the ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE values.
    /// </summary>
    private string GetAbilityRateUpParam(int param1)
    {
        bool nextString = true;

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (; param1 % 10 > 0; param1 /= 10)
        {
            string abilityName = Ability.toParamName((ABILITY_RATE_UP_FROM_ACCUM_GIVE_DAMAGE_PARAM1_TYPE)(param1 % 10));

            if (!string.IsNullOrEmpty(abilityName))
            {
                if (!nextString)
                {
                    stringBuilder.Append(", ");
                }

                nextString = false;
                stringBuilder.Append(abilityName);
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Copies fmt character by character and replaces $ tokens: $P1 to $P3 (parameter text), $TIME,
    /// $TICK, $TYPE, $HEROCLASSn, $HEROSUBTYPEn, and $SKILL_ELEMENT, which needs skillData. When a
    /// token does not apply, the $ is dropped and the character after it is written as-is.
    /// </summary>
    public string FormatString(string fmt, bool useParamColor = true, SkillData skillData = null)
    {
        AbilityAttribute attribute = Ability.GetAttribute(abilityId);

        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        int len = fmt.Length;
        for (int i = 0; i < len; ++i)
        {
            // A $ counts as a token only if at least two characters follow it; otherwise it is
            // copied literally.
            if (fmt[i] != '$' || i + 2 >= len)
            {
                builder.Append(fmt[i]);
            }
            else
            {
                char opt = fmt[++i];
                if (opt == 'P')
                {
                    // The digit after P picks the entry, so '1' gives param[0] and '3' gives
                    // param[2].
                    int idx = fmt[++i] - '1';

                    if (param.Length > idx)
                    {
                        // Positive values are wrapped in the increase color and zero or negative
                        // values in the decrease color; "[-]" closes the color after the text.
                        if (useParamColor)
                        {
                            if (param[idx] > 0)
                                builder.Append(CommonColor.Increase);
                            else
                                builder.Append(CommonColor.Decrease);
                        }

                        string detailDesc;
                        switch (abilityId)
                        {
                            case ABILITY.Polymorph:
                            case ABILITY.Web:
                                // For Polymorph and Web the parameter is a character prefab id,
                                // shown as that character's name.
                                detailDesc = MobData.GetName(Ability.GetCharacterPrefabName(param[idx]));
                                break;

                            case ABILITY.Immune:
                                detailDesc = Ability.GetTypeName((ABILITY)param[idx]);
                                break;

                            case ABILITY.DurationUp:
                                // For DurationUp, the first parameter names the ability it
                                // affects, and 0 means all abilities.
                                if (idx == 0)
                                {
                                    if (param[idx] == 0)
                                        detailDesc = Localization.Get("ABILITY_ALL");
                                    else
                                        detailDesc = Ability.GetTypeName((ABILITY)param[idx]);
                                }
                                else
                                    detailDesc = Ability.GetParamText(param[idx], idx, attribute, false);
                                break;

                            case ABILITY.CooltimeReset:
                                if (param[idx] == 0)
                                    detailDesc = Localization.Get("STRIKER_DESC_6_0");
                                else
                                {
                                    // A non-zero parameter is looked up as a skill id one higher,
                                    // e.g. 4 looks up skill 5; if no skill is found, the generic
                                    // parameter text is used.
                                    SkillData skill = Global.db.GetSkillData((int)param[idx] + 1);
                                    if (skill != null)
                                        detailDesc = skill.Name;
                                    else
                                        detailDesc = Ability.GetParamText(param[idx], idx, attribute, false);
                                }
                                break;
                            case ABILITY.Penetration:
                                if (idx == 0)
                                {
                                    // For these three abilities the first parameter is a
                                    // digit-packed list, decoded by the helpers above.
                                    detailDesc = GetDefensePenetrationParam((int)param[idx]);
                                }
                                else
                                {
                                    detailDesc = Ability.GetParamText(param[idx], idx, attribute, false);
                                }
                                break;
                            case ABILITY.AbilityUpFromAccumGiveDamage:
                                if (idx == 0)
                                {
                                    detailDesc = GetAbilityUpParam((int)param[idx]);
                                }
                                else
                                {
                                    detailDesc = Ability.GetParamText(param[idx], idx, attribute, false);
                                }
                                break;
                            case ABILITY.AbilityRateUpFromAccumGiveDamage:
                                if (idx == 0)
                                {
                                    detailDesc = GetAbilityRateUpParam((int)param[idx]);
                                }
                                else
                                {
                                    detailDesc = Ability.GetParamText(param[idx], idx, attribute, false);
                                }
                                break;

                            default:
                                detailDesc = Ability.GetParamText(param[idx], idx, attribute, false);
                                break;
                        }
                        builder.Append(detailDesc);

                        if (useParamColor)
                            builder.Append("[-]");

                        continue;
                    }
                }
                else if (opt == 'T')
                {
                    // i points at the T, so the check ensures four characters are available; after
                    // the match, i moves past the word.
                    if (i + 3 < len)
                    {
                        string str = fmt.Substring(i, 4);

                        if (str.Equals("TIME"))
                        {
                            builder.Append(this.time.ToString());
                        }
                        else if (str.Equals("TICK"))
                        {
                            builder.Append(this.tick.ToString());
                        }
                        else if (str.Equals("TYPE"))
                        {
                            builder.Append(Localization.Get("ABILITY_" + (int)abilityId));
                        }
                        i += 3;
                        continue;
                    }
                }
                else if (opt == 'H')
                {
                    if (i + 9 < len)
                    {
                        // The fifth letter tells HEROCLASS (C) from HEROSUBTYPE (S); the C form is
                        // 10 characters long and the S form 12.
                        char h_idx = fmt[i + 4];
                        if (h_idx == 'C')
                        {
                            string str = fmt.Substring(i, 10);
                            if (str.Equals("HEROCLASS1"))
                                builder.Append(Localization.Get("HEROCLASS_" + (int)param[0]));
                            else if (str.Equals("HEROCLASS2"))
                                builder.Append(Localization.Get("HEROCLASS_" + (int)param[2]));
                            else if (str.Equals("HEROCLASS3"))
                                builder.Append(Localization.Get("HEROCLASS_" + (int)param[2]));

                            i += 9;
                        }
                        else if (h_idx == 'S' && i + 11 < len)
                        {
                            string str = fmt.Substring(i, 12);
                            if (str.Equals("HEROSUBTYPE1"))
                                builder.Append(Localization.Get("HERO_SUBTYPE_" + (int)param[0]));
                            else if (str.Equals("HEROSUBTYPE2"))
                                builder.Append(Localization.Get("HERO_SUBTYPE_" + (int)param[2]));
                            else if (str.Equals("HEROSUBTYPE3"))
                                builder.Append(Localization.Get("HERO_SUBTYPE_" + (int)param[2]));

                            i += 11;
                        }
                        continue;
                    }
                }
                else if (opt == 'S' && skillData != null && i + 13 < len)
                {
                    string str = fmt.Substring(i, 13);
                    if (str.Equals("SKILL_ELEMENT"))
                    {
                        // An element of None falls back to physical or non-physical attack
                        // wording; otherwise the element's integer value plus 2 selects the key,
                        // e.g. element value 1 gives "LB_ATTACK_TYPE_3".
                        if (skillData.skillElement == ELEMENT_TYPE.None)
                        {
                            if (skillData.attackType == ATTACKTYPE.Physical)
                                builder.Append(Localization.Get("LB_ATTACK_TYPE_8"));
                            else
                                builder.Append(Localization.Get("LB_ATTACK_TYPE_9"));
                        }
                        else
                        {
                            int elementIndex = (int)skillData.skillElement + 2;
                            builder.Append(Localization.Get("LB_ATTACK_TYPE_" + elementIndex));
                        }

                        i += 13;
                        continue;
                    }
                }

                // Reached when a token letter did not resolve; the $ is dropped and only that
                // letter is kept.
                builder.Append(opt);
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Returns the id itself as text when no group exists, so callers always get a string.
    /// </summary>
    public static string GetDesc(int abilityGroupId)
    {
        AbilityGroupData groupData = Global.db.GetAbilityGroupData(abilityGroupId);

        if(groupData == null)
            return abilityGroupId.ToString();

        return groupData.GetDesc(skillData:null);        
    }
    
    /// <summary>
    /// Ids of zero or less are skipped; the rest are joined by newlines with no trailing one, e.g.
    /// {0, 101, 102} gives the text for 101, a newline, then the text for 102.
    /// </summary>
    public static string GetDesc(int[] abilityGroupIds)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        
        bool nextString = false;
        
        int skill_effect_count = abilityGroupIds.Length;
        for(int i = 0; i < skill_effect_count; ++i)
        {
            if(abilityGroupIds[i] > 0)
            {
                if(nextString)
                    builder.Append("\n");
                
                builder.Append(AbilityGroupData.GetDesc(abilityGroupIds[i]));
                nextString = true;
            }
        }
        
        return builder.ToString();
    }

    /**
     * 공통 부여 로직
     * @param abilityGroupId    어빌리티 그룹 ID
     * @param abilityDesc       어빌리티 설명(테스트용)(null 이면 디폴트 문구 사용)
     * @param skillId           스킬 UID (그룹 관리용, 해제시에 사용, 0=전체)
     * @param skillKind         스킬 종류 (그룹 관리용, 해제시에 사용, SKILL_KIND.None=전체)
     */
    public static HitBuffInfo MakeHitBuffInfo(AI caster, int abilityGroupId, string abilityDesc = null, int skillId = 0, SKILL_KIND skillKind = 0, AI targetAI = null)
    {
        // Returns null for an unknown group or one whose abilityId is None, and Apply ignores a
        // null result.
        AbilityGroupData data = Global.db.GetAbilityGroupData(abilityGroupId);
        if (data == null)
        {
            return null;
        }

        if(data.abilityId == ABILITY.None)
            return null;

        BuffData newBuffData = new BuffData();
        newBuffData.Data = data;

        // HitBuffInfo.Alloc wraps a fresh BuffData that refers to the shared table row, so the row
        // itself is not copied.
        HitBuffInfo buffInfo = HitBuffInfo.Alloc(newBuffData);

        if (abilityDesc != null)
        {
            buffInfo.desc = abilityDesc;
        }
        buffInfo.skillId = skillId;
        buffInfo.skillKind = skillKind;

        buffInfo.caster = new TargetObject(caster);

        // A missing caster or target is recorded as UID 0.
        buffInfo.uidCaster = (caster != null) ? caster.UID : 0;
        buffInfo.uidTarget= (targetAI != null) ? targetAI.UID : 0;

        if (skillId != 0)
        {
            // Only PvP players and enemy casters are checked: the buff icon is hidden when skillId
            // is the caster hero's own uniform skill.
            if (caster.IsPvPPlayer() || caster.IsEnemy())
            {
                MyHeroInfo info = caster.GetHeroInfo();
                if (info != null && info.Data.uniformSkillId == skillId)
                {
                    buffInfo.IsIconDisplay = false; // WorldUI ICON : 2016.09.19 : 본인 유니폼 스킬은 제외
                }
            }
        }

        return buffInfo;
    }

    /**
     * @brief : 대상에게 능력 적용
     * @param   targetAI        적용 대상 AI
     */
    public static void Apply(AI targetAI, HitBuffInfo hitBuff)
    {
        if (targetAI == null)
            return;

        if (hitBuff == null)
        {
            return;
        }

        // Dealloc comes right after AddBuff, so the caller must not use hitBuff after Apply
        // returns.
        targetAI.buffManager.AddBuff(hitBuff, true, true);
        hitBuff.Dealloc();

        // Status is rebuilt at the current level so the new buff shows up in the target's stats.
        targetAI.ResetStatus(targetAI.status.level);


    }

    /**
     * 공통 부여 로직
     * @param abilityGroupId    어빌리티 그룹 ID
     * @param abilityDesc       어빌리티 설명(테스트용)(null 이면 디폴트 문구 사용)
     * @param skillId           스킬 UID (그룹 관리용, 해제시에 사용, 0=전체)
     * @param skillKind         스킬 종류 (그룹 관리용, 해제시에 사용, SKILL_KIND.None=전체)
     */
    public static void Apply(AI targetAI, int abilityGroupId, string abilityDesc = null, int skillId = 0, SKILL_KIND skillKind = 0)
    {
        if(targetAI == null)
            return;
        
        // The target is also passed as the caster, so this overload applies the group as a
        // self-cast.
        Apply(targetAI, MakeHitBuffInfo(targetAI, abilityGroupId, abilityDesc, skillId, skillKind));
    }

    /// <summary>
    /// Dumps every field on three lines for logs, with param printed as param1 to param3.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder b = new System.Text.StringBuilder();
        b.Append("   groupId = ").Append(groupId).Append(", ");
        b.Append("   abilityId = ").Append(abilityId).Append(", ");
        b.Append("   time = ").Append(time).Append(", ");
        b.Append("   tick = ").Append(tick).Append(", ");
        b.Append("   keepWhenTagging = ").Append(keepWhenTagging).Append(", ");
        b.Append("   isEffectDisable = ").Append(isEffectDisable).Append("\n");
        b.Append("   commonEffect = ").Append(commonEffect).Append(", ");
        b.Append("   endEffect = ").Append(endEffect).Append(", ");
        b.Append("   paramString = ").Append(paramString).Append(", ");
        b.Append("   delay = ").Append(delay).Append("\n");
        for (int i = 0; i < 3; ++i)
        {
            b.Append("   param").Append(i + 1).Append(" = ").Append(param[i]).Append(", ");
        }
        b.Append("\n");
        b.Append("   isTeamBuff = ").Append(isTeamBuff);

        return b.ToString();
    }

    /// <summary>
    /// When the attribute is missing, these wrappers return false, except IsMovable, which returns
    /// true.
    /// </summary>
    public bool IsDot()
    {
        if (AttributeData != null)
        {
            return AttributeData.IsDot();
        }
        return false;
    }

    public bool IsMovable()
    {
        if (AttributeData != null)
        {
            return AttributeData.IsMovable();
        }
        return true;
    }

    public bool IsDebuff()
    {
        if (AttributeData != null)
        {
            return AttributeData.IsDebuff();
        }
        return false;
    }

    public bool IsStackable()
    {
        if (AttributeData != null)
        {
            return AttributeData.IsStackable();
        }
        return false;
    }

    public bool IsMultipleIconUsed()
    {
        if(AttributeData != null)
        {
            return AttributeData.IsMultipleIconUsed();
        }
        return false;
    }
    public bool IsHitMotionSkip()
    {
        if (AttributeData != null)
        {
            return AttributeData.IsHitMotionSkip();
        }
        return false;
    }
    public bool IsForceHitMotionSkip()
    {
        if (AttributeData != null)
        {
            return AttributeData.IsForceHitMotionSkip();
        }
        return false;
    }

    /// <summary>
    /// Reads the attribute's effect name, not the commonEffect field loaded from this row; the same
    /// holds for GetEndEffect.
    /// </summary>
    public string GetEffect()
    {
        if (AttributeData != null)
        {
            return AttributeData.commonEffect;
        }
        return null;
    }

    public string GetEndEffect()
    {
        if (AttributeData != null)
        {
            return AttributeData.commonEndEffect;
        }
        return null;
    }



    /// <summary>
    /// LoadCSV calls this to decide how each parameter column is parsed.
    /// </summary>
    public bool IsPercent(int idx)
    {
        if (AttributeData != null)
        {
            return AttributeData.IsPercent(idx);
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when the attribute is missing.
    /// </summary>
    public int GetPeriority()
    {
        if (AttributeData != null)
        {
            return  AttributeData.GetPeriority();
        }
        return 0;
    }
};
