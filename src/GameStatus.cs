/*
 * Keeps program-wide static state: the character list, the current player character, and the
 * reward counters and flags that Character's gain and boss methods update. Saving wraps the live
 * list in CharListWrapper under the "characters" key. Loading awaits the same key and replaces
 * characterList only when a wrapper comes back.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using ElriTro.CloudSave;

public static class GameStatus
{
    public static CloudSave cloudSave = new CloudSave();
    public static List<Character> characterList = new();
    public static Character playerCharacter = new();
    public static bool hasLevelUp = false;
    public static int hasGainExp = 0;
    public static int hasGainGold = 0;
    public static bool hasKilledBoss = false;

    public static void SaveCharactersToCloud()
    {
        CharListWrapper wrapper = new CharListWrapper();
        wrapper.characters = characterList;

        cloudSave.SaveObject("characters", wrapper);
    }

    public async static Task LoadCharactersFromCloudAsync()
    {
        CharListWrapper charListWrapper = await cloudSave.Load<CharListWrapper>("characters");
        if (charListWrapper != null)
        {
            Debug.Log(charListWrapper.characters.Count.ToString() + " characters loaded !");
            characterList = charListWrapper.characters;
        }
    }
}
