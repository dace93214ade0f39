/*
 * Shows or hides the event arena marker on two update events and by polling once a second. A click
 * opens the match-select popup when more than one event is open, otherwise tries to enter and
 * switches scene.
 */
using UnityEngine;
using System.Collections;

public class EventArenaButton : MonoBehaviour
{
    public GameObject activeObject = null;
    /// <summary>
    /// Unity stops coroutines when the object is disabled and calls OnEnable before Start, so this
    /// flag lets OnEnable restart polling only after Start has run.
    /// </summary>
    bool isStart = false;

    void Start()
    {
        Global.Event.addEventListener(CUSTOM_EVENT.EVENT_ARENA_UPDATED, gameObject, "Refresh");
        Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "Refresh");

        isStart = true;

        StartCoroutine("UpdateRefresh");
    }

    IEnumerator UpdateRefresh()
    {
        WaitForSeconds w = new WaitForSeconds(1f);

        while (true)
        {
            Refresh();

            yield return w;
        }
    }

    void OnEnable()
    {
        if(isStart == true)
        {
            StartCoroutine("UpdateRefresh");
        }
    }

    void Refresh()
    {
        activeObject.SetActive(Global.me.eventArena.IsOpenEvent());
    }

    public void OnClickEventArena()
    {
        int count = Global.me.eventArena.GetOpenCount();
        // With more than one open event the player picks one in the popup.
        if (count > 1)
        {
            EventArenaMatchSelectPopup.Show();
            return;
        }
        if (Global.me.eventArena.Enter() == false)
        {
            // On a failed entry the OK popup calls Refresh.
            Global.popup.ShowOk(Localization.Get("LB_W0200003"), gameObject, "Refresh");
            return;
        }

        Global.sceneMgr.SwitchScene(SCENE.EventArenaEnemyList);
    }

}
