/*
 * Moves the player into the boss room when the portal is used. Start caches the
 * PlayerPositionIdentifier found under the scene's BossRoomIdentifier, so Interact depends on
 * Start having run. Interact plays the open sound, places the Player-tagged object at that marker
 * and snaps a Cinemachine camera behind it.
 */
using ElriTro.Utils;
using Unity.Cinemachine;
using UnityEngine;

public class BossPortal : MonoBehaviour
{
  [SerializeField]
  private AudioClip openAudioClip;

  [Range(0f, 1f)]
  [SerializeField]
  private float openAudioVolume = 0.5f;

  GameObject bossRoomPlayerPosition;

  public void Start()
  {
    // A BossRoomIdentifier must exist in the scene by the time Start runs, or there is no room to
    // search.
    GameObject bossRoom = FindFirstObjectByType<BossRoomIdentifier>().gameObject;
    bossRoomPlayerPosition = bossRoom.transform.FindChildComponentRecursive<PlayerPositionIdentifier>().gameObject;
  }

  public void Interact()
  {
    GameObject player = GameObject.FindGameObjectWithTag("Player");
    Debug.Log("BossPortal :: " + gameObject.name + " Interact !");
    AudioHelper.PlayClipAtPointWithMixer(openAudioClip, transform.position, AudioManager.instance.effectsMixerGroup, openAudioVolume);

    Debug.Log("BossPortal :: bossRoomPlayerPosition = " + bossRoomPlayerPosition.name + " @ " + bossRoomPlayerPosition.transform.position);
    Vector3 playerPosition = new Vector3(bossRoomPlayerPosition.transform.position.x, 0.2f, bossRoomPlayerPosition.transform.position.z);
    Debug.Log("###### playerPos " + playerPosition);
    // The teleport uses the marker's full position, height included, and its rotation.
    player.transform.SetPositionAndRotation(bossRoomPlayerPosition.transform.position, bossRoomPlayerPosition.transform.rotation);
    CinemachineCamera vcam = CinemachineCore.GetVirtualCamera(0) as CinemachineCamera;
    // ForceCameraPosition snaps the camera to its new pose instead of blending from where it was,
    // and faces it along the player's new forward.
    vcam.ForceCameraPosition(player.transform.position, Quaternion.LookRotation(player.transform.forward));
  }
}
