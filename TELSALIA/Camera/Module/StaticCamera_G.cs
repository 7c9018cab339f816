/*
 * A concrete camera with the fixed ID "CAMERA_STATIC" and empty start and stop hooks.
 */
using UnityEngine;

namespace TELSALIA.Camera.Module
{
    public class StaticCamera_G : Camera_G
    {

        public override string CameraID
        {
            get { return "CAMERA_STATIC"; }
        }

        protected override void StartCamera() {}

        protected override void StopCamera() {}

    }

}
