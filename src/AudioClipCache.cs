using System.Collections.Generic;
using UnityEngine;

public class AudioClipCache : SingletonMono_DestoryType<AudioClipCache>
{
    private Dictionary<string, AudioClip> audioCache_ = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Loads on first request and caches by name, so later calls for the same name never reach the
    /// loader again. A failed load caches null too, and that null is returned for the name until
    /// Clear.
    /// </summary>
    public static AudioClip GetAudioClip(string audioName)
    {
        // 캐시에 없으면 로드해서 캐시에 추가
        if (Instance.audioCache_.ContainsKey(audioName) == false)
        {
            var audioClip = AssetBundleLoader.Load<AudioClip>("sound/" + audioName + ".wav");
            Instance.audioCache_[audioName] = audioClip;
        }

        // 캐시된 AudioClip 리턴
        return Instance.audioCache_[audioName];
    }

    /// <summary>
    /// 사운드 캐시를 지우고 캐시하던 사운드들을 해제 시킴.
    /// </summary>
    public static void Clear()
    {
        // The check keeps Clear from creating an instance during teardown only to empty it.
        if (HasInstance())
            Instance.ClearCache();
    }

    /// <summary>
    /// 사운드 캐시를 지우고 캐시하던 사운드들을 해제 시킴.
    /// </summary>
    public void ClearCache()
    {
        // Only drops the references held here. Clips already handed out stay valid wherever they
        // are still held.
        audioCache_.Clear();
    }
}
