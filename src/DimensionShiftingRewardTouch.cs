using UnityEngine;

//차원전이 모험 결과 > 보상 일시 정지 터치 컨트롤러
public class DimensionShiftingRewardTouch : MonoBehaviour {
    public DimensionShiftingRewardPopup popup;

    /// <summary>
    /// A tap on this area skips the reward reveal on the linked popup.
    /// </summary>
    void OnClick()
    {
        if (popup == null) { return; }

        popup.OnCancelPlayingRewardAni();
    }
}
