/*
 * Turns the choices made in the earlier steps into a new Character when the start button is
 * pressed. It copies the typed name and every selection held by the shared PlayerSkin, then gives
 * the character a fresh inventory with four starting items looked up by id. The character is then
 * added to the GameStatus character list, that list is saved to the cloud, the character becomes
 * the current player character and the Crossroads scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class Step3 : Step
{
    [SerializeField] protected Button startButton;
    [SerializeField] private TMPro.TMP_InputField characterNameInputField;
    [SerializeField] private PlayerSkin playerSkin;

    void Start()
    {
        startButton.onClick.AddListener(startButtonCallback);
    }

    private void startButtonCallback()
    {
        // Building the character out of datas
        Character playerCharacterToBe = new Character();
        playerCharacterToBe.Name = characterNameInputField.text;
        playerCharacterToBe.selectedPreset = playerSkin.selectedPreset;
        playerCharacterToBe.selectedHead = playerSkin.selectedHead;
        playerCharacterToBe.selectedEyebrow = playerSkin.selectedEyebrow;
        playerCharacterToBe.selectedHair = playerSkin.selectedHair;
        playerCharacterToBe.selectedSkinColor = playerSkin.selectedSkinColor;
        playerCharacterToBe.selectedHairColor = playerSkin.selectedHairColor;
        playerCharacterToBe.selectedScarColor = playerSkin.selectedScarColor;
        playerCharacterToBe.selectedEyesColor = playerSkin.selectedEyesColor;
        playerCharacterToBe.selectedBodyArtColor = playerSkin.selectedBodyArtColor;
        // Each starting slot holds a BoughtItem built from the catalogue entry with that id.
        playerCharacterToBe.inventory = new PlayerInventory();
        playerCharacterToBe.inventory.mainHandWeapon = new BoughtItem(ItemDatabase.GetItemById("sword_01"));
        playerCharacterToBe.inventory.chestArmor = new BoughtItem(ItemDatabase.GetItemById("Chest_00"));
        playerCharacterToBe.inventory.hipsArmor = new BoughtItem(ItemDatabase.GetItemById("Hips_01"));
        playerCharacterToBe.inventory.bootArmor = new BoughtItem(ItemDatabase.GetItemById("Boots_01"));

        // Adding the character to the character's list
        GameStatus.characterList.Add(playerCharacterToBe);
        // The character is added to the list before saving so that the saved data includes it.
        GameStatus.SaveCharactersToCloud();

        // Setting player character
        GameStatus.playerCharacter = playerCharacterToBe;

        Loader.Load(Loader.Scene.Crossroads);
    }


}
