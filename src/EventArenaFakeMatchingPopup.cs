/*
 * Simulates a matchmaking wait. It shows the matching view, switches to the start view after a
 * random one to four seconds, then closes one second later.
 */
using System;
using UnityEngine;

public class EventArenaFakeMatchingPopup : AbstractPopupUI<EventArenaFakeMatchingPopup>
{
    public GameObject matchingRoot;
    public GameObject startRoot;

    public static void Show(GameObject eventListener = null, string methodName = "")
    {
        instance.Show_(eventListener, methodName);
    }

    void Show_(GameObject eventListener, string methodName)
    {
        base.OnShow(eventListener, methodName);

        matchingRoot.SetActive(true);
        startRoot.SetActive(false);

        // 실제 상대방을 찾지 않기 때문에 잠시 Fake처리함
        Invoke("FakeStartNotify", UnityEngine.Random.Range(1f, 4f));
    }

    void FakeStartNotify()
    {
        matchingRoot.SetActive(false);
        startRoot.SetActive(true);
        Invoke("OnClose", 1f);
    }
}
