/*
 * Base behaviour for a project. It listens for StartProject_Evt and StopProject_Evt on singleton
 * event systems and ignores events for any other Project. It enables or disables its
 * ProjectInputActions map and receives input through the IProjectActions callbacks. On start, the
 * cursor is hidden and locked at once if there is no explanation animator. Otherwise this waits
 * until the skip input moves the animator past its explanation. The quit input fires
 * UnloadProject_Evt, and the show-inputs input freezes time while held.
 */
using UnityEngine;

namespace TELSALIA
{
    public abstract class Project_G : MonoBehaviour, ProjectInputActions.IProjectActions
    {
        private const string ANIMATOR_BOOL_SHOW_INPUT = "Show_input";

        protected abstract Project Project { get; }
        [SerializeField]
        private Animator m_explanationAnimator;


        private bool IsRunning { get; set; }
        private ProjectInputActions ProjectInputActions { get; set; }

        protected virtual void Awake()
        {
            // Listeners are added here and removed in OnDestroy in reverse order. The input
            // actions must exist before SetCallbacks binds this object to them, and they are
            // disposed on destroy.
            TELSALIA.Utils.Singleton_G<Events.EventSystem_G<StartProject_Evt>>.Instance.RegisterListener(StartProject_Rcv);
            TELSALIA.Utils.Singleton_G<Events.EventSystem_G<StopProject_Evt>>.Instance.RegisterListener(StopProject_Rcv);

            ProjectInputActions = new ProjectInputActions();
            ProjectInputActions.Project.SetCallbacks(this);
        }

        protected virtual void OnDestroy()
        {
            ProjectInputActions.Dispose();

            TELSALIA.Utils.Singleton_G<Events.EventSystem_G<StopProject_Evt>>.Instance.UnregisterListener(StopProject_Rcv);
            TELSALIA.Utils.Singleton_G<Events.EventSystem_G<StartProject_Evt>>.Instance.UnregisterListener(StartProject_Rcv);
        }

        private void StartProject_Rcv(StartProject_Evt _data)
        {
            if (_data.Project != Project)
            {
                return;
            }

            IsRunning = true;

            LoadProject();

            // Without an explanation animator there is nothing to skip, so the cursor is hidden
            // and locked immediately.
            if(m_explanationAnimator == null)
            {
                LoadProjectAfterExplanation();
            }
        }

        protected virtual void LoadProject()
        {
            ProjectInputActions.Project.Enable();
        }

        protected virtual void LoadProjectAfterExplanation()
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        private void StopProject_Rcv(StopProject_Evt _data)
        {
            Debug.Log("StopProject_Rcv");
            if (_data.Project != Project)
            {
                return;
            }

            IsRunning = false;
            ProjectInputActions.Project.Disable();

            UnloadProject();
        }

        protected virtual void UnloadProject()
        {
        }

        /// <summary>
        /// Reacts on the started phase, so a single press fires one unload event. Any project
        /// listening for unload receives the event, since it carries this Project.
        /// </summary>
        void ProjectInputActions.IProjectActions.OnQuitProject(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (!_context.started)
            {
                return;
            }

            // On fire l'vnement
            Events.EventSystem_G.FireEvent(new UnloadProject_Evt(Project));
        }

        /// <summary>
        /// Acts on performed, so the application exits only once the action's interaction
        /// completes, not on first contact.
        /// </summary>
        void ProjectInputActions.IProjectActions.OnQuitApp(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (!_context.performed)
            {
                return;
            }

            // On quitte l'application
            Utils.Utils_G.ExitApplication();
        }

        /// <summary>
        /// Held input: started sets timeScale to 0 and shows the input panel. Canceled sets
        /// timeScale back to 1, whatever value it had before.
        /// </summary>
        void ProjectInputActions.IProjectActions.OnShowInputs(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (_context.started)
            {
                Time.timeScale = 0;
                if (m_explanationAnimator != null)
                {
                    m_explanationAnimator.SetBool(ANIMATOR_BOOL_SHOW_INPUT, true);
                }
            }
            else if (_context.canceled)
            {
                Time.timeScale = 1;
                if (m_explanationAnimator != null)
                {
                    m_explanationAnimator.SetBool(ANIMATOR_BOOL_SHOW_INPUT, false);
                }
            }
        }

        /// <summary>
        /// Each started press moves the animator's State one step: 0 to 1, 1 to 2, 2 to 3. Reaching
        /// 2 hides and locks the cursor. At State 3, or any other value, presses do nothing.
        /// </summary>
        void ProjectInputActions.IProjectActions.OnSkipExplanations(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (m_explanationAnimator == null)
            {
                return;
            }

            if (_context.started)
            {
                switch (m_explanationAnimator.GetInteger("State"))
                {
                    case 0:
                        m_explanationAnimator.SetInteger("State", 1);
                        break;
                    case 1:
                        m_explanationAnimator.SetInteger("State", 2);
                        LoadProjectAfterExplanation();
                        break;
                    case 2:
                        m_explanationAnimator.SetInteger("State", 3);
                        break;
                }
            }
        }
    }
}
