/*
 * Records a hero group's iso deck number when editing begins, and when editing ends it asks the
 * server to change the deck only if the number differs. Each change request gets its own temporary
 * GameObject carrying this component. On success the component reads the reply, logs an error if
 * the local hero disagrees with the server, and destroys itself. On failure it resends the same
 * values after 20 seconds. Begin and End share storeDeckTable, so End is expected to follow a
 * Begin for the same hero group.
 */
using UnityEngine;
using System.Collections.Generic;


public class ISO8DeckChanger : MonoBehaviour {

    /// <summary>
    /// Holds the deck number captured by Begin for each hero group; End compares against it and
    /// then removes the entry.
    /// </summary>
    public static Dictionary<int, int> storeDeckTable = new Dictionary<int, int>();      // heroGrpoupId, isoDeckNo

    int heroGroupID;
    int isoDeckNo;
    /// <summary>
    /// The ids are kept in fields so that a retry from ChangeISODeckFail resends exactly the same
    /// values.
    /// </summary>
    void Send(int heroGroupID, int isoDeckNo)
    {
        this.heroGroupID = heroGroupID;
        this.isoDeckNo = isoDeckNo;

        Send_internal();
    }
    void Send_internal()
    {
        Global.packetTransfer.ChangeISODeck(gameObject, heroGroupID, isoDeckNo);
    }

    void ChangeISODeckOK(string text)
    {
        LitJson.JsonReader reader = new LitJson.JsonReader(text);

        // Reply values overwrite the fields; a property missing from the reply leaves the value
        // that was sent.
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyToken(reader) == false)
                continue;
            else if (JsonUtil.IsPropertyName(reader, "heroGroupID"))
                heroGroupID = JsonUtil.GetValueInt(reader);
            else if (JsonUtil.IsPropertyName(reader, "curIsoDeckNo"))
                isoDeckNo = JsonUtil.GetValueInt(reader);
        }

        MyHeroInfo hero = Global.me.GetHeroByGroupId(heroGroupID);
        // A mismatch is only logged; the local hero's deck number is not changed here.
        if (hero != null && hero.iso8DeckCurrentNo != isoDeckNo)
        {
            Debug.LogError("current iso8 deckNo:" + hero.iso8DeckCurrentNo + ", packet deckNo:" + isoDeckNo);
        }

        // 마무리짓기.
        UnityEngine.Object.Destroy(gameObject);
    }

    void ChangeISODeckFail(string error)
    {
        // Every failure schedules one more attempt with the stored ids, so the object lives until
        // a success reply arrives.
        Invoke("Send_internal", 20f);
    }

    // 아이소덱 변경 시작을 알림.
    public static void Begin(int heroGroupId, int isoDeckNo)
    {
        // A second Begin before End replaces the baseline, so End compares against the latest
        // Begin.
        if (storeDeckTable.ContainsKey(heroGroupId) == true)
            storeDeckTable[heroGroupId] = isoDeckNo;
        else
            storeDeckTable.Add(heroGroupId, isoDeckNo);
    }
    // 아이소덱 종료를 알림.
    public static void End(int heroGroupId, int isoDeckNo)
    {
        // 변경해야할 아이소덱을 변경한경우 결과를 서버에 알림.
        bool toChange = false;

        // Example: after Begin(5, 1), End(5, 2) gives toChange true and calls Change(5, 2), while
        // End(5, 1) sends nothing. With no Begin entry, only an error is logged and Remove does
        // nothing.
        if (storeDeckTable.ContainsKey(heroGroupId) == true)
            toChange = storeDeckTable[heroGroupId] != isoDeckNo;
        else
            Debug.LogError("not exist table heroGroupId:" + heroGroupId + ", isoDeckNo:" + isoDeckNo);

        if (toChange == true)
            ISO8DeckChanger.Change(heroGroupId, isoDeckNo);

        // 테이블에서 제거.
        storeDeckTable.Remove(heroGroupId);
    }
    // 아이소덱 변경 
    public static void Change(int heroGroupID, int isoDeckNo)
    {
        // A fresh object for each call means concurrent requests never share heroGroupID or
        // isoDeckNo fields.
        var go = new GameObject(string.Format("heroGroupId:{0},isoDeckNo:{1}", heroGroupID, isoDeckNo));
        var module = go.AddComponent<ISO8DeckChanger>();
        module.Send(heroGroupID, isoDeckNo);
    }
}
