/*
 * Runs the whole application as one coroutine started in Start. It may first unload open scenes,
 * then waits for the contexts service, shows a static camera, and can show logos and a welcome
 * screen. It then loops: it loads the main scene, announces visited projects and waits for a
 * project choice. EXIT stops the loop and quits; any other project is run by PlayProjectAsync,
 * which returns once that project asks to unload. The static camera and loading UI cover every
 * scene swap, and main hides the loading UI a project leaves open.
 */
using UnityEngine;
using System.Collections;
using TELSALIA;
using TELSALIA.Camera.Module;
using TELSALIA.Camera.API;
using TELSALIA.Events;
using TELSALIA.Service;
using TELSALIA.Context.API;
using TELSALIA.Loading.API;
using TELSALIA.Utils;
using Main;
using System.Collections.Generic;
using TELSALIA.SceneManagement;
using UnityEngine.SceneManagement;
using static Main.Utils;
using static TELSALIA.Utils.Utils_G;

public class FlowGlobal : MonoBehaviour
{
    #region MEMBERS

    private const string WELCOME_TO_TORVOTOR_WORLD_TEXT = "Welcome to Torvotor World !";
    private const string BACK_TO_TORVOTOR_WORLD_TEXT = "Back to Torvotor World";

    [SerializeField] private Camera_G m_staticCamera;
    [SerializeField] private bool m_showLogos;
    [SerializeField] private bool m_showWelcomeScreen;
    [SerializeField] private bool m_unloadScenes = true;

    /// <summary>
    /// EXIT means waiting for a LoadProject_Evt in main; any other value skips the wait and loads
    /// that project one second after main loads, on every loop.
    /// </summary>
    [SerializeField] private Project m_fastFlowProject = Project.EXIT;

    /// <summary>
    /// A set, so a project played several times is announced only once.
    /// </summary>
    private HashSet<Project> VisitedProjects { get; } = new HashSet<Project>();
    #endregion

    private static string LoadingProjectText(Project _project) => $"Loading {GetDisplayName(_project)} project";

    #region API

    // Run in an async version

    private void Awake()
    {
        // The cursor is hidden and locked for the whole session.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Start() => StartCoroutine(FlowAsync());
    public IEnumerator FlowAsync()
    {
        // Remove previous opened scenes
        if (m_unloadScenes)
            yield return SceneManager_G.Instance.UnloadAllScenes();

        // Needed for the camera 
        yield return new WaitUntil(Services_G.Has<IContexts_G>);

        // Instantiate the camera under the flow app
        var camera = Instantiate(m_staticCamera, transform);
        // Registered and shown first, so a camera is rendering while scenes are unloaded and
        // loaded.
        API_Camera.Camera.AddCamera(camera);
        API_Camera.Camera.ShowCamera("CAMERA_STATIC");

        // Show logos
        if (m_showLogos && Application.platform != RuntimePlatform.WebGLPlayer)
        {
            Debug.Log($"FlowGlobal > Show logos");

            EventSystem_G.FireEvent(new ShowCanvas_Evt("CANVAS_LOGOS"));
            // Blocks until ShowLogosEnded_Evt arrives; the first argument is what fires
            // ShowLogos_Evt.
            yield return WaitForEvent<ShowLogosEnded_Evt>(() => EventSystem_G.FireEvent<ShowLogos_Evt>(null), null);
            EventSystem_G.FireEvent(new HideCanvas_Evt("CANVAS_LOGOS"));
        }

        // Show welcome text
        if (m_showWelcomeScreen)
        {
            yield return Services_G.Get<ILoading>().ShowLoadingUI(WELCOME_TO_TORVOTOR_WORLD_TEXT, 0);
            yield return new WaitForSeconds(3f);
        }

        while (true)
        {
            // Load main
            Debug.Log($"FlowGlobal > Load main");
            yield return SceneManager_G.Instance.LoadSceneAsync("Scene_main", LoadSceneMode.Additive);
            API_Camera.Camera.HideCamera("CAMERA_STATIC");
            EventSystem_G.FireEvent(new StartProject_Evt(Project.MAIN));
            // Main is reloaded on every loop, so the full visited set is fired again each time.
            foreach (var project in VisitedProjects)
            {
                EventSystem_G.FireEvent(new ProjectVisited_Evt(project));
            }

            // Hide loading UI (loading may have been shown before)
            if (Services_G.Get<ILoading>().IsLoadingUIShown())
                yield return Services_G.Get<ILoading>().HideLoadingUI();

            // Wait for a load project event
            Project projectToLoad = Project.EXIT;

            if (m_fastFlowProject == Project.EXIT)
            {
                // A LoadProject event carrying EXIT ends the loop and exits the application.
                yield return WaitForEvent<LoadProject_Evt>(null, (data) => projectToLoad = data.Project);
            }
            else
            {
                yield return new WaitForSeconds(1f);
                projectToLoad = m_fastFlowProject;
            }

            // Modify this part as you need : the loading for next project can be shown before the 
            // previous project is unloaded and the request to hide loading can be done from the 
            // project scene
            if (projectToLoad == default(Project))
            {
                EventSystem_G.FireEvent(new StopProject_Evt(Project.MAIN));
                break;
            }
            else
            {
                // The loading UI and static camera go up before main is stopped and unloaded, so
                // the swap stays hidden.
                yield return Services_G.Get<ILoading>().ShowLoadingUI(LoadingProjectText(projectToLoad), 3);
                API_Camera.Camera.ShowCamera("CAMERA_STATIC");
                EventSystem_G.FireEvent(new StopProject_Evt(Project.MAIN));
                yield return SceneManager_G.Instance.UnloadSceneAsync("Scene_main");
                yield return PlayProjectAsync(projectToLoad);
            }
        }

        // End of the flow
        ExitApplication();
    }

    /// <summary>
    /// Loads the project scene additively, starts it and hides the loading UI that the caller
    /// opened. It then waits for UnloadProject_Evt and reverses these steps, leaving the
    /// back-to-world loading UI shown for FlowAsync to hide after main loads.
    /// </summary>
    private IEnumerator PlayProjectAsync(Project _project)
    {
        string projectScene = GetScene(_project);

        yield return SceneManager_G.Instance.LoadSceneAsync(projectScene, LoadSceneMode.Additive);
        EventSystem_G.FireEvent(new StartProject_Evt(_project));
        yield return Services_G.Get<ILoading>().HideLoadingUI();
        yield return WaitForEvent<UnloadProject_Evt>(null, null);
        EventSystem_G.FireEvent(new StopProject_Evt(_project));
        API_Camera.Camera.ShowCamera("CAMERA_STATIC");
        yield return Services_G.Get<ILoading>().ShowLoadingUI(BACK_TO_TORVOTOR_WORLD_TEXT, 3);
        yield return SceneManager_G.Instance.UnloadSceneAsync(projectScene);

        // Recorded only after the project scene has finished unloading.
        VisitedProjects.Add(_project);
    }

    #endregion
}
