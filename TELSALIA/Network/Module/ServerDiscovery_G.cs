/*
 * Polls whether a server answers at a configured address and port, and reports changes on the main
 * thread. A background thread pings the host in a loop and stores the result in
 * m_currentDiscovering; each frame, Update compares it with m_isServerDiscovered and, when they
 * differ, copies it and invokes OnServerDiscoveredChanged. Awake registers the component as
 * API_Network.ServerDiscovery, and OnDestroy clears that.
 */
using TELSALIA.Network.API;
using TELSALIA.Utils;
using System;
using System.Threading;
using UnityEngine;

namespace TELSALIA.Network.Module
{
    public class ServerDiscovery_G : MonoBehaviour, IServiceServerDiscovery_G
    {
        [SerializeField]
        private string m_ipAddress = "127.0.0.1";
        [SerializeField]
        private int m_port = 54010;
        [SerializeField, Tooltip("In seconds")]
        private float m_waitingForDiscover = 1f;

        /// <summary>
        /// Started in Awake and released in OnDestroy, which ends its loop: its lifetime matches this component.
        /// </summary>
        private Thread DiscoveryThread { get; set; }

        private bool m_isServerDiscovered;
        private bool m_currentDiscovering;

        private void Awake()
        {
            API_Network.ServerDiscovery = this;

            // IsBackground lets the process exit without waiting for the loop.
            DiscoveryThread = new Thread(DiscoverAsync) { IsBackground = true };
            DiscoveryThread.Start();
        }

        private void OnDestroy()
        {
            // The loop checks this property on each pass, so it ends after the current ping and
            // sleep.
            DiscoveryThread = null;

            API_Network.ServerDiscovery = null;
        }

        private void Update()
        {
            if (m_currentDiscovering != m_isServerDiscovered)
            {
                // Example: a ping succeeds, so m_currentDiscovering becomes true while
                // m_isServerDiscovered is false; one frame copies true and invokes the callback
                // once, and later frames see equal values and invoke nothing.
                m_isServerDiscovered = m_currentDiscovering;
                OnServerDiscoveredChanged?.Invoke(m_isServerDiscovered);
            }
        }

        /// <summary>
        /// Loops until OnDestroy releases the thread; the wait is m_waitingForDiscover seconds, e.g. 1
        /// gives a 1000 ms sleep.
        /// </summary>
        private void DiscoverAsync()
        {
            while(DiscoveryThread is not null)
            {
                m_currentDiscovering = Utils_G.PingHost(m_ipAddress, m_port);
                Thread.Sleep((int)(m_waitingForDiscover * 1000));
            }
        }

        string IServiceServerDiscovery_G.AddressIP => m_ipAddress;
        int IServiceServerDiscovery_G.Port => m_port;
        bool IServiceServerDiscovery_G.IsServerDiscovered => m_isServerDiscovered;
        public Action<bool> OnServerDiscoveredChanged { get; set; }
    }
}
