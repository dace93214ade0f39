/*
 * Decides whether a hit effect is drawn, thinning out repeated hit effects from one hitter when
 * the quality option is not high. Awake and the quality-changed event both run HitLimiter.Setup,
 * which picks the per-hitter limit from the current quality. IsShowHitEffect lets everything
 * through on high quality or when the global limit switch is 0, and otherwise asks HitLimiter,
 * which counts hits per hitter UID within one hit-info sequence id.
 */
using UnityEngine;
using System.Collections.Generic;


// 퀄리티 옵션을 낮음으로 설정할 경우, 이펙트 수를 줄여 성능을 개선한다.
public class EffectLimitByQualityOption : MonoBehaviour {

	private HitLimiter hitEffectLimiter = new HitLimiter();
	public HitLimiter HitEffectLimiter {
		get { return hitEffectLimiter; }
	}

	void Awake()
	{
		HitEffectLimiter.Setup();
	}
	
	void Start () {
		// Order 0 places this listener ahead of listeners registered with the default order.
		Global.Event.addEventListener(CUSTOM_EVENT.OPTION_QUALITY_CHANGED, gameObject, "OnQualityChanged", 0);
	}

	void OnDisable()
	{
		if(Global.isQuit) {
			return;
		}

		Global.Event.removeEventListener(CUSTOM_EVENT.OPTION_QUALITY_CHANGED, gameObject);
	}

	void OnQualityChanged(CustomEventObj obj)
	{
		HitEffectLimiter.Setup();
	}

	public bool IsShowHitEffect(AI hitterAI, AI targetAI, int _hitInfoSequenceId)
	{
		if(ConfigUI.IsHighQuality) {
			return true;
		}
		if(Global.constant.IsUse_hiteffectLimit==0)
		{
			return true;
		}

		if(HitEffectLimiter.IsShowHitEffect(hitterAI, targetAI, _hitInfoSequenceId)) {
			return true;
		}

		return false;
	}
#region HitLimiter
	
	public class HitLimiter {
		public class Data {
			public int count;
			public int hitInfoSequenceId = -1;

			public void Reset(int _hitInfoSequenceId)
			{
				hitInfoSequenceId = _hitInfoSequenceId;
				count = 0;
			}
		}

		/// <summary>
		/// The starting 5 is replaced by Setup in Awake: 0 on low quality, which hides every
		/// limited effect before any counting, and 3 otherwise.
		/// </summary>
		private int limitCount = 5;
		private Dictionary<int, Data> dicData = new Dictionary<int, Data>();

		
		public Data AddCount(AI hitterAI, int _hitInfoSequenceId){

			if(hitterAI == null) {
				return null;
			}

			Data data = null;

			int aiUid = hitterAI.UID;

			// Dictionary 에 Key 가 없다면 추가한다. 
			if(dicData.ContainsKey(aiUid)==false)
			{

				data = new Data();
				data.hitInfoSequenceId = _hitInfoSequenceId;
				data.count = 1;

				// Add data;
				dicData.Add(aiUid, data);

				return data;
			}

			data = dicData[aiUid];			
			if(data != null) {
				
				// hitInfo 가 다르면 리셋해준다.
				if(data.hitInfoSequenceId != _hitInfoSequenceId) {
					data.Reset(_hitInfoSequenceId);
				}

				data.count++;
			}

			return data;
		}

		public bool IsShowHitEffect(AI hitterAI, AI targetAI, int _hitInfoSequenceId) {

			// Null or mob hitters, boss targets, and hits on the hitter's own current target are
			// never limited and are not counted.
			if(hitterAI == null || hitterAI.IsMob()) {
				return true;
			}

			if(targetAI != null)
			{
				if(targetAI.IsBoss()) {
					return true;
				}
				if(hitterAI.targetObject.Equals(targetAI)) {
					return true;
				}
			}

			if(limitCount <= 0) {
				return false;
			}

			Data data = AddCount(hitterAI, _hitInfoSequenceId);
			// With limit 3, one hitter's counts in one sequence go 1, 2, 3, so the first two
			// effects show and later ones are hidden until the sequence id changes, which resets
			// the count to 0 before the increment.
			if(data != null && data.count >= limitCount) {
					return false;
			}

			return true;
		}

		public void Setup()
		{
			if(ConfigUI.IsLowQuality) {
				limitCount = 0;
			} else {
				limitCount = 3;
			}

		}
	}
#endregion
	
	
}
