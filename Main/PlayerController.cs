/*
 * Moves the player's rigidbody with the Z, Q, S and D keys, relative to the player camera, and
 * jumps with Space. It registers itself as the IPlayerController service so other code can turn
 * its input on and off. Key presses add to Directions and releases subtract from it. FixedUpdate
 * turns that sum into a move and a turn along the camera's horizontal axes, and sets the
 * animator's moving flag. The input controller is created in Start, so StartInputs, StopInputs and
 * OnDestroy depend on Start having run.
 */
using TELSALIA.Camera.API;
using TELSALIA.Input;
using TELSALIA.Service;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
    public class PlayerController : MonoBehaviour, IPlayerController, IService_G
    {
        /// <summary>
        /// Must match a bool parameter in the animator controller.
        /// </summary>
        private const string ANIMATOR_BOOL_IS_MOVING = "IsMoving";

        public PlayerParams m_playerParams;

        [SerializeField]
        private Animator m_animator;

        [SerializeField]
        private Rigidbody m_rigidbody;

        /// <summary>
        /// Sum of the held direction keys; Q and D held together cancel to zero on x.
        /// </summary>
        private Vector2 Directions { get; set; }

        List<Type> IService_G.Dependencies { get; }
        public Vector3 PlayerPosition => m_rigidbody.position;

        private CombinaisonsController_G InputStateController { get; set; }


        private void Awake()
        {
            // Registered in Awake so other components can find the service in their own Start.
            Services_G.Add<IPlayerController>(this);
        }


        private void Start()
        {
            InputStateController = new CombinaisonsController_G(nameof(PlayerController));

            InputStateController.RegisterOnStart(KeyCode.Q, OnLeftStart);
            InputStateController.RegisterOnStart(KeyCode.D, OnRightStart);
            InputStateController.RegisterOnStart(KeyCode.Z, OnUpStart);
            InputStateController.RegisterOnStart(KeyCode.S, OnDownStart);
            InputStateController.RegisterOnStart(KeyCode.Space, OnSpaceDown);

            InputStateController.RegisterOnEnd(KeyCode.Q, OnLeftEnd);
            InputStateController.RegisterOnEnd(KeyCode.D, OnRightEnd);
            InputStateController.RegisterOnEnd(KeyCode.Z, OnUpEnd);
            InputStateController.RegisterOnEnd(KeyCode.S, OnDownEnd);
        }

        /// <summary>
        /// Each press adds its unit vector and the matching release removes it; Z and Q together
        /// give (-1, 1).
        /// </summary>
        private void OnLeftStart(CombinationData_G _data) => Directions += Vector2.left;
        private void OnRightStart(CombinationData_G _data) => Directions += Vector2.right;
        private void OnUpStart(CombinationData_G _data) => Directions += Vector2.up;
        private void OnDownStart(CombinationData_G _data) => Directions += Vector2.down;
        private void OnLeftEnd(CombinationData_G _data) => Directions -= Vector2.left;
        private void OnRightEnd(CombinationData_G _data) => Directions -= Vector2.right;
        private void OnUpEnd(CombinationData_G _data) => Directions -= Vector2.up;
        private void OnDownEnd(CombinationData_G _data) => Directions -= Vector2.down;

        private void OnSpaceDown(CombinationData_G _data)
        {
            // One impulse per press, applied whether or not the player is on the ground.
            m_rigidbody.AddForce(Vector3.up * m_playerParams.m_jumpImpulseFactor, ForceMode.Impulse);
        }

        private void OnDestroy()
        {
            InputStateController.UnregisterOnStart(KeyCode.Q, OnLeftStart);
            InputStateController.UnregisterOnStart(KeyCode.D, OnRightStart);
            InputStateController.UnregisterOnStart(KeyCode.Z, OnUpStart);
            InputStateController.UnregisterOnStart(KeyCode.S, OnDownStart);
            InputStateController.UnregisterOnStart(KeyCode.Space, OnSpaceDown);

            InputStateController.UnregisterOnEnd(KeyCode.Q, OnLeftEnd);
            InputStateController.UnregisterOnEnd(KeyCode.D, OnRightEnd);
            InputStateController.UnregisterOnEnd(KeyCode.Z, OnUpEnd);
            InputStateController.UnregisterOnEnd(KeyCode.S, OnDownEnd);

            Services_G.Remove<IPlayerController>(this);
        }

        void IPlayerController.StartInputs()
        {
            InputStateController.StartListening();
        }

        void IPlayerController.StopInputs()
        {
            InputStateController.StopListening();
        }

        private void FixedUpdate()
        {
            // The animator flag is set on every physics step, so it turns off as soon as the keys
            // cancel out.
            bool isMoving = Directions != Vector2.zero;
            m_animator.SetBool(ANIMATOR_BOOL_IS_MOVING, isMoving);

            if (isMoving == false)
                return;

            // Looked up by ID on every step; the ID must match PlayerCamera.CameraID.
            ICamera_G camera = Services_G.Get<ICamerasService_G>().GetCamera("CAMERA_PLAYER");

            // Projecting onto the ground plane drops the camera pitch, so movement stays
            // horizontal.
            Vector3 right = Vector3.ProjectOnPlane(camera.GetCameraRotation() * Vector3.right, Vector3.up);
            Vector3 forward = Vector3.ProjectOnPlane(camera.GetCameraRotation() * Vector3.forward, Vector3.up);
            // Example: Z and D give forward plus right, a diagonal that gets normalized below so
            // it is no faster than one key.
            Vector3 moveDirection = Directions.x * right + Directions.y * forward;

            // Time.deltaTime inside FixedUpdate is the fixed timestep, so the speed is in units
            // per second.
            m_rigidbody.MovePosition(m_rigidbody.position + moveDirection.normalized * m_playerParams.m_moveSpeed * Time.deltaTime);

            Quaternion targetRotation = Quaternion.LookRotation(moveDirection, Vector3.up);
            // Turns a fixed share of the way toward the move direction on each physics step.
            m_rigidbody.MoveRotation(Quaternion.Slerp(m_rigidbody.transform.rotation, targetRotation, m_playerParams.m_directionLerp));
        }
    }
}
