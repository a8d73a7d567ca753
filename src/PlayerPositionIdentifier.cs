using UnityEngine;

/// <summary>
/// Marker for where the player lands in the boss room.
/// </summary>
public class PlayerPositionIdentifier : MonoBehaviour
{
  // Start is called before the first frame update
  void Start()
  {
    
  }

  // Update is called once per frame
  void Update()
  {
    
  }
}
