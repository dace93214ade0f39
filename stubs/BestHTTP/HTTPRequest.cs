// Stand-in for the BestHTTP plug-in: a GET request sent through HttpClient; its state changes and callbacks are delivered on the engine's frames.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
	/// <summary>
	/// Send() starts the transfer on a worker; the worker's results are queued to
	/// HTTPUpdateDelegator and applied in its Update. Yielding the request from a coroutine waits
	/// until it has ended.
	/// </summary>
	public class HTTPRequest : IEnumerator
	{
		readonly OnRequestFinishedDelegate callback;
		readonly CancellationTokenSource abort = new CancellationTokenSource();
		long rangeFrom = -1;

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			this.callback = callback;
		}

		public Uri Uri { get; private set; }
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		/// <summary>What went wrong when State is Error.</summary>
		public Exception Exception { get; private set; }
		/// <summary>The body length the server announced, once the response headers arrived.</summary>
		public int DownloadLength { get; private set; }

		/// <summary>Called on a frame after each piece of the body arrived, with the bytes so far and DownloadLength.</summary>
		public OnDownloadProgressDelegate OnProgress;
		public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
		/// <summary>Limit for the whole request, from Send to the last byte.</summary>
		public TimeSpan Timeout = TimeSpan.FromSeconds(60);
		/// <summary>Nothing is cached by the stand-in, so this changes nothing.</summary>
		public bool DisableCache;
		/// <summary>A successful body is handed to the callback in fragments of StreamFragmentSize bytes as it arrives.</summary>
		public bool UseStreaming;
		public int StreamFragmentSize = 4 * 1024;

		/// <summary>Asks for the body from byte firstBytePos on.</summary>
		public void SetRangeHeader(int firstBytePos)
		{
			rangeFrom = firstBytePos;
		}

		public HTTPRequest Send()
		{
			HTTPUpdateDelegator.CheckInstance();
			State = HTTPRequestStates.Queued;
			UnityEngine.StandIn.Player.Track(Task.Run(Run));	// the engine stand-in waits for it before the next frame
			return this;
		}

		/// <summary>Ends the request at once; the callback follows on the next frame with no response.</summary>
		public void Abort()
		{
			if (State >= HTTPRequestStates.Finished) return;
			State = HTTPRequestStates.Aborted;
			abort.Cancel();
			HTTPUpdateDelegator.Post(() => callback?.Invoke(this, null));
		}

		// Runs on a frame unless the request has ended meanwhile (for example by Abort).
		void Post(Action action)
		{
			HTTPUpdateDelegator.Post(() => { if (State < HTTPRequestStates.Finished) action(); });
		}

		void End(HTTPRequestStates state, HTTPResponse response, Exception e)
		{
			Post(() =>
			{
				State = state;
				Exception = e;
				callback?.Invoke(this, response);
			});
		}

		async Task Run()
		{
			using var timeout = new CancellationTokenSource(Timeout);
			using var token = CancellationTokenSource.CreateLinkedTokenSource(abort.Token, timeout.Token);
			try
			{
				using var client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout, UseCookies = false });
				client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
				var message = new HttpRequestMessage(HttpMethod.Get, Uri);
				if (rangeFrom >= 0) message.Headers.Range = new RangeHeaderValue(rangeFrom, null);
				Post(() => State = HTTPRequestStates.Processing);

				using HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token.Token);
				var response = new HTTPResponse((int)reply.StatusCode);
				int length = (int)(reply.Content.Headers.ContentLength ?? 0);
				Post(() => { Response = response; DownloadLength = length; });

				bool streaming = UseStreaming && response.IsSuccess;
				using Stream body = await reply.Content.ReadAsStreamAsync(token.Token);
				var fragment = new MemoryStream();
				var chunk = new byte[Math.Max(StreamFragmentSize, 1024)];
				int downloaded = 0, read;
				while ((read = await body.ReadAsync(chunk, token.Token)) > 0)
				{
					downloaded += read;
					int soFar = downloaded;
					Post(() => OnProgress?.Invoke(this, soFar, length));
					if (!streaming) continue;
					for (int at = 0; at < read; )
					{
						int take = Math.Min(read - at, StreamFragmentSize - (int)fragment.Length);
						fragment.Write(chunk, at, take);
						at += take;
						if (fragment.Length == StreamFragmentSize) Deliver(response, ref fragment);
					}
				}
				if (fragment.Length > 0) Deliver(response, ref fragment);
				Post(() => response.IsStreamingFinished = true);
				End(HTTPRequestStates.Finished, response, null);
			}
			catch (Exception) when (abort.IsCancellationRequested)
			{
				// Abort has already ended the request.
			}
			catch (Exception e) when (timeout.IsCancellationRequested)
			{
				End(HTTPRequestStates.TimedOut, null, e);
			}
			catch (Exception e) when (e is OperationCanceledException || e.InnerException is TimeoutException)
			{
				End(HTTPRequestStates.ConnectionTimedOut, null, e);
			}
			catch (Exception e)
			{
				End(HTTPRequestStates.Error, null, e);
			}
		}

		void Deliver(HTTPResponse response, ref MemoryStream fragment)
		{
			byte[] bytes = fragment.ToArray();
			fragment = new MemoryStream();
			Post(() => { response.AddFragment(bytes); callback?.Invoke(this, response); });
		}

		// Lets a coroutine yield the request until it has ended.
		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return State < HTTPRequestStates.Finished; }
		void IEnumerator.Reset() { throw new NotSupportedException(); }
	}
}
