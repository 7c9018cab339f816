/*
 * Declares a per-camera contract and a service that holds cameras by string ID. Most per-camera
 * calls are repeated on the service with an extra optional ID that defaults to null. What a null
 * ID selects is left to the implementation.
 */
using TELSALIA.Camera.Module;
using TELSALIA.Service;
using UnityEngine;

namespace TELSALIA.Camera.API
{
    public interface ICamera_G
    {
        string CameraID { get; }

        Vector3 GetCameraPosition();
        Quaternion GetCameraRotation();

        void SetCameraPosition(Vector3 _position);
        void SetCameraRotation(Quaternion _rotation);

        /// <summary>
        /// Takes a target position, forward and up vectors, a distance and a duration together. The
        /// service overload takes the same arguments plus the optional ID.
        /// </summary>
        void SmoothCamera(Vector3 _position, Vector3 _forwardTarget, Vector3 _upTarget, float _distance, float _duration);
    }

    public interface ICamerasService_G : IService_G
    {
        /// <summary>
        /// Cameras are added and removed as the concrete Camera_G type, while GetCamera hands back
        /// only the ICamera_G interface.
        /// </summary>
        void AddCamera(Camera_G _camera);
        void RemoveCamera(Camera_G _camera);

        bool HasCamera(string _ID);

        void ShowCamera(string _ID);
        void HideCamera(string _ID);

        ICamera_G GetCamera(string _ID = null);

        Vector3 GetCameraPosition(string _ID = null);
        Quaternion GetCameraRotation(string _ID = null);

        void SetCameraPosition(Vector3 _position, string _ID = null);
        void SetCameraRotation(Quaternion _rotation, string _ID = null);
        void SetCameraOrthographic(float _size = -1f, string _ID = null);

        void SmoothCamera(Vector3 _position, Vector3 _forwardTarget, Vector3 _upTarget, float _distance, float _duration, string _ID = null);
    }
}
