/*
 * Drives the connection screen as one coroutine. It shows the CONNECTION canvas and animates the
 * host and join buttons in. It then waits until the current client connection reports connected,
 * plays a hosting or joining banner, animates the buttons out and hides the canvas. While it
 * waits, the buttons follow server discovery: only host is enabled when no server is found, and
 * only join when one is. It registers itself as API_Network.Connection for as long as it exists.
 */
using System.Collections;
using TELSALIA.Events;
using TELSALIA.Network.API;
using TELSALIA.UI;
using TELSALIA.Utils;
using TMPro;
using UnityEngine;

namespace TELSALIA.Network.Module
{
    public class ConnectionManager_G : MonoBehaviour, IServiceConnection_G
    {
        // FIELDS
        //==========================================
        const string ANIMATOR_BOOL_ENABLE = "Enable";
        const string ANIMATOR_BOOL_SHOW = "Show";
        const string ANIMATOR_BOOL_CONNECTED = "Connected";

        const string TEXT_HOSTING_GAME = "HOSTING GAME";
        const string TEXT_JOINING_GAME = "JOINING GAME";

        [Header("Connection buttons")]
        [SerializeField] Animator m_hostButtonAnimator;
        [SerializeField] Animator m_joinButtonAnimator;
        [SerializeField] AnimationClip m_showAnimation;
        [SerializeField] AnimationClip m_hideAnimation;
        
        [Header("Connection text")]
        [SerializeField] TextMeshProUGUI m_connectedText;
        [SerializeField] Animator m_connectedAnimator;
        [SerializeField] AnimationClip m_connectedAnimation;
        //------------------------------------------

        // METHODS
        //==========================================
        #region Unity
        void Awake() => API_Network.Connection = this;
        void OnDestroy() => API_Network.Connection = null;
        #endregion

        #region IConnection
        IEnumerator IServiceConnection_G.ConnectionAsync()
        {
            API_Network.ServerDiscovery.OnServerDiscoveredChanged += UpdateButtonEnable;
            // Applies the current discovery state at once, since the event only fires on later
            // changes.
            UpdateButtonEnable(API_Network.ServerDiscovery.IsServerDiscovered);
            EventSystem_G.FireEvent<ShowCanvas_Evt>(new("CONNECTION"));
            yield return ShowConnectionAsync();
            // The method group binds to the client connection registered when this line runs and
            // is polled every frame; the screen stays here until that connection is up.
            yield return new WaitUntil(API_Network.CurrentClientConnection.IsConnected);
            // Unsubscribed once connected, so later discovery changes no longer touch the buttons.
            API_Network.ServerDiscovery.OnServerDiscoveredChanged -= UpdateButtonEnable;
            // IsLocallyRunning is true only after this instance called StartServer, so this branch
            // means the player is hosting.
            if(API_Network.Server.IsLocallyRunning())
            {
                yield return ValidateConnectionAsync(TEXT_HOSTING_GAME);
            }
            else
            {
                yield return ValidateConnectionAsync(TEXT_JOINING_GAME);
            }
            yield return HideConnectionAsync();
            EventSystem_G.FireEvent<HideCanvas_Evt>(new("CONNECTION"));
        }
        void UpdateButtonEnable(bool _isServerDiscovered)
        {
            m_hostButtonAnimator.SetBool(ANIMATOR_BOOL_ENABLE, !_isServerDiscovered);
            m_joinButtonAnimator.SetBool(ANIMATOR_BOOL_ENABLE, _isServerDiscovered);
        }
        /// <summary>
        /// Both buttons animate side by side; yielding on the two Coroutine handles resumes only
        /// after both have finished.
        /// </summary>
        IEnumerator ShowConnectionAsync()
        {
            Coroutine hostButton = StartCoroutine(Utils_G.WaitForAnimationEnd(m_hostButtonAnimator, m_showAnimation, () =>
            {
                m_hostButtonAnimator.SetBool(ANIMATOR_BOOL_SHOW, true);
            }));
            Coroutine joinButton = StartCoroutine(Utils_G.WaitForAnimationEnd(m_joinButtonAnimator, m_showAnimation, () =>
            {
                m_joinButtonAnimator.SetBool(ANIMATOR_BOOL_SHOW, true);
            }));
            yield return hostButton;
            yield return joinButton;
        }
        /// <summary>
        /// Same pattern as ShowConnectionAsync, with the hide clip and the Show flag cleared.
        /// </summary>
        IEnumerator HideConnectionAsync()
        {
            Coroutine hostButton = StartCoroutine(Utils_G.WaitForAnimationEnd(m_hostButtonAnimator, m_hideAnimation, () =>
            {
                m_hostButtonAnimator.SetBool(ANIMATOR_BOOL_SHOW, false);
            }));
            Coroutine joinButton = StartCoroutine(Utils_G.WaitForAnimationEnd(m_joinButtonAnimator, m_hideAnimation, () =>
            {
                m_joinButtonAnimator.SetBool(ANIMATOR_BOOL_SHOW, false);
            }));
            yield return hostButton;
            yield return joinButton;
        }
        /// <summary>
        /// Sets the banner text first, then waits on m_connectedAnimation with the Connected flag
        /// set.
        /// </summary>
        IEnumerator ValidateConnectionAsync(string _text)
        {
            m_connectedText.text = _text;
            yield return Utils_G.WaitForAnimationEnd(m_connectedAnimator, m_connectedAnimation, () =>
            {
                m_connectedAnimator.SetBool(ANIMATOR_BOOL_CONNECTED, true);
            });
        }
        #endregion
    }
}
