/*
 * Animates a progress bar and percentage label from a start value toward a target, possibly across
 * several index steps that each fill the bar once. Show stores the indices, values and optional
 * callbacks and starts ShowPointRoutine, which updates once per frame. While curIdx is below
 * destIdx, each step fills the bar from curValue to maxValue. It then raises the index, calls
 * OnIncreaseIndex, resets curValue to 0 and asks getMaxValueDelegate for the next maximum. After
 * that the bar fills from curValue to destValue and the routine finishes; reaching maxIdx during
 * the steps also finishes it, calling OnEndProgress, hiding the progress particle, stopping the
 * loop sound and clearing IsPlaying.
 */
using UnityEngine;
using System.Collections;

public class ProgressAnimation : MonoBehaviour {
	public UIProgressBar spritePercent = null;
	public UILabel lbPercent = null;
	public AudioSource audioCountLoop;

	public delegate void IncreaseIndex(int curIdx);
	public delegate int GetMaxValue(int param1);
	public delegate void EndProgress();

	private IncreaseIndex		OnIncreaseIndex = null;
	private GetMaxValue			getMaxValueDelegate = null;
	private EndProgress			OnEndProgress = null;

	public GameObject progressParticle = null;
	public GameObject increaseParticle = null;

	/// <summary>
	/// curIdx advances one step at a time toward destIdx and is capped by maxIdx; the values share
	/// units with maxValue, which is a full bar for the current step.
	/// </summary>
	private int curIdx = 0;
	private int destIdx = 0;
	private int maxIdx = 0;
	private int curValue = 0;
	private int destValue = 0;
	private int maxValue = 0;

	private bool isPlaying = false;
	public bool IsPlaying
	{
		get { return isPlaying; }
	}

	private bool isDecimal = false;
	public void Show(int initIdx, int destIdx, int maxIdx, int initValue, int destValue, int initMaxValue, IncreaseIndex OnIncreaseIndex, GetMaxValue getMaxValueDelegate, EndProgress OnEndProgress, bool bDecimal = false) 
	{
		// Falls back to a UIProgressBar on the same GameObject when none is assigned.
		if (spritePercent == null)
		{
			spritePercent = GetComponent<UIProgressBar>();
		}
		this.curIdx = initIdx;
		this.destIdx = destIdx;
		this.maxIdx = maxIdx;
		this.curValue = initValue;
		this.destValue = destValue;
		this.maxValue = initMaxValue;
		
		this.OnIncreaseIndex = OnIncreaseIndex;
		this.getMaxValueDelegate = getMaxValueDelegate;
        this.OnEndProgress = OnEndProgress;
        isDecimal = bDecimal;

		StartCoroutine("ShowPointRoutine");
	}

	IEnumerator ShowPointRoutine() 
	{
        isPlaying = true;

        if (audioCountLoop)
        {
            Global.audioMgr.PlaySFX(audioCountLoop, true);
        }

        if (progressParticle)
        {
            progressParticle.SetActive(true);
        }
		
		// t advances at half of deltaTime, so each step and the final fill take about two seconds.
		// Example: initIdx 2, destIdx 3, initValue 40, maxValue 100, destValue 30 and a next
		// maximum of 200: the bar goes from 0.4 to 1.0, then curIdx becomes 3 and the bar goes
		// from 0 to 30/200 = 0.15, showing 15%.
		float t = 0f;
		while( true ) 
		{
			t += Time.deltaTime * 0.5f;
			if (this.curIdx < this.destIdx)
			{
				float exp = Mathf.Lerp(this.curValue, this.maxValue, t);
				
				float percent = exp / this.maxValue;
				
				if ( spritePercent )
					spritePercent.value = percent;

				if ( lbPercent )
                {
                    if (isDecimal)
                    {
                        lbPercent.text = string.Format("{0}%", CommonUtil.GetStaticDecimalPoint(CommonUtil.FloorToFloat(percent * 100f, 1), 1));
                    }
                    else
                    {
                        // Flooring shows 100% only when percent reaches exactly 1.
                        int nPercent = (int)Mathf.Floor(percent * 100);
                        lbPercent.text = string.Format("{0}%", nPercent);
                    }					
				}
				
				// Groups as (bar present and full) or t reached 1, so without a bar only elapsed
				// time ends a step.
				if( spritePercent != null && spritePercent.value >= 1f || t >= 1f)
				{
					if (increaseParticle)
                    {
						// Turning the object off and on again re-enables it, so its effect starts
						// over on each step.
						increaseParticle.SetActive(false);
						increaseParticle.SetActive(true);
					}

                    if (progressParticle)
                    {
                        progressParticle.SetActive(false);
                        progressParticle.SetActive(true);
                    }

                    this.curIdx = this.curIdx + 1;
					if (OnIncreaseIndex != null)
					{
						OnIncreaseIndex(this.curIdx);
					}

                    // The next step starts from an empty bar; without getMaxValueDelegate it keeps
                    // the previous maximum.
                    this.curValue = 0;

                    if (getMaxValueDelegate != null)
                    {
                        this.maxValue = getMaxValueDelegate(this.curIdx);
                    }
                    
					t = 0f;
					
					// maxIdx caps the steps: the routine ends here and skips the final destValue
					// fill.
					if (this.curIdx >= this.maxIdx)
					{
						if (OnEndProgress != null)
						{
							OnEndProgress();
						}

                        if (progressParticle)
                        {
                            progressParticle.SetActive(false);
                        }

                        if (audioCountLoop)
                        {
                            audioCountLoop.Stop();
                            audioCountLoop.enabled = false;
                        }

                        isPlaying = false;

                        yield break;
					}
				}
			}
			else 
			{
				
				float exp = Mathf.Lerp(this.curValue, this.destValue, t);
				float percent = exp / this.maxValue;

				if ( spritePercent )
					spritePercent.value = percent;

				if ( lbPercent )
                {
                    if (isDecimal)
                    {
                        lbPercent.text = string.Format("{0}%", CommonUtil.GetStaticDecimalPoint(CommonUtil.FloorToFloat(percent * 100f, 1), 1));
                    }
                    else
                    {
                        int nPercent = (int)Mathf.Floor(percent * 100);
                        lbPercent.text = string.Format("{0}%", nPercent);
                    }
				}
				
				// If curValue already meets destValue, this is true on the first frame.
				if (exp >= this.destValue || t >= 1f)
				{
					// Snaps the bar to the exact final ratio, since the last frame's lerp may stop
					// short of it.
					float resultExp = ((float)this.destValue / (float)this.maxValue);
					if ( spritePercent )
						spritePercent.value = resultExp;

					if (lbPercent)
					{
                        if (isDecimal)
                        {
                            lbPercent.text = string.Format("{0}%", CommonUtil.GetStaticDecimalPoint(CommonUtil.FloorToFloat(percent * 100f, 1), 1));
                        }
                        else
                        {
                            int nPercent = (int)Mathf.Floor(resultExp * 100);
                            lbPercent.text = string.Format("{0}%", nPercent);
                        }
					}

					if (OnEndProgress != null)
					{
						OnEndProgress();
					}

                    if (progressParticle)
                    {
                        progressParticle.SetActive(false);
                    }

                    if (audioCountLoop)
                    {
                        audioCountLoop.Stop();
                        audioCountLoop.enabled = false;
                    }

                    isPlaying = false;

                    yield break;
				}
			}
			
			yield return 0;
		}

    }
	
}
