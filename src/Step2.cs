/*
 * Drives the appearance step of character creation: each dropdown change writes one choice into
 * the shared PlayerSkin and calls its matching Apply method, so the model updates live. Start
 * reads preset and hair names from PlayerSkin, hooks every dropdown and applies the first entry of
 * each list. Choosing a preset rebuilds the head and eyebrow lists from that preset's entries and
 * resets both to their first item, so those two lists always follow the current preset. Colour
 * choices come from the colours stored on the dropdown options themselves, not from PlayerSkin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Step2 : Step
{
    [SerializeField] private TMPro.TMP_Dropdown genreSelect;
    [SerializeField] private TMPro.TMP_Dropdown headSelect;
    [SerializeField] private TMPro.TMP_Dropdown eyebrowSelect;
    [SerializeField] private TMPro.TMP_Dropdown hairSelect;
    [SerializeField] private TMPro.TMP_Dropdown skinColorSelect;
    [SerializeField] private TMPro.TMP_Dropdown hairColorSelect;
    [SerializeField] private TMPro.TMP_Dropdown scarColorSelect;
    [SerializeField] private TMPro.TMP_Dropdown eyesColorSelect;
    [SerializeField] private TMPro.TMP_Dropdown bodyArtColorSelect;
    [SerializeField] private PlayerSkin playerSkin;
    [SerializeField] private Button randomButton;

    /// <summary>
    /// Guards the one-time filling of the genre and hair dropdowns in Update.
    /// </summary>
    private bool selectInitialized = false;
    /// <summary>
    /// These name lists are indexed by dropdown value, so each dropdown's option order must match
    /// its list; the head and eyebrow lists are replaced whenever the preset changes.
    /// </summary>
    private List<string> genreNames = new List<string>();
    private List<string> headNames = new List<string>();
    private List<string> eyebrowNames = new List<string>();
    private List<string> hairNames = new List<string>();

    void Start()
    {
        // Preset and hair names depend only on PlayerSkin, so they are read once here; head and
        // eyebrow names depend on the chosen preset and are read in updatePlayerModel.
        genreNames = playerSkin.presets.Select(genre => genre.name).ToList();
        hairNames = playerSkin.hairs.Select(hair => hair.name).ToList();

        // Every choice starts with a default, so moving on is allowed straight away.
        nextStepButton.gameObject.SetActive(true);
        // Each listener receives the new option index, which its handler uses to index either its
        // name list or the dropdown's own options.
        genreSelect.onValueChanged.AddListener(updatePlayerModel);
        headSelect.onValueChanged.AddListener(updatePlayerHead);
        eyebrowSelect.onValueChanged.AddListener(updatePlayerEyebrow);
        hairSelect.onValueChanged.AddListener(updatePlayerHair);
        skinColorSelect.onValueChanged.AddListener(updatePlayerSkinColor);
        hairColorSelect.onValueChanged.AddListener(updatePlayerHairColor);
        scarColorSelect.onValueChanged.AddListener(updatePlayerScarColor);
        eyesColorSelect.onValueChanged.AddListener(updatePlayerEyesColor);
        bodyArtColorSelect.onValueChanged.AddListener(updatePlayerBodyArtColor);

        // Applies index 0 of every list so the model matches the dropdowns' first entries before
        // the player touches anything; head and eyebrow are applied inside updatePlayerModel.
        updatePlayerModel(0);
        updatePlayerHair(0);
        updatePlayerHairColor(0);
        updatePlayerSkinColor(0);
        updatePlayerScarColor(0);
        updatePlayerEyesColor(0);
        updatePlayerBodyArtColor(0);

        randomButton.onClick.AddListener(randomButtonClick);
    }
    
    private void randomButtonClick()
    {
        // Random.Range with ints excludes the upper bound, so three options give 0, 1 or 2.
        // Setting value fires the change listener when it differs from the current one, and the
        // genre is set first so its handler has already rebuilt the head and eyebrow options
        // before their counts are read below.
        genreSelect.value = Random.Range(0, genreSelect.options.Count);
        headSelect.value = Random.Range(0, headSelect.options.Count);
        eyebrowSelect.value = Random.Range(0, eyebrowSelect.options.Count);
        hairSelect.value = Random.Range(0, hairSelect.options.Count);
        skinColorSelect.value = Random.Range(0, skinColorSelect.options.Count);
        hairColorSelect.value = Random.Range(0, hairColorSelect.options.Count);
        scarColorSelect.value = Random.Range(0, scarColorSelect.options.Count);
        eyesColorSelect.value = Random.Range(0, eyesColorSelect.options.Count);
        bodyArtColorSelect.value = Random.Range(0, bodyArtColorSelect.options.Count);
    }

    /// <summary>
    /// Selects a preset by index and applies it, then rebuilds the head and eyebrow choices from
    /// the entries whose name equals the preset name.
    /// </summary>
    private void updatePlayerModel(int index)
    {
        Debug.Log("Step2 :: updatePlayerModel");
        string chosenGenre = genreNames[index];
        Debug.Log("chosenGenre :: " + chosenGenre);
        playerSkin.selectedPreset = chosenGenre;
        playerSkin.ApplyGenre();

        // Every preset name needs a matching entry in heads and eyebrows; FirstOrDefault gives
        // null when none matches, and reading lists on it then throws.
        headNames = playerSkin.heads
            .FirstOrDefault(p => p.name == chosenGenre)
            .lists.Select(h => h.name).ToList();
        eyebrowNames = playerSkin.eyebrows
            .FirstOrDefault(p => p.name == chosenGenre)
            .lists.Select(h => h.name).ToList();

        // Options are refilled before the handlers run so the dropdowns show the new preset's
        // lists, and index 0 is applied because the previous head or eyebrow may not exist in the
        // new preset.
        fillHeadSelect();
        fillEyebrowSelect();
        updatePlayerHead(0);
        updatePlayerEyebrow(0);
    }

    private void updatePlayerHead(int index)
    {
        Debug.Log("Step2 :: updatePlayerHead");
        string chosenHead = headNames[index];
        Debug.Log("chosenHead :: " + chosenHead);
        playerSkin.selectedHead = chosenHead;
        playerSkin.ApplyHead();
    }

    private void updatePlayerEyebrow(int index)
    {
        Debug.Log("Step2 :: updatePlayerEyebrow");
        string chosenEyebrow = eyebrowNames[index];
        Debug.Log("chosenEyebrow :: " + chosenEyebrow);
        playerSkin.selectedEyebrow = chosenEyebrow;
        playerSkin.ApplyEyebrow();
    }

    private void updatePlayerHair(int index)
    {
        Debug.Log("Step2 :: updatePlayerHair");
        string chosenHair = hairNames[index];
        Debug.Log("chosenHair :: " + chosenHair);
        playerSkin.selectedHair = chosenHair;
        playerSkin.ApplyHair();
    }

    private void updatePlayerHairColor(int index)
    {
        Debug.Log("Step2 :: updatePlayerHairColor");
        // The colour comes from the option's own color field set on the dropdown, so the options
        // serve both as the list and as the palette.
        Color chosenHairColor = hairColorSelect.options[index].color;
        Debug.Log("chosenHairColor :: " + chosenHairColor);
        playerSkin.selectedHairColor = chosenHairColor;
        playerSkin.ApplyHairColor();
    }

    private void updatePlayerSkinColor(int index)
    {
        Debug.Log("Step2 :: updatePlayerSkinColor");
        Color chosenSkinColor = skinColorSelect.options[index].color;
        Debug.Log("chosenSkinColor :: " + chosenSkinColor);
        playerSkin.selectedSkinColor = chosenSkinColor;
        playerSkin.ApplySkinColor();
    }

    private void updatePlayerScarColor(int index)
    {
        Debug.Log("Step2 :: updatePlayerScarColor");
        Color chosenScarColor = scarColorSelect.options[index].color;
        Debug.Log("chosenScarColor :: " + chosenScarColor);
        playerSkin.selectedScarColor = chosenScarColor;
        playerSkin.ApplyScarColor();
    }

    private void updatePlayerEyesColor(int index)
    {
        Debug.Log("Step2 :: updatePlayerEyesColor");
        Color chosenEyesColor = eyesColorSelect.options[index].color;
        Debug.Log("chosenEyesColor :: " + chosenEyesColor);
        playerSkin.selectedEyesColor = chosenEyesColor;
        playerSkin.ApplyEyesColor();
    }

    private void updatePlayerBodyArtColor(int index)
    {
        Debug.Log("Step2 :: updatePlayerBodyArtColor");
        Color chosenBodyArtColor = bodyArtColorSelect.options[index].color;
        Debug.Log("chosenBodyArtColor :: " + chosenBodyArtColor);
        playerSkin.selectedBodyArtColor = chosenBodyArtColor;
        playerSkin.ApplyBodyArtColor();
    }

    void Update()
    {
        // Runs only once; the flag stops the genre and hair dropdowns from being cleared and
        // refilled every frame.
        if (this.gameObject.activeInHierarchy && !selectInitialized)
        {
            fillGenreSelect();
            fillHairSelect();
            selectInitialized = true;
        }
    }

    private void fillGenreSelect()
    {
        Debug.Log("Step2 :: fillGenreSelect");
        // Clearing first stops options from piling up if this is ever called again.
        genreSelect.ClearOptions();
        genreSelect.AddOptions(genreNames);
    }

    private void fillHeadSelect()
    {
        Debug.Log("Step2 :: fillHeadSelect");
        headSelect.ClearOptions();
        headSelect.AddOptions(headNames);
    }

    private void fillEyebrowSelect()
    {
        Debug.Log("Step2 :: fillEyebrowSelect");
        eyebrowSelect.ClearOptions();
        eyebrowSelect.AddOptions(eyebrowNames);
    }

    private void fillHairSelect()
    {
        Debug.Log("Step2 :: fillHairSelect");
        hairSelect.ClearOptions();
        hairSelect.AddOptions(hairNames);
    }
}
