/*
 * Player camera with the ID CAMERA_PLAYER; starting and stopping it do nothing.
 */
using TELSALIA.Camera.Module;
using UnityEngine;

public class ThirdPersonCamera : Camera_G 
{
    public override string CameraID => "CAMERA_PLAYER";

    protected override void StartCamera() { }
    protected override void StopCamera() { }
}
