using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Render textures kept for reuse by the dialog's character views: Pop hands out a free one or
/// makes a new one, Push takes it back, Clear destroys the free ones.
/// </summary>
public class RenderTexturePool
{
	const int SIZE = 512;
	const int DEPTH = 16;

	private Stack<RenderTexture> pool = new Stack<RenderTexture>();

	public RenderTexture Pop()
	{
		while (pool.Count > 0)
		{
			RenderTexture rt = pool.Pop();
			// A texture destroyed elsewhere while it sat in the pool is skipped.
			if (rt != null)
				return rt;
		}
		return new RenderTexture(SIZE, SIZE, DEPTH, RenderTextureFormat.ARGB32);
	}

	public void Push(RenderTexture rt)
	{
		if (rt != null && !pool.Contains(rt))
			pool.Push(rt);
	}

	/// <summary>
	/// Textures still handed out are not touched; they come back through Push.
	/// </summary>
	public void Clear()
	{
		while (pool.Count > 0)
		{
			RenderTexture rt = pool.Pop();
			if (rt != null)
				Object.Destroy(rt);
		}
	}
}
