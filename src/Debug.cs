using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Security.Cryptography;

using ICSharpCode.SharpZipLib.Zip;
using Monster;

public static class Debug
{
	#region deprecated

	public enum LogLevel
	{
		NONE = 0,
		DEBUG = 1 << 0,
		WARNING = 1 << 1,
		ERROR = 1 << 2,
		EXCEPTION = 1 << 3,
	}

	public class Observer : IDisposable
	{
		public delegate void OnLogDelegate(string message);

		private int logLevel;
		private OnLogDelegate onLogDelegate;

		public Observer(int logLevel, OnLogDelegate onLogDelegate)
		{
			this.logLevel = logLevel;
			this.onLogDelegate = onLogDelegate;
		}

		public void OnLog(LogLevel logLevel, string message)
		{
			bool accepted = (this.logLevel & (int)logLevel) == (int)logLevel;
			if (onLogDelegate != null && accepted)
			{
				onLogDelegate(message);
			}
		}

		public void Dispose()
		{
		}
	}

	public static readonly string host_ = string.Empty;
	public static readonly string user_ = string.Empty;
	public static readonly string password_ = string.Empty;

	// include filter has higher priority than exclude filter
	private static List<LogFilter> includeFilters = new List<LogFilter>();
	private static List<LogFilter> excludeFilters = new List<LogFilter>();

	private static List<object> messageList = new List<object>();

	public static readonly int MAX_LENGTH = 31766;

	private static List<Observer> observers = new List<Observer>();

	static Debug()
	{
		logOff = false;
		logLevel = LogLevel.ERROR;
		AddIncludeFilter(LogFilter.SYSTEM);
	}

	/// <summary>
	/// 디버그 빌드 여부
	/// </summary>
	public static bool isDebugBuild
	{
		get { return UnityEngine.Debug.isDebugBuild; }
	}

	public static LogLevel logLevel { get; set; }

	// 캐릭터 로그를 남기시 않으려면 set 해준다.
	public static bool fileLogging { get; set; }

	// 로그를 아예 무시하거나 킨다.
	public static bool logOff { get; set; }

	public static void AddIncludeFilter(LogFilter filter)
	{
		if (!includeFilters.Contains(filter))
		{
			includeFilters.Add(filter);
		}
	}

	public static void ClearIncludeFilters()
	{
		includeFilters.Clear();
	}

	public static void AddExcludeFilter(LogFilter filter)
	{
		if (!excludeFilters.Contains(filter))
		{
			excludeFilters.Add(filter);
		}
	}

	public static void ClearExcludeFilters()
	{
		excludeFilters.Clear();	
	}

	public static bool IsFiltered(LogFilter filter)
	{
		if (includeFilters != null && includeFilters.Count > 0)
		{
			for (int i = 0; i < includeFilters.Count; i++)
			{
				if( includeFilters[i] == filter )
					return true;
			}
			return false;
		}
		else if (excludeFilters != null && excludeFilters.Count > 0)
		{
			for (int i = 0; i < excludeFilters.Count; i++)
			{
				if (excludeFilters[i] == filter)
					return false;
			}
			return true;
		}
		return true;
	}

	private static StringBuilder sb = new StringBuilder();

	private static string GetString(string prefix, LogFilter filter, string format, params object[] obj)
	{
		sb.Remove(0, sb.Length);
		sb.Append(TimerManager.GetNowTimeString()).Append( " ");
		sb.Append("[").Append(filter.ToString()).Append("]");
		if (!string.IsNullOrEmpty(prefix)) sb.Append(prefix);
		sb.Append( " " );
		if (!string.IsNullOrEmpty(format))
		{
			if (obj == null || obj.Length == 0)
			{
				sb.Append(format);
			}
			else
			{
				try
				{
					sb.Append(string.Format(format, obj));
				}
				catch (Exception)
				{
				}
			}
		}
		return sb.ToString();
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Log(LogFilter filter, string format, params object[] obj)
	{
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Log(object message, LogFilter filter = LogFilter.SYSTEM)
	{
		if (Invalid(message)) return;
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Log(object message, UnityEngine.Object context, LogFilter filter = LogFilter.SYSTEM)
	{
		if (Invalid(message)) return;
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Log(LogFilter filter, UnityEngine.Object context, string format, params object[] obj)
	{
		if (logOff) return;

		if (string.IsNullOrEmpty(format)) return;
		if(logLevel > LogLevel.DEBUG) return;
		if (!IsFiltered(filter)) return;

		string s = GetString(null, filter, format, obj);

		if (s.Length > MAX_LENGTH) 
		{
			while (s.Length > MAX_LENGTH)
			{
				UnityEngine.Debug.Log(s.Substring(0, MAX_LENGTH), context);
				s = s.Substring(MAX_LENGTH);
			}
		}

		UnityEngine.Debug.Log(s, context);
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogWarning(object message, LogFilter filter = LogFilter.SYSTEM)
	{
		if (Invalid(message)) return;
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogWarning(object message, UnityEngine.Object context, LogFilter filter = LogFilter.SYSTEM)
	{
		if (Invalid(message)) return;
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogWarning(LogFilter filter, string format, params object[] obj)
	{
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogWarning(LogFilter filter, UnityEngine.Object context, string format, params object[] obj)
	{
		if (logOff) return;

		if (string.IsNullOrEmpty(format)) return;
		if (logLevel > LogLevel.WARNING) return;
		if (!IsFiltered(filter)) return;

		string s = GetString("[W]", filter, format, obj);
		LeaveBreadcrumb(s);

		UnityEngine.Debug.LogWarning(s, context);
	}

	public static void LogErrorOnce(object message, LogFilter filter = LogFilter.SYSTEM)
	{
		if(messageList.Contains(message)) return;
		
		messageList.Add(message);
		LogError(message, filter);
	}

	public static void LogError(object message, LogFilter filter = LogFilter.SYSTEM)
	{
		if(Invalid(message)) return;

		LogError(filter, null, message.ToString());
	}

	public static void LogError(object message, UnityEngine.Object context)
	{
		if (Invalid(message)) return;

		LogError(LogFilter.SYSTEM, context, message.ToString());
	}

	public static void LogError(LogFilter filter, string format, params object[] obj)
	{
		LogError(filter, null, format, obj);
	}

	public static void LogError(LogFilter filter, UnityEngine.Object context, string format, params object[] obj)
	{
		if (string.IsNullOrEmpty(format)) return;
		if (!IsFiltered(filter)) return;

		string s = GetString("[E]", filter, format, obj);
		LeaveBreadcrumb(s);

		UnityEngine.Debug.LogError(s, context);
	}

	public static void LogErrorPopup(object message, UnityEngine.Object context = null)
	{
		LogError(LogFilter.SYSTEM, context, message.ToString());
		return;
	}

	public static void LogException(Exception e)
	{
		LogException(e, null);
	}
 
	public static void LogException(Exception ex, string format, params object[] obj)
	{
		string s = GetString("[X]", LogFilter.SYSTEM, format, obj);
		s = string.Format("{0} ex:{1}", s, ex.ToString());

		UnityEngine.Debug.LogError(s);

		LeaveBreadcrumb(s.ToString());
	}

	public static void LeaveBreadcrumb(string msg)
	{
		if (string.IsNullOrEmpty(msg)) return;

		Plugins.thirdparty.LeaveBreadcrumb(msg);
	}

	private static bool IsSentCrittercism(Exception e)
	{
		if(string.IsNullOrEmpty(e.Message)) return true;

		string key = CommonUtil.MD5Sum(e.Message) + "_CT";
		int cnt = PlayerPrefs.GetInt(key, 0);
		PlayerPrefs.SetInt(key, 1);

		return (cnt == 1) ? true : false;
	}

	/// <summary>
	/// 치명적인 에러가 발생했을 경우 크리티시즘에 ExceptionLog 를 전송한다.
	/// </summary>
	public static void SendCrittercism(Exception e)
	{
		Debug.Log(e.Message, LogFilter.SYSTEM);

		if(IsSentCrittercism(e)) return;

		// 치명적인 에러는 제외
		Plugins.thirdparty.HandledException(e);
	}

	public static void SendCrittercism(string msg)
	{
		SendCrittercism(new Exception(msg));
	}

	private static bool Invalid(object message)
	{
		if (message == null)
			return true;

		return false;
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Assert(bool condition)
	{
		if (!condition)
			throw new System.Exception();
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Break()
	{
		UnityEngine.Debug.Break();
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogStackTrace(string msg)
	{
		#if UNITY_EDITOR
		UnityEngine.Debug.Log(msg + "\n" + System.Environment.StackTrace);
		#endif
	}

	#region debug log to file

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogToFile(string msg, bool immediatelyLogWrite = false)
	{
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogToFileWithBuffer()
	{
	}

	public static void OpenLogTxtFile()
	{
		string path = GetLogFilePathName();
		if (File.Exists(path))
		{
			Application.OpenURL(path);
		}
	}

	public static string GetLogFilePathName()
	{
		return CommonUtil.GetCachePath() + "/log.txt";
	}

	public static string GetLogBackupFilePathName()
	{
		return CommonUtil.GetCachePath() + "/logbackup.txt";
	}

	#endregion

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void PrintLog(AI ai, string msg)
	{
		if (ai == null)
			return;

		bool isGameOver = false;

		if (LevelPlayData.IsMulti())
		{
			isGameOver = Monster.MonsterNetwork.netPeer.isGameOver;
		}
		else
		{
			isGameOver = LevelManager.Instance.IsStageGameOver();
		}
	}

	#region 원격 디버그 로그 

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void RegisterObserver(Observer observer)
	{
		observers.Add(observer);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void UnregisterObserver(Observer observer)
	{
		observers.Remove(observer);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void LogToObserver(LogLevel logLevel, string message)
	{
		int count = observers.Count;
		for (int i = 0; i < count; ++i)
		{
			observers[i].OnLog(logLevel, message);
		}
	}

	#endregion

	#region log upload

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void LogDirectory(string path)
	{
		try
		{
			string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
			foreach (string file in files)
			{
				FileInfo fileInfo = new FileInfo(file);
			}
		}
		catch (Exception e)
		{
			LogException(e);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void UploadLogFile(string prefix = null)
	{
		string logPath = GetLogFilePathName();
		string backupPath = GetLogBackupFilePathName();

		string destPath = "log/heroes/";
		destPath = destPath + CommonUtil.GetUnixTime() + "_";
		if (!string.IsNullOrEmpty(prefix))
			destPath += prefix;

		string nick = string.Empty;
		if (!string.IsNullOrEmpty(Global.me.nick))
		{
			nick = Global.me.nick;
			nick = nick.Replace("#", "-");
		}

		destPath += string.Format("{0}_{1}", Global.me.userId, nick);

		string logDestPath = destPath + "_log.txt";
		string backupDestPath = destPath + "_logbackup.txt";
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void UploadLogFile(string sourPath, string destPath)
	{
		if (File.Exists(sourPath))
		{
			byte[] content = File.ReadAllBytes(sourPath);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Upload(string content, string destPath)
	{
		if (string.IsNullOrEmpty(content))
			return;
	}

	[System.Diagnostics.Conditional("DEBUG_MSG")]
	public static void Upload(byte[] content, string destPath)
	{
		try
		{
			string uri = "ftp://" + host_ + "//" + destPath;
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
			request.UseBinary = true;
			request.Method = WebRequestMethods.Ftp.UploadFile;
			request.Credentials = new NetworkCredential(user_, password_);
			request.ContentLength = content.Length;

			using (Stream requestStream = request.GetRequestStream())
			{
				requestStream.Write(content, 0, content.Length);
			}

			FtpWebResponse response = (FtpWebResponse)request.GetResponse();
		}
		catch (Exception e)
		{
			LogError(e, LogFilter.SYSTEM);
		}
	}

	public static List<string> ListDirecoty(string dir)
	{
		List<string> files = new List<string>();

		string uri = "ftp://" + host_ + "/" + dir + "/";
		FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
		request.Method = WebRequestMethods.Ftp.ListDirectory;
		request.Credentials = new NetworkCredential(user_, password_);
		request.UsePassive = true;
		request.UseBinary = true;
		request.KeepAlive = false;

		FtpWebResponse response = (FtpWebResponse)request.GetResponse();
		Stream responseStream = response.GetResponseStream();
		StreamReader reader = new StreamReader(responseStream);

		while (!reader.EndOfStream)
		{
			files.Add(reader.ReadLine());
		}

		reader.Close();
		responseStream.Close();
		response.Close();

		return files;
	}

	public static void Download(string sourFile, string destFile)
	{
		string uri = "ftp://" + host_ + "//" + sourFile;
		FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
		request.Credentials = new NetworkCredential(user_, password_);
		request.UseBinary = true;
		request.Method = WebRequestMethods.Ftp.DownloadFile;

		FtpWebResponse response = (FtpWebResponse)request.GetResponse();
		Stream responseStream = response.GetResponseStream();
		FileStream fileStream = new FileStream(destFile, FileMode.Create);

		int bufferSize = 2048;
		byte[] buffer = new byte[2048];
		int readCount = responseStream.Read(buffer, 0, bufferSize);
		while (readCount > 0)
		{
			fileStream.Write(buffer, 0, readCount);
			readCount = responseStream.Read(buffer, 0, bufferSize);
		}

		responseStream.Close();
		response.Close();
		fileStream.Close();
	}

	#endregion

	#endregion // deprecated
}
