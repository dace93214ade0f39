// Stand-in for the phone's Java side of the game's platform plug-ins, answering AndroidJavaClass calls by method name:
// a local player (no real account), the device facts the start asks, billing that always answers unpaid, and no security keys or tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.StandIn {
    internal static class AndroidDevice {
        // The GameObject the Java side calls back, as UnitySendMessage does.
        const string CallbackObject = "PluginsCallback";
        // The app's version as its build settings give it.
        const string BundleVersion = "1.0.0";
        static readonly List<(string method, string arg)> outbox = new List<(string, string)>();
        static readonly HashSet<int> channels = new HashSet<int>();

        // The local player of this machine: derived from the working folder, so it is the same on every run there.
        static string PlayerId => "local-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Directory.GetCurrentDirectory())), 0, 8).ToLowerInvariant();

        // The answer to a call; null (the asked type's default) for anything not answered here,
        // which includes every security, certificate and key query (getCertValue, getAesKey, getPacketKey, ...).
        internal static object Call(string method, object[] args) {
            switch (method) {
                case "getCallbackName": return CallbackObject;
                case "signIn": Send("OnSignIn", PlayerId); break;
                case "connectToChannel": channels.Add((int)args[0]); Send("OnConnectToChannel", ""); break;
                case "getChannelId": return channels.Contains((int)args[0]) ? PlayerId + "-" + args[0] : null;
                // The store sheet is closed without paying: the purchase fails as a user cancel.
                case "Purchase": Send("OnPurchaseFailed", "{\"error\":\"-1005\"}"); break;
                case "getBundleVersion": return BundleVersion;
                case "getExternalFilesDir": return Application.persistentDataPath;
                case "getCountryCode": return "US";
                case "getUUID2": return PlayerId;
                // The phone's location fix (a point in the country above), as its location service reports it.
                case "TryGetLocation": Send("OnGetLocation", "{\"latitude\":37.77,\"longitude\":-122.42}"); break;
            }
            return null;
        }

        static void Send(string method, string arg) => outbox.Add((method, arg));

        // Called by the frame loop at the start of each frame: what the Java side sent reaches the game a frame after the call.
        internal static void Deliver() {
            var sent = outbox.ToArray();
            outbox.Clear();
            foreach (var (method, arg) in sent) GameObject.Find(CallbackObject)?.SendMessage(method, arg);
        }

        internal static void Reset() { outbox.Clear(); channels.Clear(); }
    }
}
