using System;
using System.Collections.Generic;
using TELSALIA.Camera.Module;
using TELSALIA.Input;
using TELSALIA.Service;
using UnityEngine;

namespace Portal
{
    /// <summary>
    /// First person player of the portal worlds: walks on Z/Q/S/D like the hub's player and turns
    /// with the mouse while its camera (Utils.CAMERA_ID) is shown. Registers itself as the
    /// IPlayerController service.
    /// </summary>
    public class PlayerController : Camera_G, IPlayerController
    {
        [SerializeField]
        private float m_moveSpeed = 4f;
        [SerializeField]
        private float m_mouseSensibility = 1f;

        public override string CameraID => Utils.CAMERA_ID;
        public PlayerController Instance => this;
        List<Type> IService_G.Dependencies { get; } = new List<Type>();

        private bool CanMove { get; set; }

        #region Mono
        private void Awake()
        {
            Services_G.Add<IPlayerController>(this);
        }

        protected override void OnDestroy()
        {
            Services_G.Remove<IPlayerController>(this);
            base.OnDestroy();
        }

        private void Update()
        {
            if (CanMove == false)
            {
                return;
            }

            transform.Rotate(Vector3.up, UnityEngine.Input.GetAxis("Mouse X") * m_mouseSensibility);

            // Opposite keys held together cancel each other out; diagonals are not faster.
            Vector3 directions = new Vector3(Input_G.GetKey(KeyCode.D) - Input_G.GetKey(KeyCode.Q), 0f, Input_G.GetKey(KeyCode.Z) - Input_G.GetKey(KeyCode.S));
            transform.position += transform.TransformDirection(directions.normalized) * m_moveSpeed * Time.deltaTime;
        }
        #endregion

        protected override void StartCamera() => CanMove = true;
        protected override void StopCamera() => CanMove = false;

        /// <summary>
        /// Teleports the player, facing _forward.
        /// </summary>
        public void UpdateTransform(Vector3 _position, Vector3 _forward)
        {
            transform.position = _position;
            transform.rotation = Quaternion.LookRotation(_forward, Vector3.up);
        }
    }
}
