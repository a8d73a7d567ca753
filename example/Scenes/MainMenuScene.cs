// Host example: the MainMenu scene (accounts screen, main menu, character selector with its avatar template).
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MainMenuScene
{
    /// <summary>
    /// Creates an EventSystem so the UI can take input, then a "Menu" canvas that carries
    /// MainMenuUI and TabNavigation, and fills their fields with objects built under that canvas.
    /// </summary>
    public static void Build()
    {
        SceneKit.Add<EventSystem>("EventSystem");
        var menu = SceneKit.Canvas("Menu").transform;
        var ui = menu.gameObject.AddComponent<MainMenuUI>();
        // TabNavigation's userUI and mainMenuUI fields are filled only at the end of Build, after
        // both components have had their own fields set.
        var tabs = menu.gameObject.AddComponent<TabNavigation>();

        // Account screen: sign in and sign up panels, messages, quit.
        var user = SceneKit.Obj("User", menu);
        var userUI = user.AddComponent<UserUI>();
        var signIn = SceneKit.Obj("SignIn", user).transform;
        var signUp = SceneKit.Obj("SignUp", user).transform;
        // Field names are passed as strings, so each must match a field of UserUI exactly,
        // capitals included; the compiler cannot catch a renamed field here.
        Set(userUI, ("signInUI", signIn.gameObject), ("signUpUI", signUp.gameObject),
            ("signInUsernameInputField", SceneKit.Input("Username", signIn)),
            ("signInPasswordInputField", SceneKit.Input("Password", signIn)),
            ("connectButton", SceneKit.Button("Connect", signIn)),
            ("switchToSignUpButton", SceneKit.Button("ToSignUp", signIn, "Create an account")),
            ("signUpUsernameInputField", SceneKit.Input("Username", signUp)),
            ("signUpPasswordInputField", SceneKit.Input("Password", signUp)),
            ("signUpPasswordVerifyInputField", SceneKit.Input("Verify", signUp)),
            ("registerButton", SceneKit.Button("Register", signUp)),
            ("switchToSignInButton", SceneKit.Button("ToSignIn", signUp, "I have an account")),
            ("messages", SceneKit.Text("Messages", user.transform)),
            ("errorMessages", SceneKit.Text("Errors", user.transform)),
            ("quitButton", SceneKit.Button("Quit", user.transform)));
        // Tab order of each panel, top to bottom, as the layout places them.
        Chain(signIn, "Username", "Password", "Connect");
        // Chain leaves the last control of each list (Connect, Register) untouched, so its
        // navigation keeps the settings it was created with.
        Chain(signUp, "Username", "Password", "Verify", "Register");

        // Main menu, account name and cloud indicators.
        var main = SceneKit.Obj("Main", menu).transform;
        // The quitButton here sits under Main and is a different button from UserUI's quitButton
        // under User. The userUI entry gets the User object itself, not the UserUI component added
        // to it. The save and load indicators are parented to the canvas rather than to Main, so
        // hiding Main does not hide them.
        Set(ui, ("mainMenu", main.gameObject), ("username", SceneKit.Text("Account", main)),
            ("newGameButton", SceneKit.Button("NewGame", main, "New game")),
            ("settingsButton", SceneKit.Button("Settings", main)),
            ("quitButton", SceneKit.Button("Quit", main)),
            ("saveIndicator", SceneKit.Text("SaveIndicator", menu, "Saving ...").gameObject),
            ("loadIndicator", SceneKit.Text("LoadIndicator", menu, "Loading ...").gameObject),
            ("userUI", user));

        // Character selector: one entry shown at a time, cloned from the template.
        var characters = SceneKit.Obj("Characters", menu).transform;
        var list = SceneKit.Obj("List", characters).transform;
        var template = SceneKit.Obj("Character", list).transform;
        SceneKit.Text("name", template);
        SceneKit.Text("id", template);
        // AvatarBuilder.Build gets the template as parent here, whereas NewGameScene passes null.
        AvatarBuilder.Build(template);
        Set(ui, ("charSelectorUI", characters.gameObject), ("charListZone", list.gameObject), ("charTemplate", template.gameObject),
            ("previousButton", SceneKit.Button("Previous", characters, "<")),
            ("nextButton", SceneKit.Button("Next", characters, ">")),
            ("deleteButton", SceneKit.Button("Delete", characters)),
            ("continueButton", SceneKit.Button("Continue", characters)));

        Set(tabs, ("userUI", userUI), ("mainMenuUI", ui));
    }

    /// <summary>
    /// Applies each (field, value) pair in order through SceneKit.Set; with no pairs nothing
    /// happens.
    /// </summary>
    static void Set(Component target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            SceneKit.Set(target, field, value);
        }
    }

    /// <summary>Explicit down navigation through the named selectables of a panel.</summary>
    static void Chain(Transform panel, params string[] names)
    {
        // Links each name to the one after it, so n names give n - 1 links: Username to Password
        // and Password to Connect is two links. With fewer than two names the loop does not run.
        for (var i = 0; i + 1 < names.Length; i++)
        {
            // Find is scoped to this panel, so SignIn and SignUp can both hold children named
            // Username and Password. Each name must be a child of the panel holding a Selectable;
            // otherwise Find returns null and GetComponent throws.
            var from = panel.Find(names[i]).GetComponent<Selectable>();
            // Navigation is a struct, so a copy is edited and then assigned back; setting
            // from.navigation.mode directly would not compile.
            var navigation = from.navigation;
            // In Explicit mode only the links set on the struct count. Up, left and right keep the
            // values copied from the control, so a step back up is not added here.
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnDown = panel.Find(names[i + 1]).GetComponent<Selectable>();
            from.navigation = navigation;
        }
    }
}
