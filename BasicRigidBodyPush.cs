using UnityEngine;

/// <summary>
/// Pushes rigidbodies that a CharacterController on this object walks into, but only while canPush
/// is set.
/// </summary>
public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;
    public bool canPush;
    /// <summary>
    /// Scales the impulse directly, so 2 gives twice the push per contact.
    /// </summary>
    [Range(0.5f, 5f)] public float strength = 1.1f;

    void OnControllerColliderHit(ControllerColliderHit hit) {
        if (canPush) PushRigidBodies(hit);
    }

    private void PushRigidBodies(ControllerColliderHit hit) {
        // https://docs.unity3d.com/ScriptReference/CharacterController.OnControllerColliderHit.html

        // make sure we hit a non kinematic rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        // Kinematic bodies ignore forces, so pushing them would do nothing.
        if (body == null || body.isKinematic) return;

        // make sure we only push desired layer(s)
        var bodyLayerMask = 1 << body.gameObject.layer;
        // Layer 3 gives a mask of 8, and the body is skipped unless that bit is set in pushLayers.
        if ((bodyLayerMask & pushLayers.value) == 0) return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f) return;

        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

        // Apply the push and take strength into account
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
