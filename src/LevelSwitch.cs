/*
 * A switch whose child sphere collider is turned off on Awake and turned back on by OpenSwitch,
 * which also plays the "open" animation and the child effect when they exist.
 */
using UnityEngine;

/// <summary>
/// 开关
/// </summary>
public class LevelSwitch : ParameterDictionary {
	
	
	private SphereCollider			curCollider;
	
	private Animation				curAnimation;
	
	private CustomEffectComponent 	effect;
	
	public LevelSwitch () {
	}
	
	private void Awake()
	{
		curCollider = gameObject.GetComponentInChildren<SphereCollider>();
		// Kept off so the switch does not trigger before it is opened.
		curCollider.enabled = false;
		
		effect = gameObject.GetComponentInChildren<CustomEffectComponent>();
		if (null != effect)
		{
			Vector3 effectPos = effect.transform.localPosition;
			effectPos.y = 0.2f;
			effect.transform.localPosition = effectPos;
		}
		
		curAnimation = gameObject.GetComponentInChildren<Animation>();
		
		if (HasValue("ground"))
		{
			// With a "ground" parameter, the switch is moved to the ground position.
			gameObject.transform.position = LevelManager.Instance.GetGroundPosition(gameObject.transform.position);
		}
				
	}
	
	private void OpenSwitch()
	{
		curCollider.enabled = true;
		
		// Checking for the clip first means a switch without an "open" animation is skipped.
		if (null != curAnimation && null != curAnimation["open"])
		{
			curAnimation.Play("open");
		}
		
		if (null != effect)
		{
			effect.Play(null);
		}
	}
}
