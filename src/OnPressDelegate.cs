/*
 * Repeats onPress while the button is held. The first call on press plays a click sound. After
 * delay seconds, silent calls follow every interval seconds. Once eventCount reaches
 * accelationCount, each tick calls twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnPressDelegate : MonoBehaviour 
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	
	public float interval = 0.05f;
	public float delay = 0.8f;
	public int accelationCount = 20;
	
	private bool isPressing = false;
	private bool locked = false;
	private float elasped = 0;
	private int eventCount = 0;
	
	void OnDisable()
	{
		elasped = 0;
		isPressing = false;
	}
	
	void OnPress(bool pressed)
	{
		isPressing = pressed;
		
		locked = pressed;

		if(isPressing && onPress != null)
			Execute();

		eventCount = 0;
		elasped = 0;
	}
	
	void Update()
	{
		if(isPressing)
		{
			elasped += Time.deltaTime;
			
			if(locked && delay <= elasped)
			{
				locked = false;
				elasped = 0;
			}
			
			if(locked)
				return;
			
			// The while loop makes up for frames longer than interval, giving one tick per
			// interval that has passed.
			while(elasped >= interval)
			{
				if(onPress != null)
				{
					if(eventCount >= accelationCount)
					{
						Execute(false);
					}

					Execute(false);	
				}
				elasped -= interval;
			}
		}
	}

	void Awake()
	{
		UIButton btn = gameObject.GetComponent<UIButton>();
		if(btn != null)
		{
			// The button's own sound is skipped because Execute plays ui_click.
			btn.skipPlaySound = true;
		}
	}

	void Execute(bool playSound=true)
	{
		if(onPress != null)
			EventDelegate.Execute(onPress);
		
		if(playSound)
			Global.audioMgr.PlaySFX("ui_click");
		
		eventCount++;
	}
}
