/*
 * HTTP method codes stored in a single byte, callback signatures for redirection, download and
 * upload progress, and request completion, plus the internal protocol kind.
 */
using System;

namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get = 0,
        Head = 1,
        Post = 2,
        Put = 3,
        Delete = 4,
        Patch = 5,
    }

    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
    /// <summary>
    /// Download progress passes int counts, while upload progress passes long ones.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    internal enum SupportedProtocols
    {
        HTTP = 0,
        WebSocket = 1,
    }
}
