using UnityEngine;

/// <summary>
/// Receives the hits of a character controller on the object that carries it.
/// </summary>
public interface IControllerColliderNotifier
{
    void OnControllerColliderHitReceiver(ControllerColliderHit _hit);
}
