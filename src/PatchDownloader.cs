/*
 * Downloads patch archives over raw HTTP/1.1 sockets and extracts them into a local bundle folder.
 * It runs on one worker thread while other threads poll its progress, counters and phase.
 * SetFileList must be called before Do. Do walks the list and, for each missing entry, calls
 * DownloadPatch, which runs Download (connect, ranged GET, ReadHeader, ParseHeader, DownloadFile)
 * and then Unzip. Failure travels in the shared data_ object. A partly downloaded archive stays on
 * disk so the next attempt resumes it with a Range header, while Unzip deletes each archive once
 * processed.
 */
using static PatchSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

/// <summary>
/// Holds at most one socket, stream and reader at a time. ReleaseDownload drops them, and both
/// Dispose and the finalizer call it.
/// </summary>
public class PatchDownloader : IDisposable
{
    /// <summary>
    /// ReadyPatch is set while counting and StartPatch before the loop. DownloadPatch is set per
    /// file and ParseHeader before each request. Download is set while the body streams, Unzip
    /// during extraction, and EndedDownload once Unzip returns.
    /// </summary>
    public enum PHASE
    {
        ReadyPatch,
        StartPatch,
        DownloadPatch,
        ParseHeader,
        Download,
        Unzip,
        EndedDownload
    }

    ~PatchDownloader()
    {
        Dispose(false);
    }

    /// <summary>
    /// The disposing flag is not consulted, so both paths do the same work. Setting thisLock to
    /// null makes later phase or isPause assignments throw, so the object is not usable after
    /// disposal.
    /// </summary>
    void Dispose(bool disposing)
    {
        ReleaseDownload();

        data_ = null;
        buffers = null;
        responce = null;
        thisLock = null;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Closes the reader, then flushes and closes the stream, then disconnects the socket, nulling
    /// each so the method can run repeatedly. Socket errors are logged and swallowed, and if
    /// Disconnect throws, client keeps its reference.
    /// </summary>
    void ReleaseDownload()
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }

        if (ns != null)
        {
            ns.Flush();
            ns.Close();
            ns.Dispose();
            ns = null;
        }

        if (client != null)
        {
            try
            {
                client.Disconnect(false);
                client.Close();
                client = null;
            }
            catch (Exception e)
            {
                Debug.LogError(e, LogFilter.SYSTEM);
            }
        }
    }

    /// <summary>
    /// Both paths are joined to names by plain string concatenation, so any separator must already
    /// be part of them. The 81920-byte buffer is reused by DownloadFile for the body and by Unzip
    /// for extraction.
    /// </summary>
    public PatchDownloader(string bundleLocalPath, string bundlePath)
    {
        bundleLocalPath_ = bundleLocalPath;
        bundlePath_ = bundlePath;
        data_ = new WWWData();
        data_.failed = false;
        data_.failedReason = 0;

        responce = new System.Text.StringBuilder();
        buffers = new byte[81920];
    }

    /// <summary>
    /// True while a dummy all.zip entry sits at index 0 of fileList_; Do removes it when its loop
    /// ends.
    /// </summary>
    bool isDownloadAll_;
    WWWData data_;

    string bundleLocalPath_;
    string bundlePath_;
    public float progress { get { return progress_; } }
    public bool isRunning { get { return running; } }
    public int totalCount { get { return totalCount_; } }
    public int curCount { get { return curCount_; } }
    public int failedCount { get { return failedCount_; } }
    /// <summary>
    /// failedReason 2 marks a full disk, and 0 means no recorded reason.
    /// </summary>
    public bool isFailed { get { return ( data_ != null ) ? data_.failed : false; } }
    public int errorCode { get { return ( data_ != null ) ? data_.failedReason : 0; } }

    public bool isPause
    {
        get { return isPause_; }
        set
        {
            lock (thisLock)
            {
                isPause_ = value;
            }
        }
    }
    
    /// <summary>
    /// The setter takes thisLock and then sleeps 1 ms, so every phase change costs the worker
    /// thread a short yield.
    /// </summary>
    public PatchDownloader.PHASE phase
    {
        get { return phase_; }
        set
        {
            lock ( thisLock )
            {
                phase_  = value;
            }

            Thread.Sleep ( 1 );
        }
    }

    /// <summary>
    /// Do replaces this initial value with ReadyPatch as its first step.
    /// </summary>
    volatile PatchDownloader.PHASE phase_ = PatchDownloader.PHASE.ParseHeader;

    /// <summary>
    /// These hold the target of the current request. Download rebuilds them from data_.url on each
    /// attempt, and ParseHeader replaces them with the Location of a 302 reply.
    /// </summary>
    Uri url;
    string host;
    Socket client;
    BinaryReader reader;
    NetworkStream ns;
    StringBuilder responce;
    byte[] buffers;
    volatile float progress_;

    /// <summary>
    /// One retry budget is shared by the loops in Download and DownloadPatch across every file this
    /// object handles. Once it drops below zero, later failures are not retried.
    /// </summary>
    int retryCount = 2;

    volatile bool running;

    /// <summary>
    /// Do iterates this list, so it must be non-null before Do. When downloading everything as one
    /// archive, Do inserts an entry at index 0.
    /// </summary>
    List<sVersionInfo> fileList_;

    /// <summary>
    /// The worker thread writes these, and volatile lets polling threads read fresh values through
    /// the public getters.
    /// </summary>
    volatile int totalCount_;
    volatile int curCount_;
    volatile int failedCount_;

    volatile bool isPause_;

    object thisLock = new object ();

    public void SetFileList( List<sVersionInfo> list )
    {
        fileList_ = list;
    }

    /// <summary>
    /// Reads the response header one character at a time. Each line ends at '\r'; the next
    /// character is read and discarded, and the line is appended to responce with CRLF. An empty
    /// line ends the loop, so the text ends with a blank CRLF line. A read failing with a try-again
    /// error is retried 100 ms later until five failures occur in a row. Any other error sets
    /// data_.failed and returns what was read so far.
    /// </summary>
    string ReadHeader()
    {
        responce.Remove(0, responce.Length);

        StringBuilder sb = new StringBuilder();

        int time = 0;
        int exceptionCount = 0;

        do
        {
            sb.Remove(0, sb.Length);
            char c = '\0';
            exceptionCount = 0;
            while(true)
            {
                try
                {
                    time += 1;
                    c = reader.ReadChar();
                    exceptionCount = 0;
                }
                catch (Exception e)
                {
                    if (AssetBundleMgr.IsTryAgain(e) && ++exceptionCount < 5)
                    {
                        Thread.Sleep(100);
                    }
                    else
                    {
                        Debug.LogError(e, LogFilter.SYSTEM);
                        data_.failed = true;
                        break;
                    }
                }

                if (c == '\r')
                    break;

                sb.Append(c);

                if (time % 15 == 0)//取扱いが非常に遅い可能性がありスレッドが終了しない可能性があるので
                {
                    Thread.Sleep(1);
                }
            }

            if(data_.failed)
                break;

            // Consumes the character after '\r', the '\n' of a CRLF line end, without checking its
            // value.
            exceptionCount = 0;
            do
            {
                try
                {
                    c = reader.ReadChar();
                    break;
                }
                catch (Exception e)
                {
                    if (AssetBundleMgr.IsTryAgain(e))
                    {
                        if(++exceptionCount < 5)
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                    }

                    Debug.LogError(e, LogFilter.SYSTEM);
                    data_.failed = true;
                    break;
                }
            }
            while (true);

            if(data_.failed)
                break;

            responce.AppendFormat("{0}\r\n", sb.ToString());
        }
        while (sb.Length > 0);

        return responce.ToString();
    }

    //@param[out]  contentLength
    //  length of content-length
    //@return
    //  0 : success
    //  1 : download complete
    //  -1 : 302 retry
    //  other : download error
    int ParseHeader(string header, string outputFilePath, out int contentLength)
    {
        // Checks run in order: any 302 is a redirect, then a header mentioning zip counts as the
        // archive reply. A 416 means the requested range starts at or past the end, which counts
        // as finished only if the local file exists.
        contentLength = 0;
        if (header.Contains("302 Found"))
        {
            // Takes the rest of the Location line from its leading 'h' and retargets url and host,
            // so Download opens a new connection to that host.
            Regex regStatus = new Regex("(?<=Location:\\s)h.*", RegexOptions.Multiline);
            string str = regStatus.Match(header).Value;

            url = new Uri( str );
            host = url.Host;

            return -1;
        }

        if (header.Contains("zip"))
        {
            // The request always carries a Range header, so this is the size of the remaining
            // range, not the whole archive. A missing or non-numeric value fails with -2.
            Regex regLength = new Regex("(?<=Content-Length:\\s)\\d+", RegexOptions.Multiline);
            if (int.TryParse(regLength.Match(header).Value, out contentLength) == false)
            {
                data_.failed = true;
                return -2;
            }
        }
        else if (header.Contains("416 Request"))
        {
            if (File.Exists(outputFilePath) == false)//ファイルが無いのに教えて貰ったデータが足りないというのはおかしい
            {
                data_.failed = true;
                return -3;
            }

            return 1;
        }
        else
        {
            data_.failed = true;
            return -4;
        }

        return 0;
    }

    /// <summary>
    /// Writes contentLength bytes from ns into the file starting at offset length, overwriting any
    /// bytes already past that offset. Example: length 3500 and contentLength 10000 give progress
    /// (2000 + 3500) / 13500, about 0.41, after 2000 bytes.
    /// </summary>
    void DownloadFile(int length, int contentLength, string outputFilePath)
    {
        using (FileStream fs = new FileStream(outputFilePath, FileMode.OpenOrCreate,FileAccess.ReadWrite))
        {
            if (length > 0)
            {
                fs.Seek(length, SeekOrigin.Begin);
            }

            long readLength = 0;
            int bytes = 0;
            long time = CommonUtil.GetCurrentTimestampMilliseconds();
            int exceptionCount = 0;

            Array.Clear(buffers, 0, buffers.Length);

            while (readLength < contentLength)
            {
                try
                {
                    if(!ns.CanRead || !fs.CanWrite)
                    {
                        Thread.Sleep(100);
                        continue;
                    }
                        
                    // Bytes are read only when DataAvailable is true, and ten seconds without any
                    // data fails the download.
                    if (ns.DataAvailable)
                    {
                        time = CommonUtil.GetCurrentTimestampMilliseconds();
                        bytes = ns.Read(buffers, 0, buffers.Length);
                        readLength += bytes;
                        fs.Write(buffers, 0, bytes);
                        progress_ = (float)( (long)readLength + length) / (float)(contentLength + length);
                        exceptionCount = 0;
                    }
                    else
                    {
                        long t = CommonUtil.GetCurrentTimestampMilliseconds();
                        if(t - time >= 10000)
                        {
                            data_.failed = true;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A full disk fails at once with failedReason 2. Try-again errors are retried
                    // until five occur in a row, and any other error fails.
                    if (AssetBundleMgr.IsDiskFull(e))
                    {
                        data_.failed = true;
                        data_.failedReason = 2;//容量足りない
                        break;
                    }
                    else if (AssetBundleMgr.IsTryAgain(e))
                    {
                        if(++exceptionCount < 5)
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                    }

                    Debug.LogError(e, LogFilter.SYSTEM);
                    data_.failed = true;
                    break;
                }
            }

            fs.Flush();
            fs.Close();
        }
    }

    /// <summary>
    /// Each attempt rebuilds the URL from data_.url with a zip extension, connects, sends a ranged
    /// GET, parses the reply and streams the body. The inner loop repeats only for 302 redirects; a
    /// retry restarts from data_.url, dropping any redirect. A status of 1 returns early with
    /// data_.failed still false, and every path ends in ReleaseDownload.
    /// </summary>
    void Download(string outputFilePath)
    {
        //念のため余分に取る
        const long MARGIN_LENGTH = 1500;

        try
        {
            phase = PatchDownloader.PHASE.ParseHeader;
            while (true)
            {
                url = new Uri(System.IO.Path.ChangeExtension(data_.url, "zip"));
                host = url.Host;
                bool redirected;
                do//302対策
                {
                    redirected = false;
                    // A new socket is made for every attempt and redirect, with 10-second send and
                    // receive timeouts.
                    client = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Unspecified);
                    client.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.SendTimeout, 10 * 1000);
                    client.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReceiveTimeout, 10 * 1000);
                    int exceptionCount = 0;
                    do
                    {
                        try
                        {
                            // Only plain HTTP on port 80 is used. Try-again connect errors are
                            // retried 100 ms apart until five occur, and any other error fails the
                            // attempt.
                            client.Connect(host, 80);
                            break;
                        }
                        catch (Exception e)
                        {
                            if (AssetBundleMgr.IsTryAgain(e))
                            {
                                if(++exceptionCount < 5)
                                {
                                    Thread.Sleep(100);
                                    continue;
                                }
                            }

                            data_.failed = true;
                            break;
                        }
                    } while (true);

                    if(data_.failed == true)
                    {
                        break;
                    }

                    // Resumes at the file size minus MARGIN_LENGTH, so the last 1500 bytes are
                    // fetched again and overwritten. A file of 1500 bytes or less restarts at 0.
                    // Example: 5000 bytes on disk gives Range: bytes=3500-.
                    long len = CommonUtil.GetFileSize(outputFilePath);
                    if (len <= MARGIN_LENGTH)
                    {
                        len = 0;
                    }
                    else
                    {
                        len -= MARGIN_LENGTH;
                    }

                    // Connection: close makes the server end the connection after this response,
                    // and Cache-Control: no-cache asks caches on the path for a fresh copy.
                    string strGet = string.Format("GET {0} HTTP/1.1\r\nHost: {1}\r\nUser-Agent: Monster\r\nCache-Control: no-cache\r\nRange: bytes={2}-\r\nConnection: close\r\n\r\n", url.PathAndQuery, host, len);
                    byte[] requestBytes = Encoding.UTF8.GetBytes(strGet);

                    ns = new NetworkStream(client);
                    ns.Write(requestBytes, 0, requestBytes.Length);
                    reader = new BinaryReader(ns, Encoding.UTF8);

                    string str = ReadHeader();
                    if(data_.failed == true)
                    {
                        break;
                    }

                    int contentLength;
                    int status = ParseHeader(str, outputFilePath, out contentLength);
                    if (status == 1)
                    {
                        return;
                    }

                    // In a do-while, continue jumps to the condition, so redirected being true
                    // starts a new connection to the host ParseHeader just set.
                    if (status == -1)
                    {
                        ReleaseDownload();
                        redirected = true;
                        continue;
                    }

                    if(data_.failed == true)
                    {
                        break;
                    }

                    phase = PatchDownloader.PHASE.Download;
                    DownloadFile((int)len, contentLength, outputFilePath);
                } while (redirected);

                // Clears the flag and closes the connection before retrying. Once the shared
                // counter is spent, the failure stands.
                if (data_.failed == true)
                {
                    //retry
                    if (--retryCount >= 0)
                    {
                        data_.failed = false;//reset
                        ReleaseDownload();
                        continue;
                    }
                }

                break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e, LogFilter.SYSTEM);
            data_.failed = true;
        }
        finally
        {
            ReleaseDownload();
        }
    }

    /// <summary>
    /// Counts entries with isExist false into totalCount_, then downloads them in list order,
    /// advancing curCount_ before each. The first file that still fails stops the loop, leaving
    /// data_.failed set for isFailed. running stays true for the whole call.
    /// </summary>
    public void Do()
    {
        running = true;

        phase = PatchDownloader.PHASE.ReadyPatch;

        //ダウンロード数計算
        totalCount_ = 0;
        foreach (var f in fileList_)
        {
            if (f.isExist == false)
                ++totalCount_;
        }

        // If CheckDownloadAll is true, the whole set becomes one all.zip download inserted at the
        // front and counted as 1. Otherwise a leftover all.zip in the local folder is deleted.
        isDownloadAll_ = CheckDownloadAll();
        if(isDownloadAll_)
        {
            totalCount_ = 1;
            sVersionInfo info;
            info = new sVersionInfo ();
            info.file = "all.zip";
            fileList_.Insert( 0, info );
        }
        else
        {
            DeleteAllZipFile();
        }

        phase = PatchDownloader.PHASE.StartPatch;

        if (totalCount_ > 0)
        {
            foreach (var f in fileList_)
            {
                if (f.isExist == false)
                {
                    ++curCount_;

                    phase = PatchDownloader.PHASE.DownloadPatch;

                    // The remote URL is bundlePath_ + subdir + file; Download swaps its extension
                    // for zip.
                    data_.url = bundlePath_ + f.subdir + f.file;
                    data_.failed = false;
                    data_.failedReason = 0;
                    DownloadPatch();

                    if (data_.failed)
                    {
                        break;
                    }

                    // The loop stops once as many files as were counted have been handled, which
                    // with all.zip in front is after that single archive.
                    if (totalCount == curCount)
                    {
                        break;
                    }
                }
            }

            if (isDownloadAll_)
            {
                isDownloadAll_ = false;
                fileList_.RemoveAt( 0 );// remove dummy for all.zip
            }
        }

        running = false;
    }

    /// <summary>
    /// Downloads to bundleLocalPath_ under the remote file name with a zip extension, retrying
    /// while the shared retryCount allows, then unzips. A failed download returns before Unzip,
    /// leaving the partial archive on disk for a later ranged resume. failedCount_ counts every
    /// call that ends failed, including a failed Unzip.
    /// </summary>
    void DownloadPatch()
    {
        try
        {
            string name = Path.GetFileName(data_.url);
            string ext = Path.ChangeExtension(name, "zip");
            string file = bundleLocalPath_ + ext;
			Download(file);

            while (data_.failed && --retryCount >= 0)
            {
                data_.failed = false;//reset
                Download(file);
            }

            if (data_.failed)
            {
                return;
            }

            Unzip(file);
            phase = PatchDownloader.PHASE.EndedDownload;
        }
        catch (Exception e)
        {
            Debug.LogError(e, LogFilter.SYSTEM);
            data_.failed = true;
        }
        finally
        {
            if (data_.failed)
            {
                ++failedCount_;
            }
        }
    }

    private void DeleteAllZipFile()
    {
        string cache = bundleLocalPath_ + "all.zip";
        if (File.Exists(cache))
        {

            File.Delete(cache);
        }
    }

    private bool CheckDownloadAll()
    {
        return false;
    }

    /// <summary>
    /// Resolves both paths to absolute form. It accepts path only if it is strictly longer than the
    /// bundle root and starts with it, compared ordinally; an empty bundleLocalPath_ means the
    /// current directory. Example: with root /data/b/, an entry ../x resolves to /data/x and is
    /// rejected.
    /// </summary>
    private bool IsInsideBundleFolder(string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(bundleLocalPath_) ? "." + Path.DirectorySeparatorChar : bundleLocalPath_);
        string full = Path.GetFullPath(path);
        return full.Length > root.Length && full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Extracts each entry to bundleLocalPath_ plus the entry name, replacing any existing file,
    /// and throws for an entry that resolves outside the bundle folder. Errors are logged and set
    /// data_.failed, with failedReason 2 for a full disk; entries written before the error stay.
    /// The finally block deletes the archive whether extraction succeeded or not, so after a failed
    /// unzip the next attempt downloads from byte 0.
    /// </summary>
    void Unzip(string file)
    {
        phase = PatchDownloader.PHASE.Unzip;

        FileStream inFs = null;
        ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputStream = null;
        FileStream outFs = null;
        ICSharpCode.SharpZipLib.Zip.ZipEntry ze = null;

        try
        {
            inFs = new FileStream( file, FileMode.Open );
            zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream( inFs );
            ze = zipInputStream.GetNextEntry();
            Array.Clear(buffers, 0, buffers.Length);
            while (ze != null)
            {
                string outpath = bundleLocalPath_ + ze.Name;
                if (!IsInsideBundleFolder(outpath))
                {
                    throw new IOException("zip entry outside bundle folder: " + ze.Name);
                }

                if (File.Exists(outpath))
                {
                    File.Delete(outpath);
                }

                int length;
                using (outFs = File.Create(outpath))
                {
                    while (true)
                    {
                        length = zipInputStream.Read(buffers, 0, buffers.Length);
                        if (length > 0)
                        {
                            outFs.Write(buffers, 0, length);
                        }
                        else
                        {
                            break;
                        }
                    }
                    outFs.Flush();
                    outFs.Close();
                    Thread.Sleep(1);
                }
                // Nulling outFs after its using block keeps the finally block from closing it a
                // second time.
                outFs = null;

                ze = zipInputStream.GetNextEntry();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e, LogFilter.SYSTEM);
            data_.failed = true;
            if (AssetBundleMgr.IsDiskFull(e))
            {
                data_.failedReason = 2;//容量足りない
            }
        }
        finally
        {
            ze = null;

            if(outFs != null)
            {
                outFs.Flush();
                outFs.Close();
                outFs.Dispose();
                outFs = null;
            }

            if (zipInputStream != null)
            {
                zipInputStream.Close();
                zipInputStream.Dispose();
                zipInputStream = null;
            }
            
            if (inFs != null)
            {
                inFs.Close();
                inFs.Dispose();
                inFs = null;
            }
            
            if (!string.IsNullOrEmpty(file))
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
        }
    }
}
