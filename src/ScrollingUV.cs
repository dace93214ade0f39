/*
 * Scrolls an attached UITexture's UV rect by uvAnimationRate units per second; without a UITexture
 * it does nothing.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour
{
	public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
	
	Rect uvRect;
	UITexture tex;
	
	void Start()
	{
		tex = GetComponent<UITexture>();
		if (tex != null)
			uvRect = tex.uvRect;
	}

	void Update()
	{
		if (tex != null)
		{
			uvRect.x += uvAnimationRate.x * Time.deltaTime;
			uvRect.y += uvAnimationRate.y * Time.deltaTime;
			
			tex.uvRect = uvRect;
		}
	}
}
