/*
 * Displays the average frame rate over each updateInterval, coloured red below 10, yellow below 30
 * and green otherwise.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public UILabel label;

	float accum;
	int frames;
	float timeleft;
	public float updateInterval = 0.5f;

	void Start()
	{
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// At time scale 1 and 0.02 s per frame this adds 50, so the interval's average reads 50.00
		// FPS.
		accum += TimerManager.GetTimeScale() / Time.deltaTime;
		++frames;

		if (timeleft <= 0.0)
		{
			float fps = accum / frames;
			string format = System.String.Format("{0:F2} FPS", fps);
			label.text = format;

			if (fps < 10)
				label.color = Color.red;
			else
				if (fps < 30)
					label.color = Color.yellow;
				else
					label.color = Color.green;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
