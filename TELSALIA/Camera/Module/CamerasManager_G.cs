/*
 * Registers itself as the cameras service on Awake, then instantiates each camera template under
 * its own transform, stores it by CameraID and hides it. A dictionary of cameras and a current
 * camera ID form the shared state: ShowCamera makes the named camera current, starting it if
 * needed and hiding every other running one. Each accessor that takes an optional ID falls back to
 * the current camera when the ID is null or empty. The perspective, orthographic and smooth-move
 * calls forward to the chosen camera. OnDestroy removes the service again.
 */
using TELSALIA.Service;
using TELSALIA.Camera.API;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Camera.Module
{

    public class CamerasManager_G : MonoBehaviour, ICamerasService_G, IService_G
    {

        /// <summary>
        /// These are prefabs, not live cameras; each one is instantiated under this object when the
        /// manager wakes.
        /// </summary>
        [SerializeField]
        [UnityEngine.Serialization.FormerlySerializedAs("m_defaultCameras")]
        private List<Camera_G> m_defaultCameraTemplates;

        // IService_G
        // ==========

        #region IService_G Implementation

        List<System.Type> IService_G.Dependencies
        {
            // A fresh empty list is returned on each read, so the service declares no
            // dependencies.
            get { return new List<System.Type>() {  }; }
        }

        #endregion

        private Dictionary<string, Camera_G> CameraMap { get; } = new Dictionary<string, Camera_G>();

        public void AddCamera(Camera_G _camera)
        {
            // Cameras are keyed by CameraID, so Dictionary.Add throws ArgumentException for a
            // second camera reporting the same ID.
            CameraMap.Add(_camera.CameraID, _camera);
        }

        public void RemoveCamera(Camera_G _camera)
        {
            CameraMap.Remove(_camera.CameraID);
        }

        public bool HasCamera(string _ID)
        {
            return CameraMap.ContainsKey(_ID);
        }

        private string CurrentCameraID { get; set; }

        /// <summary>
        /// Null or "" selects the current camera. After the current camera is hidden, the current
        /// ID is "", so lookups without an ID throw KeyNotFoundException until ShowCamera sets a
        /// new one.
        /// </summary>
        private string GetID(string _ID = null)
        {
            if (!string.IsNullOrEmpty(_ID))
            {
                return _ID;
            }
            else
            {
                return CurrentCameraID;
            }
        }

        private void Awake()
        {
            Services_G.Add<ICamerasService_G>(this);
            StartCoroutine(RegisterCamerasAsync());
        }

        private void OnDestroy()
        {
            Services_G.Remove<ICamerasService_G>(this);
        }

        /// <summary>
        /// All the work happens before the single yield, and Unity runs a coroutine up to its first
        /// yield inside StartCoroutine, so the templates are registered during Awake. IsRunning is
        /// still false on each new camera, so hiding it runs no StopCamera hook.
        /// </summary>
        private IEnumerator RegisterCamerasAsync()
        {
            foreach (Camera_G cameraPrefab in m_defaultCameraTemplates)
            {
                Camera_G newCamera = Instantiate<Camera_G>(cameraPrefab, transform);
                AddCamera(newCamera);
                HideCamera(newCamera.CameraID);
            }
            yield return null;
        }

        void ICamerasService_G.ShowCamera(string _ID)
        {
            // The ID is stored even when no camera has it; in that case every running camera is
            // hidden and none is shown.
            CurrentCameraID = _ID;
            foreach (Camera_G registeredCamera in CameraMap.Values)
            {
                if (registeredCamera.CameraID == _ID)
                {
                    // This guard avoids calling StartCamera again on a camera that is already
                    // running.
                    if (!registeredCamera.IsRunning)
                    {
                        registeredCamera.ShowCamera();
                    }
                }
                else
                {
                    if (registeredCamera.IsRunning)
                    {
                        registeredCamera.HideCamera();
                    }
                }
            }
        }

        /// <summary>
        /// Clears CurrentCameraID only when the hidden camera is the current one.
        /// </summary>
        public void HideCamera(string _ID)
        {
            // Throws KeyNotFoundException for an unregistered ID.
            CameraMap[_ID].HideCamera();
            if (_ID == CurrentCameraID) CurrentCameraID = string.Empty;
        }

        ICamera_G ICamerasService_G.GetCamera(string _ID)
        {
            return CameraMap[GetID(_ID)];
        }

        Vector3 ICamerasService_G.GetCameraPosition(string _ID)
        {
            return (this as ICamerasService_G).GetCamera(GetID(_ID)).GetCameraPosition();
        }

        Quaternion ICamerasService_G.GetCameraRotation(string _ID)
        {
            return (this as ICamerasService_G).GetCamera(GetID(_ID)).GetCameraRotation();
        }

        void ICamerasService_G.SetCameraPosition(Vector3 _position, string _ID)
        {
            (this as ICamerasService_G).GetCamera(GetID(_ID)).SetCameraPosition(_position);
        }
        void ICamerasService_G.SetCameraRotation(Quaternion _rotation, string _ID)
        {
            (this as ICamerasService_G).GetCamera(GetID(_ID)).SetCameraRotation(_rotation);
        }

        public void SetCameraPerspective(float _fieldOfView = -1.0f, string _ID = null)
        {
            CameraMap[GetID(_ID)].Camera.orthographic = false;
            // A negative value, such as the default -1, keeps the current field of view, while 0
            // is applied. SetCameraPerspective() only switches the projection;
            // SetCameraPerspective(60) also sets the field of view to 60.
            if(0.0f <= _fieldOfView)
            {
                CameraMap[GetID(_ID)].Camera.fieldOfView = _fieldOfView;
            }
        }

        public void SetCameraOrthographic(float _size = -1.0f, string _ID = null)
        {
            CameraMap[GetID(_ID)].Camera.orthographic = true;
            // Same sentinel as above: a negative size keeps the current orthographicSize.
            if(0.0f <= _size)
            {
                CameraMap[GetID(_ID)].Camera.orthographicSize = _size;
            }
        }

        public void SmoothCamera(Vector3 _position, Vector3 _forwardTarget, Vector3 _upTarget, float _distance, float _duration, string _ID = null)
        {
            CameraMap[GetID(_ID)].SmoothCamera(_position, _forwardTarget, _upTarget, _distance, _duration);
        }
    }

}
