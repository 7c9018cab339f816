/*
 * Drives a free-flying camera from keyboard and mouse through an input combination controller.
 * Listening starts in StartCamera and stops in StopCamera, which the base class calls when the
 * camera is shown and hidden. Awake registers each key and mouse combination with a guard and an
 * action, and OnDestroy unregisters them. Every guard requires the context service to report the
 * camera-moving mode. Keys translate the camera and carry the target along, a middle drag pans the
 * target on a plane, a right drag turns the camera in place, shift plus right drag orbits the
 * target, and the wheel changes the distance, with one lock field keeping a single mouse drag
 * active at a time.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TELSALIA.Camera.Module
{

    /// <summary>
    /// Free camera driven by keyboard and mouse, listening only while shown. Q/Z/S/D move on the
    /// camera axes, arrows and A/E as registered below.
    /// </summary>
    public class UnityCamera_G : Camera_G
    {

        [SerializeField]
        private bool m_debug;

        [SerializeField]
        private float m_moveSpeed = 1.0f; // Moves/s.

        [SerializeField]
        private float m_mouseTranslationSpeed = 0.01f; // Mouse delta position -> move/s.

        [SerializeField]
        private float m_scrollSpeed = 1.0f; // Mouse wheel delta -> distance.

        [SerializeField]
        private float m_mouseRotationSpeed = 0.1f; // Mouse delta position to camera euler angle.
                
        /// <summary>
        /// Left and right shift each add one while held, so releasing one shift keeps HasShift true
        /// while the other is still down.
        /// </summary>
        private Input.CombinaisonsController_G InputStateController { get; } = new Input.CombinaisonsController_G("UnityCamera_G");

        /// <summary>
        /// The manager keys its registry by this constant, so only one instance of this class can
        /// be registered at a time; a second AddCamera with the same ID throws.
        /// </summary>
        public override string CameraID
        {
            get { return "CAMERA_UNITY"; }
        }

        /// <summary>
        /// Built when a middle drag starts and kept for the whole drag; each process frame raycasts
        /// against it.
        /// </summary>
        private Plane TranslationPlane { get; set; }
        /// <summary>
        /// World point under the cursor on TranslationPlane at drag start; it stays fixed while
        /// StartTargetPosition is advanced each frame.
        /// </summary>
        private Vector3 StartTranslationPosition { get; set; }
        private Vector3 StartTargetPosition { get; set; }

        /// <summary>
        /// Only one mouse drag owns the camera at a time; a drag may start only when this is NONE.
        /// </summary>
        private Input.MouseInput_G CurrentLockMouseButton { get; set; }

        private static readonly KeyCode[] SHIFT_KEYS = { KeyCode.LeftShift, KeyCode.RightShift };

        /// <summary>
        /// Counts held shift keys rather than storing a flag, so it stays correct only while every
        /// start has a matching end.
        /// </summary>
        private int ShiftCounter { get; set; }
        private bool HasShift
        {
            get { return ShiftCounter != 0; }
        }

        /// <summary>
        /// Registrations are made once here, before the camera is shown; listening itself begins
        /// only in StartCamera.
        /// </summary>
        private void Awake()
        {
            InputStateController.RegisterOnStart(KeyCode.LeftShift, IncrementShift);
            InputStateController.RegisterOnEnd(KeyCode.LeftShift, DecrementShift);

            InputStateController.RegisterOnStart(KeyCode.RightShift, IncrementShift);
            InputStateController.RegisterOnEnd(KeyCode.RightShift, DecrementShift);

            // Each movement key is registered as a process handler guarded by CanMove; Q and D
            // share their actions with the left and right arrows.
            InputStateController.RegisterOnProcess(KeyCode.Z, CanMove, TranslateForward);
            InputStateController.RegisterOnProcess(KeyCode.S, CanMove, TranslateBackward);
            InputStateController.RegisterOnProcess(KeyCode.Q, CanMove, TranslateLeft);
            InputStateController.RegisterOnProcess(KeyCode.LeftArrow, CanMove, TranslateLeft);
            InputStateController.RegisterOnProcess(KeyCode.D, CanMove, TranslateRight);
            InputStateController.RegisterOnProcess(KeyCode.RightArrow, CanMove, TranslateRight);
            // Up and down arrows move along forward flattened onto the horizontal plane, so they
            // never change height; looking straight down gives almost no motion.
            InputStateController.RegisterOnProcess(KeyCode.UpArrow, CanMove, TranslateFront);
            InputStateController.RegisterOnProcess(KeyCode.DownArrow, CanMove, TranslateBack);
            InputStateController.RegisterOnProcess(KeyCode.A, CanMove, TranslateUp);
            InputStateController.RegisterOnProcess(KeyCode.E, CanMove, TranslateDown);
            
            // The middle button is registered with MOUSE_POSITION, which its start and process
            // handlers read from the input data as MousePosition.
            InputStateController.RegisterOnStart(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE, CanSimpleMiddleMouseButtonStart, SimpleMiddleMouseButtonStart, new HashSet<Enum>() { Input.MouseInput_G.MOUSE_POSITION });
            InputStateController.RegisterOnProcess(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE, CanSimpleMiddleMouseButtonProcess, SimpleMiddleMouseButtonProcess, new HashSet<Enum>() { Input.MouseInput_G.MOUSE_POSITION });
            InputStateController.RegisterOnEnd(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE, SimpleMiddleMouseButtonEnd);

            // The plain right button locks on start, rotates in place on process and releases on
            // end; its guards exclude shift, so these handlers do not act together with the
            // shift-combined handlers below.
            InputStateController.RegisterOnStart(Input.MouseInput_G.MOUSE_BUTTON_RIGHT, CanSimpleRightMouseButtonStart, LockRightMouseButton);
            InputStateController.RegisterOnProcess(Input.MouseInput_G.MOUSE_BUTTON_RIGHT, CanSimpleRightMouseButtonProcess, SimpleRightMouseButtonProcess, new HashSet<Enum>() { Input.MouseInput_G.MOUSE_DELTA_POSITION });
            InputStateController.RegisterOnEnd(Input.MouseInput_G.MOUSE_BUTTON_RIGHT, UnlockRightMouseButton);

            // Either shift plus right button orbits around the target, while the plain right button
            // rotates the camera in place; HasShift picks between them.
            foreach (KeyCode shift in SHIFT_KEYS)
            {
                List<Enum> combinedRightMouseButton = new List<Enum>() { shift, Input.MouseInput_G.MOUSE_BUTTON_RIGHT };
                
                InputStateController.RegisterOnStart(combinedRightMouseButton, CanShiftRightMouseButtonStart, LockRightMouseButton);
                InputStateController.RegisterOnProcess(combinedRightMouseButton, CanShiftRightMouseButtonProcess, ShiftRightMouseButtonProcess, new HashSet<Enum>() { Input.MouseInput_G.MOUSE_DELTA_POSITION });
                InputStateController.RegisterOnEnd(combinedRightMouseButton, UnlockRightMouseButton);
            }

            // Here the action is passed before the condition, unlike the other registrations.
            InputStateController.RegisterOnProcess(Input.MouseInput_G.MOUSE_WHEEL, UpdateWheelScroll, CanUpdateWheelScroll);
        }

        /// <summary>
        /// Calls the base first so the camera leaves the manager's registry, then removes the
        /// handlers registered in Awake, passing only the action and not the guard.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            InputStateController.UnregisterOnStart(KeyCode.LeftShift, IncrementShift);
            InputStateController.UnregisterOnEnd(KeyCode.LeftShift, DecrementShift);

            InputStateController.UnregisterOnProcess(KeyCode.Z, TranslateForward);
            InputStateController.UnregisterOnProcess(KeyCode.S, TranslateBackward);
            InputStateController.UnregisterOnProcess(KeyCode.Q, TranslateLeft);
            InputStateController.UnregisterOnProcess(KeyCode.LeftArrow, TranslateLeft);
            InputStateController.UnregisterOnProcess(KeyCode.D, TranslateRight);
            InputStateController.UnregisterOnProcess(KeyCode.RightArrow, TranslateRight);
            InputStateController.UnregisterOnProcess(KeyCode.UpArrow, TranslateFront);
            InputStateController.UnregisterOnProcess(KeyCode.DownArrow, TranslateBack);
            InputStateController.UnregisterOnProcess(KeyCode.A, TranslateUp);
            InputStateController.UnregisterOnProcess(KeyCode.E, TranslateDown);

            InputStateController.UnregisterOnStart(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE, SimpleMiddleMouseButtonStart);
            InputStateController.UnregisterOnProcess(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE, SimpleMiddleMouseButtonProcess);
            InputStateController.UnregisterOnEnd(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE, SimpleMiddleMouseButtonEnd);

            InputStateController.UnregisterOnStart(Input.MouseInput_G.MOUSE_BUTTON_RIGHT, LockRightMouseButton);
            InputStateController.UnregisterOnProcess(Input.MouseInput_G.MOUSE_BUTTON_RIGHT, SimpleRightMouseButtonProcess);
            InputStateController.UnregisterOnEnd(Input.MouseInput_G.MOUSE_BUTTON_RIGHT, UnlockRightMouseButton);

            foreach (KeyCode shift in SHIFT_KEYS)
            {
                List<Enum> combinedRightMouseButton = new List<Enum>() { shift, Input.MouseInput_G.MOUSE_BUTTON_RIGHT };
                InputStateController.UnregisterOnStart(combinedRightMouseButton, LockRightMouseButton);
                InputStateController.UnregisterOnProcess(combinedRightMouseButton, ShiftRightMouseButtonProcess);
                InputStateController.UnregisterOnEnd(combinedRightMouseButton, UnlockRightMouseButton);
            }
        }

        /// <summary>
        /// Called from ShowCamera in the base class; from here the controller listens for the
        /// registered combinations.
        /// </summary>
        protected override void StartCamera()
        {
            InputStateController.StartListening();
        }

        /// <summary>
        /// Called from HideCamera in the base class, and only while the camera is running.
        /// </summary>
        protected override void StopCamera()
        {
            InputStateController.StopListening();
        }

        /// <summary>
        /// Shared guard for every handler: the context service must report MODE_MOVING_CAMERA as a
        /// current mode, so input is ignored in other modes even while the camera is shown.
        /// </summary>
        private bool CanMove()
        {
            return Service.Services_G.Get<Context.API.IContexts_G>().HasCurrentMode("MODE_MOVING_CAMERA");
        }

        private void IncrementShift(Input.CombinationData_G _data)
        {
            ++ShiftCounter;
        }

        private void DecrementShift(Input.CombinationData_G _data)
        {
            --ShiftCounter;
        }

        /// <summary>
        /// Translate moves the camera and then places the target Distance ahead, so both move
        /// together; the target axes match the camera's because that update copies the rotation.
        /// Unscaled time keeps motion working when Time.timeScale is 0; for example speed 1 at 50
        /// frames per second moves 0.02 units per frame.
        /// </summary>
        private void TranslateForward(Input.CombinationData_G _data)
        {
            Translate(m_target.forward * m_moveSpeed * Time.unscaledDeltaTime);
        }

        private void TranslateBackward(Input.CombinationData_G _data)
        {
            Translate(-m_target.forward * m_moveSpeed * Time.unscaledDeltaTime);
        }

        private void TranslateLeft(Input.CombinationData_G _data)
        {
            Translate(-m_target.right * m_moveSpeed * Time.unscaledDeltaTime);
        }

        private void TranslateRight(Input.CombinationData_G _data)
        {
            Translate(m_target.right * m_moveSpeed * Time.unscaledDeltaTime);
        }

        private void TranslateUp(Input.CombinationData_G _data)
        {
            // Up and down follow the target's own up axis, so with a pitched camera A and E move
            // diagonally in world space.
            Translate(m_target.up * m_moveSpeed * Time.unscaledDeltaTime);
        }

        private void TranslateDown(Input.CombinationData_G _data)
        {
            Translate(-m_target.up * m_moveSpeed * Time.unscaledDeltaTime);
        }

        private void TranslateFront(Input.CombinationData_G _data)
        {
            Translate(Vector3.ProjectOnPlane(m_target.forward, Vector3.up) * m_moveSpeed * Time.unscaledDeltaTime);
        }
        
        private void TranslateBack(Input.CombinationData_G _data)
        {
            Translate(Vector3.ProjectOnPlane(-m_target.forward, Vector3.up) * m_moveSpeed * Time.unscaledDeltaTime);
        }

        /// <summary>
        /// A middle drag can begin only when no other drag holds the lock.
        /// </summary>
        private bool CanSimpleMiddleMouseButtonStart()
        {
            return CanMove() && HasLockMouseButton(Input.MouseInput_G.NONE);
        }

        private void SimpleMiddleMouseButtonStart(Input.CombinationData_G _inputData)
        {
            LockMouseButton(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE);

            // The pan plane faces the camera and passes through the target, so dragging moves the
            // target parallel to the view.
            TranslationPlane = new Plane(-m_target.forward, m_target.position);
            // Records the cursor's hit on the plane together with the current target position;
            // later frames measure the drag from this hit point.
            Ray ray = Camera.ScreenPointToRay(_inputData.MousePosition);
            float distance;
            TranslationPlane.Raycast(ray, out distance);
            StartTranslationPosition = ray.GetPoint(distance);
            StartTargetPosition = m_target.position;
        }

        /// <summary>
        /// Only the mode is checked here; the lock was taken when the drag started.
        /// </summary>
        private bool CanSimpleMiddleMouseButtonProcess()
        {
            return CanMove();
        }

        private void SimpleMiddleMouseButtonProcess(Input.CombinationData_G _inputData)
        {
            Ray ray = Camera.ScreenPointToRay(_inputData.MousePosition);
            float distance;
            // Raycast fails when the ray is parallel to or points away from the plane; the frame
            // is then skipped.
            if(TranslationPlane.Raycast(ray, out distance))
            {
                Vector3 dragOffset = ray.GetPoint(distance) - StartTranslationPosition;
                // Moving opposite to the drag makes the scene follow the mouse. The start position
                // becomes the new target position, so each frame adds to the last one.
                Vector3 newTargetPosition = StartTargetPosition - dragOffset * m_mouseTranslationSpeed;
                SetTargetPosition(newTargetPosition);
                StartTargetPosition = newTargetPosition;
            }
        }
        
        private void SimpleMiddleMouseButtonEnd(Input.CombinationData_G _inputData)
        {
            // Releases the lock only if the middle drag holds it, then resets the stored drag
            // points.
            TryUnlockMouseButton(Input.MouseInput_G.MOUSE_BUTTON_MIDDLE);

            StartTranslationPosition = Vector3.zero;
            StartTargetPosition = Vector3.zero;
        }

        /// <summary>
        /// Shared by the plain and shift right-button starts, so both take the same lock and either
        /// end releases it.
        /// </summary>
        private void LockRightMouseButton(Input.CombinationData_G _inputData)
        {
            LockMouseButton(Input.MouseInput_G.MOUSE_BUTTON_RIGHT);
        }

        private void UnlockRightMouseButton(Input.CombinationData_G _inputData)
        {
            TryUnlockMouseButton(Input.MouseInput_G.MOUSE_BUTTON_RIGHT);
        }

        /// <summary>
        /// Starts only without shift and with no drag active; with shift held, the combined
        /// registration's guard is the one that can pass.
        /// </summary>
        private bool CanSimpleRightMouseButtonStart()
        {
            return CanMove() && !HasShift && HasLockMouseButton(Input.MouseInput_G.NONE);
        }

        private bool CanSimpleRightMouseButtonProcess()
        {
            // Pressing shift in the middle of a drag makes this guard fail, so in-place rotation
            // stops for as long as shift is held.
            return CanMove() && !HasShift;
        }

        private void SimpleRightMouseButtonProcess(Input.CombinationData_G _inputData)
        {
            Vector3 mouseDelta = _inputData.MouseDeltaPosition;
            // Vertical mouse motion pitches and horizontal motion yaws; for example speed 0.1 and
            // delta (10, 5) give a pitch of -0.5 and a yaw of 1 degree, and the minus sign makes
            // moving the mouse up tilt the view up.
            SelfRotateCamera(-m_mouseRotationSpeed * mouseDelta.y, m_mouseRotationSpeed * mouseDelta.x);
        }

        private bool CanShiftRightMouseButtonStart()
        {
            return CanMove() && HasShift && HasLockMouseButton(Input.MouseInput_G.NONE);
        }

        private bool CanShiftRightMouseButtonProcess()
        {
            return CanMove() && HasShift;
        }

        private void ShiftRightMouseButtonProcess(Input.CombinationData_G _inputData)
        {
            Vector3 mouseDelta = _inputData.MouseDeltaPosition;
            // Same mapping as the plain right drag, but applied to the target, so the camera
            // orbits at the current Distance instead of turning in place.
            OrbitalRotateCamera(-m_mouseRotationSpeed * mouseDelta.y, m_mouseRotationSpeed * mouseDelta.x);
        }

        private void LockMouseButton(Input.MouseInput_G _mouseButton)
        {
            // Overwrites the lock without checking it; the start guards are what make sure it was
            // NONE beforehand.
            CurrentLockMouseButton = _mouseButton;
        }

        /// <summary>
        /// Only the button holding the lock can release it, so the end of another drag leaves it
        /// locked.
        /// </summary>
        private void TryUnlockMouseButton(Input.MouseInput_G _mouseButton)
        {
            if (CurrentLockMouseButton != _mouseButton)
                return;

            Debug_G.AddLog("Lock", "Lock button " + Input.MouseInput_G.NONE.ToString(),-1);
            CurrentLockMouseButton = Input.MouseInput_G.NONE;
        }

        private bool HasLockMouseButton(Input.MouseInput_G _mouseButton)
        {
            // Called with NONE by the start guards to ask whether any drag is active.
            return (CurrentLockMouseButton == _mouseButton);
        }

        private bool CanUpdateWheelScroll(Input.CombinationData_G _data)
        {
            // Unlike the other guards, this one receives the input data, so a wheel value of zero
            // skips the action for that frame.
            return CanMove() && _data.MouseWheelValue != 0;
        }

        private void UpdateWheelScroll(Input.CombinationData_G _data)
        {
            // For example distance 2, speed 1 and wheel 0.5 give 1.5; with a minimum distance of
            // 1.8 the result becomes 1.8.
            float mouseWheel = _data.MouseWheelValue;
            // Scrolling up shrinks the distance; Distance clamps the result to the minimum
            // distance.
            SetDistanceToTarget(Distance - m_scrollSpeed * mouseWheel);
        }

        private void SelfRotateCamera(float _x, float _y)
        {
            // Rotating then rewriting the euler angles with zero roll keeps the horizon level
            // after mixed pitch and yaw.
            m_camera.transform.Rotate(_x, _y, 0);

            float euler_x = m_camera.transform.localRotation.eulerAngles.x;
            float euler_y = m_camera.transform.localRotation.eulerAngles.y;
            m_camera.transform.eulerAngles = new Vector3(euler_x, euler_y, 0f);

            // Moves the target Distance in front of the turned camera, so later orbit and pan use
            // the new view direction.
            UpdateTargetFromCamera();
        }

        /// <summary>
        /// Rotates the target, then places the camera Distance behind it along the new forward,
        /// orbiting the target point.
        /// </summary>
        private void OrbitalRotateCamera(float _x, float _y)
        {
            m_target.transform.Rotate(_x, _y, 0);

            // Same roll removal as in SelfRotateCamera, applied to the target before the camera is
            // repositioned.
            float euler_x = m_target.transform.localRotation.eulerAngles.x;
            float euler_y = m_target.transform.localRotation.eulerAngles.y;
            m_target.transform.eulerAngles = new Vector3(euler_x, euler_y, 0f);

            UpdateCameraFromTarget();
        }

    }

}
