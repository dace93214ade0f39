/*
 * Downloads zipped asset bundles over HTTP and loads bundle files from a local cache folder for
 * the rest of the game. The list-based path works as follows. LoadBundle, LoadAssetBundle and
 * LoadDynamicAssetBundles_Routine register and open bundles from the "bundle" folder. They report
 * to the listener object and method name stored by the latest public call, so a running routine
 * notifies whoever called last. The per-bundle path is LoadFromCacheOrDownload. It compares a
 * database hash with an MD5 saved in PlayerPrefs and either opens the cached file or downloads,
 * unzips and hashes it, then runs queued callbacks. Static helpers derive bundle names and compare
 * file hashes and flags kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BestHTTP;
using ICSharpCode.SharpZipLib.Zip;

public class AssetBundleMgr : MonoBehaviour {

	/// <summary>
	/// Bundles registered by LoadBundle, in call order; Load searches them front to back, and
	/// LoadRoutine reads the last element, so it relies on LoadBundle having just added its entry.
	/// </summary>
	private List<AssetBundleInfo> assetBundleInfoList;

	/// <summary>
	/// Copy of the last failed download, kept so RetryDownload can restart it from the popup; being
	/// static, it is shared by every instance.
	/// </summary>
	private static WWWData wwwData;
	private GameObject eventListener;
	private string methodName;

	/// <summary>
	/// Time of the latest request start or progress callback; DownloadRoutine aborts once Time.time
	/// is TIMEOUT seconds past it.
	/// </summary>
	private float timeStamp_;
	private readonly float TIMEOUT = 10f;

	/// <summary>
	/// Pending callbacks keyed by bundle file name; a key being present means a DownloadAndLoad is
	/// already running for that name, so later requests only queue.
	/// </summary>
	private Dictionary<string, List<OnLoaded>> eventTable = new Dictionary<string, List<OnLoaded>>();

	public AssetBundleMgr() {
		assetBundleInfoList = new List<AssetBundleInfo>();
	}

	// Use this for initialization
	void Start () {		
		// Empties Unity's engine-managed cache once when the component starts.
		Caching.CleanCache();
	}

	void OnDestroy() {
		// Unloads every registered bundle when the component is destroyed.
		Unload();
	}

	/// <summary>
	/// Ignores SetAssetBundle and forwards each Load to AssetBundleLoader.LoadAsset, so it works
	/// without a bundle being set.
	/// </summary>
	public class AssetLoaderFromLegacy : IAssetLoader {
		public AssetLoaderFromLegacy() {
		}
		
		public void SetAssetBundle(AssetBundle assetBundle) {
		}
		
		public UnityEngine.Object Load(string name, Type type) {
			return AssetBundleLoader.LoadAsset(name, type);
		}
	}
	
	/// <summary>
	/// Holds one bundle at a time; Load is meaningful only between SetAssetBundle(bundle) and
	/// SetAssetBundle(null), which LoadFromEach and DownloadAndLoad wrap around the callbacks, so
	/// callbacks must load synchronously.
	/// </summary>
	public class AssetLoaderFromEach : IAssetLoader {
		private AssetBundle assetBundle;
		
		public AssetLoaderFromEach() {
		}

		public void SetAssetBundle(AssetBundle assetBundle) {
			this.assetBundle = assetBundle;
		}
		
		public UnityEngine.Object Load(string name, Type type) {
			return assetBundle.Load(name, type);
		}
	}
	
	public class OnLoaded {
		public GameObject listener;
		public OnLoadedDelegate method;
		
		public OnLoaded() {
		}
		public OnLoaded(GameObject listener, OnLoadedDelegate method) {
			this.listener = listener;
			this.method = method;
		}
		
		/// <summary>
		/// The listener test uses Unity's overloaded null check, so a listener destroyed while its
		/// download ran counts as null and its callback is dropped.
		/// </summary>
		public void Exec(IAssetLoader loader) {
			if(listener != null && method != null) {
				method(loader);
			}
		}
	}
	
	public delegate void OnLoadedDelegate(IAssetLoader assetBundle);

	/// <summary>
	/// Named as the OK-button handler of the retry popup; Invoke defers RetryDownload by 0.1
	/// seconds.
	/// </summary>
	void onRetryDownload() {
		Invoke("RetryDownload", 0.1f);
	}

	/// <summary>
	/// Clears the failed flag on the saved copy, resets progress to 0 and restarts the download
	/// with the same url and subfolder.
	/// </summary>
	void RetryDownload() {
		wwwData.failed = false;
		eventListener.SendMessage("onPatchDownloadProgress", 0f, SendMessageOptions.DontRequireReceiver);
		StartCoroutine(DownloadRoutine(wwwData));
	}

	/// <summary>
	/// Returns true only when the innermost exception's type is exactly SocketException and its
	/// ErrorCode is one of the four listed values; any other exception gives false.
	/// </summary>
	public static bool IsTryAgain(Exception e) {
		if(e.GetBaseException().GetType() != typeof(System.Net.Sockets.SocketException)) {
			return false;
		}

		System.Net.Sockets.SocketException exception = (System.Net.Sockets.SocketException)e.GetBaseException();
		if(exception.ErrorCode == 11002 || exception.ErrorCode == 10035 || exception.ErrorCode == 997 || exception.ErrorCode == 10055)
		{
			return true;
		}

		return false;
	}

	public static bool IsDiskFull(Exception e) {
		// Case-sensitive text match on the whole exception string, which includes the message, the
		// stack trace and inner exceptions.
		return e.ToString().Contains("Disk full");
	}

	/// <summary>
	/// Reports the downloaded fraction; for example, 512 of 2048 bytes sends 0.25. The timestamp is
	/// refreshed on every call, even outside Processing, so the timeout counts from the latest
	/// activity.
	/// </summary>
	private void OnDownloadProgress(BestHTTP.HTTPRequest request, int downloaded, int length) {
		if(request != null && request.State == HTTPRequestStates.Processing) {
			float value = (float)downloaded / (float)length;
			eventListener.SendMessage("onPatchDownloadProgress", value, SendMessageOptions.DontRequireReceiver);
		}
		
		timeStamp_ = Time.time;
	}

	/// <summary>
	/// The local target is bundle folder + subdir + URL file name with a .zip extension. For
	/// example, url ".../data.unity3d" with subdir "a/" writes "&lt;cache&gt;/bundle/a/data.zip".
	/// subdir is appended without a separator, so it must end with a slash.
	/// </summary>
	IEnumerator DownloadRoutine(WWWData data) {
		// Three retries after the first attempt: the counter goes 2, 1, 0 and then -1, for four
		// attempts at most.
		int retryCount = 3;
		string filename = Path.ChangeExtension(Path.GetFileName(data.url), "zip");
		string outputFilePath = GetBundleLocalPath();
		if (!string.IsNullOrEmpty(data.successMethod)) {
			outputFilePath += data.successMethod;
		}
		outputFilePath += filename;

		while(true) {
			// A new random query value on each attempt keeps intermediate caches from serving an
			// old copy.
			string url = Path.ChangeExtension(data.url, "zip") + "?t=" + CommonUtil.GetRandomInt();
			// The existing file size is the resume offset sent in the Range header below.
			long length = CommonUtil.GetFileSize(outputFilePath);
			bool retry = false;
			
			try {
				// A zero-length leftover is removed so appends start fresh; if the delete throws,
				// the download ends with reason 2, the quit popup.
				if(length == 0 && File.Exists(outputFilePath)) {
					File.Delete(outputFilePath);
				}
			}
			catch(Exception e) {
				Debug.LogError("[PATCH] File Delete : " + e.ToString(), LogFilter.PATCH);
				data.failedReason = 2;
				data.failed = true;
				OnDownloadCompleted(data);
				yield break;
			}

			// Each time the callback runs, it appends the pending streamed fragments to the output
			// file, so the file grows across calls and across resumed attempts.
			HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) => {	
				if(req != null && resp != null) {
					List<byte[]> fragments = resp.GetStreamedFragments();
					if(fragments == null || fragments.Count == 0)
						return;

					FileStream fs = null;
					try
					{
						fs = new FileStream (outputFilePath, FileMode.Append);
						foreach(byte[] fragment in fragments) {
						    fs.Write(fragment, 0, fragment.Length); 
						}
					}
				 	catch(Exception e)
					{
						Debug.LogError("[PATCH] OnRequestFinishedDelegate : " + e.ToString(), LogFilter.PATCH);
						req.Abort();
						// A disk-full write error records reason 2, and other write errors mark
						// the attempt failed; the abort then leaves the outcome to the state
						// checks after the wait loop.
						if(IsDiskFull(e)) {
							data.failedReason = 2;
						}
						else {
							data.failed = true;
						}
					}
					finally
					{
						if(fs != null) fs.Close();
					}
				}
			});
			
			// Range header. Add only if you want a range from the request
			request.SetRangeHeader((int)length);
			
			// This callback will be called multiple times while downloading the incoming data.
			// Downloaded length and length are represent the size in bytes.
			request.OnProgress = new OnDownloadProgressDelegate(OnDownloadProgress);
			request.ConnectTimeout = TimeSpan.FromSeconds(TIMEOUT);
			
			// Streaming mode! If you'll use it, you need to set the HTTPRequest's StreamFragmentSize property
			request.UseStreaming = true;
			// Fragments of at most 1,048,576 bytes are handed to the callback at a time.
			request.StreamFragmentSize = 1 * 1024 * 1024;
			
			request.DisableCache = true;
			request.Send();

			timeStamp_ = Time.time;
			// Waits one frame at a time. If the last progress was at t=30, the request is aborted
			// on the first frame after t=40.
			while(request.State == HTTPRequestStates.Initial ||
			      request.State == HTTPRequestStates.Processing ||
			      request.State == HTTPRequestStates.Queued)
			{
				if(Time.time - timeStamp_ < TIMEOUT) {
					yield return 0;
				}
				else {
					request.Abort();
					break;
				}
			}

			if(request.State == HTTPRequestStates.Finished && request.Response != null && request.Response.IsSuccess) {
				// Waits for the last fragments to be written before reporting 100 percent.
				while(request.Response.IsStreamingFinished == false) { yield return 0; }
				eventListener.SendMessage("onPatchDownloadProgress", 1f, SendMessageOptions.DontRequireReceiver);
			}
			else if(request.State == HTTPRequestStates.Error) {
				// An Error state counts as retryable when nothing was on disk before, or when this
				// attempt received bytes. An error on a resumed file that got no data at all ends
				// the loop and is marked failed.
				if(length == 0 || request.DownloadLength > 0) {
					retry = true;
					data.failed = true;
				}
				else {
					data.failed = true;
				}
			}
			else {
				// Aborted, timed-out or unsuccessful responses retry, except status 416 (range not
				// satisfiable). With a resume offset at or past the end of the file, that status
				// is taken as a finished download, and failed is left unchanged.
				if(request.Response == null || request.Response.StatusCode != 416) {
					retry = true;
					data.failed = true;
				}
			}
			
			if(retry) {
				if(--retryCount >= 0) {
					// Resetting failed here means only the final attempt decides the reported
					// outcome; once retries run out, failed stays true.
					data.failed = false;
					continue;
				}
			}

			break;
		}

		OnDownloadCompleted(data);
	}

	/// <summary>
	/// On success, the stored method is sent with an empty string. On failure, a clone is saved for
	/// retry and reason 2 shows an OK popup wired to Quit. Otherwise an OK/Cancel popup wired to
	/// onRetryDownload and LoadTitle appears, but only when no popup is already showing.
	/// </summary>
	void OnDownloadCompleted (WWWData data) {
		if(data.failed == false) {
			eventListener.SendMessage(methodName, string.Empty, SendMessageOptions.DontRequireReceiver);
		}
		else {
			wwwData = (WWWData)data.Clone();
			if(data.failedReason == 2) {
				Global.popup.ShowOk(Localization.Get("PATCH7"), gameObject, "Quit", NGUIText.Alignment.Automatic);
			}
			else if(Global.popup.IsVisible() == false) {
				Global.popup.ShowOkCancel(Localization.Get("PATCH4"), gameObject, "onRetryDownload", "LoadTitle");
			}
		}
	}
	
	/// <summary>
	/// Finishes in its first step. The file name is appended to the bundle folder, so it must be
	/// relative to it. The listener is notified before the null check, so it hears back even on
	/// failure. A failed open sets the check flag, and IsCheckSimpleHash then returns true for that
	/// name.
	/// </summary>
	IEnumerator LoadRoutine(string fileName) {
		// AssetBundle load
		string path = string.Format("{0}{1}", GetBundleLocalPath(), fileName);
		AssetBundle assetBundle = AssetBundle.CreateFromFile(path);
				
		// append data
		AssetBundleInfo info = assetBundleInfoList[assetBundleInfoList.Count - 1];
		info.LoadAssetFileInfo(assetBundle);
		
		eventListener.SendMessage(methodName, string.Empty, SendMessageOptions.DontRequireReceiver);

		if(null == assetBundle) {
    		SetCheckSimpleHash(fileName, true);
			Debug.LogError("LoadRoutine Fail! fileName:" + fileName, LogFilter.SYSTEM);
		}
		yield break;
	}
					
	/// <summary>
	/// subdir is carried in the successMethod field and becomes the subfolder in DownloadRoutine.
	/// </summary>
	public void DownloadBundle(string path, string subdir, GameObject eventListener, string methodName) {
		this.eventListener = eventListener;
		this.methodName = methodName;
		
		WWWData data = new WWWData();
		data.failed = false;
		data.url = path;
		data.successMethod = subdir;
		
		StartCoroutine(DownloadRoutine(data));
	}

	/// <summary>
	/// Every path is registered. Dynamic entries return false and are opened later by
	/// LoadAssetBundle or LoadDynamicAssetBundles; otherwise LoadRoutine starts and true is
	/// returned.
	/// </summary>
	public bool LoadBundle(string path, GameObject eventListener, string methodName) {
		AssetBundleInfo newInfo = new AssetBundleInfo();
		newInfo.path = path;
		
		assetBundleInfoList.Add(newInfo);

		this.eventListener = eventListener;
		this.methodName = methodName;
		
		if(newInfo.IsDynamic())
			return false;

		StartCoroutine("LoadRoutine", path);
		return true;
	}
	
	/// <summary>
	/// The first registered bundle that yields an object wins; null when none does.
	/// </summary>
	public UnityEngine.Object Load(string path, Type type) {
		int nMax = assetBundleInfoList.Count;
		for(int i = 0; i < nMax; ++i) {
			AssetBundleInfo info = assetBundleInfoList[i];
			UnityEngine.Object obj = info.Load(path, type);
			if(null != obj) {
				return obj;
			}
		}
		return null;
	}
		
	public void Unload() {
		int nMax = assetBundleInfoList.Count;
		for(int i = 0; i < nMax; ++i) {
			assetBundleInfoList[i].Unload();
		}
	}
	
	public void UnloadDynamicAssetBundles() {
		int nMax = assetBundleInfoList.Count;
		for(int i = 0; i < nMax; ++i) {
			AssetBundleInfo info = assetBundleInfoList[i];
			if(info.IsDynamic()) {
				info.Unload();
			}
		}
	}

	/// <summary>
	/// Returns the first dynamic entry whose path contains bundleName, ignoring case; a null or
	/// empty name matches the first dynamic entry.
	/// </summary>
	AssetBundleInfo FindAssetBundleInfo(string bundleName) {
		for(int i = 0; i < assetBundleInfoList.Count; ++i) {
			AssetBundleInfo info = assetBundleInfoList[i];
			if(info.IsDynamic() == false)
				continue;

			if(string.IsNullOrEmpty(bundleName) == false) {
				string path = info.path.ToLower();
				if(path.Contains(bundleName.ToLower()) == false) {
					continue;
				}
			}

			return info;
		}
		
		return null;
	}

	/// <summary>
	/// For example, "x/hero_c1.unity3d" becomes "hero_01", which is then looked up by
	/// LoadAssetBundle.
	/// </summary>
	public AssetBundleInfo LoadMonsterAssetBundle(string path) {
		// 몬스터 파일은 별도 있는 듯...
		string bundleName = GetMonsterBundleName(path);
		return LoadAssetBundle(bundleName);
	}
	
	/// <summary>
	/// Finds the first entry whose path contains bundleName, case-sensitively, and opens its file
	/// once, keeping it in info.assetBundle. The entry is returned even when the open fails,
	/// leaving assetBundle null.
	/// </summary>
	public AssetBundleInfo LoadAssetBundle(string bundleName) {
		for(int i = 0; i < assetBundleInfoList.Count; ++i) {
			AssetBundleInfo info = assetBundleInfoList[i];

			// scene,hero_xx,... use Contains
			if(info.path.Contains(bundleName)) {
				if(info.assetBundle == null) {
					string fileName = Path.GetFileName(info.path);
					string assetpath = string.Format ("{0}{1}", GetBundleLocalPath(), fileName);
					info.assetBundle = AssetBundle.CreateFromFile(assetpath);

					if(null == info.assetBundle) {
    					SetCheckSimpleHash(fileName, true);
						Debug.LogError("LoadAssetBundle Fail! fileName:" + fileName, LogFilter.SYSTEM);
					}
				}
				return info;
			}
		}

		return null;
	}

	public void LoadDynamicAssetBundles(string levelName, GameObject eventListener, string methodName) {
		this.eventListener = eventListener;
		this.methodName = methodName;

		StartCoroutine(LoadDynamicAssetBundles_Routine(levelName));
	}

	IEnumerator LoadDynamicAssetBundles_Routine(string levelName) {
		const string prefix = "scene_";
		levelName = levelName.ToLower();

		int count = assetBundleInfoList.Count;
		int i = 0;
		for(; i < count; ++i) {
			AssetBundleInfo info = assetBundleInfoList[i];
			if(info.IsDynamic() == false)
				continue;
			
			if(null != info.assetBundle)
				continue;
			
			string path = info.path;
			if(path.Contains(prefix) == false)
				continue;
			
			// For the path "b/scene_Boss.unity3d", the text between the last "scene_" and the last
			// '.' gives dirName "boss".
			int start = path.LastIndexOf(prefix) + prefix.Length;
			int end = path.LastIndexOf(".");
			string dirName = path.Substring(start, end - start);
			dirName = dirName.ToLower();
			
			// scene/bosss/base_03
			if(Global.db.ExistSceneBundle(dirName, levelName) == false)
				continue;

			var fileName = Path.GetFileName(info.path);
			// Reads the local file through WWW with a file URL.
			var assetpath = "file:///" + GetBundleLocalPath() + fileName;
			using(WWW www = new WWW(assetpath)) {
				yield return www;
				
				if( www.isDone && string.IsNullOrEmpty(www.error)) {
					info.assetBundle = www.assetBundle;
					break;
				}
				else {
					SetCheckSimpleHash(fileName, true);
					Debug.LogError("LoadDynamicAssetBundles_Routine Fail! fileName:" + fileName, LogFilter.SYSTEM);
					if(null != eventListener) {
						eventListener.SendMessage(methodName, www.error, SendMessageOptions.DontRequireReceiver);
					}
					yield break;
				}
			}
		}
		
		if(null != eventListener) {
			eventListener.SendMessage(methodName, string.Empty, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Returns the text after the last '/'; for example, "a/b/c.unity3d" gives "c.unity3d". Input
	/// without '/' is returned whole, and backslashes are not treated as separators.
	/// </summary>
	static string GetFilenameFromPath(string path) {
		int pos = path.LastIndexOf("/");
		if(pos < 0)
			return path;

		return path.Substring(pos + 1);
	}

	/// <summary>
	/// Checks run in order, so the first matching marker wins. Base_ keeps the text before the
	/// second-to-last underscore, so "Base_03_01" gives "scene_Base" and needs at least two
	/// underscores. Daily_ and Event_ keep the text before the second underscore from the start, so
	/// "Event_001_0001" gives "scene_Event_001". Unmatched names give an empty string.
	/// </summary>
	static string GetBundleNameFromLevelName(string levelName) {
		if(levelName.Contains("Base_")) {
			int first = levelName.LastIndexOf('_');
			int second = levelName.LastIndexOf('_', first - 1);
			return "scene_" + levelName.Substring(0, second);
		}
		else if (levelName.Contains("Pvp_")) {
			return "scene_PvP";
		}
		else if (levelName.Contains("Daily_")) {
			int first = levelName.IndexOf('_');
			int second = levelName.IndexOf('_', first + 1);
			return "scene_" + levelName.Substring(0, second);
		}
		else if (levelName.Contains("Tutorial_")) {
			return "scene_Tutorial";
		}
		else if (levelName.Contains("Event_")) { // XX_000_0000
			int first = levelName.IndexOf('_');
			int second = levelName.IndexOf('_', first + 1);
			return "scene_" + levelName.Substring(0, second);
		}
		else if (levelName.Contains("Secret_")) {
			return "scene_Secret";
		}

		return string.Empty;
	}

	/// <summary>
	/// Lowercases the file name and splits it at the first underscore. gimmick and npc map to
	/// themselves. For hero, sv and vil, the letter after the underscore is grouped by threes: 'a'
	/// to 'c' give 01 and 'd' to 'f' give 02, so "hero_d..." becomes "hero_02". These prefixes need
	/// at least one character after the underscore. Anything else, including names without an
	/// underscore, gives "abn".
	/// </summary>
	public static string GetMonsterBundleName (string path) {
		// hero_00_00_00_00.unity3d, sv_09_13_13_09.unity3d, gimmick_04_00_10, vil_
		int nPos = path.LastIndexOf ('/');
		if (nPos >= 0) {
			path = path.Substring (nPos + 1).ToLower ();
		} else {
			path = path.ToLower ();
		}

		string strRight = string.Empty;
		string strLeft = string.Empty;

		int nUS = path.IndexOf ('_');
		if (nUS >= 0) {
			strRight = path.Substring (nUS + 1);
			strLeft = path.Substring (0 , nUS);
		}

		if (strLeft.Equals ("gimmick"))
			return strLeft;

		if (strLeft.Equals ("npc"))
			return strLeft;

		if (strLeft.Equals ("hero") || strLeft.Equals ("sv") || strLeft.Equals ("vil")) {
			// hero_00_00_00_00, sv_09_13_13_09
			char index = strRight[0];
			int diff = index - 'a';
			return strLeft + string.Format("_{0:00}", diff / 3 + 1);
		}

		return "abn";
	}

	/// <summary>
	/// Accepts the forms GetMonsterBundleName returns: exact, case-sensitive names for gimmick, npc
	/// and abn, and prefixes for hero_, sv_ and vil_.
	/// </summary>
	public static bool IsMonsterBundleName(string name) {
		if(name == "gimmick")
			return true;

		if(name == "npc")
			return true;

		if(name == "abn")
			return true;

		if(name.StartsWith("hero_"))
			return true;

		if(name.StartsWith("sv_"))
			return true;

		if(name.StartsWith("vil_"))
			return true;

		return false;
	}
	
	/// <summary>
	/// The trailing slash lets callers append file names directly.
	/// </summary>
	public static string GetBundleLocalPath() {
		string strFilePath = CommonUtil.GetCachePath() + "/bundle/";
		return strFilePath;
	}

	/// <summary>
	/// Extracts every entry of an in-memory zip into the bundle folder, replacing existing files,
	/// through a 2048-byte buffer. Any exception returns false and leaves the files written so far
	/// in place.
	/// </summary>
	static bool Save(byte[] bytes, string url)
	{ 
		try
		{
			ZipInputStream zipStream = new ZipInputStream(new MemoryStream(bytes));
			ZipEntry entry;
			while (null != (entry = zipStream.GetNextEntry()))
			{ 
				// save file
				string path = GetBundleLocalPath() + entry.Name;
				// Skips entries such as "../x" that would resolve outside the bundle folder.
				if(!IsInsideFolder(GetBundleLocalPath(), path)) {
					continue;
				}
				if(File.Exists(path)) {
					File.Delete(path);
				}

				FileStream stream = File.Create(path);
				int size = 2048;
				byte[] data = new byte[2048];
				while (true)
				{ 
					size = zipStream.Read(data, 0, data.Length);
					if (size > 0)
					{ 
						stream.Write(data, 0, size);
					}
					else
					{
						break;
					}
				} 
				data = null;
				stream.Flush();
				stream.Close();
			} 
			zipStream.Close();
			zipStream = null;
			return true;
		}
		catch(Exception)
		{
			return false;
		}
	}
	
	/// <summary>
	/// 파일 다운로드를 한 후에 간단한 체크를 한다
	/// init, session_data 의 crc와 file size비교
	/// client의 경우 nas서버에 파일확인이 필요하므로 delay로 처리한다.
	/// </summary>
	/// <returns>The equal simple hash.</returns>
	/// <param name="url">URL.</param>
	/// <param name="simple_hash">Serverdata init의 crc</param>
	/// <param name="file_size">Serverdata init의 file size</param>
	public static bool IsEqualSimpleHash(string url, string simple_hash, long file_size) {
		string path = GetBundleLocalPath() + url;
		long fileLen = 0;
		string hash = AssetBundleInfo.GetSimpleMD5(path, ref fileLen);
		return simple_hash.Equals(hash) && file_size.Equals(fileLen);
	}
	
	/// <summary>
	/// When a simple hash is given, a cached MD5 for this file name, if one is stored, must equal
	/// hash, and then the simple hash and size decide. Without a simple hash, the full MD5 of the
	/// local file must equal hash.
	/// </summary>
	public static bool IsEqualCacheHash(string url, string hash, string simple_hash, long file_size) {
		string path = GetBundleLocalPath() + url;
		
		if(!string.IsNullOrEmpty(simple_hash)) {
			string cached_md5 = GetCachedMD5(url);
			if(!string.IsNullOrEmpty(cached_md5)) {
				//MD5은 data가 없어도 server에 있다면, hash대신 cache에 비교
				if(!cached_md5.Equals(hash))
					return false;
			}
			return IsEqualSimpleHash(url, simple_hash, file_size);
		}
		
		// get local hash & compare
		string localHash = AssetBundleInfo.GetMD5(path);
		return hash == localHash;
	}

	
	private static string GetCachedMD5(string url) {
		//파일명이 안 보이게
		string enc_key = CryptUtil.AESEncrypt (Path.GetFileName(url));
		return CryptUtil.AESDecrypt (PlayerPrefs.GetString(enc_key, string.Empty));
	}

	public static void SetCachedMD5(string url, string hash) {
		string enc_key = CryptUtil.AESEncrypt (Path.GetFileName(url));
		// Both key and value are encrypted, matching the lookup in GetCachedMD5.
		PlayerPrefs.SetString(enc_key, CryptUtil.AESEncrypt(hash));
	}

	static string GetValue(string str, string keyword) {
		str = str.Trim().Replace("\r", string.Empty);
		string[] lines = str.Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < lines.Length; ++i) {
			string[] keyval = lines[i].Split (new char[]{':'});
			if (keyval.Length != 2) continue;
			
			if (keyval[0].IndexOf (keyword, 0, System.StringComparison.CurrentCultureIgnoreCase) != -1) {
				return keyval [1].Trim ();
			}
		}
		
		return string.Empty;
	}
	
	
	/// <summary>
	/// 설치과정에서 info, server_data의 crc를 체크 여부 (delete로 강제 체크할 수 있다)
	/// </summary>
	public static bool IsCheckSimpleHash(string name) {
		// The default of 0 means names that were never flagged are not checked.
		return PlayerPrefs.GetInt (name + "_CheckSimpleHash", 0) == 1;
	}
	
	/// <summary>
	/// 다운받으면서 crc 체크가 오류 · delete로 강제 체크할 수 있다
	/// </summary>
	public static void SetCheckSimpleHash(string name, bool check) {
		PlayerPrefs.SetInt (name + "_CheckSimpleHash", check? 1 : 0);
	}
	
	
	
	
	//****************************
	// each
	//****************************
	
	// 임시로 에셋번들을 유니크를 바꾸어서 사용가능한지 확인한다
	private bool IsEnableEach{
		// Always true, so LoadFromCacheOrDownload always takes the per-bundle path.
		get{
			return true;
		}
	}

	/// <summary>
	/// One shared loader, created on first use; the branch taken first fixes its type.
	/// </summary>
	private IAssetLoader loader = null;
	/// <summary>
	/// Set by Download or Unzip on a disk-full error. While it is set, LoadFromEach returns without
	/// calling back; OnApplicationPause clears it.
	/// </summary>
	private bool isDiskFull = false;

	public void LoadFromCacheOrDownload(string name, GameObject listener, OnLoadedDelegate method) {
		if(IsEnableEach) {
			if(loader == null)
				loader = new AssetLoaderFromEach();
			
			LoadFromEach(name, listener, method);
		}
		else {
			if(loader == null)
				loader = new AssetLoaderFromLegacy();
			
			LoadFromLegacy(listener, method);
		}
	}

	private void LoadFromLegacy(GameObject listener, OnLoadedDelegate method) {
		method(loader);
	}

	/// <summary>
	/// Returns without any callback when the disk is full or the database has no hash. When the
	/// stored hash matches and the file opens, the callback runs before this method returns.
	/// Otherwise the request is queued, and only the first request for a name starts
	/// DownloadAndLoad.
	/// </summary>
	private void LoadFromEach(string name, GameObject listener, OnLoadedDelegate method) {
		name += ".unity3d";
		if(isDiskFull) {
			return;
		}

		if(string.IsNullOrEmpty(GetDBHash(name))) {
			Debug.LogError("hash not exist! name:" + name, LogFilter.SYSTEM);
			return;
		}
		
		string unity3dPath = GetBundleEachLocalPath() + name;
		// GetHash gives an empty string for a name never saved, and the database hash is non-empty
		// here, so a bundle never downloaded never counts as cached.
		if(GetDBHash(name) == GetHash(name)) {
			AssetBundle assetBundle = AssetBundle.CreateFromFile(unity3dPath);
			if(assetBundle != null) {
				loader.SetAssetBundle(assetBundle);
				
				method(loader);
				
				loader.SetAssetBundle(null);
				// Passing false keeps objects already loaded from the bundle alive after the
				// bundle is released.
				assetBundle.Unload(false);
				
				return;
			}
		}
		
		OnLoaded onLoaded = new OnLoaded(listener, method);
		if(eventTable.ContainsKey (name)) {
			eventTable[name].Add (onLoaded);
		}
		else {
			List<OnLoaded> events = new List<OnLoaded>();
			events.Add(onLoaded);
			
			eventTable.Add(name, events);
			StartCoroutine(DownloadAndLoad(name, unity3dPath));
		}
	}
	
	/// <summary>
	/// The remote and local zip names are the database hash, so hash "ab12" fetches base+"ab12.zip"
	/// into bundle_each/ab12.zip, and the zip must contain name.unity3d. The MD5 of the unzipped
	/// file is stored as the local hash, so later cache hits need the database hash to equal that
	/// MD5.
	/// </summary>
	IEnumerator DownloadAndLoad(string name, string unity3dPath) {
		string url = PatchSystem.GetBundleEachPath() + GetDBHash(name) + ".zip";
		string zipPath = GetBundleEachLocalPath() + GetDBHash(name) + ".zip";
		yield return StartCoroutine(Download (url, zipPath));
		// Runs whatever Download produced; failures surface through the CreateFromFile check
		// below.
		Unzip(zipPath);
		
		AssetBundle assetBundle = AssetBundle.CreateFromFile(unity3dPath);
		// On failure the entry is removed from eventTable, so a later request for this name starts
		// a new download.
		if(assetBundle == null) {
			Debug.LogError("[DOWN] error! install path:" + unity3dPath + ", url:" + url + ", zip:" + zipPath, LogFilter.SYSTEM);
			eventTable.Remove(name);
			yield break;
		}
		
		string hash = AssetBundleInfo.GetMD5(unity3dPath);

		SetHash(name, hash);

		loader.SetAssetBundle(assetBundle);
		
		// All callbacks queued for this name run here, in request order, while the loader holds
		// the bundle.
		List<OnLoaded> list = eventTable[name];
		foreach(OnLoaded onLoaded in list) {
			onLoaded.Exec (loader);
		}
		
		loader.SetAssetBundle(null);
		assetBundle.Unload(false);
		
		eventTable.Remove(name);
	}
	
	/// <summary>
	/// Resumes from the size of an existing zip with a Range header. It has no result;
	/// DownloadAndLoad judges the outcome by opening the extracted file. yield on the request waits
	/// until it leaves its active states.
	/// </summary>
	IEnumerator Download(string url, string path) {
		long length = CommonUtil.GetFileSize(path);
		
		try {
			if(length == 0 && File.Exists(path)) {
				File.Delete(path);
			}
		}
		catch(Exception e) {
			Debug.LogError("[PATCH] File Delete : " + e.ToString(), LogFilter.PATCH);
			yield break;
		}
		
		/// 같은 xx.unity3d여도 패치 date를 확인해야하므로, nocache를 사용하여 다운로드
		url = url + "?t=" + CommonUtil.GetRandomInt();

		HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) => {	
			if(req != null && resp != null) {
				List<byte[]> fragments = resp.GetStreamedFragments();
				if(fragments == null || fragments.Count == 0)
					return;
				
				FileStream fs = null;
				try {
					fs = new FileStream (path, FileMode.Append);
					foreach(byte[] fragment in fragments) {
						fs.Write(fragment, 0, fragment.Length); 
					}
				}
				catch(Exception e) {
					if(IsDiskFull(e)) {
						isDiskFull = true;
					}
					
					Debug.LogError("[PATCH] OnRequestFinishedDelegate : " + e.ToString(), LogFilter.PATCH);
					req.Abort();
				}
				finally {
					if(fs != null) fs.Close();
				}
			}
		});
		
		// Range header. Add only if you want a range from the request
		request.SetRangeHeader((int)length);
		
		// Streaming mode! If you'll use it, you need to set the HTTPRequest's StreamFragmentSize property
		request.UseStreaming			= true;
		// 65 KiB, that is 66,560-byte fragments per callback.
		request.StreamFragmentSize		= 65 * 1024;
		request.DisableCache			= true;
		// Allows 20 seconds to connect and 60 seconds for the whole request.
		request.ConnectTimeout = System.TimeSpan.FromSeconds(20);
		request.Timeout = System.TimeSpan.FromSeconds(60);
		request.Send();

		yield return StartCoroutine (request);
		
		if(request.State == HTTPRequestStates.Finished && request.Response != null && request.Response.IsSuccess) {
			while(request.Response.IsStreamingFinished == false) { yield return 0; }
		}
	}
	
	/// <summary>
	/// Extracts every entry beside the zip through a 204,800-byte buffer. The zip is deleted in
	/// finally even after an error, so a failed extraction means the next request downloads the
	/// whole zip again rather than resuming.
	/// </summary>
	void Unzip(string file) {
		byte[] data = new byte[2048 * 100];
		FileStream input = null;
		ZipInputStream zipStream = null;
		FileStream output = null;
		ZipEntry entry = null;
		try {
			input = new FileStream(file, FileMode.Open);
			zipStream = new ZipInputStream(input);
			
			entry = zipStream.GetNextEntry();
			while (entry != null) {
				// save file
				string path = Path.GetDirectoryName(file) + "/" + entry.Name;
				
				// Entries that would land outside the zip's folder are skipped.
				if(!IsInsideFolder(Path.GetDirectoryName(file), path)) {
					entry = zipStream.GetNextEntry();
					continue;
				}
				
				if(File.Exists(path)) {
					File.Delete(path);
				}
				
				output = File.Create(path);
				
				while(true) {
					int size = zipStream.Read(data, 0, data.Length);
					if (size > 0) {
						output.Write(data, 0, size);
					}
					else {
						break;
					}
				}
				
				output.Flush();
				output.Close();
				output.Dispose();
				output = null;
				
				entry = zipStream.GetNextEntry();
			}
			
		}
		catch(System.Exception e) {
			if(IsDiskFull(e)) {
				isDiskFull = true;
			}
			Debug.LogError(e, LogFilter.SYSTEM);
		}
		finally {
			entry = null;
			
			if(output != null) { 
				output.Flush();
				output.Close();
				output.Dispose();
				output = null;
			}
			
			if(zipStream != null) {
				zipStream.Close();
				zipStream.Dispose();
				zipStream = null;
			}
			
			if(input != null) {
				input.Close();
				input.Dispose();
				input = null;
			}
			
			if(!string.IsNullOrEmpty(file) && File.Exists(file)) {
				File.Delete(file);
			}
		}
	}
	
	string GetHash(string name) {
		// The PlayerPrefs key is the bundle file name itself, such as "x.unity3d".
		return PlayerPrefs.GetString(name, string.Empty);
	}
	
	void SetHash(string name, string hash) {
		PlayerPrefs.SetString(name, hash);
	}
	
	/// <summary>
	/// Looks up the name with its .unity3d suffix in the database table; a missing name gives an
	/// empty string.
	/// </summary>
	string GetDBHash(string name) {
		string hash = string.Empty;
		if(Global.db.bundleEachTable.TryGetValue(name, out hash)) {
			return hash;
		}
		
		return string.Empty;
	}

	public static string GetBundleEachLocalPath() {
		return CommonUtil.GetCachePath() + "/bundle_each/";
	}

	private static bool IsInsideFolder(string folder, string path) {
		// The root gets a trailing separator so that "/c/bundle" does not also match
		// "/c/bundle2/x". The ordinal comparison is case-sensitive, and "../x" under "/c/bundle/"
		// resolves to "/c/x", which returns false.
		string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
		if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
			root += Path.DirectorySeparatorChar;
		}
		string full = Path.GetFullPath(path);
		return full.StartsWith(root, StringComparison.Ordinal);
	}

	void OnApplicationPause(bool pause) {
		// Runs on both pause and resume, so a disk-full stop lasts only until the app's focus
		// state next changes.
		isDiskFull = false;
	}
}
