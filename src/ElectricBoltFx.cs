/*
 * Draws a jittered LineRenderer bolt between two points, fades its alpha each frame and returns
 * the object to the pool once faded; SetData must be called each time it is taken from the pool,
 * since it also clears the recycled flag.
 */
using UnityEngine;

// 전류 이펙트, 위치 및 설정값 입력후 출력으로 사용

public class ElectricBoltFx : MonoBehaviour {
	public LineRenderer lineRenderer;

	private Color startColor;
	private Color endColor;
	private	float fadeTime;

	bool recycled = false;

	public void SetData(int numVerts, Vector3 start, Vector3 end, Color startColor, Color endColor,
	                    float amplitude, float startWidth, float endWidth, float fadeTime)
	{
		this.startColor = startColor;
		this.endColor = endColor;
		this.fadeTime = fadeTime;
		
		// Interior jitter points plus the fixed start and end points.
		lineRenderer.SetVertexCount(numVerts + 2);
		lineRenderer.SetColors(startColor, endColor);
		lineRenderer.SetWidth(startWidth, endWidth);
		
		UpdatePos(numVerts, amplitude, start, end);

		recycled = false;
	}

	void Update ()
	{
		// fadeTime is alpha lost per second: at 2, an end colour starting at alpha 1 reaches 0
		// after 0.5 s and triggers recycling.
		float calc = fadeTime * Time.deltaTime;
		startColor.a -= calc;
		endColor.a -= calc;
		lineRenderer.SetColors(startColor, endColor);
		
		if (endColor.a <= 0)
			Recycle();
	}

	void UpdatePos(int numVerts, float amplitude, Vector3 start, Vector3 end)
	{
		lineRenderer.SetPosition(0, start);
		
		float div = 1f / (numVerts + 1);
		
		for (float i = 0; i < numVerts; i++)
		{
			Vector3 pos = Vector3.Lerp(start, end, i*div);
			Vector3 offset = new Vector3(Random.Range(amplitude, -amplitude), Random.Range(amplitude, -amplitude), Random.Range(amplitude, -amplitude));
			// The random offset is scaled by div, so more vertices give smaller jitter per point.
			pos += offset * div;
			
			lineRenderer.SetPosition((int)i + 1, pos);
		}

		lineRenderer.SetPosition(numVerts + 1, end);
	}
	
	void OnDestroy()
	{
		Recycle();
	}

	void Recycle()
	{
		if(Global.isQuit) {
			return;
		}

		// The flag stops the fade end and OnDestroy from returning the same object to the pool
		// twice.
		if(!recycled) {
			Global.ObjectPool.Recycle(gameObject);
			recycled = true;
		}
	}
}
