using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELSALIA.Network;
using TELSALIA.Network.API;
using TELSALIA.Network.Module;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// TELSALIA's network on loopback: server and clients, the discovery flag and the connection screen.
/// Real sockets, so waits are bounded in real time; each test takes a port the system gives as free
/// (so not a running Player's, nor another test run's), and everything is destroyed at its end.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// A client that keeps what it receives: a message's text, or else the subject.
    /// </summary>
    private class Client : ClientConnection_G
    {
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        public string ID => ((IClientConnection_G)this).GetID();

        protected override void OnMessageReceived(TcpConnection_G _sender, NetworkData _networkData)
        {
            Received.Enqueue(_networkData.Subject == "SUBJECT_MESSAGE" ? _networkData.GetData<string>("DATA_MESSAGE") : _networkData.Subject);
            base.OnMessageReceived(_sender, _networkData);
        }
    }

    [Fact]
    public void ServerGivesIdsInOrderRelaysMessagesAndBothSidesSeeDisconnects() => WithOutput(printed =>
    {
        ServerConnection_G server = null;
        Client a = null, b = null, c = null;
        Engine.BuildScene("Network", () =>
        {
            var network = new GameObject("Network");
            Engine.Set(network.AddComponent<ServerDiscovery_G>(), "m_port", FreePort());
            server = network.AddComponent<ServerConnection_G>();
            a = network.AddComponent<Client>();
            b = network.AddComponent<Client>();
            c = network.AddComponent<Client>();
        });
        server.StartServer();
        a.ConnectClient();
        Until(() => a.ID != null, "a's ID");
        b.ConnectClient();
        Until(() => b.ID != null, "b's ID");
        Assert.Equal(int.Parse(a.ID) + 1, int.Parse(b.ID));

        // One message at a time: each is awaited before the next is sent.
        a.SendNetworkData("SERVER_ID", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "to server"));
        Until(() => printed().Contains("[SERVER] Message: to server"), "the message to the server");
        a.SendNetworkData("TARGET_ALL_CLIENTS", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "to all"));
        Until(() => a.Received.Contains("to all") && b.Received.Contains("to all"), "the message to all");
        a.SendNetworkData("TARGET_OTHER_CLIENTS", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "to others"));
        Until(() => b.Received.Contains("to others"), "the message to the others");
        a.SendNetworkData("TARGET_ALL_CLIENTS", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "after"));
        Until(() => a.Received.Contains("after"), "the message after");
        Assert.DoesNotContain("to others", a.Received);

        // Back to back, one longer than a read and not in ASCII; a message to no client is dropped.
        string longMessage = new string('é', 30000);
        a.SendNetworkData("SERVER_ID", "SUBJECT_MESSAGE", ("DATA_MESSAGE", longMessage));
        a.SendNetworkData("SERVER_ID", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "right after"));
        Until(() => printed().Contains("[SERVER] Message: right after"), "the message right after");
        Assert.Contains($"[SERVER] Message: {longMessage}", printed());
        a.SendNetworkData("999", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "to nobody"));
        a.SendNetworkData("SERVER_ID", "SUBJECT_MESSAGE", ("DATA_MESSAGE", "still heard"));
        Until(() => printed().Contains("[SERVER] Message: still heard"), "the message after one to nobody");

        // A client gone without a goodbye is let go by the server.
        c.ConnectClient();
        Until(() => c.ID != null, "c's ID");
        string cID = c.ID;
        Engine.Get<TcpConnection_G>(c, "<TcpConnection>k__BackingField").Disconnect();
        Until(() => printed().Contains($"[SERVER] Connection closed with client {cID}"), "the server seeing c gone");

        string bID = b.ID;
        b.DisconnectClient(false);
        Until(() => printed().Contains($"[SERVER] Connection closed with client {bID}"), "the server seeing b leave");
        Assert.False(b.IsConnected());
        server.StopServer();
        Until(() => !a.IsConnected(), "a seeing the server stop");
        Assert.Contains("SUBJECT_SERVER_DISCONNECTED", a.Received);
    });

    [Fact]
    public void DiscoveryFlagFollowsTheServerAndItsThreadEndsWithIt() => WithOutput(printed =>
    {
        ServerDiscovery_G discovery = null;
        ServerConnection_G server = null;
        Engine.BuildScene("Network", () =>
        {
            var network = new GameObject("Network");
            discovery = network.AddComponent<ServerDiscovery_G>();
            Engine.Set(discovery, "m_port", FreePort());
            Engine.Set(discovery, "m_waitingForDiscover", 0.1f);
            server = network.AddComponent<ServerConnection_G>();
        });
        IServiceServerDiscovery_G flag = discovery;
        var seen = new List<bool>();
        flag.OnServerDiscoveredChanged += seen.Add;
        Thread.Sleep(300);
        Engine.Step();
        Assert.False(flag.IsServerDiscovered);

        server.StartServer();
        Until(() => flag.IsServerDiscovered, "the server discovered");
        server.StopServer();
        Until(() => !flag.IsServerDiscovered, "the server gone");
        Assert.Equal(new[] { true, false }, seen);

        Thread thread = Engine.Get<Thread>(discovery, "<DiscoveryThread>k__BackingField");
        Engine.Reset();
        Assert.True(thread.Join(2000));
    });

    [Fact]
    public void ConnectionScreenHostsThenLeavesForTheApplication() => WithOutput(printed =>
    {
        TelsaliaScenes.Start(FreePort());
        Engine.Run(4);
        Assert.True(SceneManager.GetSceneByName(TelsaliaScenes.CONNECTION).isLoaded);

        Device.Pointer("click", "Host");
        Until(() => ConnectedText() == "HOSTING GAME", "the hosting text");
        Until(() => !SceneManager.GetSceneByName(TelsaliaScenes.CONNECTION).isLoaded, "the connection scene unloaded");
        Assert.True(API_Network.Server.IsLocallyRunning());
        Device.Pointer("click", "ServerSendToClients");
        Until(() => printed().Contains("[CLIENT] Message: Server speaking"), "the server's message to its client");
    });

    [Fact]
    public void ConnectionScreenRefusesToHostBesideAServerAndJoinsIt()
    {
        // Another player's server on this machine.
        var other = new TcpListener(IPAddress.Loopback, 0);
        other.Start();
        try
        {
            WithOutput(printed =>
            {
                TelsaliaScenes.Start(((IPEndPoint)other.LocalEndpoint).Port);
                Engine.Run(4);
                Until(() => Engine.FindActive("Join").GetComponent<Animator>().GetBool("Enable"), "the server discovered");

                Device.Pointer("click", "Host");
                Assert.Contains("A server already exists", printed());
                Assert.False(API_Network.Server.IsLocallyRunning());
                Device.Pointer("click", "Join");
                Until(() => ConnectedText() == "JOINING GAME", "the joining text");

                // The other server closes the connection: the client sees it closed. The discovery's
                // pings connect too; the client's connection is the one that asks for an ID.
                Until(() => API_Network.CurrentClientConnection.IsConnected(), "the client connected");
                while (true)
                {
                    using TcpClient accepted = other.AcceptTcpClient();
                    if (accepted.GetStream().Read(new byte[4096]) > 0) break;
                }
                Until(() => !API_Network.CurrentClientConnection.IsConnected(), "the client seeing the server gone");
            });
        }
        finally
        {
            other.Stop();
        }
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static string ConnectedText() => Engine.FindActive("ConnectedText")?.GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Steps frames (each after a short real pause, for the sockets) until done; fails after 10 s.
    /// </summary>
    private static void Until(Func<bool> _done, string _what)
    {
        var clock = Stopwatch.StartNew();
        while (!_done())
        {
            Assert.True(clock.ElapsedMilliseconds < 10000, $"Timed out waiting for {_what}");
            Engine.Step();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Runs the test in a new world with what the game prints (from any thread) readable, then
    /// destroys everything, which closes the sockets and ends the discovery thread.
    /// </summary>
    private static void WithOutput(Action<Func<string>> _test)
    {
        var text = new StringWriter();
        TextWriter output = TextWriter.Synchronized(text), previous = Console.Out;
        Console.SetOut(output);
        try
        {
            Engine.Reset();
            _test(() => { lock (output) return text.ToString(); });
        }
        finally
        {
            Engine.Reset();
            Console.SetOut(previous);
        }
    }
}
