/*
 * Keeps the client-side list of other users (game friends, recommended users, pending requests and
 * linked SNS friends) and the player's deck hero list. Server JSON is streamed token by token into
 * UserData objects, and each one is merged through AddFriend so that a user id appears once.
 * GetUserList and GetSNSUserList record a callback and either query the server or answer from the
 * cache. ExcuteOnGetUserList filters listUsers by the requested state before calling back.
 * Refreshes are throttled by timers in timerTable, which are looked up by the int value of the
 * requested USER_STATE.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class UserManager : MonoBehaviour
{
    public delegate void GetUserListDelegate(List<UserData> users);

    public delegate void RenewDataDelegate();

    /// <summary>
    /// Throttle durations, added to WWWUtil.recentNow and therefore in its units.
    /// </summary>
    private readonly long RECOMMANDED_STATE_UPATE_TIME = 600L;

    private readonly long FRIEND_STATE_UPATE_TIME = 600L;

    private readonly long REQUESTED_STATE_UPATE_TIME = 30L;

    private GetUserListDelegate getUserListDelegate;

    private GetUserListDelegate getSNSUserListDelegate;

    /// <summary>
    /// The state last requested through GetUserList. ExcuteOnGetUserList filters by it, so a second
    /// call made before a reply arrives changes which users the reply delivers.
    /// </summary>
    private USER_STATE getState;

    private UserData randomFriendData;

    private bool _userListDownload;

    public EnemyData enemyData = new EnemyData();

    public MyHeroInfo friendInfo;

    private List<UserData> listUsers = new List<UserData>();

    private List<long> listBlockUsers = new List<long>();

    private List<long> friendRequestUsers = new List<long>();

    private List<MyHeroInfo> playerList;

    private Dictionary<int, TimerData> timerTable = new Dictionary<int, TimerData>();

    private PunishData punishData = new PunishData();

    private List<FriendData> realFriendList = new List<FriendData>();

    public MyData myData => Global.me;

    public UserData RandomFriendData
    {
        get
        {
            return randomFriendData;
        }
        set
        {
            randomFriendData = value;
        }
    }

    public List<UserData> ListUsers => listUsers;

    public bool userListDownload => _userListDownload;

    /// <summary>
    /// Built lazily from the current deck on first read. Multiple-AI battles use aiBattleSlotLength
    /// slots and other modes use slotLength. Assigning null forces a rebuild on the next read, and
    /// entries may be null, so callers check each one.
    /// </summary>
    public List<MyHeroInfo> myPlayerList
    {
        get
        {
            if (playerList == null)
            {
                playerList = new List<MyHeroInfo>();
                if (LevelPlayData.IsMultipleAIBattle())
                {
                    for (int i = 0; i < Global.me.deck.aiBattleSlotLength; i++)
                    {
                        playerList.Add(myData.GetCurrentDeckHero(i));
                    }
                }
                else
                {
                    for (int i = 0; i < Global.me.deck.slotLength; i++)
                    {
                        playerList.Add(myData.GetCurrentDeckHero(i));
                    }
                }
            }
            return playerList;
        }
        set
        {
            playerList = value;
        }
    }

    public void Clear()
    {
        myData.Clear();
        listUsers.Clear();
        enemyData.Clear();
        punishData.Clear();
        timerTable.Clear();
        realFriendList.Clear();
        // Clears the cached deck list so that it is rebuilt from the restored data the next time
        // it is read.
        myPlayerList = null;
    }

    public void ClearMyPlayerList()
    {
        myPlayerList = null;
    }

    public int CountDeckHeroClassType(HERO_CLASS heroClass)
    {
        int heroCount = 0;
        // Reading the property may build the list, so it is read once into a local before the
        // loop.
        List<MyHeroInfo> list = myPlayerList;
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            MyHeroInfo myHeroInfo = list[i];
            if (myHeroInfo != null && myHeroInfo.Data.classType == heroClass)
            {
                heroCount++;
            }
        }
        return heroCount;
    }

    public MyHeroInfo GetHeroInfo(CHARACTER_TYPE charType, int heroId)
    {
        return charType switch
        {
            CHARACTER_TYPE.Player => myPlayerList.Find((MyHeroInfo d) => d != null && d.HeroId == heroId),
            CHARACTER_TYPE.Enemy => enemyData.GetHero(heroId),
            CHARACTER_TYPE.Friend => friendInfo,
            _ => null,
        };
    }

    /// <summary>
    /// Takes a 0-based slot, unlike GetHeroSlotIndex, which returns a 1-based number. The Friend
    /// type has no slots and returns null.
    /// </summary>
    public MyHeroInfo GetHeroInfoAt(CHARACTER_TYPE charType, int slot)
    {
        switch (charType)
        {
            case CHARACTER_TYPE.Player:
                if (myPlayerList.Valid(slot))
                {
                    return myPlayerList[slot];
                }
                break;
            case CHARACTER_TYPE.Enemy:
                return enemyData.GetHeroAt(slot);
        }
        return null;
    }

    /// <summary>
    /// Only the CHARACTER_TYPE value 0 is searched. The result is 1-based, so a hero in list
    /// position 0 returns 1, and -1 means the hero was not found.
    /// </summary>
    public int GetHeroSlotIndex(CHARACTER_TYPE charType, int heroId)
    {
        if (charType != 0)
        {
            return -1;
        }
        int count = myPlayerList.Count;
        for (int i = 0; i < count; i++)
        {
            if (myPlayerList[i] != null && myPlayerList[i].HeroId == heroId)
            {
                return i + 1;
            }
        }
        return -1;
    }

    public void ParseListBuddy(string text)
    {
        // Drops cached game-only friends before reloading them. Users who are also real friends
        // survive, and AddFriend updates them.
        listUsers.RemoveAll((UserData u) => u.IsFriend && !u.IsRealFriend);
        JsonReader jsonReader = new JsonReader(text);
        UserData userData = null;
        while (jsonReader.Read())
        {
            if (!JsonUtil.IsPropertyToken(jsonReader))
            {
                continue;
            }
            if (JsonUtil.IsPropertyName(jsonReader, "buddies"))
            {
                while (jsonReader.Read())
                {
                    // The array ends at its closing token or a null value. Inside it, an object
                    // start creates a user, property tokens fill it in, and the object end marks
                    // it FRIEND and merges it.
                    if (!JsonUtil.IsArrayEndToken(jsonReader) && !JsonUtil.IsValueNull(jsonReader))
                    {
                        if (JsonUtil.IsObjectStartToken(jsonReader))
                        {
                            userData = new UserData();
                        }
                        else if (JsonUtil.IsObjectEndToken(jsonReader))
                        {
                            userData.state = USER_STATE.FRIEND;
                            AddFriend(ref userData);
                        }
                        else if (JsonUtil.IsPropertyToken(jsonReader))
                        {
                            userData.LoadJson(jsonReader, WWWUtil.recentNow);
                        }
                        continue;
                    }
                    break;
                }
            }
        }
        // Restarts the friend refresh throttle, so GetUserList serves this list from the cache
        // until the timer runs out.
        SetTimer(WWWUtil.recentNow, WWWUtil.recentNow + FRIEND_STATE_UPATE_TIME, 3);
        ExcuteOnGetUserList();
    }

    public void ParseListReqBuddy(string text)
    {
        JsonReader jsonReader = new JsonReader(text);
        UserData userData = null;
        // Removes every cached user who is neither a friend nor a real friend, that is, earlier
        // recommendations and requests, because both lists are rebuilt below.
        listUsers.RemoveAll((UserData u) => !u.IsFriend && !u.IsRealFriend);
        while (jsonReader.Read())
        {
            if (!JsonUtil.IsPropertyToken(jsonReader))
            {
                continue;
            }
            // Suggestions are stored as RECOMMANDED and incoming buddy requests as REQUESTED. Each
            // list has its own throttle timer, set after parsing.
            if (JsonUtil.IsPropertyName(jsonReader, "suggestion"))
            {
                while (jsonReader.Read())
                {
                    if (JsonUtil.IsValueNull(jsonReader))
                    {
                        break;
                    }
                    if (JsonUtil.IsArrayEndToken(jsonReader))
                    {
                        break;
                    }
                    if (JsonUtil.IsObjectStartToken(jsonReader))
                    {
                        userData = new UserData();
                    }
                    else if (JsonUtil.IsObjectEndToken(jsonReader))
                    {
                        userData.state = USER_STATE.RECOMMANDED;
                        AddFriend(ref userData);
                    }
                    else if (JsonUtil.IsPropertyToken(jsonReader))
                    {
                        userData.LoadJson(jsonReader, WWWUtil.recentNow);
                    }
                }
            }
            else if (JsonUtil.IsPropertyName(jsonReader, "reqBuddy"))
            {
                while (jsonReader.Read())
                {
                    if (JsonUtil.IsValueNull(jsonReader))
                    {
                        break;
                    }
                    if (JsonUtil.IsArrayEndToken(jsonReader))
                    {
                        break;
                    }
                    if (JsonUtil.IsObjectStartToken(jsonReader))
                    {
                        userData = new UserData();
                    }
                    else if (JsonUtil.IsObjectEndToken(jsonReader))
                    {
                        userData.state = USER_STATE.REQUESTED;
                        AddFriend(ref userData);
                    }
                    else if (JsonUtil.IsPropertyToken(jsonReader))
                    {
                        userData.LoadJson(jsonReader, WWWUtil.recentNow);
                    }
                }
            }
        }
        SetTimer(WWWUtil.recentNow, WWWUtil.recentNow + RECOMMANDED_STATE_UPATE_TIME, 0);
        SetTimer(WWWUtil.recentNow, WWWUtil.recentNow + REQUESTED_STATE_UPATE_TIME, 2);
        ExcuteOnGetUserList();
    }

    public void ParseListSNSBuddy(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // Uses the server time from the response as the timestamp for LoadJson instead of
            // WWWUtil.recentNow.
            long now = JsonUtil.GetValueLong(text, "now");
            JsonReader jsonReader = new JsonReader(text);
            UserData userData = null;
            string cID = string.Empty;
            while (jsonReader.Read())
            {
                if (!JsonUtil.IsPropertyToken(jsonReader))
                {
                    continue;
                }
                if (JsonUtil.IsPropertyName(jsonReader, "buddies"))
                {
                    while (jsonReader.Read())
                    {
                        if (JsonUtil.IsArrayEndToken(jsonReader) || JsonUtil.IsValueNull(jsonReader))
                        {
                            break;
                        }
                        if (JsonUtil.IsObjectStartToken(jsonReader))
                        {
                            userData = new UserData();
                        }
                        else if (JsonUtil.IsObjectEndToken(jsonReader))
                        {
                            // A parsed user is kept only when its cID matches a playerID in
                            // realFriendList, and that FriendData is attached to it. cID is not
                            // cleared between objects, so an object without a cID is matched with
                            // the previous one.
                            FriendData friendData = realFriendList.Find((FriendData u) => u.playerID == cID);
                            if (friendData != null)
                            {
                                AddFriend(ref userData, friendData);
                            }
                        }
                        else if (JsonUtil.IsPropertyToken(jsonReader))
                        {
                            string propertyName = userData.LoadJson(jsonReader, now);
                            if (propertyName.Equals("cID"))
                            {
                                cID = JsonUtil.GetValue(jsonReader, false);
                            }
                        }
                    }
                }
            }
        }
        // Runs even for empty text, so the SNS callback always fires.
        ExcuteOnGetUserList(realFriend: true);
    }

    /// <summary>
    /// Overwrites any existing timer with the same id, so each refresh restarts the countdown from
    /// currentTime.
    /// </summary>
    private void SetTimer(long currentTime, long dest, int timerId)
    {
        TimerData timerData = new TimerData();
        timerData.Setup(currentTime, dest, additionTimer: false);
        if (timerTable.ContainsKey(timerId))
        {
            timerTable[timerId] = timerData;
            return;
        }
        timerTable.Add(timerId, timerData);
    }

    /// <summary>
    /// Merges an incoming user with any cached entry that has the same userId and ignores the local
    /// player. The incoming object replaces the old one at the end of the list. It keeps the
    /// greater USER_STATE and the existing friendData, and an explicit friendData argument takes
    /// precedence over both.
    /// </summary>
    public void AddFriend(ref UserData user, FriendData friendData = null)
    {
        if (Global.me.userId == user.userId)
        {
            return;
        }
        UserData userData = FindUserData(user.userId);
        if (userData != null)
        {
            // Carries the gift timers over when a known friend comes back from a non-friend list,
            // so the cooldowns are not lost.
            if (userData.IsFriend && !user.IsFriend)
            {
                user.nextGivenTimer = userData.nextGivenTimer;
                user.nextTakenTimer = userData.nextTakenTimer;
            }
            if (userData.state > user.state)
            {
                user.state = userData.state;
            }
            if (userData.friendData != null)
            {
                user.friendData = userData.friendData;
            }
            listUsers.Remove(userData);
        }
        if (friendData != null)
        {
            user.friendData = friendData;
        }
        listUsers.Add(user);
    }

    public void AddFriendInfo(int heroId, int level)
    {
        if (friendInfo == null)
        {
            friendInfo = new MyHeroInfo();
        }
        friendInfo.HeroId = heroId;
        friendInfo.HeroGroupId = HeroData.ComputeHeroGroupId(heroId);
        friendInfo.LevelMax = Global.constant.MaxLevel;
        friendInfo.Level = level;
    }

    /// <summary>
    /// A real friend stays listed but is downgraded to RECOMMANDED so that the SNS link survives.
    /// Other users are removed outright.
    /// </summary>
    public void RemoveUser(UserData user)
    {
        if (user.IsRealFriend)
        {
            user.state = USER_STATE.RECOMMANDED;
        }
        else
        {
            listUsers.Remove(user);
        }
    }

    public bool IsExist(long uID)
    {
        return FindUserData(uID) != null;
    }

    public UserData FindUserData(string nick)
    {
        int count = listUsers.Count;
        for (int i = 0; i < count; i++)
        {
            if (listUsers[i].nick == nick)
            {
                return listUsers[i];
            }
        }
        return null;
    }

    public UserData FindUserData(long userid)
    {
        int count = listUsers.Count;
        for (int i = 0; i < count; i++)
        {
            if (listUsers[i].userId == userid)
            {
                return listUsers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gives the user an empty FriendData, so it counts as a real friend when AddFriend merges it.
    /// </summary>
    public UserData AddDummyUser(long userid)
    {
        UserData userData = new UserData();
        userData.userId = userid;
        userData.friendData = new FriendData();
        AddFriend(ref userData);
        return userData;
    }

    public void SendUpdateFriendList(GameObject listener, string methodName, bool updateFriend = true)
    {
        StringBuilder stringBuilder = new StringBuilder(10000);
        stringBuilder.Append("friendlist?login=0");
        Global.www.Get(stringBuilder.ToString(), listener, methodName, "LoadTitle", showProgressBar: true, 0, forInBattle: false, 20f, useUserVerify: true, additivePath: false);
    }

    public bool CheckPunished(PUNISH punish)
    {
        return punishData.Check(punish);
    }

    /// <summary>
    /// Only game friends count towards the limit, not SNS-only friends.
    /// </summary>
    public bool IsMax()
    {
        return GetGameFriendCount() >= Global.constant.FriendMax;
    }

    public bool IsGameFriend(long uID)
    {
        UserData userData = FindUserData(uID);
        if (userData == null)
        {
            return false;
        }
        return userData.IsGameFriend;
    }

    public int GetGameFriendCount()
    {
        int friendCount = 0;
        for (int i = 0; i < listUsers.Count; i++)
        {
            if (listUsers[i].IsGameFriend)
            {
                friendCount++;
            }
        }
        return friendCount;
    }

    /// <summary>
    /// A timer that was never set counts as expired, so the first request always goes to the
    /// server. Otherwise the result comes from CheckRemainTime.
    /// </summary>
    public bool IsOverTimer(int timerId)
    {
        TimerData timerData = new TimerData();
        bool result = true;
        if (timerTable.TryGetValue(timerId, out timerData))
        {
            result = timerData.CheckRemainTime();
        }
        return result;
    }

    public void RemoveTimer(int timerId)
    {
        if (timerTable.ContainsKey(timerId))
        {
            timerTable.Remove(timerId);
        }
    }

    /// <summary>
    /// Queries the server only when the throttle for this state has expired and the player is
    /// connected. Otherwise it answers from the cache at once through ExcuteOnGetUserList. FRIEND
    /// uses the buddy list request, and every other state uses the request-and-suggestion list.
    /// </summary>
    public void GetUserList(USER_STATE _getState, GetUserListDelegate _getUserListDelegate)
    {
        getUserListDelegate = _getUserListDelegate;
        getState = _getState;
        if (IsOverTimer((int)getState) && Global.me.isConnected)
        {
            if (getState == USER_STATE.FRIEND)
            {
                Global.packetTransfer.ListBuddy(base.gameObject);
            }
            else
            {
                Global.packetTransfer.ListReqBuddy(base.gameObject);
            }
        }
        else
        {
            ExcuteOnGetUserList();
        }
    }

    /// <summary>
    /// Sends at most 100 ids per call, comma-joined and Base64 encoded. Each friend is marked
    /// isRequested so it is sent only once. For example, 250 pending friends take three calls: 100,
    /// 100 and 50. When offline, nothing is marked and the callback is answered from the cache.
    /// </summary>
    public void GetSNSUserList(GetUserListDelegate _getUserListDelegate)
    {
        getSNSUserListDelegate = _getUserListDelegate;
        int requestCount = 0;
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < realFriendList.Count; i++)
        {
            if (!realFriendList[i].isRequested && Global.me.isConnected)
            {
                realFriendList[i].isRequested = true;
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(",");
                }
                stringBuilder.Append(realFriendList[i].playerID);
                if (++requestCount >= 100)
                {
                    break;
                }
            }
        }
        if (stringBuilder.Length > 0)
        {
            Global.packetTransfer.ListSNSBuddy(base.gameObject, CryptUtil.Base64Encode(stringBuilder.ToString()), 0);
        }
        else
        {
            ExcuteOnGetUserList(realFriend: true);
        }
    }

    /// <summary>
    /// Marks the list as downloaded. Normal requests get users whose state equals getState and
    /// whose data is valid. SNS requests get valid real friends who are not already game friends.
    /// </summary>
    private void ExcuteOnGetUserList(bool realFriend = false)
    {
        _userListDownload = true;
        if (!realFriend)
        {
            List<UserData> users = new List<UserData>();
            int count = listUsers.Count;
            for (int i = 0; i < count; i++)
            {
                if (listUsers[i].state == getState && listUsers[i].valideData)
                {
                    users.Add(listUsers[i]);
                }
            }
            if (getUserListDelegate != null)
            {
                getUserListDelegate(users);
            }
            return;
        }
        List<UserData> realFriends = new List<UserData>();
        int userCount = listUsers.Count;
        for (int i = 0; i < userCount; i++)
        {
            if (listUsers[i].IsRealFriend && listUsers[i].valideData && !listUsers[i].IsGameFriend)
            {
                realFriends.Add(listUsers[i]);
            }
        }
        if (getSNSUserListDelegate != null)
        {
            getSNSUserListDelegate(realFriends);
        }
    }

    public static bool IsTaken(List<UserData> users)
    {
        for (int i = 0; i < users.Count; i++)
        {
            if (users[i].IsTaken)
            {
                return true;
            }
        }
        return false;
    }

    public void AddBlockUser(long userId)
    {
        listBlockUsers.Add(userId);
    }

    public bool IsBlock(long userId)
    {
        for (int i = 0; i < listBlockUsers.Count; i++)
        {
            if (listBlockUsers[i] == userId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Known users move to REQUEST. Unknown users are remembered by id so that IsEnableRequest can
    /// refuse a second request.
    /// </summary>
    public void AddRequest(long userId)
    {
        UserData userData = FindUserData(userId);
        if (userData != null)
        {
            userData.state = USER_STATE.REQUEST;
        }
        else
        {
            friendRequestUsers.Add(userId);
        }
    }

    /// <summary>
    /// A known user can be requested only when they are not a friend and their state is the zero
    /// USER_STATE value. An unknown user can be requested unless a request is already pending.
    /// </summary>
    public bool IsEnableRequest(long userid)
    {
        UserData userData = FindUserData(userid);
        if (userData != null)
        {
            if (userData.IsFriend || userData.state != 0)
            {
                return false;
            }
            return true;
        }
        return !friendRequestUsers.Contains(userid);
    }

    /// <summary>
    /// Sorts listUsers itself, so it reorders the shared list. The order puts taken users first,
    /// then higher state, then higher hero level, then lower userId. If the first user is not
    /// taken, no user is, and null is returned.
    /// </summary>
    public UserData GetDefaultTakenUser()
    {
        if (listUsers.Count == 0)
        {
            return null;
        }
        listUsers.Sort((UserData lhs, UserData rhs) => lhs.IsTaken != rhs.IsTaken ? rhs.IsTaken.CompareTo(lhs.IsTaken) : (lhs.state != rhs.state ? rhs.state.CompareTo(lhs.state) : (lhs.HeroLevel != rhs.HeroLevel ? rhs.HeroLevel.CompareTo(lhs.HeroLevel) : lhs.userId.CompareTo(rhs.userId))));
        if (!listUsers[0].IsTaken)
        {
            return null;
        }
        return listUsers[0];
    }

    /// <summary>
    /// Each object start hands the reader to FriendData.LoadJson for that channel. Entries are
    /// appended without checking for duplicates.
    /// </summary>
    public void ParseRealFriendList(string text, PluginsFenretoS.Channel channel)
    {
        FriendData friendData = null;
        JsonReader jsonReader = new JsonReader(text);
        while (jsonReader.Read())
        {
            if (JsonUtil.IsObjectStartToken(jsonReader))
            {
                friendData = new FriendData();
                friendData.LoadJson(jsonReader, channel);
                realFriendList.Add(friendData);
            }
        }
    }

    /// <summary>
    /// Removes the channel's data from every friend and drops friends left empty. Stepping i back
    /// re-checks the element that shifted into the removed slot.
    /// </summary>
    public void ClearChannelData(PluginsFenretoS.Channel channel)
    {
        for (int i = 0; i < realFriendList.Count; i++)
        {
            realFriendList[i].RemoveChannelData(channel);
            if (!realFriendList[i].IsEmpty())
            {
                continue;
            }
            realFriendList.RemoveAt(i);
            i--;
        }
        UserData userData = null;
        int j = 0;
        // Cached real friends whose state is the zero value and whose friend data is now empty are
        // removed. The index advances only when nothing is removed.
        while (j < listUsers.Count)
        {
            userData = listUsers[j];
            if (userData.IsRealFriend)
            {
                userData.friendData.RemoveChannelData(channel);
                if (userData.state == 0 && userData.friendData.IsEmpty())
                {
                    listUsers.RemoveAt(j);
                }
                else
                {
                    j++;
                }
            }
            else
            {
                j++;
            }
        }
    }

    /// <summary>
    /// Replaces the deck list directly, which skips the lazy build from the deck until the list is
    /// cleared.
    /// </summary>
    public void MakePreviewHero(int heroId, int heroLevel)
    {
        playerList = new List<MyHeroInfo>();
        playerList.Add(MyHeroInfo.Create(heroId, heroLevel, 0));
    }

    public void AddHeroAt(bool isEnemy, int heroGroupId, int grade, int level, TIER tier, int awaken = 0, int costumeId = 0)
    {
        HeroData heroData = Global.db.FindHeroData(heroGroupId, grade, costumeId, tier);
        if (heroData != null)
        {
            MyHeroInfo myHeroInfo = MyHeroInfo.Create(heroData.heroId, level, awaken);
            myHeroInfo.HeroGroupId = heroGroupId;
            myHeroInfo.LevelMax = Global.constant.MaxLevel;
            myHeroInfo.Level = level;
            myHeroInfo.AwakenGrade = awaken;
            myHeroInfo.SetSkillList(heroData.skillIds);
            if (isEnemy)
            {
                enemyData.heroes.Add(myHeroInfo);
            }
            else
            {
                // Starts an empty list rather than reading myPlayerList, so deck heroes are not
                // added before the explicitly added ones.
                if (playerList == null)
                {
                    playerList = new List<MyHeroInfo>();
                }
                playerList.Add(myHeroInfo);
            }
        }
    }

    public int NumHero()
    {
        return myPlayerList.Count;
    }

    /// <summary>
    /// Expects an array of exactly two numbers: a user id and a timer end. With [123, 456], user
    /// 123 becomes LevelPlayData.TakenUserId and its taken timer runs from recentNow to 456. Any
    /// other count is ignored.
    /// </summary>
    public void UseTakenFriend(JsonReader reader)
    {
        List<long> list = new List<long>();
        while (reader.Read())
        {
            if (JsonUtil.IsArrayEndToken(reader))
            {
                break;
            }
            if (JsonUtil.IsArrayStartToken(reader))
            {
                continue;
            }
            if (JsonUtil.IsValueNull(reader))
            {
                break;
            }
            list.Add(JsonUtil.GetValueLong(reader));
        }
        if (list.Count != 2)
        {
            return;
        }
        UserData userData = FindUserData(list[0]);
        if (userData != null)
        {
            LevelPlayData.TakenUserId = list[0];
            userData.nextTakenTimer.Setup(WWWUtil.recentNow, list[1], additionTimer: true);
        }
    }
}
