using UnityEngine;

/// <summary>
/// Marker for the boss room, found by BossPortal.
/// </summary>
public class BossRoomIdentifier : MonoBehaviour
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
