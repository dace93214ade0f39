/*
 * Builds a regenPointCountX by regenPointCountY grid of empty Respawn-tagged objects under this
 * transform, spaced one unit apart.
 */
using UnityEngine;

/// <summary>
/// 랜덤한 위치에서 재생성 되는지 테스트
/// </summary>
public class SkillTestRegenPointMaker : MonoBehaviour 
{
	public int	regenPointCountX = 20;
	public int	regenPointCountY = 20;
	
	// Use this for initialization
	void Start () 
	{
		int index		= 0;
		// Integer division: a count of 20 gives x from -10 to 9, while z runs from 0 to 19. Names
		// run from RegenPoint1 to RegenPoint400.
		float posXBase	= -regenPointCountX/2;
		float posZBase	= 0.0f;
		GameObject obj;
		
		for( int j=0; j<regenPointCountY; j++ )
		{
			posXBase = -regenPointCountX/2;
			for( int i=0; i<regenPointCountX; i++ )
			{
				// 레이어 Respawn 으로 생성
				obj							= CreateRespwan( ++index );
				obj.transform.localPosition = new Vector3( posXBase, 0.0f, posZBase );
				posXBase++;
			}			

			posZBase ++;
		}
	} 

	private GameObject CreateRespwan( int index )
	{
		return new GameObject()
		{
			tag		= Tag.Respawn,
			name	= string.Format("RegenPoint{0}", index),
			transform = { parent = this.transform }
		};
	}
}
