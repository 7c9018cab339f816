using TELSALIA.Camera.API;
using TELSALIA.Input;
using TELSALIA.Service;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// Moves the character relative to the player camera's facing and registers itself as the
    /// player controller service.
    /// </summary>
    public class PlayerController : MonoBehaviour, IPlayerController, IService_G
    {
        private const string ANIMATOR_BOOL_IS_MOVING = "IsMoving";

        public PlayerParams m_playerParams;

        [SerializeField]
        private Animator m_animator;

        [SerializeField]
        private Rigidbody m_rigidbody;

        private Vector2 Directions { get; set; }

        List<Type> IService_G.Dependencies { get; }
        public Vector3 PlayerPosition => m_rigidbody.position;

        private CombinaisonsController_G InputStateController { get; set; }


        private void Awake()
        {
            // Registered in Awake so other components can find the controller from their Start.
            Services_G.Add<IPlayerController>(this);
        }


        private void Start()
        {
            // The input controller is created in Start, so StartInputs and StopInputs must not be
            // called before it.
            InputStateController = new CombinaisonsController_G(nameof(PlayerController));

            // Each key adds its axis on press and removes it on release, so opposite keys held
            // together cancel to zero.
            InputStateController.RegisterOnStart(KeyCode.Q, (_data) => Directions += Vector2.left);
            InputStateController.RegisterOnStart(KeyCode.D, (_data) => Directions += Vector2.right);
            InputStateController.RegisterOnStart(KeyCode.Z, (_data) => Directions += Vector2.up);
            InputStateController.RegisterOnStart(KeyCode.S, (_data) => Directions += Vector2.down);

            InputStateController.RegisterOnEnd(KeyCode.Q, (_data) => Directions -= Vector2.left);
            InputStateController.RegisterOnEnd(KeyCode.D, (_data) => Directions -= Vector2.right);
            InputStateController.RegisterOnEnd(KeyCode.Z, (_data) => Directions -= Vector2.up);
            InputStateController.RegisterOnEnd(KeyCode.S, (_data) => Directions -= Vector2.down);
        }

        private void OnSpaceDown(CombinationData_G _obj)
        {
            m_rigidbody.AddForce(Vector3.up * m_playerParams.m_jumpImpulseFactor, ForceMode.Impulse);
        }

        private void OnDestroy()
        {
            // These lambdas are new instances, not the ones registered in Start.
            InputStateController.UnregisterOnStart(KeyCode.Q, (_data) => Directions += Vector2.left);
            InputStateController.UnregisterOnStart(KeyCode.D, (_data) => Directions += Vector2.right);
            InputStateController.UnregisterOnStart(KeyCode.Z, (_data) => Directions += Vector2.up);
            InputStateController.UnregisterOnStart(KeyCode.S, (_data) => Directions += Vector2.down);

            InputStateController.UnregisterOnEnd(KeyCode.Q, (_data) => Directions -= Vector2.left);
            InputStateController.UnregisterOnEnd(KeyCode.D, (_data) => Directions -= Vector2.right);
            InputStateController.UnregisterOnEnd(KeyCode.Z, (_data) => Directions -= Vector2.up);
            InputStateController.UnregisterOnEnd(KeyCode.S, (_data) => Directions -= Vector2.down);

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

        /// <summary>
        /// The animator flag is set every physics step, even when no key is held.
        /// </summary>
        private void FixedUpdate()
        {
            bool isMoving = Directions != Vector2.zero;
            m_animator.SetBool(ANIMATOR_BOOL_IS_MOVING, isMoving);

            if (isMoving == false)
                return;

            // Looks up the camera by the same ID that PlayerCamera exposes; changing one requires
            // changing the other.
            ICamera_G camera = Services_G.Get<ICamerasService_G>().GetCamera("CAMERA_PLAYER");

            // Camera axes are flattened onto the ground so looking down does not slow or tilt
            // movement.
            Vector3 right = Vector3.ProjectOnPlane(camera.GetCameraRotation() * Vector3.right, Vector3.up);
            Vector3 forward = Vector3.ProjectOnPlane(camera.GetCameraRotation() * Vector3.forward, Vector3.up);
            Vector3 moveDirection = Directions.x * right + Directions.y * forward;

            // Normalized so diagonal input is not faster than a single key.
            m_rigidbody.MovePosition(m_rigidbody.position + moveDirection.normalized * m_playerParams.m_moveSpeed * Time.deltaTime);

            // moveDirection is non-zero here; holding one key and its opposite would already have
            // returned.
            Quaternion targetRotation = Quaternion.LookRotation(moveDirection, Vector3.up);
            m_rigidbody.MoveRotation(Quaternion.Slerp(m_rigidbody.transform.rotation, targetRotation, m_playerParams.m_directionLerp));
        }
    }
}
