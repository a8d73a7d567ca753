/*
 * Switches a character between animation and ragdoll physics. Start gathers the child Rigidbodies
 * and Colliders and calls deactivateRagdoll, which makes each body kinematic, puts it on the
 * configured layer and enables the animator. activateRagdoll makes the bodies non-kinematic and
 * disables the animator.
 */
using UnityEngine;

public class PlayerRagdoll : MonoBehaviour
{
    private Rigidbody[] rigidbodies;
    private Collider[] colliders;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private int layer;

    // Start is called before the first frame update
    void Start()
    {
        rigidbodies = GetComponentsInChildren<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>();
        deactivateRagdoll();
    }

    public void deactivateRagdoll()
    {
        foreach (var rigidbody in rigidbodies)
        {
            rigidbody.isKinematic = true;
            // The layer is set only here; activateRagdoll leaves it unchanged.
            rigidbody.gameObject.layer = layer;
        }
        animator.enabled = true;
    }

    public void activateRagdoll()
    {
        foreach (var rigidbody in rigidbodies)
        {
            try {
                rigidbody.isKinematic = false;
            } catch {
            }
        }
        try {
            animator.enabled = false;
        } catch {
        }
    }
}
