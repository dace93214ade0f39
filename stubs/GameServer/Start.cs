// Stand-in for the game's HTTP server: the start — the server data file, the patch list and its one
// bundle, the bundles BUNDLE_EACH.csv lists, PreLogin, Login, the notices read — and the other servers'
// addresses (chat, rooms, push).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        public const int RoomPort = 9010;
        /// <summary>The room servers' port the server lists name (the room stand-in's default); a test sets its own.</summary>
        public int RoomServerPort = RoomPort;
        /// <summary>The chat servers' port the server data file names (the chat stand-in's default); a test sets its own.</summary>
        public int ChatPort = 20100;
        const string Version = "1.0.0";
        // The patch list names one bundle. Its name makes it a scene bundle that no level asks for,
        // so the game fetches it once and never opens it; its bytes stand for art.
        const string BundleName = "scene_standin.unity3d";
        static readonly byte[] BundleBytes = Encoding.ASCII.GetBytes("placeholder asset bundle\n");
        static readonly string BundleHash = Convert.ToHexString(MD5.HashData(BundleBytes)).ToLowerInvariant();
        byte[] bundleZip;

        JsonObject ServerData()
        {
            JsonArray Servers(int port) => new JsonArray(new JsonObject
            {
                ["min_channel"] = 1, ["max_channel"] = 100, ["server_ip"] = "127.0.0.1", ["server_port"] = port,
            });
            return new JsonObject
            {
                ["market_url"] = Url + "market",
                ["download_version"] = Version,
                ["select_server"] = new JsonObject { ["type"] = "live" },
                ["server_list"] = new JsonArray(new JsonObject
                {
                    ["type"] = "live",
                    ["detail"] = new JsonObject
                    {
                        ["maintenance"] = 0, ["maintenanceTime"] = "", ["zone"] = "live",
                        ["min_ver"] = Version, ["max_ver"] = Version,
                        ["websvr"] = Url, ["websvr_ssl"] = Url, ["logsvr_gl"] = "127.0.0.1", ["logsvr_port"] = 0,
                        ["content"] = new JsonObject { ["SHOW_PROMOTIONVIEW"] = false, ["KOCHAVA"] = false },
                        ["chat_server_list"] = Servers(ChatPort),
                        ["alliance_server_list"] = Servers(ChatPort),
                        ["pushAllowUrl"] = Url + "PushAllow",
                        ["inviteurl"] = Url + "invite", ["pveInviteUrl"] = Url + "invite",
                        ["cafeurl"] = Url + "cafe", ["cafeurl_ko"] = Url + "cafe", ["cafeurl_ja"] = Url + "cafe",
                        ["privacy_policy"] = Url + "privacy", ["privacy_policy_ko"] = Url + "privacy",
                        ["terms_of_service"] = Url + "terms", ["terms_of_service_ko"] = Url + "terms",
                    },
                }),
            };
        }

        byte[] BundleZip() => bundleZip ??= Zip(BundleName, BundleBytes);

        /// <summary>BundleEach/HASH.zip: the bundle of its own that BUNDLE_EACH.csv (file name, MD5) lists under the hash (the shop
        /// goods' icons); its bytes stand for art, its name among them. Null for a hash the table doesn't list.</summary>
        static byte[] EachZip(string hash) => Tables.Row("BUNDLE_EACH", 1, hash) is string[] row
            ? Zip(row[0], Encoding.ASCII.GetBytes("placeholder asset bundle " + row[0] + "\n")) : null;

        static byte[] Zip(string name, byte[] bytes)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (Stream entry = zip.CreateEntry(name).Open())
                entry.Write(bytes, 0, bytes.Length);
            return stream.ToArray();
        }

        JsonObject MultiServerList() => new JsonObject
        {
            ["update"] = 1, ["version"] = "1",
            ["serverList"] = new JsonArray(new JsonObject { ["host"] = "127.0.0.1", ["port"] = RoomServerPort, ["x"] = 0, ["y"] = 0 }),
        };

        void AddStartRoutes()
        {
            // PatchSystem: the files of this version; a file whose hash the game holds is not fetched again.
            Route("GetVersion", q => new JsonObject
            {
                ["ver"] = new JsonArray(new JsonObject
                {
                    ["file"] = BundleName, ["hash"] = BundleHash, ["simple_hash"] = BundleHash, ["file_size"] = BundleBytes.Length,
                }),
            });

            // The platform's player id (cID) names the account; its uID and session come back.
            Route("PreLogin", q =>
            {
                string cid = q.Text("cID");
                Player player = players.Values.FirstOrDefault(p => p.Cid == cid);
                bool isNew = player == null;
                if (isNew)
                {
                    long uid = players.Count == 0 ? 100001 : players.Keys.Max() + 1;
                    players[uid] = player = new Player(uid, cid);
                    Starting?.Invoke(player);
                }
                player.Session = Guid.NewGuid().ToString("N").Substring(0, 20);
                player.Country = q.Text("country");
                lastPlayer = player;
                return new JsonObject
                {
                    ["uID"] = player.Uid, ["sessID"] = player.Session, ["isNew"] = isNew ? 1 : 0, ["optData"] = player.OptData,
                };
            });

            Route("Login", q =>
            {
                Player p = players.Values.FirstOrDefault(x => x.Cid == q.Text("cID")) ?? q.Player;
                if (p == null) return Err(SessionNotMatch);
                lastPlayer = p;
                JsonObject answer = new JsonObject
                {
                    ["nick"] = p.NickBase64, ["sLv"] = p.ShieldLevel, ["sExp"] = p.ShieldExp,
                    ["tutorialInfo"] = p.Tutorial, ["isfl"] = p.IsNew,
                    ["heroList"] = p.HeroList(), ["heroID"] = p.DeckList(), ["curDeckNo"] = p.CurDeck,
                    ["repHeroId"] = p.RepHero, ["rhdcc"] = 3, ["inventory"] = p.ItemList(), ["maxis"] = p.MaxItems, ["ugi"] = p.Ugi(),
                    ["vip"] = new JsonObject { ["level"] = p.Vip, ["current"] = p.VipPoint, ["next"] = 100 },
                    ["friendshipPoint"] = p.FriendshipPoint, ["chaoticStone"] = p.ChaoticStone, ["arenaTrophy"] = p.Trophy,
                    ["guID"] = p.AllianceId, ["lastReqJoinGuID"] = p.AllianceToJoin,
                    ["unreadMailCount"] = p.Mails.Count, ["dayOfWeek"] = p.DayOfWeek, ["day"] = 1,
                    ["nextMidnight"] = NextMidnight, ["nextWeeklyResetTime"] = NextMidnight + 6 * 86400,
                    ["shopVersion"] = q.Text("shopVersion"),
                };
                p.IsNew = false;
                return answer;
            });

            Route("GetReadNotice", q => new JsonObject
            {
                ["desc"] = new JsonObject { ["readNotice"] = new JsonArray(q.Player.ReadNotices.Select(n => (JsonNode)n).ToArray()) },
            });
            Route("ClaimRM", q => new JsonObject());

            // The chat stand-in takes any key.
            Route("GetChatLoginHash", q => new JsonObject
            {
                ["chatLoginKey"] = Guid.NewGuid().ToString("N"), ["chatLoginTimestamp"] = Now.ToString(), ["nick"] = q.Player.Nick,
            });
            Route("GetVillainSiegeMultiServerlist", q => MultiServerList());
            Route("RealtimeArenaServerList", q => MultiServerList());
            Route("RealtimeEventArenaServerList", q => MultiServerList());

            // The publisher's push settings server: each player's (userKey) settings as last posted, all allowed before.
            Route("PushAllow", q =>
            {
                string key = q.Json?["userKey"]?.GetValue<string>() ?? q.Text("userKey");
                Player p = players.Values.FirstOrDefault(x => x.Cid == key);
                if (p == null) return new JsonObject { ["success"] = false, ["errorMessage"] = "no player " + key };
                foreach (string name in p.Push.Keys.ToList())
                    if (q.Json?[name] != null) p.Push[name] = q.Json[name].GetValue<bool>();
                return new JsonObject { ["success"] = true, ["resultData"] = new JsonObject(p.Push.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value))) };
            });
        }
    }
}
