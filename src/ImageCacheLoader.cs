/*
 * Loads remote images into textures, with a file cache in the temporary cache directory. LoadImage
 * looks the url plus user id up in a fixed table of 100 slots whose keys and urls are kept in
 * PlayerPrefs. A fresh cached JSON file supplies the bytes; otherwise a coroutine downloads the
 * image, re-encodes it as PNG and writes it to a slot. The slot list is kept in recently-used
 * order so the last slot is reused when none is free, and entries expire 3600 seconds after
 * caching. Only one event receiver is held at a time, and a newer request on the same texture
 * cancels the older one.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class ImageCacheLoader : SingletonMono_DestoryType<ImageCacheLoader>
{
    /// <summary>
    /// Number of slot files and PlayerPrefs entries; slot ids run 0 to 99 and name the files 0.json
    /// to 99.json.
    /// </summary>
    private static readonly int CACHE_SIZE = 100;
    /// <summary>
    /// Age limit in seconds, checked against cachedTs in IsExpired.
    /// </summary>
    private static readonly long CACHE_TIME = 3600;

    /// <summary>
    /// Only the latest caller's receiver is kept; a later LoadImage replaces it before an earlier
    /// download finishes, and DispatchEvent clears it after one message.
    /// </summary>
    GameObject eventReceiver = null;
    string eventMethod = string.Empty;

    List<ImageDownloadData> loadingList = new List<ImageDownloadData>();
    List<CacheInfo> cacheList = new List<CacheInfo>();

    void Init()
    {
        try {
            // Runs once; after that the list is non-empty and later calls return immediately.
            if (cacheList.Count > 0)
                return;
            // cache directory
            if (!Directory.Exists(GetCacheDirectory()))
            {
                Directory.CreateDirectory(GetCacheDirectory());
            }
            // cache info list from playerpref
            for (int i = 0; i < CACHE_SIZE; ++i)
            {
                CacheInfo info = new CacheInfo(i);
                // A missing key or url leaves the slot empty, which FindNewCacheData treats as
                // free.
                if (PlayerPrefs.HasKey("IMAGE_CACHE_KEY" + i))
                {
                    info.key = PlayerPrefs.GetString("IMAGE_CACHE_KEY" + i);
                }
                if (PlayerPrefs.HasKey("IMAGE_CACHE_URL" + i))
                {
                    info.url = PlayerPrefs.GetString("IMAGE_CACHE_URL" + i);
                }

                cacheList.Add(info);
            }
            // cleanup
            Cleanup();
        }
        catch (System.Exception e) {
            Debug.LogError(e.ToString(), LogFilter.SYSTEM);
        }
    }

    public void Cleanup()
    {
        if (cacheList != null)
        {
            foreach (CacheInfo info in cacheList)
            {
                if (!IsValidCacheData(info))
                {
                    try {
                        File.Delete(info.FilePath);
                    }
                    catch (System.Exception e) {
                        Debug.LogError(e.ToString(), LogFilter.SYSTEM);
                    }
                    info.url = null;
                    info.key = null;
                }
            }
        }
    }

    public void SaveCacheList()
    {
        foreach (CacheInfo info in cacheList)
        {
            // check valid info
            if (IsValidCacheData(info))
            {
                try {
                    PlayerPrefs.SetString("IMAGE_CACHE_KEY" + info.id, info.key);
                    PlayerPrefs.SetString("IMAGE_CACHE_URL" + info.id, info.url);
                }
                catch (System.Exception e) {
                    Debug.LogError(e.ToString(), LogFilter.SYSTEM);
                }
            }
            else
            {
                info.key = null;
                info.url = null;
            }
        }
    }

    void DispatchEvent()
    {
        if (null == eventReceiver)
            return;

        // DontRequireReceiver makes a missing method a no-op rather than an error.
        eventReceiver.SendMessage(eventMethod, SendMessageOptions.DontRequireReceiver);
        eventReceiver = null;
        eventMethod = string.Empty;
    }

    public void LoadImage(string url, UITexture texture, long userId = 0, GameObject eventReceiver = null, string eventMethod = "")
    {
        // Set before the url check so an invalid url still notifies this caller immediately.
        this.eventReceiver = eventReceiver;
        this.eventMethod = eventMethod;

        if (IsValidURL(url))
        {
            ImageDownloadData download = new ImageDownloadData(url, userId);
            download.texture = texture;

            // Marks the download cached when a fresh file exists, so the coroutine decodes from
            // disk instead of downloading.
            LoadFromCache(download);
            // False when the same texture is already loading the same url; no second coroutine
            // starts, and the running one dispatches to the receiver set above.
            if (AddDownloadToList(download))
            {
                StartCoroutine(LoadImage_Routine(download));
            }
        }
        else
        {
            // An empty url clears and hides the texture instead of loading.
            texture.mainTexture = null;
            texture.gameObject.SetActive(false);
            DispatchEvent();
        }
    }

    System.Collections.IEnumerator LoadImage_Routine(ImageDownloadData download)
    {
        if (download == null)
            yield break;
        // reset texture
        if (download.texture != null)
        {
            // Hidden while loading so the previous image isn't left showing for a new url.
            download.texture.mainTexture = null;
            download.texture.gameObject.SetActive(false);
        }
        // load image from cache or internet
        Texture2D tex = null;
        if (download.isCached)
        {
            // Size and format come from the stored metadata; LoadImage then fills the texture from
            // the decoded PNG bytes.
            tex = new Texture2D(download.cacheData.width, download.cacheData.height, (TextureFormat)download.cacheData.format, false);
            if (!tex.LoadImage(download.GetBytes()))
            {
                Debug.LogError(string.Format("[IMAGE_CACHE] Failed to load from cache : {0}", download.url), LogFilter.SYSTEM);
                // A failed decode falls through to downloading.
                download.isCached = false;
                tex = null;
            }
        }
        if (!download.isCached)
        {
            WWW w3 = new WWW(download.url);
            yield return w3;
            if (w3.isDone && string.IsNullOrEmpty(w3.error))
            {
                // check gif image.
                bool isGifImage = w3.bytes.Length > 3 && w3.bytes[0] == 0x47 && w3.bytes[1] == 0x49 && w3.bytes[2] == 0x46;
                if (isGifImage)
                {
                    tex = GifDecoder.Decode(w3.bytes);
                }
                else
                {
                    tex = w3.texture;
                }
            }

            if (tex != null)
            {
                // Stored as PNG whatever the source format, base64 in the JSON with an MD5 hash;
                // format and size are kept so the cached copy is rebuilt with the same dimensions.
                download.SetBytes(tex.EncodeToPNG());
                download.cacheData.format = (int)tex.format;
                download.cacheData.width = tex.width;
                download.cacheData.height = tex.height;
                SaveToCache(download);
            }
        }
        // display texture
        if (download.texture != null && !download.isCanceled)
        {
            if (tex != null)
            {
                CommonUtil.SetNormalTexture(download.texture, tex);
                download.texture.gameObject.SetActive(true);
            }
            else
            {
                download.texture.mainTexture = null;
                download.texture.gameObject.SetActive(false);
            }
        }

        RemoveDownloadFromList(download);
        if (!download.isCanceled)
            DispatchEvent();
    }

    /// <summary>
    /// Matches by texture: same texture and url means a duplicate; same texture with another url
    /// cancels the older entry, and the new one is still added. Only the first match is examined.
    /// </summary>
    private bool AddDownloadToList(ImageDownloadData download)
    {
        foreach (ImageDownloadData data in loadingList)
        {
            if (data.texture == download.texture)
            {
                if (data.url == download.url)
                {
                    return false;
                }
                else
                {
                    data.isCanceled = true;
                    break;
                }
            }
        }
        loadingList.Add(download);
        return true;
    }

    private void RemoveDownloadFromList(ImageDownloadData download)
    {
        loadingList.Remove(download);
    }

    private bool IsFileExist(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
            return false;
        return File.Exists(filePath);
    }

    private string GetUrlFromCache(string url, long userid)
    {
        Init();
        CacheInfo info = FindCacheInfo(url, userid);
        if (info != null)
        {
            string filePath = GetCacheDirectory() + info.key;
            if (IsFileExist(filePath))
            {
                return "file:///" + filePath;
            }
        }
        return null;
    }

    private bool LoadFromCache(ImageDownloadData download)
    {
        Init();
        CacheInfo info = FindCacheInfo(download.url, download.userId);
        if (info != null)
        {
            if (download.cacheData.Load(info.FilePath))
            {
                // Is expired?
                if (!download.cacheData.IsExpired())
                {
                    download.isCached = true;
                    return true;
                }
            }
        }
        return false;
    }

    private void SaveToCache(ImageDownloadData download)
    {
        try {
            // Takes a free slot or evicts the least recently found one, then overwrites that
            // slot's file.
            CacheInfo info = FindNewCacheData();
            info.url = download.url;
            info.key = GetKeyFromUrlAndUserId(download.url, download.userId);
            // Stamped just before saving, so the expiry window starts now.
            download.cacheData.cachedTs = CommonUtil.GetUnixTime();
            download.cacheData.Save(info.FilePath);
            SaveCacheList();
        }
        catch (System.Exception e) {
            Debug.LogError(e.ToString(), LogFilter.SYSTEM);
        }
    }

    private CacheInfo FindCacheInfo(string url, long userid)
    {
        // The key is an MD5 of url plus user id, so one url requested with user ids 0 and 42 fills
        // two separate slots.
        string key = GetKeyFromUrlAndUserId(url, userid);
        CacheInfo targetCacheInfo = null;
        foreach (CacheInfo info in cacheList)
        {
            if (info.key == key)
            {
                targetCacheInfo = info;
                break;
            }
        }
        if (targetCacheInfo != null)
        {
            // Moving a hit to the front keeps the list in recency order, so eviction takes the
            // slot found longest ago.
            cacheList.Remove(targetCacheInfo);
            cacheList.Insert(0, targetCacheInfo);
            SaveCacheList();
        }
        return targetCacheInfo;
    }

    private CacheInfo FindNewCacheData()
    {
        foreach (CacheInfo info in cacheList)
        {
            // The first empty slot in list order is reused before any eviction.
            if (string.IsNullOrEmpty(info.key) || string.IsNullOrEmpty(info.url))
            {
                return info;
            }
        }

        // With every slot in use, the last one is evicted and moved to the front.
        CacheInfo lastCacheInfo = cacheList[cacheList.Count - 1];
        cacheList.Remove(lastCacheInfo);
        cacheList.Insert(0, lastCacheInfo);
        SaveCacheList();
        return lastCacheInfo;
    }

    public static bool IsValidURL(string url)
    {
        // Only null or empty is rejected; any other string is attempted.
        if (!string.IsNullOrEmpty(url))
            return true;
        return false;
    }

    static string GetKeyFromUrlAndUserId(string url, long userid)
    {
        return CommonUtil.MD5Sum(url + userid.ToString());
    }

    static public string GetCacheDirectory()
    {
        return Application.temporaryCachePath + "/image_cache/";
    }

    static bool IsValidCacheData(CacheInfo cacheInfo)
    {
        if (cacheInfo == null)
            return false;
        // Valid means key and url are set and the file exists, parses and has not expired.
        if (!string.IsNullOrEmpty(cacheInfo.key) &&
            !string.IsNullOrEmpty(cacheInfo.url) &&
            File.Exists(cacheInfo.FilePath))
        {
            CacheData cacheData = new CacheData();
            if (cacheData.Load(cacheInfo.FilePath))
            {
                if (!cacheData.IsExpired())
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public class CacheData {
        public string url;
        public long userId;
        public int cachedTs;
        public string data_base64;
        public string data_hash;

        public int format;
        public int width;
        public int height;

        public void Save(string fileName)
        {
            try {
                File.WriteAllText(fileName, JsonParser.ToJsonString(this));
            }
            catch (System.Exception e) {
                Debug.LogError(e.ToString(), LogFilter.SYSTEM);
            }
        }

        public bool Load(string fileName)
        {
            // Parsed into a temporary and copied field by field, so this instance stays unchanged
            // when the file is missing or unparsable.
            CacheData cacheData = null;
            try {
                if (!File.Exists(fileName))
                    return false;
                string cacheDataString = File.ReadAllText(fileName);
                cacheData = JsonParser.Parse<CacheData>(cacheDataString);
            }
            catch (System.Exception e) {
                Debug.LogError(e.ToString(), LogFilter.SYSTEM);
            }
            if (cacheData == null)
                return false;

            url = cacheData.url;
            userId = cacheData.userId;
            cachedTs = cacheData.cachedTs;
            data_base64 = cacheData.data_base64;
            data_hash = cacheData.data_hash;

            format = cacheData.format;
            width = cacheData.width;
            height = cacheData.height;
            return true;
        }

        public bool IsExpired()
        {
            int now = CommonUtil.GetUnixTime();
            // E.g. cached at 1000, the entry expires once now passes 4600.
            if (cachedTs + CACHE_TIME < now)
                return true;
            return false;
        }
    }

    public class ImageDownloadData
    {
        public UITexture texture = null;
        public bool isCanceled = false;
        public bool isCached = false;
        public CacheData cacheData = new CacheData();

        public ImageDownloadData()
        { }

        public ImageDownloadData(string url, long userId)
        {
            if (cacheData != null)
            {
                cacheData.url = url;
                cacheData.userId = userId;
            }
        }

        public string url
        {
            get {
                if (cacheData != null)
                    return cacheData.url;
                return string.Empty;
            }
        }

        public long userId
        {
            get {
                if (cacheData != null)
                    return cacheData.userId;
                return 0;
            }
        }

        public void SetBytes(byte[] data)
        {
            if (cacheData != null)
            {
                cacheData.data_base64 = System.Convert.ToBase64String(data);

                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] hash = md5.ComputeHash(data);
                string hashString = string.Empty;
                for (int i = 0; i < hash.Length; i++)
                {
                    // Two lowercase hex digits per byte; the 16 MD5 bytes give 32 characters.
                    hashString += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
                }
                cacheData.data_hash = hashString.PadLeft(32, '0');
            }
        }

        public byte[] GetBytes()
        {
            if (cacheData != null)
            {
                if (!string.IsNullOrEmpty(cacheData.data_base64))
                {
                    return System.Convert.FromBase64String(cacheData.data_base64);
                }
            }
            return null;
        }
    }

    public class CacheInfo
    {
        public int id = 0;
        public string key = null;
        public string url = null;

        public CacheInfo(int id)
        {
            this.id = id;
        }

        public string FilePath
        {
            // Named by slot id, not key, so a reused slot overwrites the previous image's file.
            get { return ImageCacheLoader.GetCacheDirectory() + id + ".json"; }
        }
    }
}
