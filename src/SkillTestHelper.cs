/*
 * Editor skill-test helper that registers itself on Global.TestPlayer so the test buttons can
 * reach its flags. It draws debug aids: a distance line with labels between two objects, and a
 * skill range renderer with animation text for the current skill.
 */
using UnityEngine;

/// <summary>
/// 스킬 테스트용 헬퍼
/// </summary>
public class SkillTestHelper : MonoBehaviour 
{
	public	GameObject			infoRoot;
	public	LineRenderer		lineRenderer;
	public	TextMesh			textMesh;
	
	public	LineRenderer		lineRenderer_SkillRange;
	public	TextMesh			textMeshSkillAniName;
	public	TextMesh			textMeshDistanceTarget;
	
	public	LineRenderer		lineRenderer_sampleRange;
	public	float				rangeSample;
	
	public	int					testHp = 100000;
	
	
	public	bool				isPlayerMovingAttack;
	
	public	bool				isMobAttackAble;		// 몹들도 공격 할거냐
	
	
	public static int stageId = 9990001;

	void Start()
	{
        if (Global.TestPlayer.IsTestPlayerForEditor)
        {
            Global.TestPlayer.skillTestHelper = this;
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/**
	 * 적과의 거리를 시각화 한다.
	 */
	private void SetDistanceToEnemy( GameObject startObject, GameObject endObject )
	{
		infoRoot.SetActive( true );
		
		// 적과의 라인 추가
		lineRenderer.SetVertexCount( 2 );	// 두개의 좌표에 선분을 긋는다.
		lineRenderer.SetPosition(0, startObject.transform.position );
		lineRenderer.SetPosition(1, endObject.transform.position );
		
		// x, z 축을 기준으로 적과의 거리를 구한다.
		Vector3 startPos	= startObject.transform.position;
		Vector3 endPos		= endObject.transform.position;
		// Distance is measured on the x-z plane. For example, start (0,5,0) and end (3,0,4) become
		// (0,0,0) and (3,0,4), which gives 5 and the text "5m".
		startPos.y = endPos.y;
		float distance		= Vector3.Distance( startPos, endPos );
		textMesh.text		= string.Format( "{0}m", distance );

		// 각종 정보는 AI 위치에 표시
		Vector3 textMeshPos		= startObject.transform.position;
		textMesh.transform.position = textMeshPos;
		// Labels stack from the start position: the distance text sits at z, the target-distance
		// text 0.5 lower if it exists, and the animation name a further 0.5 lower.
		textMeshPos.z -= 0.5f;	// 잘 보이도록 조금씩 변이
		
		if (null != textMeshDistanceTarget)
		{
			textMeshDistanceTarget.transform.position = textMeshPos;
			textMeshPos.z -= 0.5f;
		}
		
		textMeshSkillAniName.transform.position = textMeshPos;
		textMeshPos.z -= 0.5f;
	}
	
	public void SetSkillInfo(AI ai, SkillInfo info)
	{
		// 모든 몬스터 정보 끄기
		var actorAis = LevelManager.Instance.GetMonsterAIList();
		foreach( var actorAi in actorAis )
		{
			// Clears every line renderer under each monster's parent by setting zero vertices,
			// except the picking renderer, before fresh info is drawn.
			LineRenderer [] renderers = actorAi.transform.parent.GetComponentsInChildren<LineRenderer>();
			if( renderers != null )
			for( int i=0; i<renderers.Length; ++ i)
			{
				// 조준경은 빼고
				if(renderers[i].gameObject != Global.PickingRendererObj.gameObject)
					renderers[i].SetVertexCount( 0 );
			}
		}
		
		if( info != null )
		{
			// 공격 사거리를 그려본다
			if (null != ai && null != lineRenderer_SkillRange)
			{
				// Moves the range renderer under the AI at its origin with unit scale so it
				// follows that AI; DetachSkillRange moves it back.
				lineRenderer_SkillRange.gameObject.transform.parent = ai.gameObject.transform;
				lineRenderer_SkillRange.gameObject.transform.localPosition = Vector3.zero;
				lineRenderer_SkillRange.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				if (null != textMeshDistanceTarget)
				{
					float distanceToTarget = ai.DistanceToTarget();
					textMeshDistanceTarget.text = string.Format("target distance = {0}m", distanceToTarget);
				}
			}
		
			if( null != textMeshSkillAniName )
			{
				textMeshSkillAniName.text = string.Format(	"ani={0}, next={1} range={2}", 
															info.aniName, 
															info.nextAni, 
															info.range );
			}
		}		
	}
	
	public void DetachSkillRange()
	{
		// sample range 오브젝트로 원상 복구 한다.
		if( null != lineRenderer_SkillRange && null != lineRenderer_sampleRange )
		{
			// Reparents under the sample range's parent, which undoes the move made in
			// SetSkillInfo.
			lineRenderer_SkillRange.transform.parent = lineRenderer_sampleRange.transform.parent;
		}
	}
	
}
