/*
 * Shows info messages one at a time on a single label, taking them from a queue. The push methods
 * add normal or countdown entries, and Update calls LoadNextMessage every frame. A new entry is
 * taken from the head of the queue only while the box is hidden and the load interval has passed.
 * A display coroutine plays the exit animation, hides the root and clears currentMsgData, which
 * lets the next entry load.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class InGameInfoMessageBox : MonoBehaviour
{
    /// <summary>
    /// For NORMAL, time is the display duration; for COUNTDOWN it is the countdown length.
    /// pushedTime is the real time the entry was queued.
    /// </summary>
    public class MessageData
    {
        public bool isNormal => type == MESSAGE_TYPE.NORMAL;
        public bool isCountDown => type == MESSAGE_TYPE.COUNTDOWN;

        public MESSAGE_TYPE type;
        public string msg;
        public float time;
        public int tag;
        public float pushedTime;
    }

    public enum MESSAGE_TYPE
    {
        NONE,
        NORMAL,
        COUNTDOWN,
    }

    public GameObject rootGameObject;
    public UILabel msgLabel;

    /// <summary>
    /// Set when an entry loads and cleared only by HideMessage or the end of a display coroutine,
    /// so IsEmpty stays false until then.
    /// </summary>
    MessageData currentMsgData = null;

    List<MessageData> mMsgQueue = new List<MessageData>();

    /// <summary>
    /// Starts at 0, so the first push loads at once; each load moves it loadNextInterval real-time
    /// seconds ahead.
    /// </summary>
    double mNextLoadTime = 0;
    public double loadNextInterval = 1.0f;

    string mCacheString = null;
    float mCacheTime = 0;

    public bool IsEmpty()
    {
        return currentMsgData == null && mMsgQueue.Count == 0;
    }

    public void PushNormalMessage(string msg, float time, int tag)
    {
        var data = new MessageData();
        data.type = MESSAGE_TYPE.NORMAL;
        data.msg = msg;
        data.time = time;
        data.tag = tag;
        data.pushedTime = Time.realtimeSinceStartup;

        mMsgQueue.Add(data);
    }

    public void PushCountDownMessage(string msg, float countDownTime, int tag)
    {
        var data = new MessageData();
        data.type = MESSAGE_TYPE.COUNTDOWN;
        data.msg = msg;
        data.time = countDownTime;
        data.tag = tag;
        data.pushedTime = Time.realtimeSinceStartup;

        mMsgQueue.Add(data);
    }

    void Update()
    {
        LoadNextMessage();
    }

    /// <summary>
    /// Hides only the message on screen, and only if its tag matches; queued entries with that tag
    /// still show later.
    /// </summary>
    public void HideMessage(int tag)
    {
        if (currentMsgData != null && currentMsgData.tag == tag)
        {
            StopCoroutine("UpdateCountDownMessage");
            StopCoroutine("EndShowingNormalMessage");

            rootGameObject.SetActive(false);
            currentMsgData = null;
        }
    }

    void ShowNormalMessage(string msg, float time)
    {
        //VILLAGE로 돌아갔다가 다시 BOSS로 왔을때 이전의 ShowingNormalMessage 코루틴을 제거한다.
        StopCoroutine("EndShowingNormalMessage");
        if (msgLabel != null && rootGameObject != null)
        {
            msgLabel.text = msg;
            mCacheString = msg;
            mCacheTime = time;
            rootGameObject.SetActive(true);

            StartCoroutine("EndShowingNormalMessage", time);
        }
    }

    public void SetInfoText(string msg)
    {
        if (msgLabel != null)
        {
            msgLabel.text = msg;
        }
    }    

    IEnumerator EndShowingNormalMessage(float time)
    {
        if (msgLabel != null && rootGameObject != null)
        {
            yield return new WaitForSeconds(time);
            CommonUtil.PlayAnimationInChildrenWithName(this.rootGameObject, "InfoTextBoxOut", true);
            yield return new WaitForSeconds(0.5f);
            rootGameObject.SetActive(false);
            currentMsgData = null;
        }
    }

    /// <summary>
    /// The count shown is the ceiling plus one, never below 1: 2.3 gives 4, while 0 and -3 both
    /// give 1.
    /// </summary>
    int CountDownTime(float countTime)
    {
        return Mathf.Max(1, Mathf.CeilToInt(countTime) + 1);
    }

    void ShowCountDownMessage(string msg, float countTime)
    {
        // The 999-second duration lets the countdown coroutine, not the normal timer, close the
        // box.
        ShowNormalMessage(string.Format(msg, CountDownTime(countTime)), 999f);

        // Overwrites what ShowNormalMessage cached, so the coroutine reformats the raw template
        // instead of the already formatted text.
        mCacheString = msg;
        mCacheTime = countTime;

        StopCoroutine("UpdateCountDownMessage");
        StartCoroutine("UpdateCountDownMessage");
    }

    IEnumerator UpdateCountDownMessage()
    {
        if (msgLabel != null && rootGameObject != null)
        {
            var w = new WaitForSeconds(1.0f);
            // Each pass subtracts one second and relabels before waiting, so a countdown starting
            // at 3.0 shows 3, 2, 1 a second apart before the exit animation plays. A start of 0 or
            // less goes straight to the exit animation.
            while (mCacheTime > 0)
            {
                mCacheTime -= 1;

                if (rootGameObject.activeSelf)
                {
                    msgLabel.text = string.Format(mCacheString, CountDownTime(mCacheTime));
                }
                else
                {
                    // The root goes inactive when HideMessage runs, and HideMessage has already
                    // cleared currentMsgData.
                    yield break;
                }

                yield return w;
            }

            CommonUtil.PlayAnimationInChildrenWithName(this.rootGameObject, "InfoTextBoxOut", true);
            yield return new WaitForSeconds(0.5f);
            rootGameObject.SetActive(false);
            currentMsgData = null;
        }
    }

    bool IsDisplaying()
    {
        if (rootGameObject != null)
        {
            return rootGameObject.activeSelf;
        }

        return false;
    }

    void LoadNextMessage()
    {
        if (IsDisplaying())
            return;

        if (mMsgQueue.Count == 0)
            return;

        var time = Time.realtimeSinceStartup;
        if (mNextLoadTime < time)
        {
            mNextLoadTime = time + loadNextInterval;
            currentMsgData = mMsgQueue[0];

            if (currentMsgData.isNormal)
            {
                ShowNormalMessage(currentMsgData.msg, currentMsgData.time);
            }
            else if (currentMsgData.isCountDown)
            {
                // Subtracts the time spent waiting in the queue, so a 10-second countdown loaded 4
                // seconds after its push starts from 6.
                var time2 = currentMsgData.time - (Time.realtimeSinceStartup - currentMsgData.pushedTime);
                ShowCountDownMessage(currentMsgData.msg, time2);
            }
            mMsgQueue.RemoveAt(0);
        }
    }
}
