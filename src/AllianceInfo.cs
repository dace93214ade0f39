using System.Collections.Generic;
using UnityEngine;


public class AllianceInfo
{
    #region property

    /// <summary>
    /// 연맹 id
    /// </summary>
    public long id;
    /// <summary>
    /// 연맹명
    /// </summary>
    public string name;
    /// <summary>
    /// 명천석
    /// </summary>
    public long point;
    /// <summary>
    /// 맹주유저id
    /// </summary>
    public long masterId;
    /// <summary>
    /// 경험치
    /// </summary>
    public int exp;
    /// <summary>
    /// 연맹레벨
    /// </summary>
    public int level = 1;
    /// <summary>
    /// 현재 연맹원 수
    /// </summary>
    public int currentNum;
    /// <summary>
    /// 공지사항
    /// </summary>
    public string notice;
    /// <summary>
    /// 국가코드
    /// </summary>
    public string countryCode;
    /// <summary>
    /// 맹주 닉네임
    /// </summary>
    public string masterName;
    /// <summary>
    /// 가입여부
    /// 0: 요청 필요
    /// 1: 자동 가입
    /// </summary>
    public bool autoJoin;
    public int dailyMissionId;
    public int weeklyMissionId;

    /// <summary>
    /// 연맹원 정보
    /// </summary>
    public List<UserData> memberList;
    public List<UserData> awaiterList;

    /// <summary>
    /// 고대원탁회의 점수
    /// </summary>
    public long warScore;
    /// <summary>
    /// 고대원탁회의 랭킹
    /// </summary>
    public int warRank;
    /// <summary>
    /// 이전 고대원탁회의 MVP닉네임
    /// </summary>
    public string warPreMvp;
    /// <summary>
    /// 현재 고대원탁회의 MVP닉네임
    /// </summary>
    public string warMvp;
    /// <summary>
    /// 연맹이 획득한 원탁회의 전당 트로피개수
    /// </summary>
    public int warTropy;
    
    #endregion

    #region Main

    /// <summary>
    /// 연맹의 국기 아이템을 가져옵니다.
    /// </summary>
    /// <value>The national flag sprite.</value>
    public string NationalFlagSprite
    {
        get
        {
            return GetNationalFlagSprite(countryCode);
        }
    }
    
    /// <summary>
    /// 연맹의 심볼을 가져옵니다.
    /// </summary>
    /// <value>The icon.</value>
    public Texture IconAlpha
    {
        get
        {
            return GetIconAlpha();
        }
    }

    /// <summary>
    /// 연맹레벨이 최대인지 체크합니다.
    /// </summary>
    /// <value><c>true</c> if is max level; otherwise, <c>false</c>.</value>
    public bool IsMaxLevel
    {
        get
        {
            // This uses >=, so a level above the configured maximum also counts as max.
            return level >= Global.constant.AllianceMaxLevel;
        }
    }

    /// <summary>
    /// 연맹원 최대 인원수
    /// </summary>
    /// <value>The max number.</value>
    public int maxNum
    {
        get
        {
            // The capacity comes from the level table and follows level at once; currentNum is
            // only changed by server data.
            return AllianceLevelData.Get(level).member;
        }
    }

    #endregion

    #region Static

    /// <summary>
    /// 주어진 번호의 연맹 엠블렘을 가져온다.
    /// </summary>
    /// <returns>The icon.</returns>
    /// <param name="no">번호</param>
    public static Texture GetIcon(int no)
    {
        // For example, no = 5 loads "ui/alliance/5.png".
        return AssetBundleLoader.Load<Texture>("ui/alliance/" + no + ".png");
    }

    /// <summary>
    /// 연맹의 엠블렘 알파 이미지를 가져옵니다.
    /// </summary>
    /// <returns>The icon alpha.</returns>
    public static Texture GetIconAlpha()
    {
        return AssetBundleLoader.Load<Texture>("ui/alliance/alpha.png");
    }

    /// <summary>
    /// 국가 코드에 의해 해당 국가 아이템을 가져옵니다.
    /// </summary>
    /// <param name="countryCode">국가 코드.</param>
    public static string GetNationalFlagSprite(string countryCode)
    {
        if (string.IsNullOrEmpty(countryCode))
        {
            countryCode = "no";
        }
        // For example, "kr" gives "Lang_KR", and null or empty gives "Lang_NO".
        return "Lang_" + countryCode.ToUpper();
    }

    #endregion

    #region internal

    /// <summary>
    /// 파라미터로 들어온 json에서 연맹 정보는 불러옵니다.
    /// </summary>
    /// <param name="reader">서버에서 받은 json.</param>
    public void LoadJson(LitJson.JsonReader reader)
    {
        // Fields whose keys are absent keep their previous values, because nothing is reset before
        // reading.
        for (; reader.Read(); )
        {
            // The first ObjectEnd is taken as the end of the alliance object. Any object-valued
            // key must therefore be read to its end by its handler, as mems is, before this loop
            // continues.
            if (reader.Token == LitJson.JsonToken.ObjectEnd) break;
            if (reader.Token != LitJson.JsonToken.PropertyName) continue;
            string key = JsonUtil.GetPropertyName(reader);

            if (key.Equals("gExp"))
                exp = JsonUtil.GetValueInt(reader);
            else if (key.Equals("guID"))
                id = JsonUtil.GetValueLong(reader);
            else if (key.Equals("gname"))
                name = JsonUtil.GetValueBase64(reader, false);
            else if (key.Equals("gpt"))
                point = JsonUtil.GetValueLong(reader);
            else if (key.Equals("glv"))
                level = JsonUtil.GetValueInt(reader);
            else if (key.Equals("countryCode") || key.Equals("country"))
                countryCode = JsonUtil.GetValue(reader, false).ToLower();
            else if (key.Equals("autoJoinYN"))
                autoJoin = JsonUtil.GetValueBoolean(reader);
            else if (key.Equals("ownNick"))
                masterName = JsonUtil.GetValueBase64(reader, false);
            else if (key.Equals("owner"))
                masterId = JsonUtil.GetValueLong(reader);
            else if (key.Equals("notice"))
                notice = JsonUtil.GetValueBase64(reader, false);
            else if (key.Equals("mems"))
                LoadMemberListJson(reader, ref memberList);
            else if (key.Equals("cMemCnt"))
                currentNum = JsonUtil.GetValueInt(reader);
            else if (key.Equals("gwPt"))
                warScore = JsonUtil.GetValueLong(reader);
            else if (key.Equals("gwRank"))
                warRank = JsonUtil.GetValueInt(reader);
            else if (key.Equals("gwBefMvp"))
                warPreMvp = JsonUtil.GetValueBase64(reader, false);
            else if (key.Equals("gwCurMvp"))
                warMvp = JsonUtil.GetValueBase64(reader, false);
            else if(key.Equals("gwTrCnt"))
                warTropy = JsonUtil.GetValueInt(reader);
        }

        // This fallback is upper case, but GetNationalFlagSprite maps both "no" and "NO" to
        // "Lang_NO".
        if (string.IsNullOrEmpty(countryCode))
        {
            countryCode = "NO";
        }
    }

    /// <summary>
    /// 연맹원의 리스트 정보를 불러옵니다.
    /// </summary>
    /// <param name="reader">Reader.</param>
    /// <param name="list">List.</param>
    public void LoadMemberListJson(LitJson.JsonReader reader, ref List<UserData> list)
    {
        // An existing list is cleared and kept. A null list is created only when the first member
        // object closes, so an empty array leaves it null.
        if (list != null) list.Clear();

        UserData user = null;
        // The loop stops at the first ArrayEnd, which assumes each member is a flat object holding
        // no arrays.
        while (reader.Read())
        {
            if (reader.Token == LitJson.JsonToken.ObjectStart)
            {
                // Each member object starts a new UserData, and the properties that follow are
                // written to it.
                user = new UserData();
            }
            else if (reader.Token == LitJson.JsonToken.ObjectEnd)
            {
                if (user != null)
                {
                    if (list == null)
                    {
                        list = new List<UserData>();
                    }
                    list.Add(user);
                }
            }
            else if (reader.Token == LitJson.JsonToken.PropertyName)
            {
                string key = JsonUtil.GetPropertyName(reader);

                if (key.Equals("uID"))
                    user.userId = JsonUtil.GetValueLong(reader);
                else if (key.Equals("nick"))
                    user.nick = JsonUtil.GetValueBase64(reader, false);
                else if (key.Equals("llTime"))
                    user.loginTimer.Setup(JsonUtil.GetValueLong(reader), WWWUtil.now, false);
                else if (key.Equals("sLv"))
                    user.ShieldLevel = JsonUtil.GetValueInt(reader);
                else if (key.Equals("hID"))
                    user.HeroId = JsonUtil.GetValueInt(reader);
                else if (key.Equals("lv"))
                    user.HeroLevel = JsonUtil.GetValueInt(reader);
                else if (key.Equals("heroAwakenLevel"))
                    user.AwakenLevel = JsonUtil.GetValueInt(reader);
                else if (key.Equals("mGrade"))
                    user.allianceGrade = ToAllianceGrade(JsonUtil.GetValueInt(reader));
                else if (key.Equals("dExp"))
                    user.allianceContributionDaily = JsonUtil.GetValueInt(reader); //일일 공헌도.
                else if (key.Equals("wExp"))
                    user.allianceContributionWeekly_NotUsed = JsonUtil.GetValueInt(reader); //주간 공헌도.
                else if (key.Equals("tExp"))
                    user.allianceContributionTotal = JsonUtil.GetValueInt(reader); //전체 공헌도.(부대장->맹주, 일반맴버->부대장 승급조건에 사용)
                else if (key.Equals("gwPt"))
                    user.allianceWarScore = JsonUtil.GetValueInt(reader);
            }
            else if (reader.Token == LitJson.JsonToken.ArrayEnd)
            {
                break;
            }
        }
        // This ranks memberList, whatever list was passed in. When called through LoadJson, they
        // are the same list.
        ComputeContributionRank();
    }

    // 서버에서 내려온 값을 내부 enum으로 변환한다.
    private ALLIANCE_GRADE ToAllianceGrade(int grade)
    {
        // Any code other than 0, 10 or 20 becomes Guest. ToServerAllianceGrade sends Guest as -1,
        // so an unknown code such as 30 round-trips to -1.
        switch (grade)
        {
            case 0:   // 맹주.
                return ALLIANCE_GRADE.Master;
            case 10:  // 부대장.
                return ALLIANCE_GRADE.FirstGrade;
            case 20:  //  1.연맹원.
                return ALLIANCE_GRADE.Member;
            default:  // -1 : 손님
                return ALLIANCE_GRADE.Guest;
        }
    }

    /// <summary>
    /// 연맹의 직급을 서버에 맞게 변환합니다.
    /// </summary>
    /// <returns>The server alliance grade.</returns>
    /// <param name="grade">Grade.</param>
    public static int ToServerAllianceGrade(ALLIANCE_GRADE grade)
    {
        switch (grade)
        {
            case ALLIANCE_GRADE.Master:      // 맹주.
                return 0;
            case ALLIANCE_GRADE.FirstGrade:  // 부대장.
                return 10;
            case ALLIANCE_GRADE.Member:      //  1.연맹원.
                return 20;
            default:                             // -1 : 손님
                return -1;
        }
    }

    /// <summary>
    /// 연맹의 레벨에 의한 정보를 가져옵니다.
    /// </summary>
    /// <returns>The data.</returns>
    public AllianceLevelData GetData()
    {
        return AllianceLevelData.Get(level);
    }

    /// <summary>
    /// userId에 의한 유저 데이터를 가져옵니다.
    /// </summary>
    /// <returns>The memeber.</returns>
    /// <param name="userId">User identifier.</param>
    public UserData GetMemeber(long userId)
    {
        if (memberList == null) return null;
        // This is a linear search that returns the first member with that id, or null.
        return memberList.Find(d => d.userId == userId);
    }

    /// <summary>
    /// userId의 유저가 연맹원인지 체크합니다.
    /// </summary>
    /// <returns><c>true</c>, if member was ised, <c>false</c> otherwise.</returns>
    /// <param name="userId">User identifier.</param>
    public bool IsMember(long userId)
    {
        return GetMemeber(userId) != null;
    }

    /// <summary>
    /// 모든 연맹원의 일일 공헌도로 순위를 계산하여 동순위를 고려해서 순위를 갱신한다.
    /// </summary>
    private void ComputeContributionRank()
    {
        if (memberList == null || memberList.Count == 0)
            return;

        // 일일 공헌도에 의해 연맹원을 정렬합니다.
        memberList.Sort((lhs, rhs) =>
        {
            return rhs.allianceContributionDaily.CompareTo(lhs.allianceContributionDaily);
        });

        // 1~3 등을 차례로 부여하되 동순위를 고려하여 부여한다.
        int currentRank = 3;

        // 비교를 위한 연맹원 1위의 일일 기여도를 얻는다.
        int currentContributionDaily = memberList[0].allianceContributionDaily;

        for (int i = 0, iMax = memberList.Count; i < iMax; ++i)
        {
            // Zero contribution is checked first, so a member with 0 gets rank 0 even when tied
            // for the top. Once currentRank reaches 0, every remaining member also gets 0.
            if (memberList[i].allianceContributionDaily == 0 || currentRank <= 0)
            {
                memberList[i].allianceContributionRank = 0; // 기여도가 없는 연맹원에게는 0등을 부여한다.
            }
            else
            {
                // 이전 연맹원과 기여도가 동일한지 판단한다.
                // 동일한 경우의 연맹원들에게는 이전 연맹원과 동일 순위를 부여한다.
                // 다른 경우는 이전 연맹원의 순위 그 아래의 순위를 부여한다.
                if (currentContributionDaily == memberList[i].allianceContributionDaily)
                {
                    memberList[i].allianceContributionRank = currentRank;
                }
                else
                {
                    // Only a change in value lowers the rank, so ties share one rank. The fourth
                    // distinct value is assigned 0 here.
                    memberList[i].allianceContributionRank = currentRank = currentRank - 1;
                }

                currentContributionDaily = memberList[i].allianceContributionDaily;
            }
        }
    }

    private void CreateRandomMember()
    {
        if (this.memberList == null)
            this.memberList = new List<UserData>();

        // Unity's integer Random.Range excludes the maximum, so this makes 4 to 19 members, and
        // ShieldLevel below is 2 to 49.
        for (int i = 0, count = UnityEngine.Random.Range(4,20); i < count; ++i)
        {
            var user = new UserData();
            user.allianceContributionTotal = UnityEngine.Random.Range(0, 4);
            // Every generated member has the same daily contribution, so ComputeContributionRank
            // would give all of them rank 3.
            user.allianceContributionDaily = 2000;
            user.allianceGrade = ALLIANCE_GRADE.Member;
            user.HeroId = HeroData.ComputeHeroId(UnityEngine.Random.Range(1, 45), UnityEngine.Random.Range(1, 6), 0, TIER.ONE);
            // Ids are 0, 1000, 2000 and so on, so they are unique within one call.
            user.userId = i * 1000;
            user.ShieldLevel = UnityEngine.Random.Range(2, 50);
            user.nick = string.Format("rand{0}", i);
            this.memberList.Add(user);
        }
    }

    #endregion
}
