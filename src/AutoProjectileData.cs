using UnityEngine;

/// <summary>
/// ProjectileBase에 붙이며 특정 조건하에 사용할 스킬명을 알려줌
/// 상호참조발생으로 사용할 스킬을 JS에 만들수 없음
/// </summary>
[System.Serializable]
public class AutoProjectileData
{
	// 사용할 스킬(아직 조건을 시간밖에 지원하지 않아 시간으로 고정)
	[Tooltip("사용할 스킬이름 (SkilManager의 SkillList AniName)")]
	public string useSkillAniName;
	[Tooltip("conditionAniName 조건에 사용될 스킬 애니 이름")]
	public string conditionAniName;
	[Tooltip(" WhenTime일때: Projectile 이 생성되고 conditionParam 시간후에 발동")]
	public Condition condition;
	
	[Tooltip(" WhenTime일때: 스킬 발동되는 시간값")]
	public float conditionParam;
	
	[Tooltip(" random 하게 생성될 경우")]
	public bool random;
	
	[Tooltip(" 시작 스킬의 레벨이 사용할 스킬에 적용됨")]
	public bool applySkillLevel;
	
	/// <summary>
	/// Range limits only the editor slider, not values set from code.
	/// </summary>
	[Tooltip(" random값이 해당 값보다 적으면 projectile 사용")]
	[Range(0.0f, 1.0f)]
	public float randomRate=1.0f;

	/// <summary>
	/// Saved as an integer index; append new conditions after WhenTime so stored values keep their
	/// meaning.
	/// </summary>
	public enum Condition
	{
		WhenTime,
	}
}
