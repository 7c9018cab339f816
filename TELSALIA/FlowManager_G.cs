/*
 * Runs the startup sequence as one coroutine started in Start. It first unloads all scenes through
 * the SceneManager_G singleton and shows the static camera. If m_flowLogo is set, it loads the
 * logo scene additively, waits for the logo to show and hide, then unloads it. If m_flowConnection
 * is set, it does the same with the connection scene while waiting for the network connection. It
 * then runs ApplicationFlowAsync and exits the application. Each stage yields on the one before
 * it, so the stages run strictly in this order, and the two flags skip whole stages.
 */
using TELSALIA.Camera.API;
using TELSALIA.Logo.API;
using TELSALIA.Network.API;
using TELSALIA.SceneManagement;
using TELSALIA.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TELSALIA
{
    public class FlowManager_G : MonoBehaviour
    {
        private const string SCENE_LOGO_TORVOTOR = "SceneLogo_G";
        private const string SCENE_CONNECTION = "SceneConnection_G";

        [SerializeField]
        private bool m_flowLogo = true;
        [SerializeField]
        private bool m_flowConnection = true;

        /// <summary>
        /// Handle kept so OnDestroy can stop the sequence partway through.
        /// </summary>
        private Coroutine FlowCoroutine { get; set; }

        void Awake()
        {
            Debug_G.PrintFail("Remove all 'using TELSALIA.API'");
        }

        void Start()
        {
            FlowCoroutine = StartCoroutine(FlowAsync());
        }

        /// <summary>
        /// Stops the sequence if the manager is destroyed, so later stages such as the exit do not
        /// run afterwards.
        /// </summary>
        private void OnDestroy()
        {
            if (FlowCoroutine != null)
            {
                StopCoroutine(FlowCoroutine);
                FlowCoroutine = null;
            }
        }

        // Priorit du flow
        private IEnumerator FlowAsync()
        {
            // Waits for every scene to unload before anything is shown, so the stages start from
            // an empty scene set.
            yield return Singleton_G<SceneManager_G>.Instance.UnloadAllScenes();

            // Camera statique
            API_Camera.Camera.ShowCamera("CAMERA_STATIC");

            // Logo de ZalvoVik
            if (m_flowLogo)
            {
                Debug.Log("FlowManager > Logo Torvotor > Start");
                // Additive loading keeps the scene that holds this manager loaded while the logo
                // scene is added and later removed.
                yield return Singleton_G<SceneManager_G>.Instance.LoadSceneAsync(SCENE_LOGO_TORVOTOR, LoadSceneMode.Additive);
                yield return API_Logo.Logo.ShowHideLogoAsync();
                yield return Singleton_G<SceneManager_G>.Instance.UnloadSceneAsync(SCENE_LOGO_TORVOTOR);
                Debug.Log("FlowManager > Logo Torvotor > End");
            }

            // Connection
            if (m_flowConnection)
            {
                Debug.Log("FlowManager > Connection > Start");
                yield return Singleton_G<SceneManager_G>.Instance.LoadSceneAsync(SCENE_CONNECTION, LoadSceneMode.Additive);
                yield return API_Network.Connection.ConnectionAsync();
                yield return Singleton_G<SceneManager_G>.Instance.UnloadSceneAsync(SCENE_CONNECTION);
                Debug.Log("FlowManager > Connection > End");
            }

            // Application
            yield return ApplicationFlowAsync();

            // On quitte l'application
            Utils_G.ExitApplication();
        }

        /// <summary>
        /// The base version yields null every frame and never ends. The final exit is reached only
        /// when a subclass override returns.
        /// </summary>
        protected virtual IEnumerator ApplicationFlowAsync()
        {
            Debug.Log("Start subflow");
            while (true)
            {
                yield return null;
            }
        }
    }
}
