// Jobs 1-9: accounts, main menu and the new character wizard, typed through the host's scenes.
using System.Linq;
using ElriTro.CloudSave;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Entry points at the instantiated character card under the list; its name and id texts are
    /// what the selector tests read.
    /// </summary>
    const string In = "Menu/User/SignIn/", Up = "Menu/User/SignUp/", Chars = "Menu/Characters/", Entry = Chars + "List/Character(Clone)/";

    static string Text(string path) => TestKit.Find<TMP_Text>(path).text;

    /// <summary>
    /// Resolve gives null for an unknown path, so a missing object counts as inactive;
    /// activeInHierarchy also makes an object under a hidden parent count as inactive.
    /// </summary>
    static bool Active(string path) => Host.Resolve(path) != null && Host.Resolve(path).activeInHierarchy;

    /// <summary>A character as the wizard makes it.</summary>
    public static Character Hero(string name, int level = 0, string preset = "male_01")
    {
        // Level is stored from zero but listed one higher: Hero("Brom", 4) shows as "Brom (lvl
        // 5)", and the default level 0 shows as "lvl 1".
        var hero = new Character { Name = name, Level = level, selectedPreset = preset, selectedHead = "head_02", selectedEyebrow = "eyebrow_01", selectedHair = "hair_long" };
        hero.inventory.mainHandWeapon = new BoughtItem(ItemDatabase.GetItemById("sword_01"));
        hero.inventory.chestArmor = new BoughtItem(ItemDatabase.GetItemById("Chest_00"));
        return hero;
    }

    /// <summary>An account holding these characters in the cloud, then a new run at the MainMenu.</summary>
    static Host Account(string user, params Character[] heroes)
    {
        // Signs up with password "pw", the same default SignIn uses, and saves the characters
        // while this new account is signed in, so they end up in its cloud data.
        TestKit.NewHost();
        GameStatus.cloudSave.SignUp(user, "pw");
        GameStatus.characterList = heroes.ToList();
        GameStatus.SaveCharactersToCloud();
        return NewRun();
    }

    /// <summary>A new host run on the same cloud folder.</summary>
    static Host NewRun()
    {
        // Everything held in memory is dropped here (engine state, the CloudSave object, the
        // character list, registered scenes), so a later sign-in can only see what was saved to
        // the cloud; the second-run checks in Jobs 1, 4 and 9 depend on this.
        Engine.Reset();
        GameStatus.cloudSave = new CloudSave();
        GameStatus.characterList = new();
        Host.RegisterScenes();
        var host = new Host(System.IO.TextWriter.Null);
        host.Run("load MainMenu");
        return host;
    }

    static void SignIn(Host host, string user, string password = "pw")
    {
        // Fills both sign-in fields and then clicks Connect; the click must come last, because the
        // fields are read when Connect is pressed.
        host.Run($"type {In}Username {user}", $"type {In}Password {password}", $"click {In}Connect");
    }

    [Fact]
    public void Job1_SignUpAnswersAndSignsIn_TakenNameGetsCloudError()
    {
        var host = TestKit.NewHost("MainMenu");
        host.Run($"click {In}ToSignUp", $"type {Up}Username ann", $"type {Up}Password pw", $"type {Up}Verify pw", $"click {Up}Register");
        Assert.Equal("Signed up !", Text("Menu/User/Messages"));
        Assert.False(Active("Menu/User"));
        Assert.Equal("ann", Text("Menu/Main/Account"));

        host = NewRun();
        // A second run with the same name but a different password must still be refused, so the
        // name alone decides; the Register button stays active for another try.
        host.Run($"click {In}ToSignUp", $"type {Up}Username ann", $"type {Up}Password x", $"type {Up}Verify x", $"click {Up}Register");
        Assert.Equal("Username already taken", Text("Menu/User/Errors"));
        Assert.True(Active(Up + "Register"));
    }

    [Theory]
    [InlineData("SignIn", "", "pw", "", "Please enter a username")]
    [InlineData("SignIn", "ann", "", "", "Please enter a password")]
    [InlineData("SignIn", "ann", "bad", "", "Wrong password")]
    [InlineData("SignUp", "", "pw", "pw", "Please enter a username")]
    [InlineData("SignUp", "bob", "", "", "Please enter a password")]
    [InlineData("SignUp", "bob", "pw", "Pw", "Passwords don't match")]
    public void UserUIRejectsInput(string panel, string user, string password, string verify, string message)
    {
        var host = Account("ann");
        var path = "Menu/User/" + panel + "/";
        // "wait 0" only keeps the command list the same shape for the sign-in panel, which has no
        // ToSignUp click and no Verify field; the "bad" row fails because Account created ann with
        // "pw", and "Pw" against "pw" shows the compare is case-sensitive.
        host.Run(panel == "SignUp" ? $"click {In}ToSignUp" : "wait 0", $"type {path}Username {user}", $"type {path}Password {password}");
        host.Run(panel == "SignUp" ? $"type {path}Verify {verify}" : "wait 0", $"click {path}" + (panel == "SignUp" ? "Register" : "Connect"));
        Assert.Equal(message, Text("Menu/User/Errors"));
        Assert.Equal("", Text("Menu/User/Messages"));
        Assert.False(GameStatus.cloudSave.isSignedIn);
        // The error text must still be gone after 10.1 seconds of waiting, so it has to clear
        // within ten seconds of being shown.
        host.Run("wait 10.1");
        Assert.Equal("", Text("Menu/User/Errors"));
    }

    [Fact]
    public void Job2_ReturnSignsInAndShowsTheAccountsCharacters_TabMovesOn()
    {
        var host = Account("ann", Hero("Ayla"));
        Assert.True(Active(In + "Username"));
        // Tab must move the selection from the username field to the password field.
        host.Run($"type {In}Username ann", "key Tab");
        Assert.Equal(Host.Resolve(In + "Password"), UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        // Return in the password field must sign in just as clicking Connect does.
        host.Run($"type {In}Password pw", "key Return");
        Assert.Equal("ann", Text("Menu/Main/Account"));
        Assert.False(Active("Menu/User"));
        Assert.True(Active(Chars + "Continue"));
        Assert.Equal("Ayla (lvl 1)", Text(Entry + "name"));
    }

    [Fact]
    public void Job3_SelectorWrapsBothWaysAndAppliesTheSkin()
    {
        var host = Account("ann", Hero("Ayla", 0, "female_01"), Hero("Brom", 4));
        SignIn(host, "ann");
        // After sign-in the card shows the last character in the list (Brom, index 1), and Next
        // wraps from there to index 0.
        Assert.Equal("Brom (lvl 5)", Text(Entry + "name"));
        host.Run($"click {Chars}Next");
        Assert.Equal("Ayla (lvl 1)", Text(Entry + "name"));
        Assert.Equal(GameStatus.characterList[0].Id, Text(Entry + "id"));
        var skin = TestKit.Find<PlayerSkin>(Entry + "Avatar");
        // The wizard's preset, head and hair choices have to reach the card's PlayerSkin, and only
        // the female_01 visual may be active.
        Assert.Equal(("female_01", "head_02", "hair_long"), (skin.selectedPreset, skin.selectedHead, skin.selectedHair));
        Assert.True(Active(Entry + "Avatar/Visual/female_01/head_02") && !Active(Entry + "Avatar/Visual/male_01"));
        host.Run($"click {Chars}Previous");
        Assert.Equal("Brom (lvl 5)", Text(Entry + "name"));
    }

    [Fact]
    public void Job4_DeleteRemovesFromScreenListAndCloud()
    {
        var host = Account("ann", Hero("Ayla"), Hero("Brom"), Hero("Cora"));
        SignIn(host, "ann");
        // Cora, the last character, is shown first; Next wraps to Ayla, so Delete removes index 0
        // and the card moves on to Cora.
        host.Run($"click {Chars}Next", $"click {Chars}Delete");
        Assert.Equal(new[] { "Brom", "Cora" }, GameStatus.characterList.Select(c => c.Name));
        Assert.Equal("Cora (lvl 1)", Text(Entry + "name"));
        // One child of the List is not counted as a character entry, hence the minus one; two
        // entries remain here.
        Assert.Equal(2, Host.Resolve(Chars + "List").transform.childCount - 1);
        // Two more deletes empty the list, and with no character left Continue must be hidden.
        host.Run($"click {Chars}Delete", $"click {Chars}Delete");
        Assert.False(Active(Chars + "Continue"));

        // A fresh run finds the list empty, so each delete was also saved to the cloud.
        host = NewRun();
        SignIn(host, "ann");
        Assert.Empty(GameStatus.characterList);
        Assert.False(Active(Chars + "Continue"));
    }

    [Fact]
    public void Job5_ContinuePlaysTheShownCharacterAfterOneSecondOfLoading()
    {
        var host = Account("ann", Hero("Ayla"), Hero("Brom"));
        SignIn(host, "ann");
        // playerCharacter is set as soon as Continue is clicked, but the scene is still Loading at
        // 0.9 seconds and must be Crossroads by 1.2; the switch falls between the two.
        host.Run($"click {Chars}Next", $"click {Chars}Continue", "wait 0.9");
        Assert.Equal("Ayla", GameStatus.playerCharacter.Name);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        host.Run("wait 0.3");
        Assert.Equal("Crossroads", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job6_QuitSettingsAndCloudIndicators()
    {
        var host = Account("ann", Hero("Ayla"));
        var shown = new System.Collections.Generic.List<string>();
        // Each handler records whether its indicator is visible at the moment the event fires;
        // sign-in must raise exactly one load, and the delete exactly one save, in that order.
        GameStatus.cloudSave.onLoadingStart += (s, e) => shown.Add("load " + Active("Menu/LoadIndicator"));
        GameStatus.cloudSave.onSavingStart += (s, e) => shown.Add("save " + Active("Menu/SaveIndicator"));
        SignIn(host, "ann");
        host.Run($"click {Chars}Delete");
        Assert.Equal(new[] { "load True", "save True" }, shown);
        Assert.False(Active("Menu/LoadIndicator") || Active("Menu/SaveIndicator"));

        // Settings is loaded alongside the menu, while MainMenu stays the active scene.
        host.Run("click Menu/Main/Settings");
        Assert.True(SceneManager.GetSceneByName("Settings").isLoaded);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Quit is run through Execute so that its false result can be checked, together with the
        // quit request on Application.
        Assert.False(host.Execute("click Menu/Main/Quit"));
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void Job7_WizardStepsTabsAndMenu()
    {
        var host = TestKit.NewHost("NewGame");
        host.Run("click Wizard/Step0/Next");
        Assert.True(Active("Wizard/Step1") && !Active("Wizard/Step0") && Active("Wizard/Tabs/Step1"));
        // Next on the name step stays hidden until a name is typed, and it must still be shown
        // after going forward and then back with Previous.
        Assert.False(Active("Wizard/Step1/Next"));
        host.Run("type Wizard/Step1/Name Ayla");
        host.Run("click Wizard/Step1/Next", "click Wizard/Step2/Previous");
        Assert.True(Active("Wizard/Step1/Next"));
        host.Run("click Wizard/Tabs/Step2");
        Assert.True(Active("Wizard/Step2"));
        // The tabs jump straight to a step; Menu then needs about a second before MainMenu becomes
        // the active scene.
        host.Run("click Wizard/Tabs/Step0", "click Wizard/Step0/Menu", "wait 1.2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job8_AppearanceDropdownsDriveTheSkin()
    {
        var host = TestKit.NewHost("NewGame");
        var skin = TestKit.Find<PlayerSkin>("Avatar");
        // The skin's material is read through its field named mat, so the color checks below can
        // compare the shader colors.
        var mat = (Material)SceneKit.Get(skin, "mat");
        // Eyebrow is chosen before Genre, and the genre change puts the eyebrow back to
        // eyebrow_01; Job9 does it the other way round, and index 1 gives eyebrow_02 there.
        host.Run("click Wizard/Step0/Next", "type Wizard/Step1/Name Ayla", "click Wizard/Step1/Next", "choose Wizard/Step2/Eyebrow 1", "choose Wizard/Step2/Genre 1");
        Assert.True(skin.selectedEyebrow == "eyebrow_01" && Active("Avatar/Visual/female_01/eyebrow_01"));
        // Switching to the female genre refills the head list with that preset's three heads and
        // shows the first one.
        var head = TestKit.Find<TMP_Dropdown>("Wizard/Step2/Head");
        Assert.Equal(new[] { "head_01", "head_02", "head_03" }, head.options.Select(o => o.text));
        Assert.True(Active("Avatar/Visual/female_01/head_01") && !Active("Avatar/Visual/male_01"));
        // Dropdown values are zero-based indices into the options: Head 2 gives head_03, and the
        // HairColor option at index 3 supplies the color that both the skin and the _Color_Hair
        // property must hold.
        host.Run("choose Wizard/Step2/Head 2", "choose Wizard/Step2/Hair 3", "choose Wizard/Step2/HairColor 3");
        Assert.True(Active("Avatar/Visual/female_01/head_03") && Active("Avatar/Visual/hair_braid") && !Active("Avatar/Visual/hair_short"));
        var red = TestKit.Find<TMP_Dropdown>("Wizard/Step2/HairColor").options[3].color;
        Assert.Equal(red, skin.selectedHairColor);
        Assert.Equal(red, mat.GetColor("_Color_Hair"));

        // Seeding makes the Random button repeatable; the checks only compare each dropdown's
        // chosen option with the skin and the material, not with fixed values.
        Random.InitState(7);
        host.Run("click Wizard/Step2/Random");
        var names = new[] { "Genre", "Head", "Eyebrow", "Hair", "SkinColor", "HairColor", "ScarColor", "EyesColor", "BodyArtColor" };
        var values = names.Select(n => TestKit.Find<TMP_Dropdown>("Wizard/Step2/" + n).value).ToArray();
        Assert.Equal(TestKit.Find<TMP_Dropdown>("Wizard/Step2/Head").options[values[1]].text, skin.selectedHead);
        Assert.Equal(TestKit.Find<TMP_Dropdown>("Wizard/Step2/SkinColor").options[values[4]].color, mat.GetColor("_Color_Skin"));
    }

    [Fact]
    public void Job9_StartCreatesSavesAndEntersTheHub_NextRunShowsIt()
    {
        var host = Account("ann");
        SignIn(host, "ann");
        // The waits of 1.2 seconds cover scene loading, first into the wizard and later from Start
        // into Crossroads.
        host.Run("click Menu/Main/NewGame", "wait 1.2", "click Wizard/Step0/Next", "type Wizard/Step1/Name Brom", "click Wizard/Step1/Next",
            "choose Wizard/Step2/Genre 1", "choose Wizard/Step2/Eyebrow 1", "click Wizard/Step2/Next", "click Wizard/Step3/Start");
        var hero = GameStatus.playerCharacter;
        Assert.Equal(("Brom", "female_01", "eyebrow_02"), (hero.Name, hero.selectedPreset, hero.selectedEyebrow));
        var inv = hero.inventory;
        Assert.Equal(new[] { "sword_01", "Chest_00", "Hips_01", "Boots_01" }, new[] { inv.mainHandWeapon, inv.chestArmor, inv.hipsArmor, inv.bootArmor }.Select(i => i.baseItem.id));
        // Start must add the very same Character object to the list as the single entry, not a
        // copy.
        Assert.Same(hero, GameStatus.characterList.Single());
        host.Run("wait 1.2");
        Assert.Equal("Crossroads", SceneManager.GetActiveScene().name);

        // A new run reading the cloud shows that Start saved the character, its four starting
        // items included.
        host = NewRun();
        SignIn(host, "ann");
        Assert.Equal("Brom (lvl 1)", Text(Entry + "name"));
        Assert.Equal("Boots_01", GameStatus.characterList.Single().inventory.bootArmor.baseItem.id);
    }
}
