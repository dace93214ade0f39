/*
 * Holds a progress value against a maximum plus a hot-time timer, and turns the progress into a
 * clamped whole percent, a percent string and a 0 to 1 fraction for a slider. RefreshTimer arms
 * the timer from hotTimeStart. It has to run again whenever hotTimeStart changes, because
 * IsHotTime and HotTimeRemain read only the timer. RefreshProgress pushes these values into a
 * slider and a label, and shows zero when no point is given.
 */
using UnityEngine;

public class AttainmentPoint {
	public int attainment = 0;
	public int attainmentMax = 0;
	public long hotTimeStart = 0;
	
	public TimerData hotTimer = new TimerData();		// 서버 time stamp 기준으로 설정된 타이머 데이터.
	
	public int AttainmentMax {
		get { return attainmentMax; }
	}
	
	public bool IsAttainmentMax {
		get { return attainment >= attainmentMax; }
	}
	
	public bool IsHotTime {
		get { return !hotTimer.CheckRemainTime();}
	}
	
	public int AttainmentPercent {
		get {
			// Integer division truncates: 149 of 150 gives 99, not 99.3. The clamp keeps progress
			// above the maximum at 100.
			var percent = attainment * 100 / attainmentMax;
			return Mathf.Clamp(percent, 0, 100);
		}
	}
	
	public string AttainmentPercentString {
		get {
			return string.Format("{0}%", AttainmentPercent);
		}
	}

	public float AttainmentPercentAlpha {
		get {
			// 99.9% 같은 경우 버림 사용
			return AttainmentPercent / 100f;
		}
	}
	
	public string HotTimeRemain {
		get {
			hotTimer.Elapse();
			return TimerManager.GetRemainTimeString(hotTimer.remainSecondInt, true);
		}
	}
	
	public void RefreshTimer(long now, int hotTimeLength) {
		// A hotTimeStart of 0 or less sets the end to 0. Otherwise the end is start plus length,
		// for example 1000 + 3600 = 4600.
		hotTimer.Setup(now, hotTimeStart <= 0 ? 0 : hotTimeStart + hotTimeLength, false);
	}

	public static void RefreshProgress(AttainmentPoint ap, UISlider slide, UILabel label) {
		if (slide != null) {
			if (ap != null) {
				slide.value = ap.AttainmentPercentAlpha;
			}
			else {
				slide.value = 0;
			}
		}
		
		if (label != null) {
			if (ap != null) {
				label.text = ap.AttainmentPercentString;
			}
			else {
				label.text = "0%";
			}
		}
	}
}
