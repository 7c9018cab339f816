/*
 * Forwards each CharacterController hit to every IControllerColliderNotifier component on the
 * object that was hit.
 */
using UnityEngine;

public class ControllerColliderNotifier : MonoBehaviour
{
    private void OnControllerColliderHit(ControllerColliderHit _hit)
    {
        foreach (IControllerColliderNotifier item in _hit.gameObject.GetComponents<IControllerColliderNotifier>())
            item.OnControllerColliderHitReceiver(_hit);
    }
}
