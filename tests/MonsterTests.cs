/*
 * Starts the room service on a free loopback port and runs two clients in one process: alice
 * creates a room, and bob joins it by the room number alice got. Both clients share
 * MonsterNetwork's static settings and its single instance, so every client call goes through
 * Client.Do, which selects that client first. PumpUntil advances the clients' network frames until
 * each step's condition holds. The server is stopped in finally, even when an assertion fails.
 */
extern alias room;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Monster;
using UnityEngine;
using Xunit;

/// <summary>
/// The room server stand-in on a free 127.0.0.1 port and two game clients (MonsterNetwork, NetworkingPeer,
/// NetworkClient): one creates a room, the other joins it, a shared object is made on both, and each hears
/// the other's RPC on it.
/// </summary>
public class MonsterTests
{
    /// <summary>Points MonsterNetwork's singleton at the client whose turn it is.</summary>
    sealed class Use : MonsterNetwork
    {
        /// <summary>
        /// Overwrites the shared static instance, so the static members that follow act for this
        /// client.
        /// </summary>
        public static void Client(MonsterNetwork network) { mInstance = network; }
    }

    [RpcContract]
    public class RpcProbe : MonoBehaviour
    {
        /// <summary>
        /// Keeps each received text in arrival order, so the test can compare whole sequences.
        /// </summary>
        public readonly List<string> heard = new List<string>();

        [Rpc]
        public void RemoteChatMacro(string text) { heard.Add(text); }
    }

    sealed class Client
    {
        public readonly MonsterNetwork network;
        public readonly NetworkingPeer peer;

        public Client(string name, ulong uid)
        {
            var go = new GameObject(name);
            network = go.AddComponent<MonsterNetwork>();
            peer = go.GetComponent<NetworkingPeer>();
            // Distinct user ids keep the two players apart; the owner check later expects alice's
            // 101.
            peer.localPlayer.userId = uid;
            peer.localPlayer.nick = name;
            peer.isClientLoadLevelComplete = true;
        }

        /// <summary>
        /// Selects this client before running the action, because the action may reach
        /// MonsterNetwork through its static instance.
        /// </summary>
        public void Do(Action action) { Use.Client(network); action(); }
        public MonNetworkView View(int viewId) { return peer.FindNetView(viewId, false); }
    }

    /// <summary>
    /// Polls the condition and runs one frame per listed client, with a 5 ms sleep between rounds.
    /// After 5000 ms it stops and asserts, so a stalled step fails the test instead of hanging it.
    /// </summary>
    static void PumpUntil(Func<bool> done, params Client[] clients)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            foreach (Client c in clients) c.Do(() => c.peer.netClient.RunFrameMove());
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    [Fact]
    public void TwoClientsInOneRoomHearEachOthersRpc()
    {
        var server = new room::GameRoomService();
        // Port 0 lets the service pick any free port; Port then reports the port it chose.
        server.Start(0);
        try
        {
            MonsterNetwork.serverAddr = "127.0.0.1";
            MonsterNetwork.serverPort = (ushort)server.Port;
            MonsterNetwork.roomPassword = "secret";
            var alice = new Client("alice", 101);
            var bob = new Client("bob", 102);

            alice.Do(() => alice.peer.TryConnectAndCreateRoom());
            PumpUntil(() => alice.peer.isInRoom, alice);
            // Bob's join reads this static room number.
            MonsterNetwork.roomIndex = alice.peer.currentRoom.roomNumber;
            bob.Do(() => bob.peer.TryConnectAndJoinRoom());
            PumpUntil(() => alice.peer.playerCount == 2 && bob.peer.playerCount == 2, alice, bob);
            Assert.True(alice.peer.localPlayer.isMasterClient);
            Assert.Equal("alice", bob.peer.otherPlayerList[0].nick);

            // The trailing 7 is the value bob's copy of the view exposes as parameters[0].
            alice.Do(() => alice.peer.CreateViewObject(default, "test/probe", Vector3.zero, Quaternion.identity, false, 0, 7));
            PumpUntil(() => bob.peer.networkVieweList.Count == 1 && alice.peer.networkVieweList.Count == 1, alice, bob);
            // Only one view exists on each side, so the first key is its id.
            int viewId = new List<int>(alice.peer.networkVieweList.Keys)[0];
            Assert.Equal(7, (int)bob.View(viewId).parameters[0]);
            // Taking a received scene object list keeps the joined room's owner and number.
            Room bobsRoom = bob.peer.currentRoom;
            bobsRoom.sceneObjects = new List<PkSceneObjectInfo>(bobsRoom.sceneObjects);
            Assert.Single(bobsRoom.sceneObjects);
            Assert.Equal(101UL, bobsRoom.ownerId);
            Assert.Equal(MonsterNetwork.roomIndex, bobsRoom.roomNumber);
            RpcProbe heardByAlice = alice.View(viewId).gameObject.AddComponent<RpcProbe>();
            RpcProbe heardByBob = bob.View(viewId).gameObject.AddComponent<RpcProbe>();

            // Others leaves out the sender, so alice hears nothing here.
            alice.Do(() => alice.View(viewId).RPC(InGameRpc.RemoteChatMacro.ToString(), 0, Targets.Others, "hello bob"));
            PumpUntil(() => heardByBob.heard.Count == 1, alice, bob);
            // All includes the sender, so bob ends with two texts and alice with one.
            bob.Do(() => bob.View(viewId).RPC(InGameRpc.RemoteChatMacro.ToString(), 0, Targets.All, "hello all"));
            PumpUntil(() => heardByBob.heard.Count == 2 && heardByAlice.heard.Count == 1, alice, bob);

            Assert.Equal(new[] { "hello bob", "hello all" }, heardByBob.heard);
            Assert.Equal(new[] { "hello all" }, heardByAlice.heard);
        }
        finally
        {
            server.Stop();
        }
    }
}
