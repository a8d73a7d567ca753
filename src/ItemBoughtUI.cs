/*
 * Purchase pop-up. ShowItem plays a sound, shows the item's sprite and name, and hides this object
 * again after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using ElriTro.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ItemBoughtUI : MonoBehaviour
{
  [SerializeField]
  private Image itemSprite;
   [SerializeField]
  private AudioClip audioClip;
    [SerializeField]
  private float audioClipVolume = 0.5f;
  [SerializeField]
  private TMP_Text itemname;

  public void ShowItem(Sprite sprite, string name)
  {
    AudioHelper.PlayClipAtPointWithMixer(audioClip, Camera.main.transform.position, AudioManager.instance.effectsMixerGroup, audioClipVolume);
    itemSprite.sprite = sprite;
    itemname.text = name;
    // StartCoroutine needs this object to be active, which is why the caller activates it first.
    // WaitForSeconds runs on scaled time, so a zero timeScale delays the hide.
    StartCoroutine(HideAlertAfterSeconds(3f));
  }

  IEnumerator HideAlertAfterSeconds(float seconds)
  {
    // Wait for the specified number of seconds
    yield return new WaitForSeconds(seconds);

    // Hide the alert image
    gameObject.SetActive(false);
  }
}
