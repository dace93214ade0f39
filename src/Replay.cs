/*
 * Records a match as timestamped view snapshots and RPC events, and plays them back. OnBegin
 * resets state and, in play mode, reads the replay file. While the level runs, Update advances
 * playTime; recording samples the owned views in LateUpdate, and playback applies each queued item
 * whose time has been reached. In record mode, OnEnd writes the players and both queues to
 * replay.bin in the cache folder, then resets. Stored data reaches its target through the view ID
 * registered with AddView.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

using MsgPack;
using Monster;

/// <summary>
/// Holds one sampled batch: the serialized state of several views keyed by view ID, stamped with
/// playTime in seconds.
/// </summary>
public class SyncData
{
    public float time;
    public int viewId;
    public PacketBuffer<int> packetBuffer;
}

/// <summary>
/// Holds one recorded RPC, stamped with playTime in seconds.
/// </summary>
public class RpcData
{
    public float time;
    public int viewId;
    public RpcEvent rpcEvent;
}


public class Replay : MonoBehaviour
{
    /// <summary>
    /// Written first in the file; Read rejects any other value.
    /// </summary>
    public static readonly int CurrentFileVersion = 1;
    public static readonly int MyMemberId = 1;
    public static readonly int EnemyMemberId = 2;

    private REPLAY_TYPE type;
    /// <summary>
    /// This interval is added to the millisecond PlayTimeMs. For example, after a sample at 1500
    /// ms, the next sample waits until PlayTimeMs passes 1500.01, which is the first frame at 1501
    /// ms or later.
    /// </summary>
    private float updateIntervalOnSerialize = 0.01f;
    private float nextOnSerialize;

    private long PlayTimeMs{
        get{
            return (long)(playTime * 1000);
        }
    }
    /// <summary>
    /// Counts seconds of level time. It advances only while LevelManager allows updates, so paused
    /// time is neither recorded nor replayed.
    /// </summary>
    private float playTime;
    /// <summary>
    /// Reset sets this to 100000000, so the first GenerateSummonViewID returns 100000001.
    /// </summary>
    private int summonViewID;

    private List<ReplayPlayer> playerList = new List<ReplayPlayer>();
    private Queue<SyncData> syncDataList = new Queue<SyncData>();
    private Queue<RpcData> rpcDataList = new Queue<RpcData>();
    /// <summary>
    /// Maps view ID to view. AddView uses Dictionary.Add, which throws on a duplicate ID, so each
    /// ID can be registered once per session.
    /// </summary>
    private Dictionary<int, ReplayView> viewDic = new Dictionary<int, ReplayView>();

    public bool IsPlay
    {
        get
        {
            return type == REPLAY_TYPE.PLAY;
        }
    }

    public bool IsRecord
    {
        get
        {
            return type == REPLAY_TYPE.RECORD;
        }
    }

    public bool IsActive
    {
        get
        {
            return type != REPLAY_TYPE.NONE;
        }
    }

    private bool IsUpdateEnable
    {
        get
        {
            if (LevelManager.Instance == null) return false;
            if (!LevelManager.Instance.IsUpdateEnabled()) return false;
            return true;
        }
    }

    public string filePath{
        get{
            return CommonUtil.GetCachePath() + "/replay.bin";
        }
    }


    /// <summary>
    /// Runs only while the object is active, and OnBegin activates it only for recording or
    /// playback.
    /// </summary>
    private void Update()
    {
        if (IsUpdateEnable)
        {
            playTime += Time.deltaTime;
        }

        if (IsPlay)
        {
            UpdatePlay();
        }
    }

    /// <summary>
    /// Sampling in LateUpdate captures the state after this frame's Update calls.
    /// </summary>
    private void LateUpdate()
    {
        if (!IsUpdateEnable) return;
        if (IsRecord)
        {
            UpdateRecord();
        }
    }

    void Reset()
    {
        type = REPLAY_TYPE.NONE;
        nextOnSerialize = 0;

        playerList.Clear();
        syncDataList.Clear();
        rpcDataList.Clear();
        viewDic.Clear();

        playTime = 0;
        summonViewID = 100000000;
    }

    /// <summary>
    /// The result of Read is ignored. On a version mismatch nothing has been queued, so playback
    /// runs with empty queues.
    /// </summary>
    public void OnBegin(REPLAY_TYPE type)
    {
        Reset();

        this.type = type;
        if (IsPlay)
        {
            Read(filePath);
        }

        gameObject.SetActive(IsActive);
    }

    /// <summary>
    /// The active hero AI broadcasts game over before the file is written, and Write empties both
    /// queues as it stores them.
    /// </summary>
    public void OnEnd()
    {
        gameObject.SetActive(false);
        if (IsRecord)
        {
            AI ai = LevelManager.Instance.GetActiveHeroAI();
            if(ai)
            {
                ai.BroadcastGameOver();
            }

            Write(filePath);
            System.DateTime day = System.DateTime.Now.ToLocalTime();
            string fileTime = string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}", day.Year, day.Month, day.Day, day.Hour, day.Minute);
        }
        Reset();
    }

    public int GenerateSummonViewID()
    {
        return ++summonViewID;
    }
    /// <summary>
    /// Player views use the PartyIndex value itself as their view ID.
    /// </summary>
    public int GeneratePlayerViewID(PartyIndex.TYPE type)
    {
        return (int)type;
    }

    /// <summary>
    /// The first player added or read is the focus player. With no players, the index access
    /// throws.
    /// </summary>
    public bool IsFocusPlayer(ReplayPlayer player)
    {
        return playerList[0] == player;
    }

    public void AddPlayer(IPlayer player, int memberId)
    {
        playerList.Add(new ReplayPlayer(player, memberId));
    }

    /// <summary>
    /// Returns null when no player has this memberId.
    /// </summary>
    public ReplayPlayer GetPlayer(int memberId)
    {
        return playerList.Find(d => d.memberId == memberId);
    }

    public MyHeroInfo GetHeroInfo(int memberId, int slot)
    {
        return GetPlayer(memberId).GetCurrentDeckHero(slot);
    }

    public static int GetMemberIdFromCharacterType(CHARACTER_TYPE characterType)
    {
        return (characterType == CHARACTER_TYPE.Enemy) ? EnemyMemberId : MyMemberId;
    }

    public void AddView(int viewId, ReplayView view)
    {
        viewDic.Add(viewId, view);
    }

    public ReplayView GetView(int viewId)
    {
        ReplayView ret = null;
        viewDic.TryGetValue(viewId, out ret);
        return ret;
    }

    //--------------------------------------------------------------------------------
    private void UpdatePlay()
    {
        // Drains each queue up to the current playTime, RPCs before snapshots. Recording appends
        // with nondecreasing playTime, so both queues are in time order and stopping at the first
        // future item is enough.
        while (rpcDataList.Count > 0)
        {
            RpcData data = rpcDataList.Peek();
            if (data.time > playTime) break;
            data.rpcEvent.Execute(false);
            rpcDataList.Dequeue();
        }

        while (syncDataList.Count > 0)
        {
            SyncData data = syncDataList.Peek();
            if (data.time > playTime) break;
            OnSerializeRead(data.packetBuffer);
            syncDataList.Dequeue();
        }
    }

    private void UpdateRecord()
    {
        if (PlayTimeMs > nextOnSerialize)
        {
            OnSerializeWrite();
            nextOnSerialize = PlayTimeMs + updateIntervalOnSerialize;
        }
    }

    //--------------------------------------------------------------------------------

    //--------------------------------------------------------------------------------
    public bool OnSerializeWrite()
    {
        // Collects one batch from every live view that is both synchronized and owned. The batch
        // is queued only if at least one view wrote data, and the method returns true in every
        // case.
        PacketBuffer<int> buffer = new PacketBuffer<int>();
        var it = viewDic.GetEnumerator();
        while (it.MoveNext())
        {
            MonNetworkView view = it.Current.Value;
            if (view == null || view.gameObject == null)
            {
            }
            else
            {
                if (view.synchronization != ViewSynchronization.Off && view.isMine)
                {
                    OnSerializeWrite(view, ref buffer);
                }

            }
        }
        if (buffer.Count > 0)
        {
            AddSync(buffer);
        }
        return true;
    }

    /// <summary>
    /// Serializes one view into buffer under its view ID. In the on-change modes, data almost equal
    /// to the last stored copy is skipped, so unchanged views add nothing.
    /// </summary>
    private void OnSerializeWrite( MonNetworkView view, ref PacketBuffer<int> buffer){
        NetworkStream stream = new NetworkStream(true);
        NetworkMessageInfo mesageInfo = new NetworkMessageInfo(0, view);
        view.SerializeView(stream, mesageInfo);

        if (stream.Count == 0)
        {
            return;
        }

        object[] data = stream.ToArray();

        // 변경된 것이 있을 때만  send 한다
        if (view.synchronization == Monster.ViewSynchronization.UnreliableOnChange
            || view.synchronization == Monster.ViewSynchronization.ReliableOnChnage)
        {
            if (Monster.MonsterExtensions.AlmostEquals(data, view.mLastOnSerializeDataSent))
            {
                return;
            }
            view.mLastOnSerializeDataSent = data;
        }

        buffer.AddValue(view.viewId, data);
    }

    /// <summary>
    /// Applies each view's data from one stored batch; a null batch is ignored.
    /// </summary>
    public void OnSerializeRead(PacketBuffer<int> packetBuffer)
    {
        if( packetBuffer == null)
            return;

        List<int> keys = packetBuffer.GetKeys();
        foreach( int key in keys){
            object[] data = null;
            if (packetBuffer.TryGetObjects(key, out data))
            {
                OnSerializeRead(key, data);
            }
        }
    }   

    /// <summary>
    /// Missing data or an unregistered view ID is logged and skipped. The message info carries the
    /// current PlayTimeMs, not the recorded time.
    /// </summary>
    private void OnSerializeRead(int viewId, object[] dataArray)
    {
        if (dataArray == null)
        {
            MonsterNetwork.LogWarning("We have no data for view ID " + viewId);
        }
        else
        {
            MonNetworkView view = GetView(viewId);

            if (view == null)
            {
                MonsterNetwork.LogWarning("OnSerializeRead for view ID " + viewId + ". We have no such NetView! Ignored this if you're leaving a room. ");
            }
            else
            {
                NetworkStream stream = new NetworkStream(false, dataArray);
                
                NetworkMessageInfo info = new NetworkMessageInfo(PlayTimeMs, view);
                view.DeserializeView(stream, info);
            }
        }
    }
    //--------------------------------------------------------------------------------

    //--------------------------------------------------------------------------------
    private void AddSync(PacketBuffer<int> buffer)
    {
        // Stamps the batch with playTime in seconds, the unit UpdatePlay compares against.
        SyncData syncData = new SyncData();
        syncData.time = playTime;
        syncData.packetBuffer = buffer;
        syncDataList.Enqueue(syncData);
    }

    /// <summary>
    /// The event itself is stamped in milliseconds, while the queue entry keeps seconds for
    /// UpdatePlay.
    /// </summary>
    public void AddRpc(int viewId, string methodName, int targetNetId, Targets target, params object[] parameters)
    {
        RpcEvent rpcEvent = RpcEvent.Create(viewId, methodName, targetNetId, target, PlayTimeMs, parameters);
        RpcData rpcData = new RpcData();
        rpcData.time = playTime;
        rpcData.rpcEvent = rpcEvent;
        rpcDataList.Enqueue(rpcData);
    }

    //--------------------------------------------------------------------------------
    public void Write(string path)
    {
        // Writes, in order: the version, then the player count with each player as a byte blob,
        // then the sync count with a time and buffer per item, then the RPC count with a time and
        // buffer per item. The file is built in memory and written in one call. Dequeue drains
        // both queues, so a second Write would store no events, while playerList is kept.
        using (MemoryStream fs = new MemoryStream())
        {
            MsgPackWriter writer = new MsgPackWriter(fs);

            writer.Write(CurrentFileVersion);

            int count = playerList.Count;
            writer.Write(count);
            for (int i = 0; i < count; ++i)
            {
                byte[] buff = CustomBuff.Serialize(playerList[i]);
                writer.Write(buff);
            }

            count = syncDataList.Count;
            writer.Write(count);
            for (int i = 0; i < count; ++i)
            {
                SyncData data = syncDataList.Dequeue();
                writer.Write(data.time);

                byte[] buff = data.packetBuffer.ToByteArray();
                writer.Write(buff);
            }

            count = rpcDataList.Count;
            writer.Write(count);
            for (int i = 0; i < count; ++i)
            {
                RpcData data = rpcDataList.Dequeue();
                writer.Write(data.time);

                byte[] buff = data.rpcEvent.packetBuffer.ToByteArray();
                writer.Write(buff);
            }

            File.WriteAllBytes(path, fs.ToArray());
        }
    }

    /// <summary>
    /// Reads in exactly the order Write used and appends to the current lists, which OnBegin has
    /// already reset. A version mismatch returns false before anything is added.
    /// </summary>
    public bool Read(string path)
    {
        byte[] buff = null;
        buff = File.ReadAllBytes(path);
        using (MemoryStream fs = new MemoryStream(buff))
        {
            MsgPackReader reader = new MsgPackReader(fs);

            int fileVersion = reader.ReadInt();
            if (fileVersion != CurrentFileVersion)
            {
                Debug.LogError(string.Format("file version not eqqual! write:{0}, read:{1}", fileVersion, CurrentFileVersion), LogFilter.SYSTEM);
                return false;
            }

            int count = reader.ReadInt();
            for (int i = 0; i < count; ++i)
            {
                byte[] buff2 = reader.ReadBytes();
                ReplayPlayer player = CustomBuff.Deserialize<ReplayPlayer>(buff2);

                playerList.Add(player);
            }

            count = reader.ReadInt();
            for (int i = 0; i < count; ++i)
            {
                SyncData data = new SyncData();
                data.time = reader.ReadFloat();

                byte[] buffer = reader.ReadBytes();
                data.packetBuffer = PacketBuffer<int>.FromByteArray(buffer);

                syncDataList.Enqueue(data);
            }

            count = reader.ReadInt();
            for (int i = 0; i < count; ++i)
            {
                RpcData data = new RpcData();
                data.time = reader.ReadFloat();

                byte[] buffer = reader.ReadBytes();
                data.rpcEvent = RpcEvent.Create(buffer);

                rpcDataList.Enqueue(data);
            }
        }
        return true;
    }
}
