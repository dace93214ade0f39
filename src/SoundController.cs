/*
 * SoundData names one clip by id. SoundController plays the entries whose ids appear in a
 * comma-separated signal string, through the shared audio manager on this object's AudioSource.
 * Clips are loaded on first play or by Cache and kept until Reset. The source's pitch follows
 * time-scale change events.
 */
using UnityEngine;

[System.Serializable]
public class SoundData
{
    public string id;
    public string audioName;
    public EFFECT_PLAYTYPE playType;

    [System.NonSerialized]
    [HideInInspector]
    public AudioClip audioClip;
}

public class SoundController : MonoBehaviour
{
    public SoundData[] soundList;
    AudioSource audioSource;

    [System.NonSerialized]
    [HideInInspector]
    public EFFECT_PLAYTYPE playType = EFFECT_PLAYTYPE.ALL;

    void Start()
    {
        audioSource = this.gameObject.GetComponent<AudioSource>();
        audioSource.minDistance = AudioManager.DEFAULT_MIN_DISTANCE;

        if (true == CommonUtil.IsInLobby())
        {
            // A panLevel of 0 makes the source play as 2D sound in the lobby.
            audioSource.panLevel = 0;
        }

        Global.Event.addEventListener(CUSTOM_EVENT.TIMESCALE_CHANGED, this.gameObject, "OnTimeScaleChanged", 9999999);
    }

    public void OnSignal(string signalParam)
    {
        if (false == Global.audioMgr.EnableSFX())
        {
            return;
        }

        if (soundList.Length == 0)
        {
            return;
        }

        // 한라인에 여러 sount playForTime , . 로 나눠서 처리할수 있게함.
        string[] split = signalParam.Split(CommonUtil.split_comma, System.StringSplitOptions.RemoveEmptyEntries);
        // Every id is checked against every entry, so a repeated id plays its sound again, and
        // several entries sharing one id all play.
        for (int index = 0; index < split.Length; index++)
        { 
            for (int i = 0; i < soundList.Length; i++)
            {
                SoundData data = soundList[i];

                if (split[index] == data.id && true == CheckPlayType(data.playType))
                {
                    if (null == data.audioClip)
                    {
                        // Here the name is used as given, while Cache first passes it through
                        // GetAudioName.
                        data.audioClip = AudioClipCache.GetAudioClip(data.audioName);
                    }

                    Global.audioMgr.PlaySFX(audioSource, data.audioClip,false);
                }
            }
        }
    }

    public void OnStop()
    {
        if (null == audioSource)
        {
            return;
        }

        audioSource.Stop();
    }

    bool CheckPlayType(EFFECT_PLAYTYPE playType)
    {
        // An entry marked ALL always plays. Any other entry must equal this controller's playType,
        // so with the default ALL only ALL entries play.
        if (playType == EFFECT_PLAYTYPE.ALL)
        {
            return true; ;
        }

        return(this.playType == playType);
    }

    void OnTimeScaleChanged(CustomEventObj e)
    {
        audioSource.pitch = (float)e.arguments["pitch"];
    }

    public void Cache()
    {
        for (int i = 0; i < soundList.Length; i++)
        {
            if (null == soundList[i].audioClip)
            {
                soundList[i].audioClip = AudioClipCache.GetAudioClip(this.GetAudioName(soundList[i].audioName));
            }

        }
    }

    public void Reset()
    {
        for (int i = 0; i < soundList.Length; i++)
        {
            soundList[i].audioClip = null;
        }
    }

    string GetAudioName(string audioName)
    {
        // Random.Range with integer bounds excludes the upper one. The first pattern gives
        // suffixes -01 to -04, the second -01 to -06.
        if (audioName.Contains("vil_die_female"))
        {
            return "vil_die_female-0" + UnityEngine.Random.Range(1, 5);
        }

        if (audioName.Contains("vil_die_male"))
        {
            return "vil_die_male-0" + UnityEngine.Random.Range(1, 7);
        }

        return audioName;
    }
}
