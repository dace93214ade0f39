/*
 * Collects abuse reports in a static queue and merges repeats for the same reporter, target and
 * abuse type into one entry. SendAll then sends every entry and empties the queue.
 */
using System.Collections.Generic;

public class AbusingReport
{
    public ulong uID;
    public ulong targetID;
    public Monster.AbusingType abusingType;
    public int penalty;
    public int count;
    public string json;
}

public class AbusingReportSystem
{
    public static List<AbusingReport> reportQueue = new List<AbusingReport>();

    public static AbusingReport GetAbusingReport(ulong uID, ulong targetID, Monster.AbusingType abusingType)
    {
        for (int i = 0; i < reportQueue.Count; ++i)
        {
            AbusingReport ar = reportQueue[i];
            if (ar.uID == uID &&
                ar.targetID == targetID &&
                ar.abusingType == abusingType) return ar;
        }
        return null;
    }

    public static void PushAbusingReport(ulong uID, ulong targetID, Monster.AbusingType abusingType, int penalty, string json)
    {
        AbusingReport ar = GetAbusingReport(uID, targetID, abusingType);
        if (ar == null)
        {
            ar = new AbusingReport();
            ar.uID = uID;
            ar.targetID = targetID;
            ar.abusingType = abusingType;
            reportQueue.Add(ar);
        }
        // A merged entry counts each push, keeps the highest penalty seen, and stores only the
        // latest json.
        ++ar.count;
        ar.penalty = UnityEngine.Mathf.Max(ar.penalty, penalty);
        ar.json = json;
    }

    public static void SendAll()
    {
        // The queue is cleared even when not connected, so reports pushed while offline are
        // discarded.
        if (Global.me.isConnected)
        {
            for (int i = 0; i < reportQueue.Count; ++i)
            {
                AbusingReport ar = reportQueue[i];
                Global.packetTransfer.AbusingReport(ar.uID, ar.targetID, (int)ar.abusingType, ar.json, ar.penalty, ar.count);
            }
        }
        reportQueue.Clear();
    }
}
