/// <summary>
/// One step of an AI pattern; AIInstructionHandler.Create builds the handler for each value.
/// </summary>
public enum AI_INSTRUCTION
{
	ChaseAttack,
	Attack,
	Chase,
	Wait,
	PlayAnimation,
	Warp,
	CollisionOn,
	CollisionOff,
	MoveToRelative,
	MoveToPotalPoint,
	Summon,
	SummonToTarget,
	SwitchOn,
	SwitchOff,
	TargetOnOff,
	AttackWithNoTarget,
	Rotate,
	LookTarget,
	ChaseAutoSkill,
	Escape,
	AreaConditionChaseAttack,
	Destroy,
	LightMap,
	HideBG,
	RotateToDirection,
	PhaseChange,
	AttackToRegenPoint
}
