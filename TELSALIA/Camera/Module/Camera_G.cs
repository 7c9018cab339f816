/*
 * Couples a Unity camera to a target transform: the camera sits Distance units behind the target
 * along the target's forward axis and shares its rotation. Methods that move the target re-place
 * the camera through UpdateCameraFromTarget, and methods that move the camera re-place the target
 * through UpdateTargetFromCamera, so whichever side is written the pair stay aligned. ShowCamera
 * and HideCamera toggle the GameObject, call the subclass hooks StartCamera and StopCamera, and
 * track IsRunning. SmoothCamera moves the target toward a goal position, orientation and distance
 * over time in one coroutine, and OnDestroy unregisters the camera from the cameras service.
 */
using System;
using System.Collections.Generic;

using TELSALIA.Camera.API;

using UnityEngine;

namespace TELSALIA.Camera.Module
{

    // Abstract class for camera.
    public abstract class Camera_G : MonoBehaviour, ICamera_G
    {

        #region Unity Editor Fields Properties

        [SerializeField]
        protected UnityEngine.Camera m_camera;

        [SerializeField]
        protected Transform m_target;

        /// <summary>
        /// The inspector value is not clamped to m_minDistance when it is set; the clamp is only
        /// applied once the value passes through the Distance setter.
        /// </summary>
        [SerializeField]
        [Range(0.0f, 100.0f)]
        private float m_distance = 2.0f; // Must be >= to 0.

        [SerializeField]
        private float m_minDistance;

        #endregion

        public abstract string CameraID { get; }
        
        protected abstract void StartCamera();
        protected abstract void StopCamera();

        #region Properties

        public UnityEngine.Camera Camera
        {
            get { return m_camera; }
        }

        public Vector3 GetCameraPosition()
        {
            return m_camera.transform.position;
        }

        public Quaternion GetCameraRotation()
        {
            return m_camera.transform.rotation;
        }

        public Quaternion Rotation { get { return m_target.rotation; } }

        public Vector3 Up { get { return m_target.up; } }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// The setter clamps to the minimum: with m_minDistance 0.5, assigning 0.2 stores 0.5. The
        /// getter returns the stored field as it is, so a serialized value below the minimum stays
        /// until something writes through the setter.
        /// </summary>
        protected float Distance
        {
            get { return m_distance; }
            set { m_distance = Mathf.Max(value, m_minDistance); }
        }

        protected Coroutine MoveCoroutine { get; set; }

        #endregion

        #region Unity Callback

        /// <summary>
        /// The ID check keeps a camera that was never registered from touching the map, and
        /// RemoveCamera drops whichever entry holds this ID.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (Service.Services_G.Get<ICamerasService_G>().HasCamera(CameraID))
            {
                Service.Services_G.Get<ICamerasService_G>().RemoveCamera(this);
            }
        }

        #endregion

        #region SetVisibilityCamera

        /// <summary>
        /// StartCamera runs on every call, with no IsRunning check, so callers that must not
        /// restart a camera check IsRunning first.
        /// </summary>
        public void ShowCamera()
        {
            SetActive(true);
            StartCamera();
            IsRunning = true;
        }
        
        public void HideCamera()
        {
            SetActive(false);
            // StopCamera runs only after a matching ShowCamera, so hiding a freshly created camera
            // skips the hook.
            if (IsRunning)
            {
                StopCamera();
                IsRunning = false;
            }
        }

        private void SetActive(bool _isActive)
        {
            if (_isActive)
            {
                // Reassigning through the setter pushes the inspector value through the minimum
                // clamp before the camera is placed.
                Distance = m_distance;
                UpdateCameraFromTarget();
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }

        }
        #endregion
        
        #region OrbitalMove

        protected void Translate(Vector3 _translation)
        {
            SetCameraPositionAndRotation(GetCameraPosition() + _translation, GetCameraRotation());
        }

        void ICamera_G.SetCameraPosition(Vector3 _position)
        {
            SetCameraPositionAndRotation(_position, GetCameraRotation());
        }

        /// <summary>
        /// Rotating the target and then re-placing the camera makes the camera orbit the target
        /// point at the same distance.
        /// </summary>
        protected void OrbitalRotation(Vector3 _axis, float _angle)
        {
            m_target.Rotate(_axis, _angle);
            UpdateCameraFromTarget();
        }

        #endregion

        #region SelfMove

        /// <summary>
        /// Rotating the camera in place and then moving the target keeps the camera fixed and
        /// swings the target around it.
        /// </summary>
        protected void SelfRotation(Vector3 _axis, float _angle)
        {
            m_camera.transform.Rotate(_axis, _angle);
            UpdateTargetFromCamera();
        }

        void ICamera_G.SetCameraRotation(Quaternion _rotation)
        {
            SetCameraPositionAndRotation(GetCameraPosition(), _rotation);
        }

        protected void SetCameraPositionAndRotation(Vector3 _position, Quaternion _rotation)
        {
            m_camera.transform.position = _position;
            m_camera.transform.rotation = _rotation;
            UpdateTargetFromCamera();
        }

        protected void SetTargetPosition(Vector3 _position)
        {
            m_target.position = _position;
            UpdateCameraFromTarget();
        }

        protected void SetTargetPositionAndRotation(Vector3 _position, Quaternion _rotation)
        {
            m_target.position = _position;
            m_target.rotation = _rotation;
            UpdateCameraFromTarget();
        }

        protected void SetDistanceToTarget(float _distance)
        {
            Distance = _distance;
            UpdateCameraFromTarget();
        }

        #endregion

        /// <summary>
        /// With the target at (0,0,0) facing +Z and Distance 2, the camera is placed at (0,0,-2)
        /// with the target's rotation.
        /// </summary>
        protected void UpdateCameraFromTarget()
        {
            m_camera.transform.position = m_target.position - m_target.forward * Distance;
            m_camera.transform.rotation = m_target.rotation;
        }

        /// <summary>
        /// This is the inverse of UpdateCameraFromTarget: a camera at (0,0,-2) facing +Z with
        /// Distance 2 puts the target back at (0,0,0).
        /// </summary>
        protected void UpdateTargetFromCamera()
        {
            m_target.position = m_camera.transform.position + m_camera.transform.forward * Distance;
            m_target.rotation = m_camera.transform.rotation;
        }

        #region Move To

        public void SmoothCamera(Vector3 _position, Vector3 _forwardTarget, Vector3 _upTarget, float _distance, float _duration)
        {
            // Stopping the previous move first keeps a single coroutine driving the target.
            if(MoveCoroutine != null)
            {
                StopCoroutine(MoveCoroutine);
                MoveCoroutine = null;
            }
            MoveCoroutine = StartCoroutine(SmoothCameraCoroutineInternal(_position, _forwardTarget, _upTarget, _distance, _duration));
        }
        
        private System.Collections.IEnumerator SmoothCameraCoroutineInternal(Vector3 _positionTarget, Vector3 _forwardTarget, Vector3 _upTarget, float _distanceTarget, float _duration)
        {
            Vector3 startPosition = m_target.position;
            Quaternion startRotation = m_target.rotation;
            Quaternion endRotation = UnityEngine.Quaternion.LookRotation(_forwardTarget, _upTarget);
            float startDistance = Distance;

            _distanceTarget = Mathf.Max(m_minDistance, _distanceTarget);
            Debug.Log("Distance target: " + _distanceTarget);
            float currentDuration = 0f;
            // t runs from 0 toward 1: with _duration 2, after 0.5 s t is 0.25, a quarter of the
            // way. If _duration is zero or negative, the loop is skipped and the camera snaps to
            // the end state. Unscaled time keeps the move going while Time.timeScale is 0.
            while (currentDuration < _duration)
            {
                float t = currentDuration / _duration;
                Vector3 newPosition = Vector3.Lerp(startPosition, _positionTarget, t);
                Quaternion newRotation = Quaternion.Lerp(startRotation, endRotation, t);
                float newDistance = Mathf.Lerp(startDistance, _distanceTarget, t);

                Distance = newDistance;
                SetTargetPositionAndRotation(newPosition, newRotation);

                currentDuration += Time.unscaledDeltaTime;
                yield return null;
            }
            // The loop ends before t reaches 1, so the exact end values are applied here.
            Distance = _distanceTarget;
            SetTargetPositionAndRotation(_positionTarget, endRotation);

            MoveCoroutine = null;
        }

        #endregion

    }

}
