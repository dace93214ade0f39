using UnityEngine;

public class AudioSourceWrapper : MonoBehaviour
{
    /// <summary>
    /// Name under "sound/" without extension. AudioClipCache adds ".wav".
    /// </summary>
    public string audioSourceName;  // 플레이할 AssetBundle에 보관되어 있는 AudioClip 파일명
    public bool loop;               // 루핑 여부
    public float delay;             // 시작 지연 시간

    /// <summary>
    /// 오브젝트가 활성화될 때 오디오 시작. 매 번 다시 플레이되므로 Inspector에서 작업하기 좋음
    /// </summary>
    public void OnEnable()
    {
        // Plays again on every enable, and an empty name plays nothing.
        if (!string.IsNullOrEmpty(audioSourceName))
            Global.audioMgr.PlaySFX(audioSourceName, delay, loop);
    }
}
