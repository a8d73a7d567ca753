// Host example: the NewGame scene (the character wizard: Step0 welcome, Step1 name, Step2 appearance, Step3 start, and the avatar).
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class NewGameScene
{
    // The colour palettes the scene's colour dropdowns hold (name, colour).
    static readonly (string, Color)[] SkinColors = { ("Pale", new Color(0.96f, 0.84f, 0.74f)), ("Tan", new Color(0.82f, 0.63f, 0.48f)), ("Brown", new Color(0.56f, 0.41f, 0.31f)), ("Dark", new Color(0.33f, 0.23f, 0.17f)) };
    /// <summary>
    /// Each array's order becomes its dropdown's option order, so option index 0 is the first pair;
    /// for hair that is Black.
    /// </summary>
    static readonly (string, Color)[] HairColors = { ("Black", Color.black), ("Brown", new Color(0.4f, 0.26f, 0.13f)), ("Blond", new Color(0.9f, 0.8f, 0.5f)), ("Red", new Color(0.7f, 0.2f, 0.1f)), ("Grey", Color.gray) };
    static readonly (string, Color)[] ScarColors = { ("Rose", new Color(0.8f, 0.55f, 0.5f)), ("Brown", new Color(0.42f, 0.32f, 0.28f)) };
    static readonly (string, Color)[] EyesColors = { ("Black", Color.black), ("Blue", new Color(0.2f, 0.4f, 0.8f)), ("Green", new Color(0.2f, 0.6f, 0.3f)), ("Brown", new Color(0.45f, 0.3f, 0.15f)) };
    static readonly (string, Color)[] BodyArtColors = { ("Pink", new Color(0.77f, 0.44f, 0.53f)), ("Blue", new Color(0.2f, 0.3f, 0.7f)), ("Black", Color.black) };

    /// <summary>
    /// Builds the avatar first with no parent, then a "Wizard" canvas with four step zones. Each
    /// zone gets a tab button and Previous/Next buttons, and the Wizard and each Step have their
    /// fields filled with these objects.
    /// </summary>
    public static void Build()
    {
        SceneKit.Add<EventSystem>("EventSystem");
        // This one avatar object is given to both Step2 and Step3 as playerSkin.
        var skin = AvatarBuilder.Build(null);
        var canvas = SceneKit.Canvas("Wizard").transform;
        var wizard = canvas.gameObject.AddComponent<Wizard>();
        var tabs = SceneKit.Obj("Tabs", canvas).transform;
        string[] titles = { "Welcome", "Name", "Appearance", "Start" };
        var zones = new List<GameObject>();
        var tabButtons = new List<Button>();
        var next = new List<Button>();
        var previous = new List<Button>();
        // Holds each step's component by index so that later lines can set its fields.
        var steps = new Step[4];
        for (var i = 0; i < 4; i++)
        {
            var zone = SceneKit.Obj("Step" + i, canvas).transform;
            zones.Add(zone.gameObject);
            tabButtons.Add(SceneKit.Button("Step" + i, tabs, titles[i]));
            // The cast on the last branch gives the nested conditional the common type Step: zone
            // 0 gets Step0, and so on up to Step3.
            steps[i] = i == 0 ? zone.gameObject.AddComponent<Step0>() : i == 1 ? zone.gameObject.AddComponent<Step1>()
                : i == 2 ? zone.gameObject.AddComponent<Step2>() : (Step)zone.gameObject.AddComponent<Step3>();
            SceneKit.Set(steps[i], "wizardStepButton", tabButtons[i]);
            if (i > 0)
            {
                // Step0 gets no Previous button, so previous has three entries for steps 1 to 3;
                // previous[k] belongs to step k + 1.
                previous.Add(SceneKit.Button("Previous", zone));
            }
            if (i < 3)
            {
                // Step3 gets no Next button, so next has three entries for steps 0 to 2, and
                // next[k] belongs to step k.
                next.Add(SceneKit.Button("Next", zone));
                // For i below 3, next gains one button per step up to i, so its last element has
                // index i.
                SceneKit.Set(steps[i], "nextStepButton", next[i]);
            }
        }
        // The field names must match Wizard's fields as written, capitals included.
        SceneKit.Set(wizard, "StepsZones", zones);
        SceneKit.Set(wizard, "StepsButtons", tabButtons);
        SceneKit.Set(wizard, "NextButtons", next);
        SceneKit.Set(wizard, "PreviousButtons", previous);

        SceneKit.Text("Title", zones[0].transform, "Create a new hero");
        SceneKit.Set(steps[0], "menuButton", SceneKit.Button("Menu", zones[0].transform, "Main menu"));

        var name = SceneKit.Input("Name", zones[1].transform);
        // The same input field is also given to Step3 below.
        SceneKit.Set(steps[1], "characterNameInputField", name);

        var step2 = zones[2].transform;
        foreach (var field in new[] { "genre", "head", "eyebrow", "hair" })
        {
            // Turns each field into a dropdown named with a capital first letter and a field named
            // with a "Select" suffix: "eyebrow" gives the dropdown "Eyebrow" and the field
            // "eyebrowSelect". These four dropdowns get no options here, unlike the palettes.
            SceneKit.Set(steps[2], field + "Select", SceneKit.Dropdown(char.ToUpper(field[0]) + field.Substring(1), step2));
        }
        // Each field gets the same "Select" suffix: "skinColor" fills "skinColorSelect" with the
        // "SkinColor" dropdown.
        Palette(steps[2], step2, "skinColor", "SkinColor", SkinColors);
        Palette(steps[2], step2, "hairColor", "HairColor", HairColors);
        Palette(steps[2], step2, "scarColor", "ScarColor", ScarColors);
        Palette(steps[2], step2, "eyesColor", "EyesColor", EyesColors);
        Palette(steps[2], step2, "bodyArtColor", "BodyArtColor", BodyArtColors);
        SceneKit.Set(steps[2], "playerSkin", skin);
        SceneKit.Set(steps[2], "randomButton", SceneKit.Button("Random", step2));

        SceneKit.Set(steps[3], "startButton", SceneKit.Button("Start", zones[3].transform, "Start the adventure"));
        SceneKit.Set(steps[3], "characterNameInputField", name);
        SceneKit.Set(steps[3], "playerSkin", skin);
    }

    /// <summary>
    /// Creates the dropdown under parent, fills it from the palette, and stores it in the step's
    /// field named field + "Select".
    /// </summary>
    static void Palette(Step step, Transform parent, string field, string name, (string, Color)[] colors)
    {
        var dropdown = SceneKit.Dropdown(name, parent);
        // Replaces the whole options list, so any options the dropdown was created with are
        // dropped. Each option has the colour's name as text, no image, and the colour itself.
        dropdown.options = colors.Select(c => new TMP_Dropdown.OptionData(c.Item1, null, c.Item2)).ToList();
        SceneKit.Set(step, field + "Select", dropdown);
    }
}
