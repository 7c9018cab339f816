/*
 * Orbit camera around a point on the player. Mouse movement changes pitch and yaw and the wheel
 * changes the zoom distance, with limits and sensitivities taken from the player's PlayerParams.
 * StartCamera runs a per-frame coroutine and turns input on, and StopCamera undoes both. Each
 * frame a ray cast backward from the origin shortens the distance when something is in the way,
 * and the applied distance eases toward that value.
 */
using TELSALIA.Camera.Module;
using TELSALIA.Input;
using System.Collections;
using UnityEngine;

namespace Main
{
    public class PlayerCamera : Camera_G
    {
        [SerializeField]
        private PlayerController m_playerController; 

        [SerializeField]
        private Transform m_cameraOrigin;

        public override string CameraID => "CAMERA_PLAYER";

        // Rotation demander par le joueur a la souris
        private float XCameraRotation { get; set; }
        /// <summary>
        /// Yaw starts from the camera's current heading, so the first frame does not jump.
        /// </summary>
        private float YCameraRotation { get; set; }
        private float CurrentDistance { get; set; }
        private CombinaisonsController_G InputStateController { get; } = new CombinaisonsController_G(nameof(PlayerCamera));


        private void Awake()
        {
            XCameraRotation = m_playerController.m_playerParams.m_verticalInitialCameraRotation;
            YCameraRotation = GetCameraRotation().eulerAngles.y;
            // Zoom starts fully out.
            CurrentDistance = m_playerController.m_playerParams.m_maxCameraDistance;
            InputStateController.RegisterOnProcess(MouseInput_G.MOUSE_DELTA_POSITION, OnMouseDelta);
            InputStateController.RegisterOnProcess(MouseInput_G.MOUSE_WHEEL, OnMouseWheel);
        }

        private void OnMouseDelta(CombinationData_G _combinationData)
        {
            // Moving the mouse up lowers the pitch.
            XCameraRotation -= _combinationData.MouseDeltaPosition.y * m_playerController.m_playerParams.m_verticalMouseSensibility;
            // Pitch stays between 10 and 80 degrees, so the camera never looks flat or straight
            // down; yaw is not limited.
            XCameraRotation = Mathf.Clamp(XCameraRotation, 10f, 80f);
            YCameraRotation += _combinationData.MouseDeltaPosition.x * m_playerController.m_playerParams.m_horizontalMouseSensibility;
        }

        private void OnMouseWheel(CombinationData_G _combinationData)
        {
            // Example: at distance 10, one wheel notch with sensitivity 2 gives 8, kept within the
            // min and max distance.
            CurrentDistance = Mathf.Clamp(CurrentDistance - (_combinationData.MouseWheelValue * m_playerController.m_playerParams.m_wheelSensibility), m_playerController.m_playerParams.m_minCameraDistance, m_playerController.m_playerParams.m_maxCameraDistance);
        }

        protected override void StartCamera()
        {
            // The handle is stored so StopCamera can end this endless loop.
            MoveCoroutine = StartCoroutine(MoveAsync());
            InputStateController.StartListening();
        }

        protected override void StopCamera()
        {
            if (InputStateController.IsListening)
            {
                InputStateController.StopListening();
            }

            if (MoveCoroutine != null)
                StopCoroutine(MoveCoroutine);
        }

        private IEnumerator MoveAsync()
        {
            while (true)
            {
                // target
                Vector3 origin = m_cameraOrigin.transform.position;
                Quaternion newRotation = Quaternion.Euler(XCameraRotation, YCameraRotation, 0.0f);
                Vector3 direction = newRotation * Vector3.forward;
                float distance = CurrentDistance;

                // The ray goes backward from the origin, where the camera will sit, and is capped
                // at the wanted distance; a hit pulls the camera in front of the obstacle.
                if (Physics.Raycast(origin, -direction, out RaycastHit hit, distance))
                {
                    distance = hit.distance;
                }

                // Eases toward the wanted distance by a fixed share each frame; at 0.1, a gap of 5
                // closes by 0.5 in the first frame.
                Distance = Mathf.Lerp(Distance, distance, m_playerController.m_playerParams.m_smoothPosition);
                SetTargetPositionAndRotation(m_cameraOrigin.transform.position, newRotation);

                yield return null;
            }
        }
    }
}
