/*
 * Runs a dissolve-style hero transition: after Play, a coroutine waits one second, starts the
 * three effects and hides the hero's particles and plain meshes. It then swaps every skinned mesh
 * material for the shared cutoff material and raises its "_Cutout" value over fadeOutTime. After
 * delayTime it lowers the value again over fadeInTime, puts the saved materials back, shows the
 * hidden objects and calls the parent panel's ShowResult. Stop can break in at any point and undo
 * the material swap and the hiding, so Play always calls it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroResultEvolutionEffect : MonoBehaviour {
	public CustomEffectComponent fxStart;
	public CustomEffectComponent fxEnd;
	public CustomEffectComponent fxSuccess;
	public Material cutoff;
	public float cutoffNoise = 2.0f;
	public Color cutoffColor = Color.black;
	public float fadeOutTime = 3.0f;
	public float fadeInTime = 3.0f;
	public float delayTime = 0.0f;
	
	/// <summary>
	/// Bounds of the "_Cutout" value fed to the cutoff material; both fades interpolate between
	/// them.
	/// </summary>
	private readonly float cutout_min = 0.2f;
	private readonly float cutout_max = 1.0f;
	/// <summary>
	/// Seconds into the current fade, shared by both coroutines; it is reset between them and by
	/// Stop.
	/// </summary>
	private float elapsed = 0.0f;
	
	/// <summary>
	/// One saved material array per swapped renderer, in the same order as swappedRenderers_,
	/// because RestoreMaterials pairs them by index.
	/// </summary>
	List<Material[]> oldMaterialList_ = new List<Material[]>();
	/// <summary>
	/// Tagged objects this component deactivated, kept so they can be reactivated later;
	/// deactivated objects cannot be found again by tag.
	/// </summary>
	List<GameObject> hiddenObjectList_ = new List<GameObject>();
	
	HeroResultEvolution parentPanel;
	/// <summary>
	/// Holds the fade-out coroutine and later the fade-in coroutine, so Stop can halt whichever one
	/// is running.
	/// </summary>
	Coroutine playCuffOffFxCoroutine;
	SkinnedMeshRenderer[] swappedRenderers_;
	
	void Awake() {
		// Hidden until Play activates it.
		gameObject.SetActive(false);
	}
	
	public void Play(HeroResultEvolution parentPanel, GameObject hero) {
		this.parentPanel = parentPanel;
		
		// Undoes any run still in progress, so its renderers get their saved materials back before
		// new ones are recorded.
		Stop();
		fxStart.Stop();
		fxEnd.Stop();
		fxSuccess.Stop();
		
		// Activation has to come before StartCoroutine, because a coroutine cannot be started on
		// an inactive object.
		gameObject.SetActive(true);
		
		playCuffOffFxCoroutine = StartCoroutine( PlayCutoffFx(hero) );
	}
	
	public void Stop() {
		if( playCuffOffFxCoroutine != null ) {
			StopCoroutine( playCuffOffFxCoroutine );
		}
		playCuffOffFxCoroutine = null;
		elapsed = 0.0f;
		if( oldMaterialList_.Count > 0 && swappedRenderers_ != null ) {
			RestoreMaterials(swappedRenderers_);
		}
		if( hiddenObjectList_.Count > 0 ) {
			ShowRemoveInEvolution( true );
		}
	}
	
	void Start () {
		// Sets up the shared cutoff material once; "_Cutout" starts at 0.
		cutoff.SetFloat("_Cutout", 0.0f );
		cutoff.SetFloat("_Noise_detail", cutoffNoise);
		cutoff.SetColor("_FX_Color", cutoffColor);
	}

	IEnumerator PlayCutoffFx(GameObject hero) {
		yield return new WaitForSeconds(1f);
		fxStart.Play();
		fxSuccess.Play();
		fxEnd.Play();
		
		oldMaterialList_.Clear();
		ParticleSystem[] renderers_particleSys = hero.GetComponentsInChildren<ParticleSystem>(true);
		for(int i = 0;i < renderers_particleSys.Length;++i)
			renderers_particleSys[i].Stop();
			
		ParticleRenderer[] renderers_particleRenderers = hero.GetComponentsInChildren<ParticleRenderer>(true);
		for(int i = 0;i < renderers_particleRenderers.Length;++i)
			renderers_particleRenderers[i].enabled = false;
		
		MeshRenderer[] meshRenderers = hero.GetComponentsInChildren<MeshRenderer>(true);
		for(int i = 0;i < meshRenderers.Length;++i)
			meshRenderers[i].enabled = false;
		
		SkinnedMeshRenderer[] renderers = hero.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		swappedRenderers_ = renderers;
		int numRenderer = renderers.Length;
		for (int i = 0; i < numRenderer ; ++i)
		{
			SkinnedMeshRenderer renderer = renderers[i];
			Material[] materials = renderer.materials;
			// The saved array has to be read before the slots are overwritten, because
			// RestoreMaterials reads it back.
			oldMaterialList_.Add(renderer.materials);
			for (int k = 0; k < materials.Length; ++k)
			{
				Texture mainTexture = materials[k].mainTexture;
				// Without a main texture, "_Diffuse" and then "_Tex_Diffuse" are tried, so the
				// cutoff material still shows the hero's texture.
				if (!mainTexture && materials[k].HasProperty("_Diffuse"))
					mainTexture = materials[k].GetTexture("_Diffuse");
				if (!mainTexture && materials[k].HasProperty("_Tex_Diffuse"))
					mainTexture = materials[k].GetTexture("_Tex_Diffuse");
				materials[k] = cutoff;
				materials[k].SetTexture( "_Diffuse" , mainTexture );
			}
			renderer.materials = materials;
		}
		
		ShowRemoveInEvolution( false );
		
		float oldTime = Time.time;
		while(true) {
			elapsed += Time.time - oldTime;
			oldTime = Time.time;
			// With fadeOutTime 3 and elapsed 1.5, ratio is 0.5 and "_Cutout" becomes Lerp(0.2, 1,
			// 0.5) = 0.6; once ratio passes 1 the value is clamped to cutout_max and the loop
			// ends.
			float ratio = elapsed / fadeOutTime;
			if( ratio > 1f ) {
				for (int i = 0; i < numRenderer ; ++i)
				{
					Material[] materials = renderers[i].materials;
					for (int k = 0; k < materials.Length; ++k)
					{
						materials[k].SetFloat("_Cutout", cutout_max );
					}
					renderers[i].materials = materials;
				}
				break;
			}
			else {
				for (int i = 0; i < numRenderer ; ++i)
				{
					Material[] materials = renderers[i].materials;
					for (int k = 0; k < materials.Length; ++k)
					{
						materials[k].SetFloat("_Cutout", Mathf.Lerp(cutout_min,cutout_max,ratio) );
					}
					renderers[i].materials = materials;
				}
			}
			
			yield return new WaitForSeconds(0.01f);
		}
		
		yield return new WaitForSeconds( delayTime );
		
		// Resetting elapsed makes the fade-in start from ratio 1, and storing the new coroutine
		// lets Stop reach it.
		elapsed = 0f;
		playCuffOffFxCoroutine = StartCoroutine(FadeIn(renderers));
		for(int i = 0;i < renderers_particleRenderers.Length;++i)
			renderers_particleRenderers[i].enabled = true;
		for(int i = 0;i < renderers_particleSys.Length;++i)
			renderers_particleSys[i].Play();
		for(int i = 0;i < meshRenderers.Length;++i)
			meshRenderers[i].enabled = true;
	}
	
	IEnumerator FadeIn(SkinnedMeshRenderer[] renderers) {
		float oldTime = Time.time;
		while(true) {
			elapsed += Time.time - oldTime;
			oldTime = Time.time;
			// The ratio falls from 1; with fadeInTime 3 the loop ends once elapsed passes 2.4,
			// when ratio drops below 0.2.
			float ratio = 1f - elapsed / fadeInTime;
			if( ratio < cutout_min ) {
				break;
			}
			else {
				int numRenderer = renderers.Length;
				for (int i = 0; i < numRenderer ; ++i)
				{
					Material[] materials = renderers[i].materials;
					for (int k = 0; k < materials.Length; ++k)
					{
						materials[k].SetFloat("_Cutout", Mathf.Lerp(cutout_min,cutout_max,ratio) );
					}
					renderers[i].materials = materials;
				}
			}
			
			yield return new WaitForSeconds(0.01f);
		}
		
		RestoreMaterials(renderers);
		
		ShowRemoveInEvolution( true );
		
		parentPanel.ShowResult();
	}
	
	void RestoreMaterials(SkinnedMeshRenderer[] renderers) {
		int count = renderers.Length;
		for (int i = 0; i < count ; ++i)
		{
			SkinnedMeshRenderer renderer = renderers[i];
			renderer.materials = oldMaterialList_[i];
		}
		oldMaterialList_.Clear();
	}
	
	/// <summary>
	/// With false, this deactivates every active object tagged RemoveInEvolution and remembers it;
	/// with true, it reactivates only the remembered objects and clears the list.
	/// </summary>
	void ShowRemoveInEvolution( bool bShow ) {
		
		GameObject[] objs;
		if(!bShow)
			objs = GameObject.FindGameObjectsWithTag( Tag.RemoveInEvolution );
		else
			objs = hiddenObjectList_.ToArray();
		
		for (int i = 0; i < objs.Length; ++i)
		{
			objs[i].SetActive( bShow );
		}
		hiddenObjectList_.Clear();
		
		if( !bShow ) {
			hiddenObjectList_.AddRange( objs );
		}
	}
}
