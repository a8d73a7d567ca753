/*
 * Checks every frame until solved whether all assigned pillars are lit. The first time they are,
 * it plays the completion sound at each animator, sets its Activate flag, and raises
 * OnPuzzleSolved.
 */
using System.Linq;
using ElriTro.Utils;
using UnityEngine;

public class PuzzlePillarsOfFire : Puzzle
{
  [SerializeField]
  public PillarOfFire[] pillars;

  [SerializeField]
  public Animator[] completeAnimations;

  [SerializeField]
  private AudioClip completeAudioClip;

  [SerializeField]
  private float completeAudioClipVolume = 1f;

  private bool activated;

  public void Start()
  {
    foreach (var roomAnimation in this.completeAnimations)
    {
      // Animators start with Activate cleared, so the completion animation plays only once the
      // puzzle is solved.
      roomAnimation.SetBool("Activate", false);
    }
  }

  void Update()
  {
    if (!activated)
    {
      // All returns true for an empty array, so a puzzle with no pillars completes on its first
      // Update.
      bool allPillarsActive = pillars.All(pillar => pillar.isEnabled);
      if (allPillarsActive)
      {
        Debug.Log("PuzzlePillarsOfFire :: Completed");
        foreach (var roomAnimation in this.completeAnimations)
        {
          AudioHelper.PlayClipAtPointWithMixer(completeAudioClip, roomAnimation.gameObject.transform.position, AudioManager.instance.effectsMixerGroup, completeAudioClipVolume);
          roomAnimation.SetBool("Activate", true);
        }
        // This latch stops the sound, the animations and the event from repeating on later frames.
        this.activated = true;
        puzzleSolved();
      }
    }
  }
}
