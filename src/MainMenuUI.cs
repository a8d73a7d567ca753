/*
 * Drives the main menu by wiring the buttons, showing the save and load indicators while the
 * shared cloudSave reports work, and turning GameStatus.characterList into a carousel of
 * instantiated character entries. If the player is already signed in, the list is built at once;
 * otherwise cloudSave.Init is called, and onSignedInAsync loads the characters from the cloud
 * before building it. The carousel keeps a 1-based position in actualChar, which continueGame and
 * deleteChar use to index both the UI entries and GameStatus.characterList.
 */
using System.Collections.Generic;
using TMPro;
using ElriTro.Authentication;
using ElriTro.CloudSave;
using ElriTro.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour
{

    [Header("General")]

    [SerializeField] private GameObject mainMenu;
    
    [SerializeField] private Button newGameButton;

    [SerializeField] private Button settingsButton;

    [SerializeField] private Button quitButton;

    [SerializeField] private TextMeshProUGUI username;

    [SerializeField] private GameObject saveIndicator;
 
    [SerializeField] private GameObject loadIndicator;

    [Header("Characters")]

    [SerializeField] private Button previousButton;

    [SerializeField] private Button nextButton;

    [SerializeField] private Button deleteButton;

    [SerializeField] private Button continueButton;

    [SerializeField] private GameObject charListZone;

    [SerializeField] private GameObject charTemplate;

    [Header("Zones")]

    [SerializeField] private GameObject userUI;

    [SerializeField] public GameObject charSelectorUI;

    /// <summary>
    /// UI entries in the order they were created; deleteChar and continueGame use the same index
    /// here and in GameStatus.characterList, so both lists must stay aligned.
    /// </summary>
    List<charEntry> characterList = new List<charEntry>();
    /// <summary>
    /// Count of created entries; updateCharacterList shows the selector only while it is above
    /// zero.
    /// </summary>
    int loadedChars = 0;
    /// <summary>
    /// 1-based position of the shown entry, or 0 when none is shown; for example, with three
    /// characters it ranges from 1 to 3.
    /// </summary>
    int actualChar = 0;

    public static MainMenuUI Instance;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        charTemplate.SetActive(false);
        mainMenu.SetActive(false);
        hideCharUI();
       
        hideSaveIndicator();
        hideLoadIndicator();

        quitButton.onClick.AddListener(exit);
        newGameButton.onClick.AddListener(newGame);
        settingsButton.onClick.AddListener(settings);

        nextButton.onClick.AddListener(nextChar);
        previousButton.onClick.AddListener(prevChar);

        deleteButton.onClick.AddListener(deleteChar);
        continueButton.onClick.AddListener(continueGame);

        // Handlers are attached before the sign-in check below, so a sign-in raised by Init
        // reaches onSignedInAsync.
        GameStatus.cloudSave.onSignedIn += onSignedInAsync;

        GameStatus.cloudSave.onSavingStart += onSavingStart;
        GameStatus.cloudSave.onSavingEnd += onSavingEnd;

        GameStatus.cloudSave.onLoadingStart += onLoadingStart;
        GameStatus.cloudSave.onLoadingEnd += onLoadingEnd;

        if (GameStatus.cloudSave.isSignedIn)
        {
            displayAccountName(GameStatus.cloudSave.connectedUsername);
            updateCharacterList();
            hideUserUI();
        }
        else
        {
            displayAccountName("");
            GameStatus.cloudSave.Init();
        }
    }

    /// <summary>
    /// Detaches the handlers added in Start so the cloudSave object stops calling into this menu
    /// once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        GameStatus.cloudSave.onSignedIn -= onSignedInAsync;
        GameStatus.cloudSave.onSavingStart -= onSavingStart;
        GameStatus.cloudSave.onSavingEnd -= onSavingEnd;
        GameStatus.cloudSave.onLoadingStart -= onLoadingStart;
        GameStatus.cloudSave.onLoadingEnd -= onLoadingEnd;
    }

    private void settings()
    {
        Loader.LoadAdditive(Loader.Scene.Settings);
    }

    public void continueGame()
    {
        // Converts the 1-based position to a list index, so a character must be shown, with
        // actualChar at least 1.
        GameStatus.playerCharacter = GameStatus.characterList[actualChar - 1];
        Loader.Load(Loader.Scene.Crossroads);
    }

    void hideUserUI()
    {
        userUI.gameObject.SetActive(false);
        mainMenu.SetActive(true);
    }

    private void deleteChar()
    {
        // Removes the shown entry from the scene, from both lists and from the cloud save. With
        // three characters and actualChar 2, index 1 goes and the previous character becomes the
        // shown one; with actualChar 1 it drops to 0, and updateCharacterList then picks the last
        // entry, or hides the selector if none remain.
        Destroy(characterList[actualChar - 1].transform.gameObject);
        characterList.RemoveAt(actualChar - 1);
        GameStatus.characterList.RemoveAt(actualChar - 1);
        GameStatus.SaveCharactersToCloud();
        actualChar--;
        loadedChars--;
        updateCharacterList();
    }

    private void onLoadingEnd(object sender, System.EventArgs e)
    {
        hideLoadIndicator();
    }

    private void onLoadingStart(object sender, System.EventArgs e)
    {
        showLoadIndicator();
    }

    void showLoadIndicator()
    {
        loadIndicator.SetActive(true);
    }

    void hideLoadIndicator()
    {
        loadIndicator.SetActive(false);
    }

    private void onSavingEnd(object sender, System.EventArgs e)
    {
        hideSaveIndicator();
    }

    private void onSavingStart(object sender, System.EventArgs e)
    {
        showSaveIndicator();
    }

    void hideSaveIndicator()
    {
        // Skipped when the indicator reference is unassigned or its object was destroyed.
        if(saveIndicator)
            saveIndicator.SetActive(false);
    }

    void showSaveIndicator()
    {
        if (saveIndicator)
            saveIndicator.SetActive(true);
    }

    private void prevChar()
    {
        // Wraps around: with three characters, stepping back from 1 lands on 3.
        actualChar--;
        if (actualChar < 1)
        {
            actualChar = characterList.Count;
        }
        updateCharacterList();
    }

    private void nextChar()
    {
        // Stepping past the last entry wraps back to 1.
        actualChar++;
        if (actualChar > characterList.Count)
        {
            actualChar = 1;
        }
        updateCharacterList();
    }

    private void newGame()
    {
        Loader.Load(Loader.Scene.NewGame);
    }

    public void exit()
    {
        Debug.Log("Exiting application");
        Application.Quit();
    }

    private async void onSignedInAsync(object sender, CloudSave.OnSignedInEventArgs e)
    {
        // Waits for the cloud load to finish before closing the sign-in panel and rebuilding the
        // list, so the loaded characters are present.
        await GameStatus.LoadCharactersFromCloudAsync();
        closeUserUI();
        displayAccountName(e.username);
        updateCharacterList();
    }

    private void updateCharacterList()
    {
        // Adds an entry for each character whose Id has no entry yet; existing entries are kept,
        // so repeated calls do not duplicate them.
        foreach (var character in GameStatus.characterList)
        {
            var found = false;
            foreach (var entry in characterList)
            {
                if(entry.character.Id == character.Id)
                {
                    found = true; 
                    break;
                }
            }
            if(!found)
            {
                createCharacterEntry(character);
                loadedChars++;
            }
        }
        if (loadedChars > 0)
        {
            showCharUI();
            // Nothing was selected yet, so the last entry is shown first.
            if (actualChar == 0)
            {
                actualChar = characterList.Count;
            }

            foreach (var entry in characterList)
            {
                entry.transform.gameObject.SetActive(false);
            }

            characterList[actualChar - 1].transform.gameObject.SetActive(true);
            // Applies the appearance again now that the entry is active.
            characterList[actualChar - 1].transform.GetComponentInChildren<PlayerSkin>().ApplyFromCharacter(characterList[actualChar - 1].character);
        }
        else
        {
            actualChar = 0;
            hideCharUI();
        }
    }

    void createCharacterEntry(Character character)
    {
        Transform charac = Instantiate(charTemplate.transform, charListZone.transform);

        // The shown level is one higher than the stored one: Level 0 reads as lvl 1.
        charac.Find("name").GetComponent<TextMeshProUGUI>().text = $"{character.Name} (lvl {character.Level + 1})";
        charac.Find("id").GetComponent<TextMeshProUGUI>().text = character.Id;
        // Passing true finds PlayerSkin even though the clone of the inactive template starts
        // inactive.
        charac.GetComponentInChildren<PlayerSkin>(true).ApplyFromCharacter(character);

        characterList.Add(new charEntry { transform = charac, character = character });
    }

    void displayAccountName(string name)
    {
        username.text = name;
    }

    internal void closeUserUI()
    {
        userUI.gameObject.SetActive(false);
        mainMenu.SetActive(true);
    }

    internal void hideCharUI()
    {
        charSelectorUI.SetActive(false);
    }

    internal void showCharUI()
    {
        charSelectorUI.SetActive(true);
    }

    /// <summary>
    /// Links an instantiated entry to the character it displays, so Ids can be compared and the
    /// skin reapplied.
    /// </summary>
    class charEntry
    {
        public Transform transform;
        public Character character;
    }
}
