/*
 * Builds, for one animation, a list of key frames, each holding the signals to fire at one moment.
 * Init must run first to create the list. AddKeyFrame is then called per signal record: it turns
 * the record's comma-separated frame numbers into times, and CreateKeyFrame reuses any key frame
 * already at the same time. Frames are appended in creation order, so Sort is needed afterwards to
 * put them in time order. Skill records whose parameter parses as a number also add a later
 * SkillEnd key frame.
 */
using System;
using System.Collections.Generic;

public class AnimationSignalTrack
{
    public string aniName;
    public List<KeyFrame> keyFrameList;

    public class KeyFrame
    {
        public List<Signal> signalList;
        /// <summary>
        /// Time in seconds, set only by Init; used for sorting and for exact-match merging in
        /// GetKeyFrame.
        /// </summary>
        private float eventTime;

        public float EventTime
        {
            get { return eventTime; }
        }

        /// <summary>
        /// Also creates signalList, so AddData must not be called before Init.
        /// </summary>
        public void Init(float _eventTime)
        {
            eventTime = _eventTime;
            signalList = new List<Signal>();
        }

        public void AddData(Signal data)
        {
            signalList.Add(data);
        }

        public static Signal MakeSignal(SIGNAL_TYPE _type, SIGNAL_SKILLSTEP _step, string _stringParams)
        {
            return new Signal()
            {
                signalType = _type,
                signalStep = _step,
                stringParam = _stringParams
            };
        }

        public class Signal
        {
            public SIGNAL_TYPE signalType;
            public SIGNAL_SKILLSTEP signalStep;
            public string stringParam;
        }
    }

    public void Init(string _aniName)
    {
        aniName = _aniName;
        // Replaces any earlier list, so calling Init again drops all key frames added so far.
        keyFrameList = new List<KeyFrame>();
    }

    public void AddKeyFrame(AnimationSignalData _signalData, string _resName)
    {
        string[] split = _signalData.signalFrames.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
        // Parameter lists are split on the first frame that needs them and reused for the rest of
        // the loop.
        string[] split2 = null;
        string[] split3 = null;
        var signalStep = SIGNAL_SKILLSTEP.FirstAndLast;
        // Every signal string starts with the resource name and a comma.
        string resNamePrefix = _resName + ",";
        
        for(int i = 0, frameCount = split.Length; i < frameCount; i++)
        {
            // The frame number is divided by 30 to get the time, e.g. "45" gives 1.5.
            // Convert.ToSingle throws on a non-numeric entry.
            float eventTime = System.Convert.ToSingle(split[i]) / 30.0f;
            var keyFrame = CreateKeyFrame(eventTime);

            string signalParamString;

            if (_signalData.signalParam.Length > 0)
            {
                if (split2 == null)
                    split2 = _signalData.signalParam.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
                    
                if (split3 == null)
                    split3 = _signalData.signalParam2.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
    
                // GetParameter is given both raw strings, their split forms and the frame index i,
                // so each frame can get its own parameter.
                signalParamString = resNamePrefix + AnimationSignalUtil.GetParameter(_signalData.signalParam, _signalData.signalParam2, split2, split3, i);
            }
            else
            {
                signalParamString = resNamePrefix + _signalData.aniName;
            }
            
            // The last-frame test comes before the first-frame test, so three frames give First,
            // Middle, Last, two frames give First, Last, and one frame gives FirstAndLast.
            if(frameCount <= 1)
                signalStep = SIGNAL_SKILLSTEP.FirstAndLast;
            else if (i == frameCount - 1)
                signalStep = SIGNAL_SKILLSTEP.Last;
            else if(i == 0)
                signalStep = SIGNAL_SKILLSTEP.First;
            else
                signalStep = SIGNAL_SKILLSTEP.Middle;

            
            var signal = KeyFrame.MakeSignal(_signalData.signalType, signalStep, signalParamString);
            keyFrame.AddData(signal);

            //스킬 에니메이션의 경우에는 캔슬 시간을 넣는다.
            if (_signalData.signalType == SIGNAL_TYPE.Skill && !string.IsNullOrEmpty(_signalData.signalParam))
            {
                float cancelTime;
                // The whole signalParam must parse as one number, e.g. frame "30" with param "15"
                // puts SkillEnd at 1.0 + 0.5 = 1.5 seconds.
                if (float.TryParse(_signalData.signalParam, out cancelTime))
                {
                    float cancelEventTime = eventTime + cancelTime / 30.0f;
                    string cancelResName = resNamePrefix + _signalData.aniName;
                                
                    var cancelKeyFrame = CreateKeyFrame(cancelEventTime);
                    
                    var cancelSignal = KeyFrame.MakeSignal(SIGNAL_TYPE.SkillEnd, SIGNAL_SKILLSTEP.Last, cancelResName);                            
                    cancelKeyFrame.AddData(cancelSignal);
                }
                else
                {
                    // On a parse failure only the error is logged; the Skill signal itself was
                    // already added above.
                    Debug.LogError((string.Format("Error : AnimationController skill signal param error. ani={0}, param={1}", _signalData.aniName, _signalData.signalParam)), LogFilter.SYSTEM);
                }
            }
        }
    }

    public void Sort()
    {
        // Orders by ascending time; CreateKeyFrame never creates two frames with the same time, so
        // ties do not arise.
        keyFrameList.Sort(delegate (KeyFrame lhs, KeyFrame rhs)
        {
            if (lhs.EventTime < rhs.EventTime) return -1;
            if (lhs.EventTime > rhs.EventTime) return 1;

            return 0;
        });
    }

    private KeyFrame CreateKeyFrame(float _eventTime)
    {
        var keyFrame = GetKeyFrame(_eventTime);
        
        if (keyFrame == null)
        {
            keyFrame = new KeyFrame();
            keyFrame.Init(_eventTime);
            keyFrameList.Add(keyFrame);
        }
        
        return keyFrame;
    }

    private KeyFrame GetKeyFrame(float _eventTime)
    {
        for (int i = 0; i < keyFrameList.Count; i++)
        {
            // Exact float equality: only times computed to the identical value share a key frame.
            if (keyFrameList[i].EventTime == _eventTime)
            {
                return keyFrameList[i];
            }
        }

        return null;
    }
}
