/*
 * Runs the client end of the link. It registers itself as the current client connection and
 * retries a TCP connect to the discovery address once a second until one succeeds. It then asks
 * the server for an ID with SUBJECT_ASK_ID; the server's SUBJECT_SET_ID reply stores that ID on
 * the TcpConnection_G, which stamps it as SourceID on every later send. Incoming messages arrive
 * through the connection's OnMessageReceived callback, which runs from the socket's read callback
 * rather than inside a Unity frame. Disconnecting tells the server first, unless the server itself
 * asked for it.
 */
using System.Collections;
using System.Collections.Generic;
using TELSALIA.Events;
using TELSALIA.Network.API;
using UnityEngine;
using UnityEngine.UI;

namespace TELSALIA.Network
{
    public class ClientConnection_G : MonoBehaviour, IClientConnection_G
    {
        // FIELDS
        //=====================================
        TcpConnection_G TcpConnection { get; set; } = new();
        /// <summary>
        /// Holds the running retry loop, or null when none runs; only one loop exists at a time
        /// because starting one first stops the last.
        /// </summary>
        Coroutine DiscoverServerCoroutine { get; set; }
        //-------------------------------------

        // METHODS
        //=====================================
        #region Unity
        protected virtual void Awake()
        {
            API_Network.CurrentClientConnection = this;
            TcpConnection.OnMessageReceived += OnMessageReceived;
        }
        protected virtual void OnDestroy()
        {
            TcpConnection.OnMessageReceived -= OnMessageReceived;
            StopDiscoverServerCoroutine();
            // Passes false so SUBJECT_CLIENT_DISCONNECTED is sent before closing, since here the
            // client, not the server, ends the link.
            if(TcpConnection.IsConnected) DisconnectClient(false);
            API_Network.CurrentClientConnection = null;
        }
        #endregion

        #region IClient_G
        public void ConnectClient()
        {
            StartDiscoverServerCoroutine();
        }
        void StartDiscoverServerCoroutine()
        {
            // Stopping first means a second ConnectClient restarts the loop rather than running
            // two loops side by side.
            StopDiscoverServerCoroutine();
            DiscoverServerCoroutine = StartCoroutine(DiscoverServerAsync());
        }
        void StopDiscoverServerCoroutine()
        {
            if(DiscoverServerCoroutine is null) return;
            StopCoroutine(DiscoverServerCoroutine);
            DiscoverServerCoroutine = null;
        }
        /// <summary>
        /// Loops until a connect succeeds or the coroutine is stopped; there is no limit on
        /// attempts.
        /// </summary>
        IEnumerator DiscoverServerAsync()
        {
            while(true)
            {
                var task = TcpConnection.ConnectAsync(API_Network.ServerDiscovery.AddressIP, API_Network.ServerDiscovery.Port);
                // The task is polled once per frame, so the rest of the loop stays on the main
                // thread.
                yield return new WaitUntil(() => task.IsCompleted);

                if(task.Result)
                {
                    Debug_G.PrintSuccess($"[CLIENT] Client connected to server");
                    // Until SUBJECT_SET_ID comes back, TcpConnection.ID has not been set by the
                    // server, so this request goes out before the client has an ID of its own.
                    SendNetworkData("SERVER_ID", "SUBJECT_ASK_ID");
                    // Clears the stored handle, so a later ConnectClient starts from a clean
                    // state.
                    StopDiscoverServerCoroutine();
                    yield break;
                }
                else
                {
                    yield return new WaitForSeconds(1);
                }
            }
        }
        /// <summary>
        /// _networkCall is true when the server asked for the disconnect, so no goodbye is sent
        /// back on a link it is already closing.
        /// </summary>
        public void DisconnectClient(bool _networkCall)
        {
            Debug.Log("[CLIENT] Close client");
            if(!_networkCall) SendNetworkData("SERVER_ID", "SUBJECT_CLIENT_DISCONNECTED");
            TcpConnection.Disconnect();
            EventSystem_G.FireEvent<ClientDisconnected_Evt>();
            Debug_G.PrintSuccess($"[CLIENT] Client disconnected from server");
        }
        public bool IsConnected() => TcpConnection.IsConnected;
        public void SendNetworkData(string _targetID, string _subject)
        {
            SendNetworkData(_targetID, _subject, null);
        }
        /// <summary>
        /// Wraps the single key/value pair in a one-item list.
        /// </summary>
        public void SendNetworkData(string _targetID, string _subject, (string, object) _data)
        {
            SendNetworkData(_targetID, _subject, new List<(string, object)>(new (string, object)[1]{_data}));
        }
        /// <summary>
        /// SourceID comes from the ID the server assigned, and a null _data list is passed on
        /// unchanged; this needs an open connection, as TcpConnection_G.SendMessage writes straight
        /// to its stream.
        /// </summary>
        public void SendNetworkData(string _targetID, string _subject, List<(string, object)> _data)
        {
            NetworkData networkData = new()
            {
                SourceID = TcpConnection.ID,
                TargetID = _targetID,
                Subject = _subject,
                Data = _data
            };
            Debug.Log($"[CLIENT] Send message: {networkData}");
            TcpConnection.SendMessage(networkData);
            Debug_G.PrintSuccess($"[CLIENT] Message sent");
        }
        #endregion

        #region IClientConnection_G
        string IClientConnection_G.GetID() => TcpConnection.ID;
        #endregion

        #region Network
        /// <summary>
        /// Called from the connection's read callback; subjects not listed here are ignored.
        /// </summary>
        protected virtual void OnMessageReceived(TcpConnection_G _sender, NetworkData _networkData)
        {
            Debug.Log($"[CLIENT] Message received from server: {_networkData.Subject}");
            switch(_networkData.Subject)
            {
                case "SUBJECT_MESSAGE":
                {
                    Debug.Log($"[CLIENT] Message: {_networkData.GetData<string>("DATA_MESSAGE")}");
                    break;
                }
                case "SUBJECT_SET_ID":
                {
                    // Every later send uses this ID as its SourceID.
                    TcpConnection.ID = _networkData.GetData<string>("DATA_USER_ID");
                    Debug.Log($"[CLIENT] Set ID: {TcpConnection.ID}");
                    break;
                }
                case "SUBJECT_SERVER_DISCONNECTED":
                {
                    // Passes true so no SUBJECT_CLIENT_DISCONNECTED is sent; once the link is
                    // closed, the read loop in TcpConnection_G hands over no further messages.
                    DisconnectClient(true);
                    break;
                }
                default: break;
            }
        }
        #endregion
    }
}
