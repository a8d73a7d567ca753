/*
 * A toggleable fire pillar whose light and flame follow isEnabled. It starts lit with about a 30%
 * chance, and each toggle plays the activation sound. PuzzlePillarsOfFire reads isEnabled to
 * decide when the puzzle is solved.
 */
using ElriTro.Utils;
using Unity.Cinemachine;
using UnityEngine;

public class PillarOfFire : MonoBehaviour, PuzzleInteractibleInterface
{
  [SerializeField]
  private GameObject light;
  [SerializeField]
  private GameObject flame;

  [SerializeField]
  private AudioClip activateAudioClip;

  [SerializeField]
  private float activateAudioClipVolume = 0.5f;

  public bool isEnabled;

  void Start()
  {
    // The float overload of Random.Range includes both ends, so values up to 0.3 light the pillar.
    if (UnityEngine.Random.Range(0f, 1f) <= 0.3f)
    {
      isEnabled = true;
    }
    // Start applies the state even when the pillar is off, so the visuals match it; the activation
    // sound plays at startup as well.
    switchEffect();
  }

  public void Interact()
  {
    Debug.Log("PillarOfFire :: Interact");
    isEnabled = !isEnabled;
    switchEffect();
  }

  private void switchEffect()
  {
    light.SetActive(isEnabled);
    flame.SetActive(isEnabled);
    AudioHelper.PlayClipAtPointWithMixer(activateAudioClip, transform.position, AudioManager.instance.effectsMixerGroup, activateAudioClipVolume);
  }
}
