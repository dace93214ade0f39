/*
 * Downloads, unpacks and loads the asset-bundle patch for the current client version. StartPatch
 * posts a version request, and the reply is parsed into fileList_. Local bundles not named in that
 * list are deleted. Every entry whose cache check fails is queued for download, smallest first.
 * DownloadRoutine fetches one zip at a time and hands each to unzipQueue_, which the endless
 * UnzipRoutine started in Start extracts and verifies alongside the next download. After each
 * batch, Download runs its cache pass again; once nothing is missing, Load loads every listed
 * bundle in turn and sends OnPatchEnded to the listener given to StartPatch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

using LitJson;

public class PatchSystem : SingletonMono_DestoryType<PatchSystem> {

    /// <summary>
    /// When non-empty, this replaces the service-specific host in base_url. url caches its result
    /// in url_ on first use, so a value set after that point no longer changes url.
    /// </summary>
    public static string custom_base_url;

	/// <summary>
	/// Built by CreateUrl on the first read of url and reused afterwards.
	/// </summary>
	private static string url_;

    /// <summary>
    /// Receives the progress messages sent by name (OnPatchStarted, OnPatchDownloadStarted,
    /// OnPatchDownloadEnded, OnPatchDownloadProgress, OnPatchEnded). StartPatch sets it, so
    /// StartPatch must run before any of these are sent.
    /// </summary>
    private GameObject eventListener_;

    /// <summary>
    /// Holds each entry of the parsed patch list; PatchCheckRoutine appends to it, and LoadNextFile
    /// consumes it from the front while bundles load.
    /// </summary>
    private List<sVersionInfo> fileList_ = new List<sVersionInfo>();
    /// <summary>
    /// Holds the entries whose cache check failed in the current Download pass, sorted by ascending
    /// file_size.
    /// </summary>
    private List<sVersionInfo> downloadQueue_ = new List<sVersionInfo>();
    /// <summary>
    /// Holds downloaded entries that wait for UnzipRoutine. An entry leaves only after its
    /// extraction and check finish, which lets DownloadRoutine wait for Count to reach zero.
    /// </summary>
    private List<sVersionInfo> unzipQueue_ = new List<sVersionInfo>();

    /// <summary>
    /// Handshake flag: DownloadRoutine clears it before each request, and onAssetBundleDownloaded
    /// sets it.
    /// </summary>
    private bool isFileDownloaded_;
	/// <summary>
	/// Set on a fatal unzip error (a missing archive or a full disk). DownloadRoutine and
	/// UnzipRoutine both stop on it, and Unzip shows the quit popup.
	/// </summary>
	private bool isPatchFailed_;

    public static string base_url {
        get {
            if(!string.IsNullOrEmpty(custom_base_url)) {
                return custom_base_url;
            }
            
			// qa is fixed to false, so the default branch of GetBaseUrl yields its non-QA host.
			bool qa = false;
            return GetBaseUrl( Global.service.GetType(),qa);
        }
    }

    /// <summary>
    /// CN_XIAOMI, CN_MSDK/CN_COSDK and CN_IOS each map to their own host root. Every other service
    /// type takes the default branch, where isqa picks between two hosts.
    /// </summary>
    public static string GetBaseUrl(Service.TYPE type,bool isqa)
    {
        switch( type)
        {
            case Service.TYPE.CN_XIAOMI:
            return "http://patch-cn1.example/";

            case Service.TYPE.CN_MSDK:
            case Service.TYPE.CN_COSDK:
            return "http://patch-cn2.example/";

            case Service.TYPE.CN_IOS:
            return "http://patch-cn3.example/ffightcn/";

            default:        
			if ( isqa)
			return "http://203.0.113.10:8080/patch/heroes/CDN/";
			else
            return "http://patch-global.example/mheroesgb/";
        }
    }

	/// <summary>
	/// Returns the full platform root, which is base_url plus a distribution folder and Android/,
	/// built on first access.
	/// </summary>
	public static string url {
		get {
			if( string.IsNullOrEmpty( url_)) {
				CreateUrl();
			}
			return url_;
		}
	}

	/// <summary>
	/// Starts the single UnzipRoutine, which keeps polling unzipQueue_ until a fatal unzip error
	/// stops it.
	/// </summary>
	void Start (){
		StartCoroutine( "UnzipRoutine");
	}

    /// <summary>
    /// Clearing fileList_ first keeps entries from an earlier run out of the new list, since
    /// PatchCheckRoutine only appends.
    /// </summary>
    public void StartPatch( GameObject eventListener) {
        
		eventListener_ = eventListener;
        fileList_.Clear();

		SendGetVersion();
    }

	/// <summary>
	/// Posts platform 0 and the client's DownloadVersion to GetVersion, and the reply text is
	/// delivered by method name to onDownloadPatchList. The error popups use this method as their
	/// retry action.
	/// </summary>
	void SendGetVersion(){
		WWWForm form = new WWWForm ();
		form.AddField ("platform", 0);
		form.AddField ("ver", ServerInfo.DownloadVersion);
		Global.www.PostSSL (ServerInfo.URL + "GetVersion", form, gameObject, "onDownloadPatchList", string.Empty);
	}

    /// <summary>
    /// Reads the patch list shipped in StreamingAssets instead of asking the server. If that file
    /// can't be read, it goes straight to Load.
    /// </summary>
    IEnumerator ReadFileListRoutine() {
        string filePath = Path.Combine(Application.streamingAssetsPath, GetUpdateListFileName());

        if(!filePath.Contains("://")) {
            filePath = "file:///" + filePath;
        }

        WWW www = new WWW(filePath);
        yield return www;
        if(www.isDone && string.IsNullOrEmpty(www.error)) {
            onDownloadPatchList(www.text);
        }
        else {
            Load();
        }
    }

	/// <summary>
	/// For example, with DownloadVersion 12 this yields url + "v12/Bundle/". DownloadRoutine then
	/// appends subdir, hash and .zip.
	/// </summary>
	public static string GetBundlePath(){
        return url + "v" + ServerInfo.DownloadVersion + "/Bundle/";
	}

	/// <summary>
	/// Uses the same layout as GetBundlePath, but with the BundleEach folder.
	/// </summary>
	public static string GetBundleEachPath(){
		return url + "v" + ServerInfo.DownloadVersion + "/BundleEach/";
	}
	
	/// <summary>
	/// Only wraps the text in a reader; the tokens are read later in PatchCheckRoutine, whose own
	/// catch handles parse errors. The patch check starts only when the bundle folder exists or was
	/// created; otherwise CreateDirectory has already shown the quit popup.
	/// </summary>
	public void onDownloadPatchList( string  text) {
		try {
            JsonReader reader = new JsonReader( text);

            // 캐쉬 파일 저장 경로가 없으면 만들어준다
			string dir = AssetBundleMgr.GetBundleEachLocalPath();
			CreateDirectory( dir);

            string path = AssetBundleMgr.GetBundleLocalPath();
            if(CreateDirectory( path)) {
                StartCoroutine("PatchCheckRoutine", reader);
            }
        }
        catch(Exception e) {
			string msg = Localization.Get("ERROR1") + ErrorUtil.ParsingErrorMessage(ExceptionErrorCode.PATCHLIST_PARSING);
		    Global.popup.ShowOkCancel( msg, gameObject, "SendGetVersion", "LoadTitle");
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Performs a one-time move of bundles from the internal files folder to the cache path. The
    /// PlayerPrefs flag is set before moving, so the move is tried once even if it is interrupted.
    /// Nothing moves when the source is unknown or already equals the cache path.
    /// </summary>
    IEnumerator CheckMoveDirectory() {

        if(PlayerPrefs.GetInt("CHECK_CHANGE_DIRECTORY", 0) == 1) {
            yield break;
        }
        PlayerPrefs.SetInt("CHECK_CHANGE_DIRECTORY", 1);

        // 폴더 이동 상황을 체크한다
        string sourDir = Plugins.common.GetInternalFilesDir();
        string destDir = CommonUtil.GetCachePath();
        if(string.IsNullOrEmpty(sourDir)) {
            yield break;
        }
        if(sourDir == destDir) {
            yield break;
        }

        // Source folders use fixed names under the old root, while the destinations come from
        // AssetBundleMgr.
        string sourBundleDir = sourDir + "/bundle/";
        string destBundleDir = AssetBundleMgr.GetBundleLocalPath();
        string sourBundleEachDir = sourDir + "/bundle_each/";
        string destBundleEachDir = AssetBundleMgr.GetBundleEachLocalPath();

        Global.progress.Show();

        yield return StartCoroutine(MoveDirectory(sourBundleDir, destBundleDir));
        yield return StartCoroutine(MoveDirectory(sourBundleEachDir, destBundleEachDir));

        Global.progress.Hide();
    }

    /// <summary>
    /// Moves the top-level files of sourDir into destDir, one file per frame, replacing any
    /// existing target. A failure on a single file is logged and skipped. Afterwards sourDir is
    /// deleted recursively, which also removes any files that failed to move.
    /// </summary>
    IEnumerator MoveDirectory(string sourDir, string destDir) {

        bool exist = false;
        try {
            exist = Directory.Exists(sourDir);
        } catch(Exception e) {
            Debug.LogException(e);
        }
        if(!exist) {
            yield break;
        }

        string[] sourfiles = null;
        try {
            sourfiles = Directory.GetFiles(sourDir, "*.*", SearchOption.TopDirectoryOnly);
        } catch(Exception e) {
            Debug.LogException(e);
        }
        if(sourfiles == null) {
            yield break;
        }

        foreach (string sourfile in sourfiles){
            try {
                // Keeps the part of the path after the source prefix. For example, sourDir
                // "/x/bundle/" and file "/x/bundle/a.unity3d" give destDir + "a.unity3d".
                string destfile = destDir + sourfile.Substring(sourDir.Length);

                // dest 파일을 제거한다
                if(File.Exists(destfile)) {
                    File.Delete(destfile);
                }
                File.Move(sourfile, destfile);
            } catch(Exception e) {
                Debug.LogException(e);
            }
            yield return null;
        }
        try {
            Directory.Delete(sourDir, true);
        } catch(Exception e) {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Skips tokens until the ver property, then reads its array. Each property fills the shared
    /// info struct, and each object end appends a copy of it, so a field missing from one entry
    /// keeps the previous entry's value. Properties are dispatched by first letter: h sets hash and
    /// s sets simple_hash. For f, the exact name file sets file, and any other f name sets
    /// file_size.
    /// </summary>
    IEnumerator PatchCheckRoutine(JsonReader reader) {

        sVersionInfo info = new sVersionInfo();

        bool parseFailed = false;
        try {
        while(reader.Read())
        {
            if(JsonUtil.IsPropertyName(reader, "ver"))
            {
                while(reader.Read())
                {
                    if(JsonUtil.IsArrayEndToken(reader))
                    {
                        break;
                    }

                    if(JsonUtil.IsObjectEndToken(reader))
                    {
						// subdir is set to empty on every entry before the copy is stored.
						info.subdir = string.Empty;
                        fileList_.Add( info);
                    }

                    if(!JsonUtil.IsPropertyToken(reader)) {
                        continue;
                    }

                    string property = JsonUtil.GetPropertyName(reader);
                    switch(property[0])
                    {
                        case 'h':
                            info.hash = JsonUtil.GetValue(reader);
                        break;

                        case 's':
                            info.simple_hash = JsonUtil.GetValue(reader);
                        break;

                        case 'f':
                            if( property.Equals("file")) {
                                info.file = JsonUtil.GetValue(reader);
                            }
                            else {
                                info.file_size = JsonUtil.GetValueLong(reader);
                            }
                        break;
                    }                   
                }
            }
        }
        
        }
        catch(Exception e) {
            Debug.LogException(e);
            // The partial list is dropped because a retry through SendGetVersion does not clear
            // fileList_ itself.
            fileList_.Clear();
            parseFailed = true;
        }
        if(parseFailed) {
			string msg = Localization.Get("ERROR1") + ErrorUtil.ParsingErrorMessage(ExceptionErrorCode.PATCHLIST_PARSING);
		    Global.popup.ShowOkCancel( msg, gameObject, "SendGetVersion", "LoadTitle");
            yield break;
        }

        // A list that parsed but held no entries is reported with its own error code, offering the
        // same retry or title choice.
        if(fileList_.Count == 0) {
			string msg = Localization.Get("ERROR1") + ErrorUtil.ParsingErrorMessage(ExceptionErrorCode.PATCHLIST_ZERO);
		    Global.popup.ShowOkCancel( msg, gameObject, "SendGetVersion", "LoadTitle");
            yield break;
        }

        // Stale bundles are removed before Download compares caches, and the yield splits the
        // deletion and the hash checks over two frames.
        DeleteUnusedFiles();

        yield return null;
        
        Download();
    }

    /// <summary>
    /// An existing folder counts as success. When creation throws, the method shows a quit popup
    /// and returns false.
    /// </summary>
    bool CreateDirectory(string dir) {
        try {
            if(!System.IO.Directory.Exists(dir)) {
                System.IO.Directory.CreateDirectory(dir);
            }
        }
        catch(Exception e) {
            Debug.LogError("[PATCH] CreateDirectory : " + e.ToString(), LogFilter.PATCH);
			Global.popup.ShowOk( Localization.Get("PATCH7"), gameObject, "Quit", NGUIText.Alignment.Automatic);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs one cache pass. info is a copy of the struct, so isExist is stored in the queued copy
    /// and not in fileList_. DownloadRoutine calls this again after each batch, so the method
    /// repeats until every entry matches and then moves on to Load.
    /// </summary>
    void Download() {
        downloadQueue_.Clear();
        long fileSize = 0;
        for(var i = 0; i < fileList_.Count; i++) {
            sVersionInfo info = fileList_[i];
			info.isExist = AssetBundleMgr.IsEqualCacheHash(info.subdir + info.file, info.hash, info.simple_hash, info.file_size);
            if(!info.isExist) {
                downloadQueue_.Add(info);
                fileSize += info.file_size;
            }
        }

        if(downloadQueue_.Count > 0) {
			// Sorts the queue so the smallest archives come first.
			downloadQueue_.Sort((v1, v2) => v1.file_size.CompareTo(v2.file_size));
            StartCoroutine("DownloadRoutine");
        }
        else {
            Load();
        }
    }

    /// <summary>
    /// Downloads the queue one file at a time, waiting each frame until onAssetBundleDownloaded
    /// sets the flag. Listener indices are 1-based, so the first of 3 files reports 1.
    /// isPatchFailed_ is checked again after each wait, because UnzipRoutine may set it in the
    /// meantime.
    /// </summary>
    IEnumerator DownloadRoutine() {
        eventListener_.SendMessage("OnPatchStarted", downloadQueue_.Count);
        for( int i = 0; i < downloadQueue_.Count; ++i) {
            if(isPatchFailed_) {
                yield break;
            }

            eventListener_.SendMessage("OnPatchDownloadStarted", i + 1);
            isFileDownloaded_ = false;
            sVersionInfo info = downloadQueue_[i];
            string url = GetBundlePath() + info.subdir + info.hash + ".zip";
            string subdir = info.subdir;
            Global.assetBundleMgr.DownloadBundle( url, subdir, gameObject, "onAssetBundleDownloaded");

            while(!isFileDownloaded_) {
                yield return 0;
            }

            if(isPatchFailed_) {
                yield break;
            }

            eventListener_.SendMessage("OnPatchDownloadEnded", i + 1);

            // Extraction of this file overlaps the download of the next one.
            unzipQueue_.Add(info);
        }

        // Waits until UnzipRoutine has emptied the queue, then starts another cache pass.
        Global.progress.Show();

        while(unzipQueue_.Count > 0) {
            yield return 0;
        }
        Global.progress.Hide();
        Download();
    }

    /// <summary>
    /// Works through unzipQueue_ from front to back. The local archive path uses only hash, without
    /// subdir. After extraction, the file is checked against simple_hash and file_size, and on a
    /// match the MD5 cache records hash for that file. The entry is removed only after this check,
    /// which is what DownloadRoutine's wait relies on.
    /// </summary>
    IEnumerator UnzipRoutine() {
        while(true) {
            if(unzipQueue_.Count > 0) {
                sVersionInfo info = unzipQueue_[0];
                string path = AssetBundleMgr.GetBundleLocalPath() + info.hash + ".zip";

                yield return StartCoroutine("Unzip", path);

                if(isPatchFailed_) {
                    yield break;
                }

				info.isExist = AssetBundleMgr.IsEqualSimpleHash( info.subdir + info.file, info.simple_hash, info.file_size);
				if(info.isExist) {
					AssetBundleMgr.SetCachedMD5( info.file, info.hash);
				}
                unzipQueue_.RemoveAt(0);
            }
            else {
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Closes the writer, zip and source streams in that order and nulls the caller's references
    /// through ref. It then deletes file if that file exists, ignoring any delete error.
    /// </summary>
    void OnDestroyUnzip( string file, ref System.IO.FileStream fileStream, ref ZipInputStream zipStream, ref System.IO.FileStream writerStream)
    {
        if(writerStream != null) {
            writerStream.Close();
            writerStream.Dispose();
            writerStream = null;
        }
        if(zipStream != null) {
            zipStream.Close();
            zipStream.Dispose();
            zipStream = null;
        }
        if(fileStream != null) {
            fileStream.Close();
            fileStream.Dispose();
            fileStream = null;
        }

        try {
            if(System.IO.File.Exists(file)) {
                System.IO.File.Delete(file);
            }
        }
        catch(Exception) { }
    }

	/// <summary>
	/// Detects a full disk by searching the exception text for "Disk full". Only this case and a
	/// missing archive are treated as fatal.
	/// </summary>
	bool IsDiskFull( Exception e) {
		return e.ToString().Contains( "Disk full");
	}

    /// <summary>
    /// Rejects entry names that resolve outside folder. The root gets exactly one trailing
    /// separator, so /a/bc does not pass as inside /a/b. For example, folder /a/b with entry ../x
    /// resolves to /a/x and is refused. Any path error counts as outside.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path) {
        try {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }
        catch(Exception) {
            return false;
        }
    }

    /// <summary>
    /// Extracts each entry of the archive into the archive's own folder. Errors other than a full
    /// disk or a missing archive only stop this archive, leaving the outcome to the simple_hash
    /// check in UnzipRoutine.
    /// </summary>
    IEnumerator Unzip(string file) {

        FileStream fileStream = null;
        ZipInputStream zipStream = null;
        FileStream streamWriter = null;
        ZipEntry entry = null;

        try {
            fileStream = new FileStream(file,FileMode.Open, FileAccess.ReadWrite,FileShare.Read);
            zipStream = new ZipInputStream(fileStream);
            entry = zipStream.GetNextEntry();
        }
        catch (FileNotFoundException e) {
            isPatchFailed_ = true;
            Debug.LogError("[PATCH] Unzip FileNotFoundException : " + e.ToString(), LogFilter.PATCH);
        }
        catch(Exception e) {
            if(IsDiskFull(e)) {
                isPatchFailed_ = true;
            }
            Debug.LogError("[PATCH] Unzip Exception :" + e.ToString(), LogFilter.PATCH);
        }


        // Uses a 200 KB buffer, and size is reused for each read count.
        int size = 204800;
        byte[] data = new byte[size];
        while(entry != null) {
            string dir = Path.GetDirectoryName(file);
            string fileName = dir + "/" + entry.Name;
            if(!IsInsideFolder(dir, fileName)) {
                Debug.LogError("[PATCH] Unzip invalid entry : " + entry.Name, LogFilter.PATCH);
                try {
                    entry = zipStream.GetNextEntry();
                }
                catch(Exception e) {
                    Debug.LogError("[PATCH] Unzip Exception :" + e.ToString(), LogFilter.PATCH);
                    break;
                }
                continue;
            }
            // An existing file is removed before File.Create. If either step fails, extraction of
            // this archive ends.
            try {
                if(File.Exists(fileName)) {
                    File.Delete(fileName);
                }
                streamWriter = File.Create(fileName);
            } catch (Exception e) {
                
                if(IsDiskFull(e)) {
                    isPatchFailed_ = true;
                }

                break;
            }

            int yieldCount = 0;
            bool writeFailed = false;
            while(true) {
                try {
                    size = zipStream.Read(data, 0, data.Length);
                    if(size > 0) {
                        streamWriter.Write( data, 0, size);
                    }
                    else {
                        break;
                    }
                }
                catch(Exception e) {
                    Debug.LogError("[PATCH] Unzip Write Exception :" + e.ToString(), LogFilter.PATCH);
                    if(IsDiskFull(e)) {
                        isPatchFailed_ = true;
                    }
                    writeFailed = true;
                    break;
                }

                // Yields after every 16 chunks, so at most 16 × 204800 = 3,276,800 bytes are
                // written per frame.
                ++yieldCount;
                if( yieldCount > 15) {
                    yieldCount = 0;
                    yield return 0;
                }
            }
            // The writer is still open at this point, and OnDestroyUnzip closes it.
            if(writeFailed) {
                break;
            }
            streamWriter.Flush();
            streamWriter.Close();
            // Nulling the reference keeps OnDestroyUnzip from closing the writer a second time.
            streamWriter = null;
            
            try {
                entry = zipStream.GetNextEntry();
            }
            catch(Exception e) {
                Debug.LogError("[PATCH] Unzip Exception :" + e.ToString(), LogFilter.PATCH);
                if(IsDiskFull(e)) {
                    isPatchFailed_ = true;
                }
                break;
            }
            yield return null;
        }

        data = null;
        // Only this path deletes the archive. The fatal path passes string.Empty instead of the
        // archive path and shows the quit popup.
        if(!isPatchFailed_) {
            OnDestroyUnzip(file, ref fileStream, ref zipStream, ref streamWriter);
        }
        else {
            OnDestroyUnzip(string.Empty, ref fileStream, ref zipStream, ref streamWriter);
            Global.popup.ShowOk(Localization.Get("PATCH7"), gameObject, "Quit",NGUIText.Alignment.Automatic);
        }
    }

    /// <summary>
    /// Removes leftover archives, then starts the chain of bundle loads.
    /// </summary>
    void Load() {
        DeleteZipFiles();
        Global.progress.Show();
        LoadNextFile();
    }

    /// <summary>
    /// Only completion is recorded here; the error text is not read.
    /// </summary>
    void onAssetBundleDownloaded(string error) {
        isFileDownloaded_ = true;
    }

    void onPatchDownloadProgress(float progress) {
        eventListener_.SendMessage("OnPatchDownloadProgress", progress);
    }
    
    /// <summary>
    /// Loads fileList_ one bundle at a time from the front, and onAssetBundleLoaded removes the
    /// entry and calls back in. When LoadBundle returns false, that entry is dropped and the next
    /// is tried at once, recursively. On an empty list, the listener gets OnPatchEnded and a forced
    /// generation-0 collection runs.
    /// </summary>
    void LoadNextFile() {       
        if(fileList_.Count == 0) {
            eventListener_.SendMessage("OnPatchEnded");
            Global.progress.Hide();
			GC.Collect( 0, GCCollectionMode.Forced);
			GC.WaitForPendingFinalizers();
        } 
        else {

            if(!Global.assetBundleMgr.LoadBundle(fileList_[0].subdir + fileList_[0].file, gameObject, "onAssetBundleLoaded")) {
                fileList_.RemoveAt(0);
                LoadNextFile();
            }
        }
    }

    void onAssetBundleLoaded(string error) {

        if(fileList_.Count > 0) {
            fileList_.RemoveAt(0);
        }
        
        LoadNextFile();
    }

    /// <summary>
    /// Deletes .unity3d files in the bundle folder whose name matches no file in fileList_.
    /// Matching is by name alone and is case-sensitive.
    /// </summary>
    void DeleteUnusedFiles() {

        DirectoryInfo info = new DirectoryInfo(AssetBundleMgr.GetBundleLocalPath());
        FileInfo[] list = info.GetFiles("*.unity3d");
        if(list == null) {
            return;
        }
        for(var i = 0; i < list.Length; i++) {
            FileInfo finfo = list[i];
            if(finfo == null) {
                continue;
            }
            string fileName = finfo.Name;
            int findIndex = fileList_.FindIndex( v => v.file.Equals(fileName));
            if(findIndex < 0) {
                try {
                    if(finfo != null) {
                        finfo.Delete();
                    }
                }
                catch(Exception e) {
                    Debug.LogError(LogFilter.PATCH, e.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Any error ends the sweep silently, leaving the remaining archives in place.
    /// </summary>
    void DeleteZipFiles() {

        try
        {

        DirectoryInfo info = new DirectoryInfo(AssetBundleMgr.GetBundleLocalPath());
        FileInfo[] list = info.GetFiles("*.zip");
        foreach(FileInfo finfo in list) {
            finfo.Delete();
        }

        }
        catch(Exception) {
        }
    }

    public static string GetUpdateListFileName()
    {
        return "updatelist.txt";
    }

    /// <summary>
    /// For example, a service type outside the listed CN types gives base_url + "DIST/Android/".
    /// The Android/ folder is appended for every type.
    /// </summary>
    static void CreateUrl() {
        url_ = base_url;
        switch(Global.service.GetType())
        {
            case Service.TYPE.CN_XIAOMI:
            url_ += "DIST_XIAOMI/";
            break;

            case Service.TYPE.CN_MSDK:
            case Service.TYPE.CN_COSDK:
            url_ += "DIST_CN/";
            break;

            case Service.TYPE.CN_IOS:
            url_ += "DIST_CN/";
            break;

            default:     
			url_ += "DIST/";
            break;
        }

        url_ += "Android/";
    }

    /// <summary>
    /// Represents one patch-list entry. file is the bundle name, and hash names the archive and is
    /// compared with the cache. simple_hash and file_size check the extracted file, subdir prefixes
    /// local and remote paths, and isExist keeps the last check result.
    /// </summary>
    public struct sVersionInfo {
        
        public string file;
        public string hash;
        public string simple_hash;
        public long file_size;
        public string subdir;

        public bool isExist;
    }
}
