namespace MsgPack.Compiler
{
	/// <summary>
	///		Type of variables.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///		Local variable
		/// </summary>
		Local,

		/// <summary>
		///		Argument
		/// </summary>
		Arg
	}
}
