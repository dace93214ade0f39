/*
 * String-keyed event bus in which each listener is a GameObject plus a method name.
 * addEventListener creates the event type's list on first use and adds each GameObject once, keyed
 * by its instance ID and kept sorted by ascending listen order; dispatchEvent walks that list and
 * delivers the CustomEvent through SendMessage. The CUSTOM_EVENT overloads use the enum member's
 * name as the event type. Entries for destroyed GameObjects stay until a level load with auto
 * clean-up, and quitting clears everything.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// name holds the listener's instance ID as text and is what add and remove compare; the large
/// default order sorts unordered listeners last.
/// </summary>
internal class EventListener {
    public string                               name;
    public GameObject                           listener;
    public string                               function;
    public int                                  listenOrder = 9999999;
}

public class CustomEvent {
    public string type {
        get {
            return this._type;
        }

        set {
            this._type = value;
        }
    }

    public Hashtable arguments {
        get {
            return this._arguments;
        }

        set {
            this._arguments = value;
        }
    }

    private string                          _type;
    /// <summary>
    /// Payload for listeners; each event starts with its own empty table.
    /// </summary>
    private Hashtable                       _arguments      = new Hashtable();

    public CustomEvent(String eventType = "") {
        this._type = eventType;
    }

    /// <summary>
    /// Stores the decimal text of the number, so 5 becomes "5", not a CUSTOM_EVENT member name as
    /// produced by the enum overloads.
    /// </summary>
    public CustomEvent(int eventType) {
        this._type = eventType.ToString();
    }
}



public class EventManager : MonoBehaviour {
    public bool                                 allowWarningOutputs;
    public bool                                 allowDebugOutputs;
    public bool                                 allowAutoCleanUp        = true;

    private Dictionary<string, List<EventListener> >
                                                _listeners              =
        new Dictionary<string, List<EventListener> >();

    // scene event callbacks
    void Awake(){
    }


	void OnApplicationQuit() {
		_listeners.Clear();
	}
    
    /// <summary>
    /// Unity's null check is true for destroyed GameObjects; the index only advances when nothing
    /// was removed, so no entry is skipped. Event type keys stay even when their lists become
    /// empty.
    /// </summary>
    void OnLevelWasLoaded() {
        if( allowAutoCleanUp ) {
            List<EventListener>     lists;

            foreach( var keyval in _listeners ) {
                int                 i;

                lists       = keyval.Value;

                for( i=0; i<lists.Count; ) {
                    if( lists[i].listener == null ) {
                        // if object is not existed anymore, remove it
                        lists.RemoveAt( i );
                    } else {
                        ++i;
                    }
                }
            }
        }
    }


    // event add/remove
    public bool addEventListener(string eventType, GameObject listener, string function, int listenerOrder = 9999999) {
        if(listener == null || eventType == null) {
            if( allowWarningOutputs ) {
            }

            return              false;
        }

        // record event type [key]
        recordEvent( eventType );

        // record listener info
        return              recordListener(eventType, listener, function, listenerOrder);
    }

    public bool addEventListener(CUSTOM_EVENT customEvent, GameObject listener, string function, int listenerOrder = 9999999)
    {
        return              addEventListener(customEvent.ToString(), listener, function, listenerOrder);
    }




    /// <summary>
    /// Only the first entry with the listener's instance ID is removed; since recordListener
    /// refuses duplicates there is at most one per event type. Returns false when the type was
    /// never registered.
    /// </summary>
    public bool removeEventListener(string eventType, GameObject listener) {
        if( checkForEvent( eventType ) == false ) {
            return              false;
        }

        List<EventListener>     eventListener               = _listeners[eventType];

        for( int i=0; i<eventListener.Count; ++i ) {
            if( eventListener[i].name == listener.GetInstanceID().ToString() ) {
                eventListener.RemoveAt(i);

                return      true;
            }
        }

        return              false;
    }

    public bool removeEventListener(CUSTOM_EVENT customEvent, GameObject listener)
    {
        return              removeEventListener(customEvent.ToString(), listener);
    }

    public void removeAllEventListeners(GameObject listener) {
        List<EventListener> lists;

        foreach( var item in _listeners ) {
            int             i;

            lists           = item.Value;

            for( i=0; i<lists.Count; ) {
                // Entries whose GameObject was destroyed are left in place here and only go on
                // level load.
                if( lists[i].listener != null ) {
                    if( lists[i].name == listener.GetInstanceID().ToString() ) {
                        lists.RemoveAt(i);
                        continue;
                    }
                }

                ++i;
            }
        }
    }



    // event dispatch
    public bool dispatchEvent(CustomEvent evt) {
        string      eventType       = evt.type;

        if( checkForEvent(eventType) == false ) {
			if( allowWarningOutputs ) {
            }
            return              false;
        }

        List<EventListener>     list        = _listeners[evt.type];

        if( allowDebugOutputs ) {
        }

        for (int i = 0; i < list.Count; i++)
        {
            var tempListener = list[i];

            // Destroyed GameObjects, ones whose own active flag is off, and entries with no
            // function name are skipped; activeSelf ignores parents, so a child under an inactive
            // parent still receives the event.
            if( tempListener.listener != null && tempListener.listener.activeSelf && !string.IsNullOrEmpty(tempListener.function) )
            {
                try {
                    // SendMessage calls the named method on every script of the GameObject, and
                    // DontRequireReceiver avoids an error when none has it; caught exceptions are
                    // logged so later listeners still get the event.
                    tempListener.listener.SendMessage(tempListener.function, evt, SendMessageOptions.DontRequireReceiver);
                } catch(Exception ex) {
					Debug.LogException(ex);
				}
            }
        }

        // The result is false whether or not any listener received the event.
        return                  false;
    }



    private void Setup() {}

    // check


    private bool checkForEvent(string eventType) {
        if( _listeners.ContainsKey( eventType ) ) {
            return              true;
        }

        return              false;
    }

    // record
    private bool recordEvent(string eventType) {
        // Creates the empty list only once per event type.
        if( checkForEvent( eventType ) == false ) {
            _listeners.Add(eventType, new List<EventListener>());
        }

        return              true;
    }

    // remove
    private bool deleteEvent(string eventType) {
        if( checkForEvent( eventType ) == false ) {
            return              false;
        }

        _listeners.Remove(eventType);

        return              true;
    }

    /// <summary>
    /// Matching ignores the function name, and an unknown event type gets an empty list as a side
    /// effect.
    /// </summary>
    private bool checkForListener(string eventType, GameObject listener) {
        if( checkForEvent( eventType ) == false ) {
            recordEvent( eventType );
        }

        List<EventListener> eventListener       = this._listeners[eventType];

        for( int i=0; i<eventListener.Count; ++i ) {
            if( eventListener[i].name == listener.GetInstanceID().ToString() ) {
                return      true;
            }
        }

        return              false;
    }

    private bool recordListener(string eventType, GameObject listener, string function, int listenerOrder) {
        // A GameObject already registered for this type is rejected with false; its function and
        // order are not updated.
        if( checkForListener(eventType, listener) == false ) {

            List<EventListener>     eventListener   = this._listeners[ eventType ];
            EventListener           evtListener     = new EventListener();

            evtListener.name        = listener.GetInstanceID().ToString();
            evtListener.listener    = listener;
            evtListener.function    = function;
            evtListener.listenOrder = listenerOrder;

            eventListener.Add( evtListener );

            // order by listening priority

            eventListener.Sort( delegate( EventListener lhs, EventListener rhs)
                    {
                        // Ascending order, so orders 5, 0 and 9999999 are called as 0, 5, 9999999;
                        // List.Sort is unstable, so listeners with equal order can change places
                        // on each insert.
                        if(lhs.listenOrder > rhs.listenOrder)
                            return 1;
                        else if(lhs.listenOrder < rhs.listenOrder)
                            return -1;
                        else
                            return 0;
                    }
                );

            return              true;
        }

        if( allowWarningOutputs ) {
        }

        return              false;
    }
}
