/*
 * Plays an animation, a sound and an effect when the active hero enters this trigger while control
 * is enabled. Awake takes the first CustomEffectComponent and PlaySFX found among the direct
 * children and turns off their autoplay so they wait for the trigger. If LevelManager lists this
 * object's name, Awake instead disables the box collider and stops there. Entry schedules
 * PlayAnimation after delay and sets playing, which this class never clears, so the trigger fires
 * at most once. HideRoutine then fades the meshes out and disables the object.
 */
using System.Collections;
using UnityEngine;

public class ObjectAnimationTrigger : ParameterDictionary {
	public Animation anim;
	public string aniName;
	public float delay;
	public bool hideIfAnimationEnd; // 애니메이션이 끝나면 게임오브젝트를 끄는가
	
	private PlaySFX sound;
	private CustomEffectComponent effect;
	private bool playing;
	private AnimationState animState;
	
	private void OnTriggerEnter(Collider other) {
		if (!playing) {
			if (other.gameObject == LevelManager.Instance.GetActiveHeroObject()) {
				if (!LevelManager.Instance.isControlEnabled()) {
					return;
				}
				Invoke("PlayAnimation", delay);
				playing = true;
			}
		}		
	}
	
	private void OnTriggerStay(Collider other) {
		// Re-checking on stay lets a hero who is already inside fire the trigger once control
		// becomes enabled.
		OnTriggerEnter(other);
	}
	
	private void PlayAnimation() {
		if (anim != null && !string.IsNullOrEmpty(aniName)) {
			animState = anim[aniName];
			
			if (animState != null) {
				anim.gameObject.SetActive(true);		
				anim.Play(aniName);
				// 사라지기
				if (hideIfAnimationEnd) {
					StartCoroutine(HideRoutine(animState.length));	
				}			
				
				if (sound != null) {
					sound.Play();	
				}
				
				if (effect != null) {
					effect.Play();	
					// When an effect exists, this returns before the deactivation step below.
					return;			
				}	
			}
		}
		
		// 애니가 없이 스킬이펙트 월드에 추가해서 발동시키는 개체라면 사라지지 말아야함
		if(hideIfAnimationEnd == false)
		{
			// Reached when nothing played or there is no effect. With hideIfAnimationEnd true, the
			// object is left to HideRoutine instead.
			gameObject.SetActive(false);
		}
	}
	
	private void Awake() {
		if (LevelManager.Instance && LevelManager.Instance.IsTriggerColliderDisable(this.name))
		{
			BoxCollider parentCol = GetComponent<BoxCollider>();
			if(parentCol)
			{
				parentCol.enabled = false;
			}
			return;
		}
		for (int i = 0, cnt = transform.childCount; i < cnt; i++) {
			GameObject child = transform.GetChild(i).gameObject;
			if (effect == null) {
				effect = child.GetComponent<CustomEffectComponent>();	
			}
			
			if (sound == null) {
				sound = child.GetComponent<PlaySFX>();	
			}
		}
		
		// 트리거가 발동됐을 때부터 효과가 나타나도록
		if (effect != null) {
			effect.autoPlay = false;	
		}
		if (sound != null) {
			sound.autoPlay = false;	
		}
	}
	
	// 효과가 사라지는 연출
	private IEnumerator HideRoutine(float delay) {
		GameObject obj = anim.gameObject;
		CommonUtil.DisableShadow(obj);
		MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>(true);
		int rendererCount = renderers.Length;
		
		// 불빛 과다노출 제어
		for (int i = 0; i < rendererCount; i++) {
			MeshRenderer renderer = renderers[i];
			if (renderer == null || renderer.material == null) {
				continue;	
			}
			
			// Intensity is set to zero before waiting out the animation's length.
			renderer.material.SetFloat("_Intensity", 0f);
		}
		
		yield return new WaitForSeconds(delay);
		
		float delta = 0f;
		// delta rises by 2 per second, so alpha goes from 1 to 0 in about half a second before the
		// object is disabled.
		while (delta < 1f) {
			for (int i = 0; i < rendererCount; i++) {
				MeshRenderer renderer = renderers[i];
				if (renderer == null || renderer.material == null) {
					continue;	
				}
				
				renderer.material.SetFloat("_Alpha", 1 - delta);
			}
			delta += Time.deltaTime * 2f;
			yield return 0;
		}
		
		gameObject.SetActive(false);		
	}
}
