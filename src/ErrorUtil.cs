/*
 * Turns billing, game server, parsing, sign-in and HTTP failures into one localized error string
 * built from a one-letter type prefix and a code. Numeric codes are zero-padded to eight digits,
 * and the result is an empty string when ServerInfo.useErrorMessage is off.
 */
using BestHTTP;
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Runtime.InteropServices;

public static class ErrorUtil
{
	/// <summary>
	/// PurcharseError 에러 코드를 에러 메시지로 변환.
	/// </summary>
	public static string BillingErrorMessage(BillingErrorCode value)
	{
		return ToErrorMessage(ErrorCodeType.BILLING, (int)value);
	}

	/// <summary>
	/// 게임 서버 에러 코드를 메시지로 변환.
	/// 게임 서버 에러 코드를 에러 메시지로 변환.
	/// </summary>
	public static string GameServerErrorMessage(PErrorCode value)
	{
		return ToErrorMessage(ErrorCodeType.GAMESERVER, (int)value);
	}

	/// <summary>
	/// Parsing 에러 코드를 메시지로 변환.
	/// Parsing 에러 코드를 에러 메시지로 변환.
	/// </summary>
	public static string ParsingErrorMessage(ExceptionErrorCode value)
	{
		return ToErrorMessage(ErrorCodeType.PARSING, (int)value);
	}

	public static string SignInErrorMessage(string value)
	{
		return ToErrorMessage(ErrorCodeType.SIGNIN, value);
	}

	public static string ToErrorMessage(ErrorCodeType type, int value)
	{
		// Example: NETWORK with 3 becomes "00000003", giving the code N_00000003 inside the
		// ERROR_CODE text.
		return ToErrorMessage(type, string.Format("{0:D8}", value));
	}

	public static string ToErrorMessage(ErrorCodeType type, string value)
	{
		if (ServerInfo.useErrorMessage)
		{
			// A null or empty code is shown as N.
			if (string.IsNullOrEmpty(value))
				value = "N";

			string errorCode = string.Format("{0}_{1}", TypeToString(type), value);

			return string.Format(Localization.Get("ERROR_CODE"), errorCode);
		}
		return string.Empty;
	}

	/// <summary>
	/// 에러 코드 반환.
	/// </summary>
	public static string GetError(HTTPRequest req, WWWData data)
	{
		// Any state other than Finished marks the request failed, including those mapped to
		// NETWORK codes below.
		data.failed = req.State != HTTPRequestStates.Finished;

		switch (req.State)
		{
			case HTTPRequestStates.Finished:
				return string.Empty;
			case HTTPRequestStates.Aborted:
				return ToErrorMessage(ErrorCodeType.NETWORK, 2);
			case HTTPRequestStates.ConnectionTimedOut:
				return ToErrorMessage(ErrorCodeType.NETWORK, 3);
			case HTTPRequestStates.TimedOut:
				return ToErrorMessage(ErrorCodeType.NETWORK, 4);
			case HTTPRequestStates.Error:
				// An Error without a Win32 code falls back to NETWORK 1.
				int val = ExceptionToErrorCode(req.Exception);
				if (val == -1)
					return ToErrorMessage(ErrorCodeType.NETWORK, 1);
				return ToErrorMessage(ErrorCodeType.EXCEPTION, val);
			default :
				return ToErrorMessage(ErrorCodeType.NETWORK, 5);
		}
	}

	public static int ExceptionToErrorCode(Exception e)
	{
		if(e == null)
			return -1;

		// Only the exception itself and its direct inner exception are checked; -1 means no Win32
		// code was found.
		Win32Exception win32Exception = e as Win32Exception;

		if(win32Exception == null && e.InnerException != null)
			win32Exception = e.InnerException as Win32Exception;

		if(win32Exception != null)
			return win32Exception.ErrorCode;

		return -1;
	}

	public static string TypeToString(ErrorCodeType type)
	{
		switch (type)
		{
			case ErrorCodeType.BILLING:		return "B";
			case ErrorCodeType.PARSING:		return "P";
			case ErrorCodeType.SIGNIN:		return "S";
			case ErrorCodeType.GAMESERVER:		return "G";
			case ErrorCodeType.NETWORK:		return "N";
			case ErrorCodeType.EXCEPTION:		return "E";
		}
		return string.Empty;
	}
}
