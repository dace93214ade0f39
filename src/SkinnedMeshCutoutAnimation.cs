/*
 * Plays a dissolve on every SkinnedMeshRenderer under this object each time it is enabled. Each
 * material's shader is swapped for a cutout shader, and after an optional delay the _Cutout
 * property is animated from 0 to 1 over duration seconds. The renderers' shared materials are
 * saved before the swap and put back when the component is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkinnedMeshCutoutAnimation : MonoBehaviour
{
    public Color cutOutColor = new Color( 1.0f, 0.39f, 0.0f );
    public Texture noiseTexture;
    public float duration = 1.0f;
    public float delay;
    public float noiseDetail = 0.7f;

    private List<Material[]> oldMaterialList = new List<Material[]>();
    private List<SkinnedMeshRenderer> meshRendererList;

    private float elapsed = 0;

    private void OnEnable()
    {
        this.elapsed = 0;
        // The coroutine is started by name so that OnDisable's StopCoroutine("Cutout") can end
        // this run.
        StartCoroutine( "Cutout" );
    }

    private void OnDisable()
    {
        StopCoroutine( "Cutout" );
        if( 0 < oldMaterialList.Count )
        {
            RestoreMaterial();
        }
    }

    private IEnumerator Cutout()
    {
        CollectRenderers(gameObject);
        ChangeToCutoutMaterial();

        // During the delay, _Cutout is held at 0. elapsed grows only inside the loop below, so the
        // delay does not count toward duration.
        if ( 0 < delay )
        {
            SetCutout( 0 );
            yield return new WaitForSeconds( delay );
        }

        float delta = 0;

        while ( delta < 1 )
        {
            elapsed += Time.deltaTime;

            // Example: with duration 2, half a second after the delay gives 0.25. A duration of 0
            // makes the ratio infinite once time has passed, which Min caps at 1, so the loop ends
            // in one step.
            delta = Mathf.Min( elapsed / duration, 1.0f );

            SetCutout( delta );
            yield return 0;
        }
    }

    private void SetCutout( float v )
    {
        for (int i = 0; i < meshRendererList.Count; i++)
        {
            if (null == meshRendererList[i])
            {
                continue;
            }

            Material[] mats = meshRendererList[i].materials;
            for (int j = 0; j < mats.Length; j++)
            {
                mats[j].SetFloat("_Cutout", v);
            }
        }
    }


    private void CollectRenderers( GameObject root )
    {
        this.meshRendererList = new List<SkinnedMeshRenderer>();
        SkinnedMeshRenderer[] meshes = root.GetComponentsInChildren<SkinnedMeshRenderer>();

        for ( int i = 0; i < meshes.Length; ++i )
        {
            meshRendererList.Add( meshes[i] );
        }
    }

    //diffuse map를 텍스쳐값으로 가져온다.
    private Texture GetDiffuseTexture(Renderer renderer)
    {
        return renderer.material.mainTexture;
    }

    //메쉬컴포넌트에 컷아웃 마테리얼을 적용
    private void ChangeToCutoutMaterial()
    {
        Shader CutoutShader = Shader.Find("Shader Forge/test1");
        int listCount = this.meshRendererList.Count;


        for ( int i = 0; i < listCount; ++i )
        {
			SkinnedMeshRenderer cutRenderer = meshRendererList[i];
			Material[] oldMats = cutRenderer.sharedMaterials;
			Material[]mats = cutRenderer.materials;
			
			// The shared materials, read before instancing, are saved for restore, separate from
			// the array being edited.
			oldMaterialList.Add( oldMats );
			int cutMaterialCount = mats.Length;
			for (int j = 0; j < cutMaterialCount; j++)
			{
				Material m = mats[j];
				// Read from this material before its shader is changed.
				Texture diffuse = m.mainTexture;
				m.shader = CutoutShader;
				m.SetTexture("_Diffuse", diffuse);
				m.SetTexture("_Noise", noiseTexture);
				m.SetColor("_FX_Color", cutOutColor);
				m.SetFloat("_Noise_detail", noiseDetail);
			}
        }
    }

    //이전의 매터리얼로 돌아간다.
    private void RestoreMaterial()
    {
        int listCount = this.meshRendererList.Count;
        for ( int i = 0; i < listCount; ++i )
        {
            SkinnedMeshRenderer cutRenderer = meshRendererList[i];
            // oldMaterialList holds one entry per renderer in the same order, so index i pairs
            // each renderer with its saved array. Clearing it afterward lets OnDisable's count
            // check skip a second restore.
            cutRenderer.materials = oldMaterialList[i];
        }
        oldMaterialList.Clear();
    }
}   
