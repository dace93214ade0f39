/*
 * Makes an object see-through on demand. Awake records each child mesh material that is not
 * already on the "Mobile/Diffuse Transparent" shader, along with its own shader. SetAlpha switches
 * those materials to the transparent shader with the given alpha, or restores their own shaders at
 * 1 or above. A BoxCollider is added when the object has no collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class PenetrationObject : ParameterDictionary  {
    private Shader newShader;
    private float alpha = -1f;
    private List<Material> materialList = new List<Material>();
    private List<Shader> shaderList = new List<Shader>();

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void SetAlpha(float v) {
        // alpha starts at -1, so the first call always applies; a repeated value is skipped.
        if (Mathf.Approximately(alpha, v)) {
            return;
        }

        int count = materialList.Count;

        for (int i = 0; i < count; i++) {
            if (v >= 1.0f) {
                // materialList and shaderList are filled together in Awake, so the same index
                // pairs a material with its own shader.
                materialList[i].shader = shaderList[i];
            }else {
                if (materialList[i].shader != newShader) {
                    materialList[i].shader = newShader;
                }
                Color c = materialList[i].color;
                c.a = v;
                materialList[i].color = c;
            }
        }

        alpha = v;
    }

    void Awake() {
		Collider[]	colliders	= gameObject.GetComponentsInChildren<Collider>();
		if ( colliders == null || colliders.Length == 0 )
		{
			gameObject.AddComponent<BoxCollider>();
		}
		
        newShader = Shader.Find("Mobile/Diffuse Transparent");
        MeshRenderer[] meshrenders = gameObject.GetComponentsInChildren<MeshRenderer>(true);
        int meshCount = meshrenders.Length;
        for (int i = 0; i < meshCount; i++)
        {
            // Reading .material gives this renderer its own material instance, so changes affect
            // only this object.
            Material mat = meshrenders[i].material;
            if (!mat.shader.name.Equals(newShader.name)) {
                this.materialList.Add(mat);
                this.shaderList.Add(mat.shader);                
            }
        }
    }
}
