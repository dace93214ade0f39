/// <summary>
/// How an ability parameter is printed; 0 prints the plain value.
/// </summary>
public enum ABILITY_PARAMFORMAT
{
	Multiply = 1,
	ReversedSign,
	Sign,
	ConvertSeconds,
	RandomPickCount
}
