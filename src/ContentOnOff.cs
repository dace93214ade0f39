using UnityEngine;


/// <summary>
/// <para>기능별 On/Off 설정</para>
/// <para>1. ProudNetClientSmartTcp - DEFINE USE_PROUDNET</para>
/// <para>2. PromotionView - SHOW_PROMOTIONVIEW</para>
/// <para>3. AppsFlyer, TapJoy, kochava report - KOCHAVA, APPSFLYER, TAPJOY ON/OFF</para>
/// <para>4. LocalPushNotification ON/OFF</para>
/// <para>5. Google Video Recording ON/OFF</para>
/// <para>6. Chat On/Off</para>
/// <para>7. 빌런 시즈 멀티 모드 On/Off</para>
/// <para>8. 연합 On/Off</para>
/// <para>9. 상세 에러 메시지 (재시도, 복구 불가, 복구 완료) 표시</para>
/// <para>10. RECYCLE_MODEL_DATA - 모델 데이타 재사용 여부. 94툴에 문제 발생. 큰 성능 이슈도 없는 것으로 파악되어 안쓰는 쪽으로</para>
/// <para>11. LEGACY_ANIMATION_CLIP_EVENT - AnimationSignalManager에 문제 발생 시 예비용으로 켜둠</para>
/// <para>12. DISCONNECT_CHAT_AT_BACKGROUND - 백그라운드 전환 시 채팅 접속 끊음</para>
/// </summary>
[System.Serializable]
public class ContentOnOff
{
    [Tooltip("Kochava Report On/Off")]
    public bool KOCHAVA;

    [Tooltip("설정창에 \"커뮤니티 버튼\" 출력")]
    public bool COMMUNITY_BTN = true;

    /// <summary>
    /// Per the tooltip, this must be off on the review server.
    /// </summary>
    [Tooltip("lorrelix 프로모션 웹뷰 출력 (검수 서버에서는 반드시 꺼야함!!!!)")]
    public bool SHOW_PROMOTIONVIEW = true;

    /// <summary>
    /// Per the tooltip, this is only for temporary use when there are ProudNet problems.
    /// </summary>
    [Tooltip("ProudNet On/off (ProudNet 문제가 발생할 때만 임시 사용)")]
    public bool USE_PROUDNET = true;

    [Tooltip("에너지 충전 Local Push 활성화")]
    public bool NOTI_ENERGY = true;

    [Tooltip("무료 차원 상자 Local Push 활성화")]
    public bool NOTI_FREE = true;

    [Tooltip("빌런 시즈 초기화 Local Push 활성화")]
    public bool NOTI_VILLAIN_SIEGE = true;

    [Tooltip("타임 라인 배틀 초기화 Local Push 활성화")]
    public bool NOTI_TIMELINE_BATTLE = true;

    [Tooltip("무료 에너지 상자 Local Push 활성화")]
    public bool NOTI_FREE_ENERGY = true;


    [Tooltip("구글 비디오 레코딩 On/Off")]
    public bool GOOGLE_VIDEO_RECORDING;

    [Tooltip("채팅 On/Off")]
    public bool CHAT = true;

    [Tooltip("빌런시즈 멀티 On/Off")]
    public bool CHAOTIC_MULTI = true;

    [Tooltip("연합 메뉴 On/Off")]
    public bool ALLIANCE = true;

    [Tooltip("쉴드 연구소 On/Off")]
    public bool SHIELDLAB = true;

    [Tooltip("NMSS 사용")]
    public bool NMSS_USE = true;

    [Tooltip("상세 에러 메시지 사용")]
    public bool DETAIL_ERROR_MSG = true;


    [Tooltip("IAP 상품 통화 표기")]
    public bool SHOW_IAP_CURRENCY = true;

    [Tooltip("모델 데이타 재사용 On/Off (현재 큰 성능 향상이 없어 Off 처리)")]
    public bool RECYCLE_MODEL_DATA;

    /// <summary>
    /// Per the tooltip, turn on only if AnimationSignalManager has a problem.
    /// </summary>
    [Tooltip("기존 애니메이션 클립 이벤트로 Signal을 처리함 (AnimationSignalManager에 문제가 있을 경우에만 On 해볼것)")]
    public bool LEGACY_ANIMATION_CLIP_EVENT;

    [Tooltip("실시간 1vs1 PVP 활성화")]
    public bool REALTIME_1VS1_PVP;

    [Tooltip("실시간 배틀월드에서 클라이언트 핑 체크 사용 여부")]
    public bool REALTIME_BATTLE_WORLD_CHECK_PING;

    [Tooltip("백그라운드 전환 시 채팅 접속 끊음")]
    public bool DISCONNECT_CHAT_AT_BACKGROUND;

    [Tooltip("응용보 Refresh Token Update")]
    public bool MSDK_REFRESH_TOKEN = true;
}
