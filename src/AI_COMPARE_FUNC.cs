/// <summary>
/// How an AI condition compares its value; On and Off test switch bits.
/// </summary>
public enum AI_COMPARE_FUNC
{
	Equal,
	Greater,
	GreaterOrEqual,
	Less,
	LessOrEqaul,
	On,
	Off
}
