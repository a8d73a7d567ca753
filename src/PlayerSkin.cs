/*
 * Builds a character's look by switching GameObjects on and off and by setting colors on one
 * material. Each body category holds named lists of objects; an Apply method hides every object in
 * its category, then enables the list whose name matches the selected field, with heads and
 * eyebrows grouped first by selectedPreset. ApplyFromCharacter copies these fields from a
 * Character and reapplies everything, then shows equipped armor by finding parts by name under
 * playerVisual. Awake also hooks the inventory of GameStatus.playerCharacter, so equipping shows
 * pieces again and unequipping hides the named part.
 */
using TMPro;
using ElriTro.Utils;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PlayerSkin : MonoBehaviour
{
    [Header("General")]
    [SerializeField] public GameObject playerVisual;

    /// <summary>
    /// One named object list per preset; ApplyGenre enables the list named selectedPreset.
    /// </summary>
    [SerializeField] public List<NamedList> presets;

    /// <summary>
    /// Grouped by preset name, then by head name; ApplyHead picks the group for selectedPreset and
    /// the list for selectedHead, and eyebrows works the same way with selectedEyebrow.
    /// </summary>
    [SerializeField] public List<NamedListList> heads;

    [SerializeField] public List<NamedListList> eyebrows;

    /// <summary>
    /// A flat list matched only by selectedHair, so the hair choice does not depend on the preset.
    /// </summary>
    [SerializeField] public List<NamedList> hairs;


    /// <summary>
    /// An empty value is replaced by male_01 in ApplyGenre.
    /// </summary>
    [SerializeField] public string selectedPreset = "";

    /// <summary>
    /// Channel values are 0–255 bytes divided by 255f to fit Color's 0–1 range; 144/255 is about
    /// 0.565.
    /// </summary>
    [SerializeField] public Color selectedSkinColor = new Color(144 / 255f, 104 / 255f, 80 / 255f);

    [Header("Heads")]
    [SerializeField] public string selectedHead = "";

    [SerializeField] public Color selectedScarColor = new Color(108 / 255f, 81 / 255f, 72 / 255f);

    [SerializeField] public Color selectedEyesColor = new Color(0, 0, 0);

    [SerializeField] public Color selectedBodyArtColor = new Color(197 / 255f, 111 / 255f, 136 / 255f);

    [Header("Eyebrows")]
    [SerializeField] public string selectedEyebrow = "";

    [Header("Hairs")]
    [SerializeField] public string selectedHair = "";

    [SerializeField] public Color selectedHairColor = Color.black;

    [Header("Material")]
    [SerializeField] private Material mat;

    private PlayerInventory subscribedInventory;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("PlayerSkin :: Start");
    }

    void Awake()
    {
        Debug.Log("PlayerSkin :: Awake");
        // ApplyGenre runs first because it fills in a default selectedPreset, which ApplyHead and
        // ApplyEyebrow use to find their group.
        ApplyGenre();
        ApplySkinColor();
        ApplyHead();
        ApplyEyebrow();
        ApplyHair();
        ApplyHairColor();
        ApplyScarColor();
        ApplyEyesColor();
        ApplyBodyArtColor();
        // Each PlayerSkin instance adds its own handlers to the shared inventory and removes them
        // from that same inventory in OnDestroy.
        subscribedInventory = GameStatus.playerCharacter.inventory;
        GameStatus.playerCharacter.inventory.onEquiped += Inventory_onEquiped;
        GameStatus.playerCharacter.inventory.onUnEquiped += Inventory_onUnEquiped;
    }

    void OnDestroy()
    {
        subscribedInventory.onEquiped -= Inventory_onEquiped;
        subscribedInventory.onUnEquiped -= Inventory_onUnEquiped;
    }

    private void Inventory_onUnEquiped(string elementName)
    {
        Debug.Log("PlayerSkin :: Inventory_onUnEquiped");
        // Components without a visual ignore equip events.
        if (playerVisual == null)
        {
            return;
        }
        
        // The unequipped part is matched by name below playerVisual and hidden; a name with no
        // match changes nothing.
        var armor = playerVisual.transform.FindChildRecursive(elementName);
        if (armor)
        {
            armor.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The bool is not read: every equipped piece of the player character is shown again, and since
    /// enabling an already active part has no effect, only newly equipped parts change.
    /// </summary>
    private void Inventory_onEquiped(bool dummy)
    {
        Debug.Log("PlayerSkin :: Inventory_onEquiped");
        ApplyInventoryFromCharacter(GameStatus.playerCharacter);
    }

    public void ApplyFromCharacter(Character character)
    {
        // A character with no Name leaves the current look unchanged.
        if(character.Name == null)
        {
            return;
        }

        Debug.Log("PlayerSkin :: ApplyFromCharacter");
        selectedPreset = character.selectedPreset;
        selectedSkinColor = character.selectedSkinColor;
        selectedHead = character.selectedHead;
        selectedScarColor = character.selectedScarColor;
        selectedEyesColor = character.selectedEyesColor;
        selectedBodyArtColor = character.selectedBodyArtColor;
        selectedEyebrow = character.selectedEyebrow;
        selectedHair = character.selectedHair;
        selectedHairColor = character.selectedHairColor;
        // Same order as Awake, so the preset default is set before the head and eyebrow lookups.
        ApplyGenre();
        ApplySkinColor();
        ApplyHead();
        ApplyEyebrow();
        ApplyHair();
        ApplyHairColor();
        ApplyScarColor();
        ApplyEyesColor();
        ApplyBodyArtColor();

        // Armor comes after the body parts because a helmet may hide the head or hair that
        // ApplyHead and ApplyHair have just enabled.
        ApplyInventoryFromCharacter(character);
    }

    public void ApplyInventoryFromCharacter(Character character)
    {
        ApplyArmor(character);
    }

    void ApplyArmor(Character character)
    {
        if (playerVisual == null)
        {
            return;
        }

        // Head armor can hide all hair and all head objects before its own part is shown.
        if (character.inventory.headArmor != null)
        {
            if ((character.inventory.headArmor.baseItem as ItemArmorHeadSO).removeHairs)
            {
                RemoveHair();
            }
            
            if ((character.inventory.headArmor.baseItem as ItemArmorHeadSO).removeHead)
            {
                RemoveHead();
            }

            ApplyArmorPiece((character.inventory.headArmor.baseItem as ItemArmorSO).elementName);
        }

        if (character.inventory.chestArmor != null)
        {
            ApplyArmorPiece((character.inventory.chestArmor.baseItem as ItemArmorSO).elementName);
        }

        // From here on, each slot shows its main part plus every name in otherElementsNames, so
        // one item can enable several parts.
        if (character.inventory.upperArmArmor != null)
        {
            ApplyArmorPiece((character.inventory.upperArmArmor.baseItem as ItemArmorSO).elementName);
            foreach (string piece in (character.inventory.upperArmArmor.baseItem as ItemArmorSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.lowerArmArmor != null)
        {
            ApplyArmorPiece((character.inventory.lowerArmArmor.baseItem as ItemArmorSO).elementName);
            foreach (string piece in (character.inventory.lowerArmArmor.baseItem as ItemArmorSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.handArmor != null)
        {
            ApplyArmorPiece((character.inventory.handArmor.baseItem as ItemArmorSO).elementName);
            foreach (string piece in (character.inventory.handArmor.baseItem as ItemArmorSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.hipsArmor != null)
        {
            ApplyArmorPiece((character.inventory.hipsArmor.baseItem as ItemArmorSO).elementName);
            foreach (string piece in (character.inventory.hipsArmor.baseItem as ItemArmorSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.kneeArmor != null)
        {
            ApplyArmorPiece((character.inventory.kneeArmor.baseItem as ItemArmorSO).elementName);
            foreach (string piece in (character.inventory.kneeArmor.baseItem as ItemArmorSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.bootArmor != null)
        {
            ApplyArmorPiece((character.inventory.bootArmor.baseItem as ItemArmorSO).elementName);
            foreach (string piece in (character.inventory.bootArmor.baseItem as ItemArmorSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        // Attachments follow the same pattern but read their names from ItemAttachmentSO.
        if (character.inventory.attachBack != null)
        {
            ApplyArmorPiece((character.inventory.attachBack.baseItem as ItemAttachmentSO).elementName);
            foreach (string piece in (character.inventory.attachBack.baseItem as ItemAttachmentSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.attachLeft != null)
        {
            ApplyArmorPiece((character.inventory.attachLeft.baseItem as ItemAttachmentSO).elementName);
            foreach (string piece in (character.inventory.attachLeft.baseItem as ItemAttachmentSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }

        if (character.inventory.attachRight != null)
        {
            ApplyArmorPiece((character.inventory.attachRight.baseItem as ItemAttachmentSO).elementName);
            foreach (string piece in (character.inventory.attachRight.baseItem as ItemAttachmentSO).otherElementsNames)
            {
                ApplyArmorPiece(piece);
            }
        }
    }

    /// <summary>
    /// Relies on the caller's null check of playerVisual; names with no match are ignored.
    /// </summary>
    void ApplyArmorPiece(string piece)
    {
        var armor = playerVisual.transform.FindChildRecursive(piece);
        if (armor)
        {
            armor.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the head objects of every preset, not only the selected one, so a preset switch leaves
    /// no old head visible.
    /// </summary>
    void RemoveHead()
    {
        foreach (var list in heads)
        {
            foreach (var sublist in list.lists)
            {
                foreach (var obj in sublist.gameObjects)
                {
                    obj.SetActive(false);
                }
            }
        }
    }

    void RemoveHair()
    {
        foreach (var list in hairs)
        {
            foreach (var obj in list.gameObjects)
            {
                obj.SetActive(false);
            }
        }
    }

    public void ApplyScarColor()
    {
        Debug.Log("PlayerSkin :: ApplyScarColor");
        // The name must match a color property of the shader used by mat.
        mat.SetColor("_Color_Scar", selectedScarColor);
    }

    public void ApplyEyesColor()
    {
        mat.SetColor("_Color_Eyes", selectedEyesColor);
    }

    public void ApplyBodyArtColor()
    {
        mat.SetColor("_Color_BodyArt", selectedBodyArtColor);
    }

    public void ApplySkinColor()
    {
        mat.SetColor("_Color_Skin", selectedSkinColor);
    }   

    public void ApplyHairColor()
    {
        mat.SetColor("_Color_Hair", selectedHairColor);
    }

    public void ApplyGenre()
    {
        // Falls back to male_01 when no preset is chosen.
        if(selectedPreset == "")
        {
            selectedPreset = "male_01";
        }
        foreach (var preset in presets)
        {
            // The null-conditional calls let empty slots in a preset list pass without an
            // exception.
            foreach (var gameObject in preset.gameObjects)
            {
                Debug.Log("PlayerSkin :: ApplyGenre : Clearing " + gameObject?.name);
                gameObject?.SetActive(false);
            }
        }

        // A preset named selectedPreset is expected to exist; its objects are enabled after all
        // presets were cleared.
        var actualPreset = presets.FirstOrDefault(p => p.name == selectedPreset);
        Debug.Log("PlayerSkin :: ApplyGenre : Applying " + actualPreset.gameObjects.Count + " GameObjects from preset " + selectedPreset);
        foreach (var gameObject in actualPreset.gameObjects)
        {
            gameObject.SetActive(true);
        }
    }

    public void ApplyHair()
    {
        Debug.Log("PlayerSkin :: ApplyHair");
        // Hides every hair first, so only the selected hair stays on.
        RemoveHair();
        var hair = hairs.FirstOrDefault(p => p.name == selectedHair);
        foreach (var gameObject in hair.gameObjects)
        {
            gameObject.SetActive(true);
        }
    }

    public void ApplyHead()
    {
        Debug.Log("PlayerSkin :: ApplyHead");
        RemoveHead();
        var preset = heads.FirstOrDefault(p => p.name == selectedPreset);
        // With selectedPreset male_01, selectedHead is looked up only inside the male_01 group, so
        // head names are matched within that preset alone.
        var head = preset.lists.FirstOrDefault(p => p.name == selectedHead);
        foreach (var gameObject in head.gameObjects)
        {
            gameObject.SetActive(true);
        }
    }

    public void ApplyEyebrow()
    {
        Debug.Log("PlayerSkin :: ApplyEyebrow");
        // Clears every eyebrow of every preset inline, the same way RemoveHead clears heads.
        foreach (var preset in eyebrows)
        {
            foreach (var list in preset.lists)
            {
                foreach (var gameObject in list.gameObjects)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        var actualPreset = eyebrows.FirstOrDefault(p => p.name == selectedPreset); 
        var eyebrow = actualPreset.lists.FirstOrDefault(p => p.name == selectedEyebrow);
        foreach (var gameObject in eyebrow.gameObjects)
        {
            gameObject.SetActive(true);
        }
    }
}
