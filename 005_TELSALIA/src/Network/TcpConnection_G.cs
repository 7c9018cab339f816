using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using TELSALIA.Utils;
using UnityEngine;

namespace TELSALIA.Network
{
    public class TcpConnection_G
    {
        // FIELDS
        //================================
        const int BUFFER_SIZE = 48 * 1024;

        public string ID { get; set; }
        public bool HasID => !string.IsNullOrEmpty(ID);

        TcpClient TcpClient { get; set; }
        NetworkStream NetworkStream { get; set; }
        public bool IsConnected => TcpClient != null && TcpClient.Connected;
        public bool IsListening { get; private set; } = false;
        byte[] Buffer { get; set; } = new byte[BUFFER_SIZE];

        public Action<TcpConnection_G, NetworkData> OnMessageReceived;
        //----------------

        // METHODS
        //================================
        #region Constructors
        public TcpConnection_G() {}
        public TcpConnection_G(string _ID)
        {
            ID = _ID;
        }
        #endregion

        #region Connection
        public async Task<bool> ConnectAsync(string IpAddress, int Port)
        {
            try
            {
                TcpClient tcpClient = new();
                await tcpClient.ConnectAsync(IpAddress, Port);
                Connect(tcpClient);
                return true;
            }
            catch(SocketException)
            {
                Debug.LogWarning("Failed to connect");
                return false;
            }
        }
        public void Connect(TcpClient _tcpClient)
        {
            TcpClient = _tcpClient;
            NetworkStream = TcpClient.GetStream();
            StartListening();
        }
        #endregion

        #region Communication
        void StartListening()
        {
            IsListening = true;
            NetworkStream.BeginRead(Buffer, 0, Buffer.Length, OnMessageRead, NetworkStream);
        }
        public void Disconnect()
        {
            if(IsListening)
            {
                IsListening = false;
                NetworkStream.Close();
            }
            NetworkStream = null;
            TcpClient?.Close(); // A host's own client may be closed by its teardown and by the server's goodbye at once
            TcpClient = null;
        }
        void OnMessageRead(IAsyncResult _result)
        {
            if(!IsListening || !IsConnected)
            {
                Debug.LogWarning($"Tcp liaison is closed | IsListening:{IsListening} | IsConnected:{IsConnected}");
                return;
            }

            if(!NetworkStream.CanRead)
            {
                Debug.LogWarning("Network stream has been closed");
                return;
            }

            if(!_result.IsCompleted)
            {
                Debug.LogWarning("Result is not completed");
                return;
            }

            int readLength = NetworkStream.EndRead(_result);
            IsListening = false;
            if(readLength == 0) return; // The peer has closed the connection

            string serializedObject = System.Text.Encoding.ASCII.GetString(Buffer, 0, readLength);
            var networkData = Serialization_G.DeserializeObject<NetworkData>(serializedObject);
            Debug.Log($"On message received: {networkData.Subject}");
            OnMessageReceived?.Invoke(this, networkData);

            if(IsConnected) StartListening();
        }
        public void SendMessage(NetworkData _networkData)
        {
            string serializeObject = Serialization_G.SerializeObject(_networkData);
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(serializeObject);
            NetworkStream.Write(bytes, 0, bytes.Length);
        }
        #endregion
    }
}
