/*
 * Draws a two-point line from a start object to an end object, each point with its own offset, and
 * rebuilds it every frame so it follows both objects. Init sets the endpoints and resets the
 * clock. The drawn end then grows from the start point toward the real end over joinTime. Clear
 * nulls both objects, which makes BuildRope return early and leaves the last drawn shape in place.
 * Texture tiling scales with the drawn length.
 */
using UnityEngine;

public class LineRopeFx : MonoBehaviour {
	public LineRenderer lineRenderer;
	
	GameObject	startObject		= null;
	GameObject	endObject		= null;
	Vector3		startOffset		= Vector3.zero;
	Vector3		endOffset		= Vector3.zero;
	
	float pastTime;
	float joinTime;
	
	[Tooltip("거리 1칸당 texture의 타일갯수. ex> 값이 0.1일때, 거리 10칸이 타일1칸 사용함")]
	public float textureTilingX = 6.0f;
	[Tooltip("로프의 폭 크기")]
	public float lineWidth = 0.12f;
	
	public void Init( GameObject _startObject, GameObject _endObject, Vector3 _startOffset, Vector3 _endOffset, float _joinTime )
	{
		startObject		= _startObject;
		endObject		= _endObject;
		startOffset		= _startOffset;
		endOffset		= _endOffset;
		pastTime		= 0.0f;
		joinTime		= _joinTime;
		
		BuildRope();
	}
	
	public void Clear()
	{
		startObject = null;
		endObject = null;
	}
	
	void Update()
	{
		BuildRope();
	}
	
	void BuildRope()
	{
		if( startObject == null || endObject == null )
			return;
		
		if( lineRenderer == null )
			lineRenderer = gameObject.GetComponent<LineRenderer>();
		
		if( lineRenderer == null )
			return;
		
		// The clock advances only while both endpoints and a renderer are present.
		pastTime += Time.deltaTime;
		
		Vector3 vStartPos = startObject.transform.position + startOffset;
		Vector3 vEndPos = endObject.transform.position + endOffset;
		float ropeLength = Vector3.Distance( vStartPos, vEndPos );
		
		lineRenderer.SetVertexCount( 2 );
		lineRenderer.SetWidth( lineWidth, lineWidth );
		lineRenderer.SetPosition( 0, vStartPos );
		
		// With joinTime 0.5, after 0.25 seconds dist01 is 0.5 and the line reaches halfway. A
		// joinTime of zero or less draws the full line at once.
		float dist01 = 1.0f;
		if( joinTime > 0.0f )
			dist01 = Mathf.Min( 1.0f, ( pastTime / joinTime ) );
		
		Vector3 vDirEnd = (vEndPos - vStartPos) * dist01;		
		lineRenderer.SetPosition( 1, vStartPos + vDirEnd );
		
		if( lineRenderer.material != null )
		{
			// With the default tiling of 6, a fully joined line of 2 units repeats the texture 12
			// times along its length.
			lineRenderer.material.mainTextureScale = new Vector2( textureTilingX * (ropeLength * dist01) , 1.0f);
		}
	}
}
