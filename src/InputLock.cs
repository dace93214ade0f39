/*
 * Temporarily blocks input by disabling enabled UIButton, Collider2D and Collider components. It
 * works under the objects given to Add or, if none were added, under every root object, and leaves
 * alone any object passed to the exclude methods. Lock records what it disabled in lockList.
 * UnLock re-enables those objects and then empties all three lists, so includes and excludes must
 * be added again before each Lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputLock : MonoBehaviour
{
    private bool isLock;
    private List<GameObject> includeList = new List<GameObject>();
    private List<GameObject> excludeList = new List<GameObject>();
    private List<GameObject> lockList = new List<GameObject>();

    public bool IsLock()
    {
        return isLock;
    }

    public void Add(GameObject obj)
    {
        includeList.Add(obj);
    }

    public void AddExclude(GameObject[] objList)
    {
        excludeList.AddRange(objList);
    }

    public void AddExcludeRecurese(GameObject obj)
    {
        excludeList.AddRange(GetRecureseObject(obj));
    }

    /// <summary>
    /// Returns the object itself plus every object in its hierarchy that carries a Collider2D or
    /// Collider; an object can appear more than once, which only repeats entries in excludeList.
    /// </summary>
    public GameObject[] GetRecureseObject(GameObject obj)
    {
        var result = new List<GameObject>();
        result.Add(obj);
        var C2DList = obj.GetComponentsInChildren<Collider2D>();
        var CList = obj.GetComponentsInChildren<Collider>();
        foreach (var c2d in C2DList)
            result.Add(c2d.gameObject);
        foreach (var c in CList)
            result.Add(c.gameObject);
        return result.ToArray();
    }

    public void Lock()
    {
        isLock = true;
        if (includeList.Count > 0)
        {
            foreach (var obj in includeList)
                Lock(obj);
        }
        else
        {
            // Takes the active GameObjects and keeps those without a parent, so each hierarchy is
            // walked once from its root.
            var rootObjs = FindObjectsOfType(typeof(GameObject));
            foreach (var obj in rootObjs)
            {
                if (((GameObject)obj).transform.parent == null)
                    Lock((GameObject)obj);
            }
        }
    }

    void Lock(GameObject obj)
    {
        Collider2D[] C2DList = obj.GetComponentsInChildren<Collider2D>();
        Collider[] CList = obj.GetComponentsInChildren<Collider>();
        UIButton[] UIList = obj.GetComponentsInChildren<UIButton>();

        foreach (var ui in UIList)
        {
            // Components that are already disabled are skipped, so UnLock never enables something
            // that was off before Lock.
            if (ui.isEnabled && !excludeList.Contains(ui.gameObject))
            {
                lockList.Add(ui.gameObject);
                ui.isEnabled = false;
            }
        }
        foreach (var c2d in C2DList)
        {
            if (c2d.enabled && !excludeList.Contains(c2d.gameObject))
            {
                lockList.Add(c2d.gameObject);
                c2d.enabled = false;
            }
        }
        foreach (var c in CList)
        {
            if (c.enabled && !excludeList.Contains(c.gameObject))
            {
                lockList.Add(c.gameObject);
                c.enabled = false;
            }
        }
    }

    public void UnLock()
    {
        if (!IsLock())
            return;
        foreach (var obj in lockList)
        {
            // Entries destroyed while locked compare equal to null and are skipped.
            if (obj == null) continue;

            var c2d = obj.GetComponent<Collider2D>();
            var c = obj.GetComponent<Collider>();
            var ui = obj.GetComponent<UIButton>();

            // Each entry gets one component re-enabled, chosen in the order UIButton, Collider2D,
            // Collider.
            if (ui != null) ui.isEnabled = true;
            else if (c2d != null) c2d.enabled = true;
            else if (c != null) c.enabled = true;
        }
        lockList.Clear();
        excludeList.Clear();
        includeList.Clear();
        isLock = false;
    }
}
