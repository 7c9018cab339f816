// Written by hand in the shape of the class Unity's Input System generates from the project's
// input asset (map "Project"), with only the members the projects use.
using System;
using UnityEngine.InputSystem;

namespace TELSALIA
{
    public partial class @ProjectInputActions : IDisposable
    {
        /// <summary>
        /// The map behind the four Project actions; actions are created disabled, so
        /// Project.Enable() must be called before any callback runs.
        /// </summary>
        private readonly InputActionMap m_Project;
        /// <summary>
        /// The listener currently attached through SetCallbacks, kept so that a replacement can
        /// unhook it; null until the first call.
        /// </summary>
        private IProjectActions m_ProjectActionsCallbackInterface;
        private readonly InputAction m_Project_QuitProject;
        private readonly InputAction m_Project_QuitApp;
        private readonly InputAction m_Project_ShowInputs;
        private readonly InputAction m_Project_SkipExplanations;

        public @ProjectInputActions()
        {
            m_Project = new InputActionMap("Project");
            // Each action is a button on a single key (Escape, F10, Tab, X); pressing raises
            // started and then performed, and releasing raises canceled.
            m_Project_QuitProject = m_Project.AddAction("QuitProject", InputActionType.Button, "<Keyboard>/escape");
            m_Project_QuitApp = m_Project.AddAction("QuitApp", InputActionType.Button, "<Keyboard>/f10");
            m_Project_ShowInputs = m_Project.AddAction("ShowInputs", InputActionType.Button, "<Keyboard>/tab");
            m_Project_SkipExplanations = m_Project.AddAction("SkipExplanations", InputActionType.Button, "<Keyboard>/x");
        }

        /// <summary>
        /// Disables the map so that no callbacks follow disposal; the actions and the stored
        /// listener stay in place.
        /// </summary>
        public void Dispose()
        {
            m_Project.Disable();
        }

        /// <summary>
        /// A new struct on every read, holding only a reference to this wrapper, so all copies
        /// share one map and one listener slot.
        /// </summary>
        public ProjectActions @Project => new ProjectActions(this);

        public struct ProjectActions
        {
            private @ProjectInputActions m_Wrapper;
            public ProjectActions(@ProjectInputActions wrapper) { m_Wrapper = wrapper; }
            public InputAction @QuitProject => m_Wrapper.m_Project_QuitProject;
            public InputAction @QuitApp => m_Wrapper.m_Project_QuitApp;
            public InputAction @ShowInputs => m_Wrapper.m_Project_ShowInputs;
            public InputAction @SkipExplanations => m_Wrapper.m_Project_SkipExplanations;
            public void Enable() { m_Wrapper.m_Project.Enable(); }
            public void Disable() { m_Wrapper.m_Project.Disable(); }
            /// <summary>
            /// Replaces the listener: the old one is removed from all three phases of all four
            /// actions before the new one is stored and added, so repeated calls never stack
            /// handlers and null simply leaves the map with none. Because started, performed and
            /// canceled all reach the same method, one press and release of Escape calls
            /// OnQuitProject three times; a handler meant to act once must test the context's
            /// phase.
            /// </summary>
            public void SetCallbacks(IProjectActions instance)
            {
                if (m_Wrapper.m_ProjectActionsCallbackInterface != null)
                {
                    @QuitProject.started -= m_Wrapper.m_ProjectActionsCallbackInterface.OnQuitProject;
                    @QuitProject.performed -= m_Wrapper.m_ProjectActionsCallbackInterface.OnQuitProject;
                    @QuitProject.canceled -= m_Wrapper.m_ProjectActionsCallbackInterface.OnQuitProject;
                    @QuitApp.started -= m_Wrapper.m_ProjectActionsCallbackInterface.OnQuitApp;
                    @QuitApp.performed -= m_Wrapper.m_ProjectActionsCallbackInterface.OnQuitApp;
                    @QuitApp.canceled -= m_Wrapper.m_ProjectActionsCallbackInterface.OnQuitApp;
                    @ShowInputs.started -= m_Wrapper.m_ProjectActionsCallbackInterface.OnShowInputs;
                    @ShowInputs.performed -= m_Wrapper.m_ProjectActionsCallbackInterface.OnShowInputs;
                    @ShowInputs.canceled -= m_Wrapper.m_ProjectActionsCallbackInterface.OnShowInputs;
                    @SkipExplanations.started -= m_Wrapper.m_ProjectActionsCallbackInterface.OnSkipExplanations;
                    @SkipExplanations.performed -= m_Wrapper.m_ProjectActionsCallbackInterface.OnSkipExplanations;
                    @SkipExplanations.canceled -= m_Wrapper.m_ProjectActionsCallbackInterface.OnSkipExplanations;
                }
                // Recorded before subscribing so that the next call knows exactly what to remove.
                m_Wrapper.m_ProjectActionsCallbackInterface = instance;
                if (instance != null)
                {
                    @QuitProject.started += instance.OnQuitProject;
                    @QuitProject.performed += instance.OnQuitProject;
                    @QuitProject.canceled += instance.OnQuitProject;
                    @QuitApp.started += instance.OnQuitApp;
                    @QuitApp.performed += instance.OnQuitApp;
                    @QuitApp.canceled += instance.OnQuitApp;
                    @ShowInputs.started += instance.OnShowInputs;
                    @ShowInputs.performed += instance.OnShowInputs;
                    @ShowInputs.canceled += instance.OnShowInputs;
                    @SkipExplanations.started += instance.OnSkipExplanations;
                    @SkipExplanations.performed += instance.OnSkipExplanations;
                    @SkipExplanations.canceled += instance.OnSkipExplanations;
                }
            }
        }

        /// <summary>
        /// The contract for the SetCallbacks listener: one method per action, each getting every
        /// phase.
        /// </summary>
        public interface IProjectActions
        {
            void OnQuitProject(InputAction.CallbackContext context);
            void OnQuitApp(InputAction.CallbackContext context);
            void OnShowInputs(InputAction.CallbackContext context);
            void OnSkipExplanations(InputAction.CallbackContext context);
        }
    }
}
