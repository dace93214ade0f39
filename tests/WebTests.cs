/*
 * Starts a local HTTP listener on a free loopback port and points the game's web server at it by
 * parsing a server list. It then sends two game requests on behalf of a scene object and steps the
 * player loop until the second request's failure callback fires. The listener thread records each
 * path and answers with a fixed JSON body. The assertions check the order of the requests, what
 * each callback received and the recorded server time.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>Game requests through Global.www to a small HTTP server on a free 127.0.0.1 port, driven frame by frame.</summary>
public class WebTests
{
    public class Asker : MonoBehaviour
    {
        /// <summary>
        /// Holds what each callback received, so the test can check it after stepping.
        /// </summary>
        public string notice, readNoticeFail;
        void OnGetNoticeOk(string text) { notice = text; }
        void OnGetReadNoticeListFail(string error) { readNoticeFail = error; }
    }

    [Fact]
    public void RequestsReachTheServerInTurnAndAnswerTheAskingScene()
    {
        int port = Game.FreePort();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        var asked = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            while (http.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once http.Stop runs in finally, which ends the thread.
                try { c = http.GetContext(); } catch (HttpListenerException) { return; }
                string path = c.Request.Url.PathAndQuery;
                asked.Enqueue(path);
                // Only /GetNotice? paths get the greeting body; any other path, such as
                // /GetReadNotice, gets an err body.
                string body = path.StartsWith("/GetNotice?") ? "{\"now\":1700000000,\"greeting\":\"hello\"}" : "{\"err\":\"E0050036\"}";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();

        Player.Reset();
        try
        {
            // As the server data file sets it.
            Assert.True(ServerInfo.ParseVersionFile("{\"select_server\":{\"type\":\"t\"},\"server_list\":[{\"type\":\"t\",\"detail\":{\"websvr\":\"http://127.0.0.1:" + port + "/\"}}]}"));
            var asker = new GameObject("scene").AddComponent<Asker>();

            Global.packetTransfer.GetNotice(asker.gameObject);
            Global.packetTransfer.GetReadNoticeList(asker.gameObject);
            // Stops when the second request's failure arrives, or after 100 steps so a missing
            // reply cannot hang the test.
            for (int i = 0; i < 100 && asker.readNoticeFail == null; i++)
                Player.Step();

            Assert.Equal(new[] { "/GetNotice?lang=" + LocalizationModule.GetLanguageCode(), "/GetReadNotice" }, asked.ToArray());
            Assert.Equal("{\"now\":1700000000,\"greeting\":\"hello\"}", asker.notice);
            Assert.Equal("E0050036", asker.readNoticeFail);
            // The expected 1700000000 is the now field of the GetNotice answer.
            Assert.Equal(1700000000L, WWWUtil.recentNow);
        }
        finally
        {
            http.Stop();
            // Resets again so state from this test does not carry into other tests.
            Player.Reset();
        }
    }
}
