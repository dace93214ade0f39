using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static readonly float DEFAULT_MIN_DISTANCE = 5.0f;

    static float sfxVolume_ = 1.0f; // 효과음 볼륨
    static float bgmVolume_ = 1.0f; // 음악음 볼륨

    public float sfxVolume
    {
        get
        {
            return sfxVolume_;
        }
        set
        {
            sfxVolume_ = value;
            NGUITools.soundVolume = value;
        }
    }

    public float bgmVolume
    {
        get
        {
            return bgmVolume_;
        }
        set
        {
            // The stored value is the given value. The source plays at half of it.
            bgmVolume_ = value;
            AudioSource bgm = GetComponent<AudioSource>();
            if (bgm != null)
            {
                bgm.volume = value * 0.5f;
            }
        }
    }

    static AudioClip lastSfxClip_;
    static string lastSfxName_ = string.Empty;

    void OnLevelWasLoaded(int level)
    {
        // Timestamps are keyed by clip object, so they are reset on each scene load.
        audioClipTimestamp_.Clear();
    }

    struct SFXData
    {
        public string audioName;
        public float delay;
        public bool loop;
    }

    /// <summary>
    /// Each clip keeps two timestamps, so up to two plays may overlap within 0.2 seconds and a
    /// third is refused.
    /// </summary>
    Dictionary<AudioClip, KeyValuePair<float,float>> audioClipTimestamp_ = new Dictionary<AudioClip, KeyValuePair<float,float>>();

    /// <summary>
    /// Returns true and records the time if a play slot is free. Slot one (Key) is tried first,
    /// then slot two (Value). Example: plays at 0.0, 0.1 and 0.15 give true, true, false, and a
    /// play at 0.25 reuses slot one.
    /// </summary>
    bool CheckTimestamp(AudioClip audioClip)
    {
        float now = Time.realtimeSinceStartup;

        if (audioClipTimestamp_.ContainsKey(audioClip) == false)
        {
            // The first play of a clip fills slot one. Slot two starts at 0, so it counts as free
            // until realtime passes 0.2.
            audioClipTimestamp_.Add(audioClip, new KeyValuePair<float, float>(now, 0.0f));
            return true;
        }

        KeyValuePair<float, float> ts = audioClipTimestamp_[audioClip];

        // 0.2초안에 연속으로 재생하면 재생하지 않음
        if (now - ts.Key >= 0.2f)
        {
            audioClipTimestamp_[audioClip] = new KeyValuePair<float, float>(now, ts.Value);
            return true;
        }

        // 0.2초안에 연속으로 재생하면 재생하지 않음
        if (now - ts.Value >= 0.2f)
        {
            audioClipTimestamp_[audioClip] = new KeyValuePair<float, float>(ts.Key, now);
            return true;
        }

        return false;
    }

    //- AudioSource로 SFX 플레이
    public void PlaySFX(AudioSource audioSource, AudioClip audioClip, bool loop = false)
    {
        if (audioSource == null)
            return;

        if (audioClip == null)
            return;

        // check if soundVolume is zero
        if (NGUITools.soundVolume <= 0.0f)
            return;

        // Only this AudioSource overload is throttled. The AudioClip overload goes straight to
        // NGUITools.
        if (CheckTimestamp(audioClip))
        {
            audioSource.volume = NGUITools.soundVolume;

            // For a loop, audioClip is assigned to audioSource before Play().
            if (loop)
            {
                audioSource.clip = audioClip;
                audioSource.loop = true;
                audioSource.Play();
            }
            else
            {
                audioSource.PlayOneShot(audioClip);
            }
        }
    }

    //- AudioSource로 SFX 플레이
    public void PlaySFX(AudioSource audioSource, string audioName, bool loop = false)
    {
        if (audioSource == null)
            return;

        if (string.IsNullOrEmpty(audioName))
            return;

        // check if soundVolume is zero
        if (NGUITools.soundVolume <= 0.0f)
            return;

        AudioClip audioClip = AudioClipCache.GetAudioClip(audioName);

        PlaySFX(audioSource, audioClip, loop);
    }

    //- AudioSource로 SFX 플레이
    public void PlaySFX(AudioSource audioSource, bool loop = false)
    {
        if (audioSource == null)
            return;

        // check if soundVolume is zero
        if (NGUITools.soundVolume <= 0.0f)
            return;

        // The source is re-enabled here because StopSFX disables it.
        if (audioSource.enabled == false)
            audioSource.enabled = true;

        audioSource.volume = NGUITools.soundVolume;
        audioSource.loop = loop;
        audioSource.Play();
    }

    //- AudioClip으로 SFX 플레이
    public void PlaySFX(AudioClip audioClip, bool loop = false)
    {
        NGUITools.PlaySound(audioClip, loop);
    }

    //- sound/에서 사운드 이름으로 로딩후 효과음 플레이
    public void PlaySFX(string audioName, float delay = 0.0f, bool loop = false)
    {
        if (delay > 0.0f)
        {
            SFXData data = new SFXData();
            data.audioName = audioName;
            data.delay = delay;
            data.loop = loop;
            StartCoroutine(PlaySFXRoutine(data));
        }
        else
        {
            if (lastSfxName_ != audioName)
            {
                lastSfxClip_ = AudioClipCache.GetAudioClip(audioName);
                lastSfxName_ = audioName;
            }

            PlaySFX(lastSfxClip_, loop);
        }
    }

    IEnumerator PlaySFXRoutine(SFXData data)
    {
        yield return new WaitForSeconds(data.delay);
        // The delay is passed as 0 so the call plays at once instead of scheduling again.
        PlaySFX(data.audioName, 0.0f, data.loop);
    }

    //- sound/에서 사운드 이름으로 로딩후 효과음 플레이
    public void PlaySFXNextFrame(string name)
    {
        StartCoroutine(PlaySFXNextFrameRoutine(name));
    }

    IEnumerator PlaySFXNextFrameRoutine(string name)
    {
        yield return null;

        PlaySFX(name, 0.0f, false);
    }

    //- AudioSource to Stop Loop SFX
    public void StopSFX(AudioSource audioSource)
    {
        if (audioSource == null)
            return;

        // When sound is muted and the source is not playing this returns early.
        if (NGUITools.soundVolume <= 0.0f && !audioSource.isPlaying)
            return;

        if (audioSource.enabled == true)
            audioSource.enabled = false;

        audioSource.Stop();
    }


    //- 배경 음악 플레이.
    public AudioClip GetBGMAudioClip(string audioName)
    {
        var clip = AssetBundleLoader.Load<AudioClip>("sound/bgm/" + audioName);
        return clip;
    }

    public void PlayBGM(string audioName, bool loop = true, float volume = -1.0f)
    {
        // The ".wav" suffix is added here, and GetBGMAudioClip adds the "sound/bgm/" prefix.
        AudioClip clip = GetBGMAudioClip(audioName + ".wav");

        PlayBGM(clip, loop, volume);
    }

    public void PlayBGM(AudioClip audioClip, bool loop = true, float volume = -1.0f)
    {
        if (audioClip == null)
            return;

        AudioSource bgm = GetComponent<AudioSource>();
        if (bgm == null)
            bgm = this.gameObject.AddComponent<AudioSource>();

        // A repeat request for the current clip only resumes it. Loop and volume are left
        // unchanged.
        if (bgm.clip == audioClip)
        {
            if (!bgm.isPlaying)
            {
                // 이미 로딩 되어 있는 클립이면 play만
                bgm.Play();
            }
            return;
        }

        bgm.loop = loop;

        // A volume of zero or less, including the -1 default, falls back to half of bgmVolume.
        if (volume > 0.0f)
            bgm.volume = volume;
        else
            bgm.volume = bgmVolume * 0.5f;

        // 배경 음악 세팅 및 플레이
        bgm.Stop();
        bgm.clip = audioClip;
        bgm.Play();
    }

    //- 배경 음악 플레이 중지
    public void StopBGM()
    {
        AudioSource bgm = GetComponent<AudioSource>();
        if (bgm != null)
        {
            bgm.Stop();
        }
    }

    public bool IsBGMPlaying()
    {
        AudioSource bgm = GetComponent<AudioSource>();
        if (bgm != null)
        {
            return bgm.isPlaying;
        }

        return false;
    }

    //- SFX 플레이 가능 여부
    public bool EnableSFX()
    {
        return NGUITools.soundVolume > 0.0f;
    }
}
