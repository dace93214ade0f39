using UnityEngine;

/// <summary>
/// What a WWWUtil handler receives. text is the reply body, or the server's error code (such as
/// "E0050036") for a failMethod, or the transfer error; extra then keeps the whole reply.
/// </summary>
public class WWWResult
{
	public string text;
	public GameObject scene;
	public WWWData data;
	public string extra;

	public int GetErrorCode()
	{
		return GetErrorCode(text);
	}

	/// <summary>
	/// The number after the code's leading letter: "E0050036" gives 50036. Anything else gives 0.
	/// </summary>
	public static int GetErrorCode(string errorCode)
	{
		int code;
		if (string.IsNullOrEmpty(errorCode) || !int.TryParse(errorCode.Substring(1), out code))
			return 0;
		return code;
	}
}
