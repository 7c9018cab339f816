/*
 * Declares the networking contracts and a static holder for the current discovery, server, client
 * connection and connection instances. Messages are addressed by string IDs and carry a subject
 * plus named values as (name, value) tuples. A client sends through SendNetworkData, and the
 * server sends through variants for one client, a set of clients or all clients, each also naming
 * a source ID. Discovery exposes the found address and port and a settable callback that takes a
 * bool.
 */
using System.Collections;
using System.Collections.Generic;

namespace TELSALIA.Network.API
{
    public static class API_Network
    {
        //////////
        // Data //
        //////////
        
        #region Main
        
        public static IServiceServerDiscovery_G ServerDiscovery;
        /// <summary>
        /// These static fields start null and stay null until assigned.
        /// </summary>
        public static IServer_G Server;
        public static IClientConnection_G CurrentClientConnection;
        public static IServiceConnection_G Connection;
        
        #endregion
    }

    public interface IClientConnection_G
    {
        /////////////
        // Methods //
        /////////////
        
        void ConnectClient();
        void DisconnectClient(bool _networkCall);

        bool IsConnected();

        string GetID();

        /// <summary>
        /// The tuple overload carries one named value, while the list overload defaults to null, so
        /// a message can carry a subject alone.
        /// </summary>
        void SendNetworkData(
            string _targetID, 
            string _subject, 
            (string, object) _data);
        void SendNetworkData(
            string _targetID, 
            string _subject, 
            List<(string, object)> _data = null);
    }

    public interface IServer_G
    {
        /////////////
        // Methods //
        /////////////

        #region Connections

        void StartServer();
        void StopServer();

        #endregion Connections

        bool IsLocallyRunning();

        void SendMessageToClient(
            string _sourceID, 
            string _targetID, 
            string _subject, 
            (string, object) _data);
        
        void SendMessageToClient(
            string _sourceID, 
            string _targetID, 
            string _subject, 
            List<(string, object)> _data = null);
            
        /// <summary>
        /// The targets come as a HashSet, so each client ID appears at most once per call.
        /// </summary>
        void SendMessageToClients(
            string _sourceID, 
            HashSet<string> _targetIDs, 
            string _subject, 
            List<(string, object)> _data = null);

        void SendMessageToAllClients(
            string _sourceID, 
            string _subject, 
            List<(string, object)> _data = null);
    }

    public interface IServiceConnection_G
    {
        IEnumerator ConnectionAsync();
    }

    public interface IServiceServerDiscovery_G
    {
        string AddressIP { get; }
        int Port { get; }
        bool IsServerDiscovered { get; }
        /// <summary>
        /// The property has a setter, so handlers can be combined onto it with +=.
        /// </summary>
        System.Action<bool> OnServerDiscoveredChanged { get; set; }
    }
}
