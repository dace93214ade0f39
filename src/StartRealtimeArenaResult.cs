/*
 * Holds both players' uids and their win, lose and enemy arena points for the start of a realtime
 * arena match. Every field starts at -1, and ToString serialises the whole object to JSON.
 */
using System;
using JsonData = LitJson.JsonData;

[Serializable]
public class StartRealtimeArenaResult
{
    public long user1UID = -1;
    public long user2UID = -1;

    public int user1WinPoint = -1;
    public int user1LosePoint = -1;
    public int user1EnemyArenaPoint = -1;
    public int user2WinPoint = -1;
    public int user2LosePoint = -1;
    public int user2EnemyArenaPoint = -1;

    public override string ToString()
    {
        return JsonParser.ToJsonString(this);
    }
}
