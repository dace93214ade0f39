/*
 * Previews a monster or hero prefab: LoadPrefab or OnEnable places it under unit, and
 * SetAniController attaches its AI prefab, nav agent, animation list and clones, then picks the
 * animation controllers. UI callbacks choose an animation, play it once or looping, or run a
 * queued playlist, while Update drives zoom, rotation and queue advance each frame. Death
 * animations on non-hero objects start a fade-out or a dissolve coroutine that swaps materials;
 * ResetCutout restores the shader before other clips play. The slider sets global time scale, and
 * the toggle switches between two controllers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneEffectTest : MonoBehaviour
{
	[HideInInspector]
	public static SceneEffectTest instance;

	public UISlider slider;
	public UIPopupList animationList;
	public UIPopupList playList;

	public Transform camTM;
	public GameObject unit;
	private GameObject targetObject;
	private GameObject[] cloneObjects;

	public UIToggle mobController;

	/// <summary>
	/// The clip chosen in animationList; Update replays it when loop is set.
	/// </summary>
	string currentAnimationName = "";
	bool playing = false;
	
	/// <summary>
	/// fadeOut chooses between the alpha fade and the cutout death; isCutout records that materials
	/// were swapped, so ResetCutout has work to do.
	/// </summary>
	bool loop = true;
	bool fadeOut = true;
	bool isCutout = false;

	float rotateY = 0;
	float zoomDelta = 0;
	
	/// <summary>
	/// Play requests are ignored until Start has run.
	/// </summary>
	bool start = false;
	/// <summary>
	/// Set while a death effect coroutine runs, so a repeated die request does not restart it.
	/// </summary>
	bool dying = false;
	
	/// <summary>
	/// Queue mode plays playList items in order, with animationQueueIndex marking the current item.
	/// </summary>
	bool animationQueue = false;
	int animationQueueIndex = 0;
	private Shader alphaShader;

	List<AnimationController> aniCtrlList = new List<AnimationController>();

	Shader AlphaShader
	{
		get
		{
			if (alphaShader == null)
				alphaShader = Shader.Find("Mobile/Diffuse Transparent");
			return alphaShader;
		}
	}
	
	/// <summary>
	/// With the toggle on and two controllers, returns the second entry, otherwise the first; it is
	/// null before any prefab is loaded.
	/// </summary>
	AnimationController AniCtrl
	{
		get
		{
			int count = aniCtrlList.Count;
			if (mobController.value == true && count == 2)
				return aniCtrlList[1];
			
			if (count > 0)
				return aniCtrlList[0];
			
			return null;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		start = true;
	}
	
	void Update()
	{
		// Each scroll step moves the camera one unit along its local z.
		if (Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			zoomDelta -= 1;
			camTM.SetLocalPositionZ(zoomDelta);
		}
		else if (Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			zoomDelta += 1;
			camTM.SetLocalPositionZ(zoomDelta);
		}
		
		if (targetObject != null && Input.GetMouseButton(0))
		{
			// Dragging with the left button turns the object 4 degrees per unit of horizontal
			// mouse movement.
			rotateY -= Input.GetAxis("Mouse X") * 4;
			targetObject.transform.localRotation = Quaternion.AngleAxis(rotateY, Vector3.up);
		}
		
		if (playing == false || AniCtrl == null) return;

		// When the current queued item has stopped, moves to the next; past the end, wraps to 0
		// when looping, otherwise stops and returns to idle.
		if (animationQueue == true)
		{
			if (animationQueueIndex >= playList.items.Count)
			{
				OnClickStop();
				return;
			}
			if (AniCtrl.IsPlaying(playList.items[animationQueueIndex]) == false)
			{
				animationQueueIndex++;
				if (animationQueueIndex >= playList.items.Count)
				{
					if (loop == false)
					{
						OnClickStop();
						return;
					}
					else
						animationQueueIndex = 0;
				}

				{
					StopAllCoroutines();
					ResetCutout();
					dying = false;
					AniCtrl.PlayWithCheckLoop(playList.items[animationQueueIndex], true, false, true);
				}
			}
		}
		else
		{
			// Single mode: with nothing chosen, plays the idle pose; a finished clip restarts when
			// looping, otherwise falls back to idle.
			if (string.IsNullOrEmpty(currentAnimationName))
			{
				PlayDefaultAnimation();
			}
			else if (AniCtrl.IsPlaying(currentAnimationName) == false)
			{
				if (animationQueue == true)
				{
					animationQueueIndex++;
					if (animationQueueIndex >= playList.items.Count)
					{
						if (loop == true)
							animationQueueIndex = 0;
						else
						{
							OnClickStop();
							return;
						}
					}
					PlayAnimation(playList.items[animationQueueIndex]);
				}
				else if (loop == true)
				{
					PlayAnimation(currentAnimationName);
				}
				else
				{
					PlayDefaultAnimation();
				}
			}
		}
	}
	
	void PlayDefaultAnimation()
	{
		string animType = "idle";
		// Prefers "wait" when that clip exists, otherwise "idle".
		if (AniCtrl.IsExist("wait")) animType = "wait";
		AniCtrl.Play(animType, false);
	}
	
	void PlayAnimation(string animName)
	{
		// Death on a non-hero object starts one effect, and a second call while dying returns
		// before playing. Any other clip cancels the effect and restores materials first.
		if (animName.StartsWith("die") && targetObject.name.StartsWith("hero_") == false)
		{
			if (dying == false)
			{
				dying = true;
				StopAllCoroutines();
				ResetCutout();
				if (fadeOut)
					StartCoroutine(Hide_SkinMeshRoutine(AniCtrl.GetAnimationLength(animName)));
				else
					StartCoroutine(Cutout_Routine());
			}
			else return;
		}
		else
		{
			StopAllCoroutines();
			ResetCutout();
			dying = false;
		}
		// Avoids restarting a clip that is already playing.
		if (AniCtrl.IsPlaying(animName) == false)
			AniCtrl.PlayWithCheckLoop(animName, true, false, true);
	}
	
	void InitTargetObject(ref GameObject targetObject, string prefabName)
	{
		targetObject.transform.localPosition = Vector3.zero;
		
		var skillMgr = targetObject.GetComponentInChildren<SkillManager>();
		// Skills are disabled so the model only plays what the viewer selects.
		skillMgr.enabled = false;
		
		GameObject prefab = null;
		// The AI prefab is looked up with the _AI suffix first, then _MobAI.
		prefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + prefabName + "_AI.prefab");
		if (prefab == null)
		{
			prefab = AssetBundleLoader.Load<GameObject>("monster/ai/"  + prefabName +  "_MobAI.prefab");
		}
		
		GameObject aiObj = Object.Instantiate(prefab) as GameObject;
		
		aiObj.transform.parent = targetObject.transform;
		aiObj.transform.localPosition = Vector3.zero;
		aiObj.transform.localRotation = Quaternion.identity;
		
		NavMeshAgent navAgent = targetObject.AddComponent<NavMeshAgent>();
		navAgent.height = GetHeight(targetObject);
		// Very large acceleration and turn speed make the agent respond immediately.
		navAgent.acceleration = 10000000f;
		navAgent.angularSpeed = 10000000f;
		navAgent.avoidancePriority = 50;
		
		SetAnimationList();
		
		// Clones are made after the AI and agent are attached, so they carry both; they stay
		// hidden until a "succ_cam" animation plays.
		cloneObjects = new GameObject[2];
		for (int i = 0; i < 2; ++i)
		{
			cloneObjects[i] = (GameObject)Object.Instantiate(targetObject);
			CameraController.EnableCamera(cloneObjects[i], false);
			cloneObjects[i].SetActive(false);
		}
		CameraController.EnableCamera(targetObject, false);
	}
	
	public static float GetHeight(GameObject obj)
	{
		// Example: with no AI height and a tallest mesh with extents.y 0.9, the result is 1.8;
		// with no skinned meshes, it is 1.
		AI ai = obj.GetComponentInChildren<AI>();
		if (null != ai && ai.data.height > 0f)
		{
			return ai.data.height;
		}
		else
		{
			float maxHeight = 0;
			SkinnedMeshRenderer[] renderList = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
			for (int i = 0; i < renderList.Length; ++i)
			{
				maxHeight = Mathf.Max(maxHeight, renderList[i].bounds.extents.y * 2f);
			}
			if (maxHeight <= 0)
			{
				return 1f;
			} 
			return maxHeight;
		}
	}
	
	public void OnClickPlay()
	{
		if (start == false) return;
		
		animationQueue = false;
		
		// Plays only when a controller exists and the chosen name is one of its clips; it also
		// leaves queue mode.
		if (null != AniCtrl && !string.IsNullOrEmpty(currentAnimationName) && AniCtrl.IsExist(currentAnimationName))
		{
			CameraController.OnAnimationStart(targetObject, currentAnimationName);
			
			if (currentAnimationName.Equals("succ_cam") == true)
				SetupCloneObjects(true);
			else
				SetupCloneObjects(false);
			
			PlayAnimation(currentAnimationName);
			playing = true;
		}
	}
	
	public void OnClickStop()
	{
		playing = false;
		animationQueueIndex = 0;

		if (null != AniCtrl)
		{
			// The camera is reset, effect coroutines are cancelled and materials are restored
			// before returning to idle.
			CameraController.Reset(targetObject);
			
			{
				StopAllCoroutines();
				ResetCutout();
				dying = false;
				AniCtrl.Stop();
				AniCtrl.StopAllEffects();
				
				PlayDefaultAnimation();
			}
		}
	}
	
	public void OnCheckLoop()
	{
		loop = !loop;
	}
	
	public void OnClickHumanoid()
	{
		fadeOut = !fadeOut;
	}
	
	public void OnSliderChange()
	{
		TimerManager.SetTimeScale(slider.value);
	}
	
	public void OnPopupChange()
	{
		// Selecting a clip plays it immediately.
		currentAnimationName = animationList.value;
		CameraController.Reset(targetObject);
		AniCtrl.StopAllEffects();
		OnClickPlay();
	}
	
	void SetupCloneObjects(bool enable)
	{
		for (int i = 0; i < 2; ++i)
		{
			cloneObjects[i].SetActive(enable);
			if (enable)
			{
				AnimationController aniCtrl = cloneObjects[i].GetComponentInChildren<AnimationController>();
				aniCtrl.Play("wait", false);
				
				// Clones stand 1.3 units to either side and 1.3 behind the target, playing "wait".
				cloneObjects[i].transform.localPosition = new Vector3(i == 0 ? -1.3f : 1.3f, 0, -1.3f);
			}
		}
	}
	
	#region Common Animation
	void ResetCutout()
	{
		if (isCutout == false) return;

		// Restores the character shader, full alpha and the main texture on each skinned mesh.
		Shader shader = Shader.Find("Shader Forge/test_Character");

		SkinnedMeshRenderer[] renderList = targetObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int k = 0; k < renderList.Length; ++k)
		{
			Material mtrl = renderList[k].material;
			mtrl.shader = shader;
			mtrl.SetFloat("_Alpha", 1f);
			mtrl.mainTexture = GetDiffuseTexture(renderList[k]);
		}

		isCutout = false;
	}

	IEnumerator Cutout_Routine()
	{
		float aniLength = AniCtrl.GetAnimationLength("die");
		// Waits a tenth of the "die" clip's length before dissolving.
		yield return new WaitForSeconds(aniLength * 0.1f);

		isCutout = true;

		List<Renderer> renderers = CollectRenderers(targetObject);
		float delta = 0;
		while (delta < 1f)
		{
			for (int i = 0; i < renderers.Count; ++i)
			{
				if (null == renderers[i])
					continue;
					
				Material mtrl = renderers[i].material;
				mtrl.SetFloat("_Cutout", delta);
			}
			// Cutout goes from 0 to 1 at two units per second, which takes about half a second.
			delta += Time.deltaTime * 2f;
			yield return 0;
		}
		dying = false;
	}

	IEnumerator Hide_SkinMeshRoutine(float aniLength)
	{
		List<Material> listToReplace = new List<Material>();
		List<Material> list = CollectAlphaMaterial(ref listToReplace, targetObject);

		// Waits for the clip plus 1.5 seconds, then switches the remaining materials to the
		// transparent shader so they fade with the rest.
		yield return new WaitForSeconds(aniLength + 1.5f);
		isCutout = true;

		{
			int count = listToReplace.Count;
			for (int i = 0; i < count; ++i)
			{
				Material mtrl = listToReplace[i];
				if (mtrl != null)
				{
					mtrl.shader = AlphaShader;
					list.Add(mtrl);
				}					
			}
		}
		listToReplace.Clear();

		AniCtrl.StopAllEffects();

		int mtrlCount = list.Count;
		float delta = 0;
		while (delta < 1)
		{
			for (int i = 0; i < mtrlCount; ++i)
			{
				Material mtrl = list[i];
				if (mtrl == null)
					continue;
				
				// Materials with _Alpha fade that property; the others fade the alpha of their
				// color.
				if (mtrl.HasProperty("_Alpha"))
				{
					mtrl.SetFloat("_Alpha", 1f - delta);
				}
				else if (mtrl.HasProperty("_Color"))
				{
					Color c = mtrl.color;
					c.a = 1f - delta;
					mtrl.color = c;
				}
			}
			delta += Time.deltaTime * 2f;
			yield return 0;
		}
		dying = false;
	}

	List<Material> CollectAlphaMaterial(ref List<Material> listToReplace, GameObject obj)
	{
		List<Material> list = new List<Material>();


		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		for (int i = 0, count = renderers.Length; i < count; ++i)
		{
			Material mtrl = renderers[i].material;
			if (mtrl == null)
				continue;
			
			string shaderName = mtrl.shader.name;
			// Sorts by shader name: materials that can already fade go in the returned list (with
			// _Intensity zeroed for item_br), and the rest go to listToReplace for a shader swap.
			if (shaderName.Contains("item_br"))
			{
				mtrl.SetFloat("_Intensity", 0);
				list.Add(mtrl);
			}
			else if (shaderName.Contains("test_Character"))
			{
				list.Add(mtrl);
			}
			else
			{
				listToReplace.Add(mtrl);
			}
		}
		return list;
	}

	List<Renderer> CollectRenderers(GameObject obj)
	{
		List<Renderer> renderers = new List<Renderer>();
		
		Shader shader = Shader.Find("Shader Forge/test1");
		Texture noiseTexture = Resources.Load<Texture>("Shader/WaterNoise01");
		Color flameColor = new Color(1f, 0.39f, 0f);
		
		SkinnedMeshRenderer[] renderList = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int k = 0; k < renderList.Length; ++k)
		{
			renderers.Add(renderList[k]);
		}
		
		// Each skinned mesh gets the dissolve shader, its own texture as diffuse, a noise texture
		// and a fixed color.
		for (int k = 0; k < renderers.Count; ++k)
		{
			Material mtrl = renderers[k].material;
			mtrl.shader = shader;
			mtrl.SetTexture("_Diffuse", GetDiffuseTexture(renderers[k]));
			mtrl.SetTexture("_Noise", noiseTexture);
			mtrl.SetColor("_FX_Color", flameColor);
		}
		
		return renderers;
	}
	
	Texture GetDiffuseTexture(Renderer renderer)
	{
		Texture tex = renderer.material.mainTexture;
		return tex;
	}
	
	#endregion
	
	#region Load Object
	
	public void LoadPrefab(string prefabName)
	{
		GameObject prefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + prefabName + ".prefab");
		if (null == prefab)
		{
			return;
		}
		if (targetObject != null)
		{
			// The previous object and its clones are destroyed immediately, so the new one is the
			// only child of unit.
			Object.DestroyImmediate(targetObject);
			for (int i = 0; i < 2; ++i)
			{
				if(cloneObjects[i] != null)
				{
					Object.DestroyImmediate(cloneObjects[i]);
				}
			}
			cloneObjects = null;
		}
		
		unit.transform.localPosition = Vector3.zero;
		
		targetObject = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		targetObject.transform.parent = unit.transform;
		
		SetAniController(prefabName);
	}
	
	void OnEnable()
	{
		if (unit.transform.childCount > 0)
		{
			unit.transform.localPosition = Vector3.zero;
			targetObject = unit.transform.GetChild(0).gameObject;
			// Instantiated objects carry a "(Clone)" suffix, which is removed to recover the name
			// used for the AI lookup.
			string name = targetObject.name.Replace("(Clone)", string.Empty);
			
			SetAniController(name);
		}
	}
	
	#endregion
	
	#region EventList
	
	public void OnClickClearList()
	{
		OnClickStop();
		// The dropdown is closed before its items are edited; when adding, it is reopened so the
		// new entry shows.
		playList.keepDropList = false;
		playList.Close();
		playList.items.Clear();
	}
	
	public void OnClickPlayList()
	{
		if (playList.items.Count > 0)
		{
			// Queue mode starts from the first item, and Update advances it.
			animationQueue = true;
			animationQueueIndex = 0;
			playing = true;
			PlayAnimation(playList.items[animationQueueIndex]);
		}
	}

	public void OnClickAddList()
	{
		if (string.IsNullOrEmpty(currentAnimationName))
			return;

		playList.keepDropList = false;
		playList.Close();
		playList.items.Add(currentAnimationName);
		playList.keepDropList = true;
		playList.OnClick();
	}
	
	#endregion	

	#region Effect
	
	public void PlayCommonEffect(string effectId)
	{
		if (AniCtrl == null) return;
		
		// Stops earlier effects so only the requested one shows.
		AniCtrl.StopAllEffects();
		AniCtrl.SendEffectSignal(effectId, EFFECTSIGNAL_OPTION.None);
	}
	
	#endregion
	
	public void OnClickMobController()
	{
		if (targetObject == null) return;
		
		// Both controllers stop, then the event listener is pointed at the controller that AniCtrl
		// now picks.
		int count = aniCtrlList.Count;
		for (int i = 0; i < count; ++i)
		{
			if (aniCtrlList[i] != null)
			{
				aniCtrlList[i].Stop();
				aniCtrlList[i].StopAllEffects();
			}
		}
		
		AnimationEventListener aniEventListener = targetObject.GetComponentInChildren<AnimationEventListener>();
		if (aniEventListener != null && AniCtrl != null)
		{
			aniEventListener.ChangeEventSource(AniCtrl.gameObject);
		}
	}
	
	private void SetAniController(string name)
	{
		InitTargetObject(ref targetObject, name);
		
		Animation anim = targetObject.GetComponentInChildren<Animation>();
		if (anim == null) return;
		
		anim.gameObject.AddComponent<AnimationEventListener>();
		// The list is rebuilt on each load; with two controllers the toggle is shown and reset to
		// off, otherwise it is hidden.
		aniCtrlList.Clear();
		
		if (targetObject == null)
			return;
		
		AnimationController[] aniCtrls = targetObject.GetComponentsInChildren<AnimationController>(true);
		
		int aniCtrlCount = aniCtrls.Length;
		if (aniCtrlCount == 2)
		{
			// Entry 0 is aniCtrls[0] when its name contains "_player", otherwise aniCtrls[1].
			if (aniCtrls[0].name.Contains("_player"))
			{
				aniCtrlList.Add(aniCtrls[0]);
				aniCtrlList.Add(aniCtrls[1]);
			}
			else
			{
				aniCtrlList.Add(aniCtrls[1]);
				aniCtrlList.Add(aniCtrls[0]);
			}
			mobController.value = false;
			mobController.gameObject.SetActive(true);
		}
		else
		{
			aniCtrlList.Add(aniCtrls[0]);
			mobController.value = false;
			mobController.gameObject.SetActive(false);
		}
	}
	
	private void SetAnimationList()
	{
		animationList.keepDropList = false;
		animationList.Close();
		animationList.items.Clear();
		
		Animation anim = targetObject.GetComponentInChildren<Animation>();
		if (anim != null)
		{
			// Adds one entry per AnimationState on the model, then the dropdown is reopened to
			// show them.
			IEnumerator aniStateEnum = anim.GetEnumerator();
			while (aniStateEnum.MoveNext())
			{
				AnimationState aniState = (AnimationState)aniStateEnum.Current;
				animationList.items.Add(aniState.name);
			}
		}
		
		animationList.keepDropList = true;
		animationList.OnClick();
	}
}
