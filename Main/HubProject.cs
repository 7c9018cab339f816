using TELSALIA;
using TELSALIA.Camera.API;
using TELSALIA.Service;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// The hub as a project: while MAIN runs, the player's inputs listen and the player camera is
    /// shown.
    /// </summary>
    public class HubProject : Project_G
    {
        [SerializeField]
        private PlayerCamera m_playerCamera;

        protected override Project Project => Project.MAIN;

        /// <summary>
        /// The camera leaves the service by itself when the scene unloads (Camera_G.OnDestroy).
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            API_Camera.Camera.AddCamera(m_playerCamera);
        }

        protected override void LoadProject()
        {
            base.LoadProject();
            Services_G.Get<IPlayerController>().StartInputs();
            API_Camera.Camera.ShowCamera(m_playerCamera.CameraID);
        }

        protected override void UnloadProject()
        {
            Services_G.Get<IPlayerController>().StopInputs();
            API_Camera.Camera.HideCamera(m_playerCamera.CameraID);
        }
    }
}
