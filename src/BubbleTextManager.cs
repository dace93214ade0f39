/*
 * Shows speech bubbles over AI characters in the HUD and keeps a list of reusable BubbleText
 * objects keyed by speaker. ShowBubbleText picks a bubble in this order: one already bound to the
 * same speaker, then any hidden one, else a new instance from the asset bundle parented under
 * HUDRoot. It anchors the bubble, shows the text with a fresh sequence id, and when more than one
 * bubble exists, re-sorts them and reassigns depth to the visible ones. The static instance is set
 * in Awake and cleared in OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BubbleTextManager : MonoBehaviour 
{
    #region SINGLETON_PATTERN
    private static BubbleTextManager instance;
    /// <summary>
    /// Returns null before Awake runs or after OnDestroy; a second manager's Awake replaces the
    /// reference.
    /// </summary>
    public static BubbleTextManager Instance
    {
		get
        { 
			return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    #endregion

    /// <summary>
    /// Pre-incremented when handed out, so the first id is 1; ClearBubbleTextAll resets it to 0.
    /// </summary>
    private uint bubbleSequenceId = 0;
    private List<BubbleText> bubbleTextList = new List<BubbleText>();

    public uint GetNextBubbleSequenceId()
    {
        return ++bubbleSequenceId;
    }

    public void ClearBubbleTextAll()
    {
        foreach(var item in bubbleTextList)
        {
            GameObject.Destroy(item.gameObject);
        }

        bubbleTextList.Clear();
        bubbleSequenceId = 0;
    }

    /// <summary>
    /// Destroys only the first bubble whose speaker key matches; returning right after RemoveAt
    /// keeps the cached count from running past the shortened list.
    /// </summary>
    public void HideBubbleText(AI speakerAI)
    {
        string speakerKey = GetSpeakerKeyWithAI(speakerAI);
        for (int i = 0, cnt = bubbleTextList.Count; i < cnt; ++i)
        {
            if (false == bubbleTextList[i].IsEqualSpeaker(speakerKey))
                continue;

            GameObject.Destroy(bubbleTextList[i].gameObject);
            bubbleTextList.RemoveAt(i);
            return;
        }
    }
   

    /// <summary>
    /// A null or inactive speaker, or null or empty text, returns without touching any bubble.
    /// </summary>
    public void ShowBubbleText(AI _speakerAI, string _text, float _lifeTime, float _delayTime = 0f)
    {
        if (null == _speakerAI)
            return;

		if (false == _speakerAI.gameObject.activeInHierarchy) 
            return;
    
        if (string.IsNullOrEmpty(_text))
            return;

        // The anchor falls back from the HP bar pivot, to a child found by the name "head", to the
        // speaker's own transform.
        Transform targetTransform = null;

        if (_speakerAI.HpBarPivot != null)
        {
            targetTransform = _speakerAI.HpBarPivot.transform;
        }

        if (targetTransform == null)
        {
            targetTransform = _speakerAI.transform.FindByContanName("head");
        }

        if (targetTransform == null)
        {
            targetTransform = _speakerAI.transform;
        }

        // Text under 24 characters (for example 10) resizes freely; 24 or more keeps the width and
        // grows the height.
        UILabel.Overflow overflow = UILabel.Overflow.ResizeHeight;
        if (_text.Length < 24)
        {
            overflow = UILabel.Overflow.ResizeFreely;
        }

        //==================================================
        // Exist
        //==================================================
        // speakerKey
        var speakerKey = GetSpeakerKeyWithAI(_speakerAI);

        // same speaker && try again?
        bool isFind = false;
        // The same speaker's existing bubble is reused, so a new line replaces the old text
        // instead of stacking a second bubble.
        foreach (var item in bubbleTextList)
        {
            if (item.IsEqualSpeaker(speakerKey))
            {
                isFind = true;
                item.SetTargetTrasform(targetTransform);
                item.Show(_text, _lifeTime, speakerKey, _delayTime, GetNextBubbleSequenceId(), overflow);
                break;
            }
        }

        // another speaker && hide.
        if (isFind == false)
        {
            // If no bubble belongs to this speaker, a hidden bubble from any speaker is recycled
            // before a new prefab is loaded.
            foreach (var item in bubbleTextList)
            {
                if (item.IsHide())
                {
                    isFind = true;
                    item.SetTargetTrasform(targetTransform);
                    item.Show(_text, _lifeTime, speakerKey, _delayTime, GetNextBubbleSequenceId(), overflow);
                    break;
                }
            }
        }

        //==================================================
        // not exist
        //==================================================
        if (isFind == false)
        {
            GameObject prefab = AssetBundleLoader.Load<GameObject>("ui/BubbleSpeechText.prefab");
            if (null == prefab)
            {
                Debug.LogErrorPopup("[ERROR] prefab(ui/BubbleSpeechText.prefab) is NOT EXIST!", null);
                return;
            }

            var go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = HUDRoot.go.transform;

            // Only instances carrying a BubbleText component are shown and tracked in the list.
            var bubble = go.GetComponent<BubbleText>();
            if (null != bubble)
            {
                bubble.SetTargetTrasform(targetTransform);
                bubble.Show(_text, _lifeTime, speakerKey, _delayTime, GetNextBubbleSequenceId(), overflow);
                bubbleTextList.Add(bubble);
            }
        }

        //==================================================
        // Decide Priority
        //==================================================
        if (bubbleTextList.Count > 1)
        {
            // Sort order comes from SortCompareWithLifeTime. Depth starts at 20, and each visible
            // bubble's SetDepth returns the value the next one uses. Hidden bubbles get no depth.
            bubbleTextList.Sort((BubbleText lhs, BubbleText rhs) =>
            {
                return lhs.SortCompareWithLifeTime(rhs);
            });

            int depth = 20;
            foreach (var item in bubbleTextList)
            {
                if (false == item.IsHide())
                {
                    depth = item.SetDepth(depth);
                }
            }
        }
    }

    /// <summary>
    /// Builds the key from the speaker's UID and characterType; UID 7, for example, gives "7_"
    /// followed by the type.
    /// </summary>
    public static string GetSpeakerKeyWithAI(AI _ai)
    {
        return string.Format("{0}_{1}", _ai.UID, _ai.characterType);
    }

    /// <summary>
    /// Repeats the priority pass from the end of ShowBubbleText so it can be run on its own.
    /// </summary>
    public void SortBubbleTextList()
    {
        //==================================================
        // Decide Priority
        //==================================================
        if (bubbleTextList.Count > 1)
        {
            bubbleTextList.Sort((BubbleText lhs, BubbleText rhs) =>
            {
                return lhs.SortCompareWithLifeTime(rhs);
            });

            int depth = 20;
            foreach (var item in bubbleTextList)
            {
                if (false == item.IsHide())
                {
                    depth = item.SetDepth(depth);
                }
            }
        }
    }
}
