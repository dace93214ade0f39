/*
 * Shows the titles of displayable server events in a lobby widget, hiding the title area when none
 * remain. The list is rebuilt on Start, on each enable, and whenever SERVER_EVENT_UPDATED fires,
 * which calls UpdateUI by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyBaseEvent : MonoBehaviour
{
    public GameObject uiRoot;

    public UISprite icon;
    public FlowLabel title;
    GameObject titleRoot;

    List<ServerEvent> eventList = new List<ServerEvent>();

    bool isStart = true;
    public float loopDelay = 3f;

    void Awake()
    {
        // Cached here so UpdateUI, which OnEnable may run before Start, can toggle the label's
        // parent.
        titleRoot = title.transform.parent.gameObject;
    }
    void Start()
    {
        isStart = true;
        UpdateUI();

        Global.Event.addEventListener(CUSTOM_EVENT.SERVER_EVENT_UPDATED, gameObject, "UpdateUI",9999999);
    }

    void OnEnable()
    {
        if (isStart == true)
            UpdateUI();
    }

    void UpdateUI()
    {
        eventList.Clear();
        eventList.AddRange(Global.me.serverEventManager.GetAllServerList());
        // Drops events flagged not displayable before the count decides visibility.
        eventList.RemoveAll((e) => !e.isDisplayable);

        uiRoot.SetActive(true);
        titleRoot.SetActive(eventList.Count > 0);

        if (titleRoot.activeSelf)
        {
            List<string> titles = new List<string>();

            for (int i = 0; i < eventList.Count; i++)
            {
                titles.Add(eventList[i].title);
            }

            title.SetText(titles);
        }
    }

    public void OnClickEvent()
    {
        Global.GetPrefab<EventPopup>().Show();
    }
}
