/*
 * Holds one faction camp's state: lock flags, a user-count buff flag, its point total and its user
 * count. LoadJson fills these from the current JSON object; Clear resets them.
 */
using UnityEngine;

public class InfluenceWarCampInfo
{
    public bool isLock;
    public bool isLockBuff;
    public bool isUserCntBuff;
    public long point;
    public int userCnt;

    public void Clear()
    {
        this.isLock = false;
        this.isLockBuff = false;
        this.isUserCntBuff = false;
        this.point = 0;
        this.userCnt = 0;
    }
    
    public void LoadJson(LitJson.JsonReader reader)
    {
        // Reading stops at the first end-object token or a null value. Property names not listed
        // are skipped.
        while (reader.Read())
        {
            if (JsonUtil.IsObjectEndToken(reader))
                break;
            if (JsonUtil.IsValueNull(reader))
                break;

            if (JsonUtil.IsPropertyToken(reader) == false)
                continue;

            // The JSON name factionPoint maps to point. Properties absent from the object keep
            // their previous values, so Clear is needed before reuse.
            var key = JsonUtil.GetPropertyName(reader);
            if (key == "isLock")
                this.isLock = JsonUtil.GetValueBoolean(reader);
            else if (key == "isLockBuff")
                this.isLockBuff = JsonUtil.GetValueBoolean(reader);
            else if (key == "isUserCntBuff")
                this.isUserCntBuff = JsonUtil.GetValueBoolean(reader);
            else if (key == "factionPoint")
                this.point = JsonUtil.GetValueLong(reader);
            else if (key == "userCnt")
                this.userCnt = JsonUtil.GetValueInt(reader);
        }
    }
}
