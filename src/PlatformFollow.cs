using UnityEngine;

/// <summary>
/// Makes this object ride a moving platform by parenting it to the platform.
/// </summary>
public class PlatformFollow : MonoBehaviour
{
  private Vector3 platformVelocity;
  private Transform originalParent;

  void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.CompareTag("MovingPlatform"))
    {
      // The parent is saved only when not already riding a platform, so overlapping platforms
      // keep the original one.
      if (!transform.parent || !transform.parent.CompareTag("MovingPlatform"))
        originalParent = transform.parent;
      transform.SetParent(other.transform);
    }
  }

  void OnTriggerExit(Collider other)
  {
    if (other.gameObject.CompareTag("MovingPlatform"))
    {
      transform.SetParent(originalParent);
    }
  }
}
