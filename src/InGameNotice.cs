/*
 * Keeps a key-indexed collection of in-game notices, each with a type, message, read flag and
 * start time. Push adds only new keys and delays the start relative to realtimeSinceStartup.
 * GetNextNotice hands out the first unread notice whose start has passed, and
 * SetNoticeMessageAsRead marks it. LoadNoticeEvents polls game state (rotation goods, shield-lab
 * antimatter, missions, shop) and pushes notices under keys that stop the same event from being
 * added twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameNoticeData
{
    public string key;
    public INGAME_NOTICE_TYPE type;
    public string msg;
    public bool isRead;
    public double startTime;
}

public class InGameNoticeInfo
{
    /// <summary>
    /// Despite the name, this is a Dictionary, and its enumeration order is not defined as
    /// insertion order. GetNextNotice therefore gives no ordering guarantee among ready notices.
    /// </summary>
    private Dictionary<string, InGameNoticeData> mMessageQueue = new Dictionary<string, InGameNoticeData>();

    /// <summary>
    /// Holds the newest mission notify time already pushed; only a later time produces a new
    /// notice.
    /// </summary>
    private long missionNotifyTime = 0;
    
    public void PushNoticeMessage(INGAME_NOTICE_TYPE type, string key, string msg, double delay = 0)
    {
        // A duplicate key only logs an error; the existing notice keeps its message, read flag and
        // start time.
        if (mMessageQueue.ContainsKey(key) == false)
        {
            InGameNoticeData data = new InGameNoticeData();
            data.key = key;
            data.type = type;
            data.msg = msg;
            data.isRead = false;
            // Example: a push at 100 s with delay 5 gives startTime 105. GetNextNotice returns the
            // notice only once realtime is strictly above 105.
            data.startTime = UnityEngine.Time.realtimeSinceStartup + delay;
            
            mMessageQueue.Add(key, data);
        }
        else
        {
            Debug.LogError("The notice withe the key already exists: " + key);
        }    
    }

    public void PopNoticeMessagesWithType(INGAME_NOTICE_TYPE type)
    {
        // Keys are gathered first because removing entries while enumerating a Dictionary
        // invalidates the enumerator.
        List<string> keyList = new List<string>();

        Dictionary<string, InGameNoticeData>.Enumerator e = mMessageQueue.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.Value.type == type)
                keyList.Add(e.Current.Key);
        }
        
        using (List<string>.Enumerator e2 = keyList.GetEnumerator())
        {
            while (e2.MoveNext())
            {
                mMessageQueue.Remove(e2.Current);
            }
        }
    }

    public void PopAllNoticeMessages()
    {
        mMessageQueue.Clear();
    }

    public void SetNoticeMessageAsRead(string key, bool isRead)
    {
        // An unknown key is ignored.
        InGameNoticeData data = GetNotice(key);
        if (data != null)
        {
            data.isRead = isRead;
        }
    }

    public InGameNoticeData GetNextNotice()
    {
        Dictionary<string, InGameNoticeData>.Enumerator e = mMessageQueue.GetEnumerator();
        while (e.MoveNext())
        {
            // Read notices stay stored and are skipped here; only Pop methods remove them.
            if (e.Current.Value.isRead == false && e.Current.Value.startTime < UnityEngine.Time.realtimeSinceStartup)
                return e.Current.Value;
        }
        
        return null;
    }

    public InGameNoticeData GetNotice(string key)
    {
        if (mMessageQueue.ContainsKey(key) == true)
        {
            return mMessageQueue[key];
        }
        
        return null;             
    }

    public List<InGameNoticeData> GetNoticeListWithType(INGAME_NOTICE_TYPE type)
    {
        List<InGameNoticeData> list = new List<InGameNoticeData>();
        Dictionary<string, InGameNoticeData>.Enumerator e = mMessageQueue.GetEnumerator();
        while (e.MoveNext())
        {
            if (e.Current.Value.type == type)
                list.Add(e.Current.Value);
        }
        
        return list;
    }

    public bool HasNotice(string key)
    {
        return (GetNotice(key) != null);
    }

    public bool HasNoticeWithType(INGAME_NOTICE_TYPE type)
    {
        // The whole matching list is built just to test whether it has any entries.
        List<InGameNoticeData> list =  GetNoticeListWithType(type);
        if (list != null)
        {
            return list.Count > 0;
        }
        
        return false;
    }

    public void LoadNoticeEvents()
    {
        // 로드 로테이션 굿즈
        if (Global.me.rotationGoods.IsExpire() == true)
        {
            // The key is rotationGoods' string form, so a new notice appears only when that string
            // changes. Older rotation notices are popped first, so at most one exists at a time.
            string key = Global.me.rotationGoods.ToString();
            InGameNoticeData noticeData = GetNotice(key);
            if (noticeData == null)
            {
                PopNoticeMessagesWithType(INGAME_NOTICE_TYPE.ROTATION_GOODS_CHANGED);
                PushNoticeMessage(INGAME_NOTICE_TYPE.ROTATION_GOODS_CHANGED, key, Localization.Get("PUSH_MSG_06"));
            }
        }

        // When ShieldLock is set, all shield-lab notices are skipped.
        if ( ServerInfo.ShieldLock == false )
        {
            if (Global.me.shieldLabInfo.IsMakeCompleted(SHIELD_LAB.ANTIMATTER_GENERATOR) &&
                Global.me.shieldLabInfo.IsAntimatterFull() == false)
            {
                if (Global.timerManager.CheckRemainAntimatterProduct() ||
                    Global.me.shieldLabInfo.AntimatterProductAmount == Global.me.shieldLabInfo.AntimatterProductAmountMax)
                {
                    // Keying by the last antimatter packet hash allows one notice per hash, and a
                    // new hash allows another.
                    string key = Global.me.shieldLabInfo.lastPacket_AntimatterHash;
                    InGameNoticeData noticeData = GetNotice(key);
                    if (noticeData == null)
                    {
                        PushNoticeMessage(INGAME_NOTICE_TYPE.SHIELDLAB_ANTIMATTER_READY, key, Localization.Get("PUSH_MSG_07"));
                    }
                }
            }
            
            long notifyTime = Global.me.shieldLabInfo.GetMissionNoifyTime();
            // Example: with missionNotifyTime 0 and notifyTime 1500, the notice is pushed under
            // key "1500" and 1500 is stored. A later poll returning 1500 is not greater, so
            // nothing is pushed.
            if (notifyTime > missionNotifyTime)
            {
                string key = notifyTime.ToString();
                InGameNoticeData noticeData = GetNotice(key);
                if (noticeData == null)
                {
                    missionNotifyTime = notifyTime;
                    PushNoticeMessage(INGAME_NOTICE_TYPE.SHIELDLAB_MISSION_COMPLETE, key, Localization.Get("PUSH_MSG_08"));
                }
            }
            
            if (Global.me.shieldLabInfo.IsMakeCompleted(SHIELD_LAB.DIMENSION_SHOP))
            {                
                if (Global.me.shieldLabInfo.CheckRemainShopTimer())
                {
                    // The key is a fixed type-name string, so only one shop notice can exist until
                    // it is popped.
                    string key = INGAME_NOTICE_TYPE.SHIELDLAB_MISSION_COMPLETE.ToString();
                    InGameNoticeData noticeData = GetNotice(key);
                    if (noticeData == null)
                    {
                        PushNoticeMessage(INGAME_NOTICE_TYPE.SHIELDLAB_SHOP_CHANGED, key, Localization.Get("PUSH_MSG_09"));
                    }
                }
            }
        }
    }
}
