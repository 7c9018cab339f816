/*
 * Hosts the game server. A TcpListener on the discovery address accepts clients one at a time.
 * Each socket is wrapped in a TcpConnection_G and kept pending until it sends SUBJECT_ASK_ID; it
 * then gets an ID and joins the live table. Messages for SERVER_ID are handled here; all others
 * are relayed to one client, to all clients, or to all but the sender. Socket callbacks and Update
 * both reach the two tables, so every access goes through ConnectionsLock. Update also drops
 * clients whose socket closed and pending sockets that ask for no ID within five seconds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using TELSALIA.Events;
using TELSALIA.Network.API;
using UnityEngine;

namespace TELSALIA.Network
{
    public class ServerConnection_G : MonoBehaviour, IServer_G
    {
        // FIELDS
        //=========================================
        TcpListener Server { get; set; }
        /// <summary>
        /// Accepted sockets that have no ID yet, mapped to the Time.time their wait began, or to 0
        /// until the next Update stamps it.
        /// </summary>
        Dictionary<TcpConnection_G, float> PendingConnections { get; } = new();
        /// <summary>
        /// Live clients keyed by the ID handed out in AskIdHandler.
        /// </summary>
        Dictionary<string, TcpConnection_G> TcpConnections { get; } = new();
        // Socket callbacks run on worker threads: the connection lists are used under this lock.
        object ConnectionsLock { get; } = new();

        /// <summary>
        /// Seconds a pending socket may wait to send SUBJECT_ASK_ID before it is closed.
        /// </summary>
        const float CONNECTION_TIMEOUT = 5;

        [SerializeField] bool m_isDebug = false;
        //-----------------------------------------

        // METHODS
        //=========================================
        #region Unity
        void Awake()
        {
            API_Network.Server = this;
        }
        void OnDestroy()
        {
            // Stops only when StartServer has run, since StopServer expects a listener.
            if(Server is not null) StopServer();
            API_Network.Server = null;
        }
        void Update()
        {
            lock(ConnectionsLock)
            {
                // A client whose socket the other side has closed is let go.
                foreach(string id in new List<string>(TcpConnections.Keys))
                {
                    // Passes true because the socket is already gone, so no goodbye is tried; the
                    // keys were copied first because DisconnectClient removes entries while this
                    // loop runs.
                    if(!TcpConnections[id].IsConnected) DisconnectClient(id, true);
                }
                foreach(TcpConnection_G tcpConnection in new List<TcpConnection_G>(PendingConnections.Keys))
                {
                    // Entries are added with 0 from the accept callback; the first Update after
                    // that stamps the real start time.
                    if(PendingConnections[tcpConnection] == 0)
                    {
                        PendingConnections[tcpConnection] = Time.time;
                        continue;
                    }

                    // Example: stamped at 12.0 s and still pending at 17.1 s, the wait is 5.1,
                    // which exceeds 5, so the socket is closed and dropped.
                    if(CONNECTION_TIMEOUT < Time.time - PendingConnections[tcpConnection])
                    {
                        if(m_isDebug) Debug.Log($"[SERVER] Timeout: disconnect TcpClient");
                        tcpConnection.Disconnect();
                        PendingConnections.Remove(tcpConnection);
                        continue;
                    }
                }
            }
        }
        #endregion

        #region IServer_G
        /// <summary>
        /// Opens the listener on the same address and port that clients connect to, and arms the
        /// first accept before announcing ServerStarted_Evt; the host's own client connects through
        /// this listener like any other.
        /// </summary>
        public void StartServer()
        {
            if(m_isDebug) Debug.Log($"[SERVER] Start server");
            // IPAddress.Parse throws on text that is not a literal IP address, so discovery has to
            // supply one.
            Server = new(IPAddress.Parse(API_Network.ServerDiscovery.AddressIP), API_Network.ServerDiscovery.Port);
            Server.Start();
            DiscoverClient();
            EventSystem_G.FireEvent<ServerStarted_Evt>();
            Debug_G.PrintSuccess($"[SERVER] Server started");
        }
        public void StopServer()
        {
            if(m_isDebug) Debug.Log($"[SERVER] Stop server");
            lock(ConnectionsLock)
            {
                // Passes false so each connected client is told SUBJECT_SERVER_DISCONNECTED before
                // its socket closes; the send re-enters ConnectionsLock, which a C# lock allows on
                // the same thread.
                foreach(string id in new List<string>(TcpConnections.Keys))
                {
                    DisconnectClient(id, false);
                }
                TcpConnections.Clear();
                // Pending sockets have no ID to address, so they are closed without notice.
                foreach(TcpConnection_G tcpConnection in PendingConnections.Keys) tcpConnection.Disconnect();
                PendingConnections.Clear();
            }
            TcpListener server = Server;
            Server = null; // Before Stop, so the accept callback sees the server gone
            server.Stop();
            EventSystem_G.FireEvent<ServerStopped_Evt>();
            Debug_G.PrintSuccess($"[SERVER] Server stopped");
        }
        /// <summary>
        /// True from StartServer until StopServer.
        /// </summary>
        bool IServer_G.IsLocallyRunning() => Server is not null;
        /// <summary>
        /// Turns the single pair into a one-item list for a single target.
        /// </summary>
        public void SendMessageToClient(string _sourceID, string _targetID, string _subject, (string, object) _data)
        {
            SendMessageToClients(_sourceID, new(){_targetID}, _subject,
                new()
                {
                    (_data.Item1, _data.Item2)
                });
        }
        public void SendMessageToClient(string _sourceID, string _targetID, string _subject, List<(string, object)> _data = null)
        {
            SendMessageToClients(_sourceID, new(){_targetID}, _subject, _data);
        }
        public void SendMessageToAllClients(string _sourceID, string _subject, List<(string, object)> _data = null)
        {
            // The key set is copied into a new HashSet, so the send loop does not enumerate the
            // live table.
            lock(ConnectionsLock) SendMessageToClients(_sourceID, new(TcpConnections.Keys), _subject, _data);
        }
        /// <summary>
        /// Each target gets its own envelope, all sharing the same _data list; an ID with no live
        /// connection, a pending socket included, is skipped with a warning.
        /// </summary>
        public void SendMessageToClients(string _sourceID, HashSet<string> _targetIDs, string _subject, List<(string, object)> _data = null)
        {
            lock(ConnectionsLock)
            {
                foreach(string targetID in _targetIDs)
                {
                    // A null ID is looked up as an empty string because Dictionary keys cannot be
                    // null, and GeneratorID never hands out an empty ID.
                    if(!TcpConnections.TryGetValue(targetID ?? string.Empty, out TcpConnection_G tcpConnection))
                    {
                        Debug.LogWarning($"[SERVER] No client {targetID}: message {_subject} not sent");
                        continue;
                    }
                    NetworkData networkData = new()
                    {
                        SourceID = _sourceID,
                        TargetID = targetID,
                        Subject = _subject,
                        Data = _data
                    };
                    if(m_isDebug) Debug.Log($"[SERVER] Send message: {networkData}");
                    tcpConnection.SendMessage(networkData);
                    Debug_G.PrintSuccess($"[SERVER] Message sent: {networkData}");
                }
            }
        }
        #endregion

        #region Network
        void DiscoverClient()
        {
            if(m_isDebug) Debug.Log($"[SERVER] Start discovering client");
            // The listener is passed as the async state, which OnClientConnected compares with
            // Server to tell a stop from a real failure.
            Server.BeginAcceptTcpClient(OnClientConnected, Server);
        }
        /// <summary>
        /// An exception is swallowed only when the listener it came from is no longer Server, which
        /// is the case once StopServer has cleared it; while that listener is still current, the
        /// exception is rethrown.
        /// </summary>
        void OnClientConnected(IAsyncResult _res)
        {
            // The server may stop while a client is accepted.
            try{AcceptClient(_res);}
            catch(Exception) when(_res.AsyncState != Server){}
        }
        void AcceptClient(IAsyncResult _res)
        {
            if(!_res.IsCompleted)
            {
                return;
            }

            // Throws if the listener has been stopped; OnClientConnected handles that case.
            TcpClient tcpClient = Server.EndAcceptTcpClient(_res);
            if(m_isDebug) Debug.Log($"[SERVER] Stop discovering client");
            if(tcpClient.Connected)
            {
                TcpConnection_G tcpConnection = new();
                tcpConnection.OnMessageReceived += OnMessageReceived;
                // Added before Connect starts reading, so the entry already exists when a fast
                // SUBJECT_ASK_ID moves it into TcpConnections.
                lock(ConnectionsLock) PendingConnections.Add(tcpConnection, 0);
                tcpConnection.Connect(tcpClient);
                if(m_isDebug) Debug.Log($"[SERVER] New client connected");
            }
            else
            {
                Debug.LogWarning("[SERVER] Connection with discovered client doesn't exist anymore");
            }

            // Re-arms the accept, so the listener takes exactly one client per callback.
            DiscoverClient();
        }
        /// <summary>
        /// Called from the connection's read callback, so it locks before touching either table.
        /// </summary>
        void OnMessageReceived(TcpConnection_G _sender, NetworkData _networkData)
        {
            lock(ConnectionsLock)
            {
                // SourceID is overwritten with the ID the server assigned, so whatever the client
                // wrote is ignored; until SUBJECT_ASK_ID has been answered, this is null.
                _networkData.SourceID = _sender.ID;
                if(m_isDebug) Debug.Log($"[SERVER] Message received : {_networkData}");
                if(_networkData.TargetID == "SERVER_ID")
                {
                    OnMessageReceivedForServer(_sender, _networkData);
                }
                else
                {
                    OnMessageReceivedForClients(_networkData);
                }
            }
        }
        void OnMessageReceivedForServer(TcpConnection_G _sender, NetworkData _networkData)
        {
            switch(_networkData.Subject)
            {
                case "SUBJECT_MESSAGE":
                {
                    Debug.Log($"[SERVER] Message: {_networkData.GetData<string>("DATA_MESSAGE")}");
                    break;
                }
                case "SUBJECT_CLIENT_DISCONNECTED":
                {
                    // The client announced that it is leaving, so no goodbye is sent back.
                    DisconnectClient(_networkData.SourceID, true);
                    break;
                }
                case "SUBJECT_ASK_ID":
                {
                    AskIdHandler(_sender);
                    break;
                }
                default: break;
            }
        }
        /// <summary>
        /// Runs under ConnectionsLock. It gives the sender the next ID, moves it from pending to
        /// live, then sends SUBJECT_SET_ID so the client learns that ID; for example, the first
        /// client to ask gets "0" and the next gets "1".
        /// </summary>
        void AskIdHandler(TcpConnection_G _sender)
        {
            _sender.ID = GeneratorID.GenerateNewID();
            PendingConnections.Remove(_sender);
            TcpConnections.Add(_sender.ID, _sender);
            Debug_G.PrintSuccess($"[SERVER] Finalize connection with client {_sender.ID}");
            // Sent after the move into TcpConnections, because SendMessageToClients only reaches
            // live IDs.
            SendMessageToClient("SERVER_ID", _sender.ID, "SUBJECT_SET_ID", ("DATA_USER_ID", _sender.ID));
        }
        void OnMessageReceivedForClients(NetworkData _networkData)
        {
            switch(_networkData.TargetID)
            {
                case "TARGET_ALL_CLIENTS":
                {
                    // The sender also receives its own message.
                    SendMessageToAllClients(_networkData.SourceID, _networkData.Subject, _networkData.Data);
                    break;
                }
                case "TARGET_OTHER_CLIENTS":
                {
                    // Copies the live IDs and removes the sender, so only the others receive it.
                    HashSet<string> targetIDs = new(TcpConnections.Keys);
                    targetIDs.Remove(_networkData.SourceID);
                    SendMessageToClients(_networkData.SourceID, targetIDs, _networkData.Subject, _networkData.Data);
                    break;
                }
                default:
                {
                    // Any other target is treated as a single client ID; an unknown one is only
                    // logged.
                    SendMessageToClient(_networkData.SourceID, _networkData.TargetID, _networkData.Subject, _networkData.Data);
                    break;
                }
            }
        }
        /// <summary>
        /// _ID must be a key of TcpConnections, as the indexer throws otherwise; _networkCall true
        /// means the other side already ended the link, so no SUBJECT_SERVER_DISCONNECTED is sent.
        /// </summary>
        void DisconnectClient(string _ID, bool _networkCall)
        {
            if(m_isDebug) Debug.Log($"[SERVER] Close connection with client {_ID}");
            var tcp = TcpConnections[_ID];
            // A failed goodbye send is only logged, so the socket is still closed and removed.
            if(!_networkCall && tcp.IsConnected)
            {
                try{SendMessageToClient("SERVER_ID", _ID, "SUBJECT_SERVER_DISCONNECTED");}
                catch (Exception){Debug.LogWarning($"Failed to send message SUBJECT_SERVER_DISCONNECTED to client {_ID}");}
            }
            // Unsubscribed before closing, so messages read after this point are no longer handled
            // by the server.
            tcp.OnMessageReceived -= OnMessageReceived;
            tcp.Disconnect();
            TcpConnections.Remove(_ID);
            Debug_G.PrintSuccess($"[SERVER] Connection closed with client {_ID}");
            // Fired after removal, so listeners see the client already gone from the table.
            EventSystem_G.FireEvent<ClientConnectionStopped_Evt>(new(_ID));
        }
        #endregion
    }
}
