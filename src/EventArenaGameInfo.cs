/*
 * Reads the numbers of an event arena game from a LitJson object stream and pushes them into
 * global state, either as the local player's values or as the opponent's. Every field starts at
 * -1, which marks it as not sent. LoadJson overwrites only the keys it finds, and the two Apply
 * methods copy only fields that are no longer -1. A partial response therefore leaves the matching
 * global values unchanged. LoadJson has to run before either Apply method for them to copy
 * anything.
 */
using LitJson;
using System;

[Serializable]
public class EventArenaGameInfo
{
    /// <summary>
    /// -1 means not sent; any field that still holds -1 is skipped by ApplyAsMine and
    /// ApplyAsOpponent.
    /// </summary>
    public long gameKey = -1;
    public int eventID = -1;

    public int friendshipPoint = -1;
    public int arenaTrophy = -1;
    public int chaoticStone = -1;
    public long stm = -1;

    public int winPoint = -1;
    public int losePoint = -1;
    public int drawPoint = -1;

    public int oppositeScore = -1;

    public void LoadJson(JsonReader reader)
    {
        while (reader.Read())
        {
            // Returns at the first ObjectEnd it sees; the nested oppositeData object is read by
            // EnemyData.LoadJson, not by this loop.
            if (reader.Token == JsonToken.ObjectEnd)
                break;
            // Only property names drive the loop; the value of a matched key is read by the
            // JsonUtil getter that follows it.
            if (reader.Token != JsonToken.PropertyName)
                continue;

            string key = JsonUtil.GetPropertyName(reader);
            if (key.Equals("gameKey"))
            {
                this.gameKey = JsonUtil.GetValueLong(reader);
            }
            else if (key.Equals("eventID"))
            {
                this.eventID = JsonUtil.GetValueInt(reader);
            }
            else if (key.Equals("oppositeData"))
            {
                // Only the score of the opponent data is kept; the rest of the EnemyData is
                // dropped once it has been read.
                var data = new EnemyData();
                data.LoadJson(reader);
                this.oppositeScore = data.score;
            }
            else if (key.Equals("friendshipPoint"))
            {
                this.friendshipPoint = JsonUtil.GetValueInt(reader);
            }
            else if (key.Equals("arenaTrophy"))
            {
                this.arenaTrophy = JsonUtil.GetValueInt(reader);
            }
            else if (key.Equals("chaoticStone"))
            {
                this.chaoticStone = JsonUtil.GetValueInt(reader);
            }
            else if (key.Equals("stm"))
            {
                this.stm = JsonUtil.GetValueLong(reader);
            }
            else if (key.Equals("winPoint"))
            {
                this.winPoint = JsonUtil.GetValueInt(reader);
            }
            else if (key.Equals("losePoint"))
            {
                this.losePoint = JsonUtil.GetValueInt(reader);
            }
            else if (key.Equals("drawPoint"))
            {
                this.drawPoint = JsonUtil.GetValueInt(reader);
            }
        }
    }

    public void ApplyAsMine()
    {
        if (this.gameKey != -1)
            LevelPlayData.GameKey = (int)this.gameKey;
        if (this.friendshipPoint != -1)
            Global.me.FriendshipPoint = this.friendshipPoint;
        if (this.arenaTrophy != -1)
            Global.me.myPVP.trophy = this.arenaTrophy;
        if (this.chaoticStone != -1)
            Global.me.ChaoticStone = this.chaoticStone;
        if (this.winPoint != -1)
            Global.me.eventArena.winPoint_ = this.winPoint;
        if (this.losePoint != -1)
            Global.me.eventArena.losePoint_ = this.losePoint;
        if (this.drawPoint != -1)
            Global.me.eventArena.drawPoint_ = this.drawPoint;
        // The opponent score is written to the shared enemy data, not to this player's own record.
        if (this.oppositeScore != -1)
            Global.userMgr.enemyData.score = this.oppositeScore;
    }

    /// <summary>
    /// Copies only the win and lose points; draw points and every other field are not applied for
    /// the opponent.
    /// </summary>
    public void ApplyAsOpponent()
    {
        if (this.winPoint != -1)
            LevelPlayData.pvpMode.winPoint = this.winPoint;
        if (this.losePoint != -1)
            LevelPlayData.pvpMode.losePoint = this.losePoint;
    }

    public override string ToString()
    {
        // Serialises the public fields, so values that were not sent show up as -1.
        return JsonParser.ToJsonString(this);
    }
}
