/*
 * Gives the player experience once, when a Player-tagged collider enters the trigger. Resetting
 * the multiplier to zero disables the zone afterwards.
 */
using ElriTro.Utils;
using UnityEngine;

public class XpZone : MonoBehaviour
{
  [SerializeField]
  private float expValueMultiplier;

  [SerializeField]
  private float audioClipVolume;

  [SerializeField]
  private AudioClip audioClip;

  public void OnTriggerEnter(Collider other)
  {
    if (other.CompareTag("Player"))
    {
      GiveExp();
    }
  }

  private void GiveExp()
  {
    if (expValueMultiplier > 0)
    {
      AudioHelper.PlayClipAtPointWithMixer(audioClip, Camera.main.transform.position, AudioManager.instance.effectsMixerGroup, audioClipVolume);
      // The amount is nextLevelExp times the multiplier, truncated to an int: for example, 200 ×
      // 0.25 gives 50, and 100 × 0.33 gives 33.
      GameStatus.playerCharacter.gainExp((int)(GameStatus.playerCharacter.nextLevelExp * expValueMultiplier));
      expValueMultiplier = 0;
    }
  }

}
