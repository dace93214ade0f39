/*
 * Counts consecutive kills and shows a combo counter. Each OnDie restarts a ComboTime countdown
 * and adds a kill. From the second kill on, ShowCount raises the displayed number by one every
 * updateCountTime seconds until it reaches the kill count minus one. Update runs the countdown
 * only while control is enabled, and ResetCombo clears everything when it expires.
 */
using UnityEngine;
using System.Collections;
using guid = System.Int64;

public class ChainKill : MonoBehaviour
{
	private static ChainKill instance;
	
	public GameObject obj;
	public UILabel lbCount;

	//콤보 유지시간
	public float time = 3.0f;

	//콤보 숫자 갱신 시간
	public float updateCountTime = 0.2f;
	
	// 콤보를 유지시키는 시간
	private float ComboTime;
	//현재 킬수 (람보)
	private int ChainDeadCount;

	private int ChainComboCount;

	// reset 전까지 남은 시간
	private float RemainTime;
	
	private bool bUpdateCount;
	
	private Animation aniCombo;
	
	public static ChainKill Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		instance		= this;
		
		aniCombo		= GetComponentInChildren<Animation>();
		
		if(obj)
			obj.SetActive(false);

		ComboTime = time;
	}
	
	void OnDestory()
	{
		instance		= null;
	}
	
	
	public void OnDie()
	{
		RemainTime = ComboTime;
		
		ChainDeadCount++;
		
		if (Global.TestPlayer.IsTestPlayerForEditor &&
			Global.TestPlayer.isUIVisible == false)
			return;
		
		// Example: the second kill starts the coroutine, which shows 1 and stops because 1 >= 2-1;
		// a third kill starts it again and it shows 2.
		if (ChainDeadCount > 1 && !bUpdateCount)
		{
			StartCoroutine("ShowCount");
		}
	}

	void Update()
	{
		if (ChainDeadCount == 0)
			return;

		if (LevelManager.Instance == null) return;
		if (!LevelManager.Instance.isControlEnabled()) return;

		RemainTime -= Time.deltaTime;
			

		if( RemainTime < 0.0f )
		{
			ResetCombo();
		}
	}
	
	
	/// <summary>
	/// Later kills that arrive during the wait extend the loop instead of starting a second
	/// coroutine, because bUpdateCount stays true until the loop ends.
	/// </summary>
	System.Collections.IEnumerator ShowCount()
	{
		WaitForSeconds w = new WaitForSeconds(updateCountTime);

		bUpdateCount = true;
		
		while(true)
		{
			ChainComboCount++;
			
			if(obj)
			{
				obj.SetActive(false);
				obj.SetActive(true);
			}
			
			if(lbCount)
			{
				lbCount.text = ChainComboCount.ToString();
			}
			
			if(aniCombo)
			{
				if(ChainComboCount > 1)
					aniCombo.Play("ChainKills_combo");
				else
					aniCombo.Play("ChainKills_start");
			}
			
			yield return w;
			
			if(ChainComboCount >= ChainDeadCount -1 )
			{
				bUpdateCount = false;
				break;
			}
		}
	}
	
	void ResetCombo()
	{
		if(obj)
			obj.SetActive(false);
		
		StopCoroutine("ShowCount");
		bUpdateCount = false;	
		
		ChainDeadCount = 0;
		ChainComboCount = 0;
	}

	void OnDisable()
	{
		if(obj)
			obj.SetActive(false);
		
		StopCoroutine("ShowCount");
		bUpdateCount = false;

		// The stopped coroutine is skipped ahead: the displayed count jumps to kills minus one, so
		// the next ShowCount continues from the right value.
		ChainComboCount = Mathf.Max(0, ChainDeadCount - 1);
	}
}
