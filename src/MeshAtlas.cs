using UnityEngine;

/// <summary>
/// A mesh showing one texture of a set, scaled and tinted. The texture is looked up by spriteName
/// among the Resources when the name changes.
/// </summary>
public class MeshAtlas : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	private string shownSprite;

	void LateUpdate()
	{
		transform.localScale = scale;

		Renderer meshRenderer = GetComponent<Renderer>();
		if (meshRenderer == null)
			return;

		meshRenderer.material.color = color;
		if (shownSprite != spriteName && !string.IsNullOrEmpty(spriteName))
		{
			meshRenderer.material.mainTexture = Resources.Load(spriteName, typeof(Texture)) as Texture;
			shownSprite = spriteName;
		}
	}
}
