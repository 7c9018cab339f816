/*
 * Wraps one TcpClient as a message link. It reads asynchronously into a 48 KiB buffer and gathers
 * bytes until a zero byte ends a message. Each message is deserialized into NetworkData and passed
 * to OnMessageReceived, then the next read is armed. Sending serializes a NetworkData, appends the
 * zero byte and writes it synchronously. Client and server each use one instance per socket, and
 * the read callbacks run off the main thread.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Reflects TcpClient.Connected, which reports the state as of the last socket operation;
        /// false once Disconnect has cleared TcpClient.
        /// </summary>
        public bool IsConnected => TcpClient != null && TcpClient.Connected;
        /// <summary>
        /// True while a read is pending; Disconnect closes the stream only in that state.
        /// </summary>
        public bool IsListening { get; private set; } = false;
        byte[] Buffer { get; set; } = new byte[BUFFER_SIZE];
        // Each message ends with a zero byte, which UTF-8 XML text never holds; a read may bring
        // several messages or part of one, so the bytes wait here until their end has come.
        const byte MESSAGE_END = 0;
        List<byte> Received { get; } = new();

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
        /// <summary>
        /// Returns false on a SocketException after disposing the unused client; any other
        /// exception reaches the awaiting caller.
        /// </summary>
        public async Task<bool> ConnectAsync(string IpAddress, int Port)
        {
            TcpClient tcpClient = new();
            try
            {
                await tcpClient.ConnectAsync(IpAddress, Port);
                Connect(tcpClient);
                return true;
            }
            catch(SocketException)
            {
                tcpClient.Dispose();
                Debug.LogWarning("Failed to connect");
                return false;
            }
        }
        /// <summary>
        /// Takes over an already connected socket, as the server does with accepted clients, and
        /// starts reading at once.
        /// </summary>
        public void Connect(TcpClient _tcpClient)
        {
            TcpClient = _tcpClient;
            NetworkStream = TcpClient.GetStream();
            Received.Clear(); // A part of a message left by an earlier connection is dropped
            StartListening();
        }
        #endregion

        #region Communication
        void StartListening()
        {
            IsListening = true;
            NetworkStream.BeginRead(Buffer, 0, Buffer.Length, OnMessageRead, NetworkStream);
        }
        /// <summary>
        /// Closing the stream ends the pending read, whose callback then finds IsListening false
        /// and returns; a second call finds TcpClient already null and does nothing more.
        /// </summary>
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

            // IsListening stays false while this read is processed and is set again only when the
            // next read is armed.
            int readLength = NetworkStream.EndRead(_result);
            IsListening = false;
            if(readLength == 0) // The peer has closed the connection
            {
                Disconnect();
                return;
            }

            Received.AddRange(new ArraySegment<byte>(Buffer, 0, readLength));
            // Example: bytes a b 0 c arrive; the zero is at index 2, so a b is decoded, three
            // bytes are removed, and c waits for the rest of its message. The loop also stops once
            // a handler has closed the connection.
            for(int end = Received.IndexOf(MESSAGE_END); end >= 0 && IsConnected; end = Received.IndexOf(MESSAGE_END))
            {
                string serializedObject = System.Text.Encoding.UTF8.GetString(Received.GetRange(0, end).ToArray());
                Received.RemoveRange(0, end + 1);
                var networkData = Serialization_G.DeserializeObject<NetworkData>(serializedObject);
                Debug.Log($"On message received: {networkData.Subject}");
                OnMessageReceived?.Invoke(this, networkData);
            }

            // A closed connection arms no further read.
            if(IsConnected) StartListening();
        }
        public void SendMessage(NetworkData _networkData)
        {
            string serializeObject = Serialization_G.SerializeObject(_networkData);
            // Char 0 becomes a single zero byte in UTF-8, which is the terminator the reader
            // searches for.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(serializeObject + (char)MESSAGE_END);
            // Needs a live connection, since NetworkStream is null after Disconnect; the write is
            // synchronous on the calling thread.
            NetworkStream.Write(bytes, 0, bytes.Length);
        }
        #endregion
    }
}
