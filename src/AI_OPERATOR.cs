/// <summary>
/// How an extra phase condition joins the running result.
/// </summary>
public enum AI_OPERATOR
{
	And,
	Or
}
