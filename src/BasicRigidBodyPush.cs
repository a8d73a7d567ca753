using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;
    public bool canPush;
    /// <summary>
    /// Scales the impulse; push direction has length up to 1, so the impulse is at most this value.
    /// </summary>
    [Range(0.5f, 5f)] public float strength = 1.1f;


    /// <summary>
    /// Called by the CharacterController on every collision during its Move, so the push repeats
    /// each frame of contact.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (canPush)
            PushRigidBodies(hit);
    }

    private void PushRigidBodies(ControllerColliderHit hit)
    {
        // https://docs.unity3d.com/ScriptReference/CharacterController.OnControllerColliderHit.html

        // make sure we hit a non kinematic rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic) { return;}

        // make sure we only push desired layer(s)
        var bodyLayerMask = 1 << body.gameObject.layer;
        if ((bodyLayerMask & pushLayers.value) == 0) { return; }

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f) { return; }


        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

        // If you know how fast your character is trying to move,
        // then you can also multiply the push velocity by that.

        // Apply the push
        body.AddForce(pushDir * strength, ForceMode.Impulse);

    }
}
