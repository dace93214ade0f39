// Stand-in for the phone's Java side of the game's platform plug-ins, answering AndroidJavaClass calls by method name:
// local players (no real account) and the channels they link, the device facts the start asks, the publisher's pages,
// billing that always answers unpaid (no purchase left to finish), and no security keys or tokens.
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
        // PluginsFenretoS's connect results and options, as the Java side numbers them.
        const int UsedChannelId = 327682, Load = 2;
        static readonly List<(string method, string arg)> outbox = new List<(string, string)>();
        // Each linked channel and the local player it belongs to; the channel met linked to another player, until an option is chosen.
        static readonly Dictionary<int, string> links = new Dictionary<int, string>();
        static int pendingChannel;
        // The local player the platform signs in (null: the machine's own) and the number of others made on this phone.
        static string signedIn;
        static int madePlayers;

        // This machine, derived from the working folder, so it is the same on every run there.
        static string Machine => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Directory.GetCurrentDirectory())), 0, 8).ToLowerInvariant();
        static string MachinePlayer => "local-" + Machine;
        static string PlayerId => signedIn ?? MachinePlayer;

        // The answer to a call; null (the asked type's default) for anything not answered here,
        // which includes every security, certificate and key query (getCertValue, getAesKey, getPacketKey, ...).
        internal static object Call(string method, object[] args) {
            switch (method) {
                case "getCallbackName": return CallbackObject;
                case "signIn": Send("OnSignIn", PlayerId); break;
                case "connectToChannel": {
                    int channel = (int)args[0];
                    // The channel's account already belongs to another local player: the game is told whose, and asked what to do.
                    if (links.TryGetValue(channel, out string owner) && owner != PlayerId) {
                        pendingChannel = channel;
                        Send("OnConnectToChannelFailed", "{\"result\":" + UsedChannelId + ",\"playerId\":\"" + owner + "\"}");
                    } else {
                        links[channel] = PlayerId;
                        Send("OnConnectToChannel", "");
                    }
                    break;
                }
                case "disconnectFromChannel":
                    if (links.TryGetValue((int)args[0], out string linked) && linked == PlayerId) links.Remove((int)args[0]);
                    Send("OnDisconnectFromChannel", "");
                    break;
                // The option chosen for the channel met: loading makes its player the one signed in from now on; cancel keeps all.
                // The answer names the player signed in when the option was asked.
                case "selectChannelConnectOption": {
                    string asking = PlayerId;
                    if ((int)args[0] == Load && links.TryGetValue(pendingChannel, out string channelPlayer)) signedIn = channelPlayer;
                    Send("OnSelectChannelConnectOption", asking);
                    pendingChannel = 0;
                    break;
                }
                // The channel's account id, for the player it is linked to.
                case "getChannelId": return links.TryGetValue((int)args[0], out string player) && player == PlayerId ? "channel-" + Machine + "-" + args[0] : null;
                // The publisher's pages open in the phone's web view.
                case "showNoticeView": case "showCSView": case "showCouponView": case "showGuideView": case "showPromotionView": case "showReviewView":
                    Send("OnViewOpened", method.Substring(4, method.Length - 8));
                    break;
                // This install's registration with the push service.
                case "GetPushRegistrationId": return "push-" + Machine;
                // The store sheet is closed without paying: the purchase fails as a user cancel.
                case "Purchase": Send("OnPurchaseFailed", "{\"error\":\"-1005\"}"); break;
                // Nothing is ever paid, so no purchase is left to finish: the list is empty.
                case "GetRemainTransactions": Send("OnGetRemainTransactions", ""); break;
                case "getBundleVersion": return BundleVersion;
                case "getExternalFilesDir": return Application.persistentDataPath;
                case "getCountryCode": return "US";
                case "getUUID2": return MachinePlayer;
                // The phone's location fix (a point in the country above), as its location service reports it.
                case "TryGetLocation": Send("OnGetLocation", "{\"latitude\":37.77,\"longitude\":-122.42}"); break;
            }
            return null;
        }

        // Another local player on this phone (as after the app's data is cleared): the platform signs it in from now on.
        internal static void NewLocalPlayer() => signedIn = MachinePlayer + "-" + ++madePlayers;

        static void Send(string method, string arg) => outbox.Add((method, arg));

        // Called by the frame loop at the start of each frame: what the Java side sent reaches the game a frame after the call.
        internal static void Deliver() {
            var sent = outbox.ToArray();
            outbox.Clear();
            foreach (var (method, arg) in sent) GameObject.Find(CallbackObject)?.SendMessage(method, arg);
        }

        internal static void Reset() { outbox.Clear(); links.Clear(); pendingChannel = 0; signedIn = null; madePlayers = 0; }
    }
}
