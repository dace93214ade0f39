/*
 * Manages one character slot of the dialog screen. Show takes a character object that already
 * exists, parents it under parent at the entry's position, plays its idle clip and the slot's
 * appear effect, and borrows a render texture from the shared pool for the slot's camera. Hide
 * undoes this and returns the texture to the pool. Disable and Enable dim and undim the character
 * by swapping every skinned renderer's materials, with oldMaterialList_ holding the originals in
 * between.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DialogCharacterViewData {
	public GameObject parent;
	public Animation effAni;
	public string appearAniName;
	public GameObject[] activeList;

	public Camera renderTextureCamera;
	public UITexture renderTextureTarget;

	[HideInInspector] public string prefabName;
	[HideInInspector] public GameObject obj;
	[HideInInspector] public Animation obj_ani;
	RenderTexturePool rtPool;

	SkinnedMeshRenderer[] renderers;
	/// <summary>
	/// One saved material array per renderer, in the order of renderers; a non-empty list also
	/// marks the slot as dimmed.
	/// </summary>
	List<Material[]> oldMaterialList_ = new List<Material[]>();
	
	private void SetActiveList(bool active)
	{
		for(int i = 0; i < activeList.Length; i++)
		{
			GameObject listObj = activeList[i];
			if(listObj)
			{
				listObj.SetActive(active);
			}
		}
	}

	private void SetMaterial(Material materialEff)
	{
		if(obj == null)
		{
			return;
		}

		if(renderers == null)
		{
			return;
		}

		// Already dimmed: returning here keeps the saved originals from being overwritten by the
		// dimmed copies, so a second Disable still leaves the true originals to restore.
		if(oldMaterialList_.Count > 0)
		{
			return;
		}

		int count = renderers.Length;
		for(int i=0; i<count; ++i)
		{
			var renderer = renderers[i];

			oldMaterialList_.Add(renderer.materials);

			var materials = renderer.materials;

			for(int j=0; j<materials.Length; ++j)
			{
				// The texture is taken from mainTexture, then _Diffuse, then _Tex_Diffuse, then
				// _BG; the first non-null one goes onto the copy of materialEff, and null is
				// passed if none is found.
				Texture m_tex = materials[j].mainTexture;

			    if(m_tex == null &&
			       materials[j].HasProperty("_Diffuse"))
			    {
			        m_tex = materials[j].GetTexture("_Diffuse");
			    }

				if(m_tex == null &&
				   materials[j].HasProperty("_Tex_Diffuse"))
			    {
					m_tex = materials[j].GetTexture("_Tex_Diffuse");
			    }

				if(m_tex == null &&
				   materials[j].HasProperty("_BG"))
			    {
					m_tex = materials[j].GetTexture("_BG");
			    }

				materials[j] = UnityEngine.Object.Instantiate(materialEff) as Material;
				materials[j].SetTexture("_MainTex", m_tex);
				materials[j].SetColor("_Color", new Color(0.2f, 0.2f, 0.2f, 1.0f));
			}

			renderer.materials = materials;
		}
	}

	private void RestoreMaterial()
	{
		if(obj == null)
		{
			return;
		}

		if(renderers == null)
		{
			return;
		}

		if(oldMaterialList_.Count == 0)
		{
			return;
		}

		int count = renderers.Length;
		// Bounded by both counts, so if the two lists differ in length only the shared prefix is
		// restored.
		for(int i=0; i<count && i<oldMaterialList_.Count; ++i)
		{
			var renderer = renderers[i];
			renderer.materials = oldMaterialList_[i];
		}

		oldMaterialList_.Clear();
	}


	public void Show(GameObject obj, DialogData data, RenderTexturePool rtPool)
	{
		this.prefabName = data.CharPrefabName;
		this.obj = obj;
		this.rtPool = rtPool;
		renderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>(true);

		oldMaterialList_.Clear();

		obj.SetActive(true);
		SetActiveList(true);
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = data.Position;
		obj.transform.localRotation = Quaternion.identity;
		NGUITools.SetChildLayer(obj.transform, 24);

		CameraController.EnableCamera(obj, false);

		Animation ani = obj.GetComponentInChildren<Animation>();
		if(ani != null)
		{
		    obj_ani = ani;
			// The Animation indexer gives null when no clip of that name exists, so the fallback
			// is "idle".
			if(null != obj_ani["dialog_idle"])
		    {
				obj_ani.Play("dialog_idle");
		    }
	        else
	        {
		        obj_ani.Play("idle");
	        }
		}
		
		if(string.IsNullOrEmpty(appearAniName) == false)
		{
			effAni.Play(appearAniName);
		}

		// Borrows only when no texture is bound, so calling Show again on a slot keeps its texture
		// instead of taking another from the pool.
		if(renderTextureCamera != null &&
		   renderTextureCamera.targetTexture == null)
		{
			RenderTexture rt = rtPool.Pop();
			renderTextureCamera.targetTexture = rt;
			renderTextureTarget.mainTexture = rt;
		}
	}
	
	public void Hide(bool onlycharacter = false)
	{
		if(obj)
		{
			RestoreMaterial();
			renderers = null;

			obj.SetActive(false);
			obj_ani = null;
			renderers = null;
			prefabName = string.Empty;
		}

		if(rtPool != null &&
		   renderTextureCamera != null &&
		   renderTextureCamera.targetTexture != null)
		{
			rtPool.Push(renderTextureCamera.targetTexture);
			renderTextureCamera.targetTexture = null;
			renderTextureTarget.mainTexture = null;
		}

		// With onlycharacter the activeList objects stay visible; DialogPopup uses this when it
		// replaces the character in an occupied slot.
		if(onlycharacter) return;

		SetActiveList(false);
	}

	// 보이게.
	public void Enable()
	{
		RestoreMaterial();
	}

	public void Disable(Material materialEff)
	{
		SetMaterial(materialEff);
	}

	public bool IsActive()
	{
		if(obj == null)
		{
			return false;
		}

		return obj.activeSelf;
	}
}
