/*
 * Gauge for a special-mission chapter's attainment. SetData resolves the stage's chapter and shows
 * one of two things. During hot time it shows a countdown, refreshed every second through Invoke.
 * Otherwise it shows the progress bar, which Update tweens from the previous ratio to the current
 * percent over INCREASE_TIME seconds. The SPECIALMISSION_CHANGED event reruns SetData with the
 * stored stage id.
 */
using UnityEngine;

public class SpecialMissionAttainment : MonoBehaviour
{
    public GameObject progress = null;// 달성율 값
    public GameObject hotTime = null;// HOT TIME
    public UILabel percent = null;
    public UISlider slider = null;
    public UILabel increasePoint = null;// 증가량 표시
    public UILabel remainLabel = null;

    float from = 0f;// 이전 달성률
    float to = 0f; // 목표 달성률
    float t = 0f; // 보간 t
    AttainmentPoint data = null;
    readonly float INCREASE_TIME = 5f;// 연속 전투 증가 시간
    int stageId_ = 0;
    void Start()
    {
        Global.Event.addEventListener(CUSTOM_EVENT.SPECIALMISSION_CHANGED, gameObject, "ChangedSpecialmission", 9999999);
    }
    public void SetData(int _stageId)
    {
        stageId_ = _stageId;
        StageData stageData = Global.db.GetStageData(_stageId, false);
        // Stages that are not special missions, and chapters without attainment data, hide the
        // whole widget.
        if (null == stageData || stageData.stageType != STAGE_TYPE.SpecialMission)
        {
            gameObject.SetActive(false);
            return;
        }

        data = Global.me.specialMission.GetAttainmentByChapter(stageData.chapter);
        if (null == data)
        {
            gameObject.SetActive(false);
            return;
        }
        
        gameObject.SetActive(true);
        progress.SetActive(false);
        hotTime.SetActive(false);
        if (data.IsHotTime)
        {
            hotTime.SetActive(true);
            UpdateTime();
        }
        else
        {
            progress.SetActive(true);
            // Example: FromAttainment 30 of AttainmentMax 120 gives from 0.25, and
            // AttainmentPercent 40 gives to 0.4. Both values are clamped to 0..1.
            from = (float)Global.me.specialMission.FromAttainment / (float)data.AttainmentMax;
            from = Mathf.Clamp(from, 0f, 1f);
            to = data.AttainmentPercent * 0.01f;
            to = Mathf.Clamp(to, 0f, 1f);
            // Resetting t restarts the tween each time SetData runs, including after the change
            // event.
            t = 0f;

            // The "+N" label shows only for a positive gain; attainment 45 from 30 reads "+15".
            int inc = data.attainment - Global.me.specialMission.FromAttainment;
            increasePoint.gameObject.SetActive(inc > 0);
            if (increasePoint.gameObject.activeSelf)
            {
                increasePoint.text = string.Format("+{0}", inc);
            }

            UpdateGage();
        }
    }
    void UpdateTime()
    {
        // Cancelling first keeps only one pending call when SetData runs again during hot time.
        CancelInvoke("UpdateTime");

        if (data.IsHotTime)
        {
            remainLabel.text = string.Format(Localization.Get("SPECIALMISSION_05"), data.HotTimeRemain);
            Invoke("UpdateTime", 1f);
        }
        else
        {
            remainLabel.text = string.Empty;
        }
    }
    void UpdateGage()
    {

        // 퍼센트 표시
        float val = Mathf.Lerp(from, to, t);
        slider.value = val;
        // Rounded up, so 0.401 shows 41%.
        int per = Mathf.CeilToInt(val * 100);
        percent.text = string.Format("{0}%", per);
    }
    void Update()
    {
        // In hot-time mode the progress object is inactive, so no tween runs.
        if(false == progress.activeSelf)
        {
            return;
        }

        // 증가량 보간
        if (t < 1f)
        {
            // After INCREASE_TIME seconds of frames, t reaches 1 and the gauge stops updating.
            t += Time.deltaTime / INCREASE_TIME;
            t = Mathf.Clamp(t, 0f, 1f);
            UpdateGage();
        }
    }
    void ChangedSpecialmission(CustomEventObj obj)
    {
        SetData(stageId_);
    }
}
