// Host example: reads typed commands (one a line), plays the engine's part and prints what the scenes show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for a text-driven run: each command line is executed, then frames are
/// stepped so the scenes react before the next line is read.
/// </summary>
public class Host
{
    /// <summary>What each input action does in the loaded scene; scene builders fill it, a single scene load clears it.</summary>
    public static readonly Dictionary<string, Action> Actions = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    readonly TextWriter output;

    public Host(TextWriter output = null)
    {
        this.output = output ?? Console.Out;
    }

    public static int Main(string[] args)
    {
        RegisterScenes();
        var host = new Host();
        // With piped input the command is echoed before its output, so the transcript reads as
        // command and result.
        var echo = Console.IsInputRedirected;
        // MainMenu is loaded before any input is read; if that load already asks to quit, no line
        // is read at all.
        if (!host.Execute("load MainMenu"))
        {
            return 0;
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (echo && line.Trim() != "")
            {
                Console.WriteLine("> " + line);
            }
            if (!host.Execute(line))
            {
                break;
            }
        }
        return 0;
    }

    public static void RegisterScenes()
    {
        Register("MainMenu", MainMenuScene.Build);
        Register("Loading", LoadingScene.Build);
        Register("NewGame", NewGameScene.Build);
        // Settings and LockpickingMinigame load additively, so the actions of the scene beneath
        // them stay available.
        Register("Settings", SettingsScene.Build, true);
        Register("Crossroads", CrossroadsScene.Build);
        Register("Dungeon", DungeonScene.Build);
        Register("LockpickingMinigame", LockpickingScene.Build, true);
        Register("Screenshots", ScreenshotScene.Build);
        // Weapon prefabs are registered once here, not on each Crossroads load, so a weapon keeps
        // the same prefab across reloads.
        CrossroadsScene.RegisterPrefabs();
        DungeonPrefabs.Register();
    }

    static void Register(string name, Action build, bool additive = false)
    {
        SceneManager.RegisterScene(name, () =>
        {
            // Clearing happens before the builder runs, so a single scene's actions replace the
            // previous scene's actions rather than adding to them.
            if (!additive)
            {
                Actions.Clear();
            }
            build();
        });
    }

    /// <summary>Runs one command line; false once the game asked to quit.</summary>
    public bool Execute(string line)
    {
        line = line.Trim();
        // Blank lines and "#" comment lines run nothing but still report whether the game has
        // asked to quit.
        if (line == "" || line.StartsWith("#"))
        {
            return !Application.QuitRequested;
        }
        var space = line.IndexOf(' ');
        // Only the command word is lowercased; paths and text in the rest keep their case.
        var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
        var rest = space < 0 ? "" : line.Substring(space + 1);
        try
        {
            if (command == "quit")
            {
                return false;
            }
            if (!Run(command, rest))
            {
                Error("unknown command '" + command + "' (load, click, type, choose, key, mouse, press, move, send, wait, show, quit)");
            }
        }
        catch (HostError e)
        {
            Error(e.Message);
        }
        catch (Exception e)
        {
            Error(e.GetType().Name + ": " + e.Message);
        }
        // A quit asked by the game itself, such as from an Exit button, also ends the loop.
        return !Application.QuitRequested;
    }

    bool Run(string command, string rest)
    {
        var args = Tokens(rest);
        switch (command)
        {
            case "load":
                Need(args, 1, "load SCENE");
                SceneManager.LoadScene(args[0]);
                // One frame here plus the two after the switch gives a freshly loaded scene three
                // frames.
                Engine.Frame();
                break;
            case "click":
                Click(Active(args, "click PATH"));
                break;
            case "type":
                // The text comes from the raw line, not from the tokens, so its spaces survive.
                Type(Active(args, "type PATH TEXT"), TextAfterPath(rest));
                break;
            case "choose":
                Need(args, 2, "choose PATH N");
                Component<TMP_Dropdown>(Active(args, "choose PATH N"), "dropdown").value = int.Parse(args[1], Inv);
                break;
            case "key":
                Key(args);
                // key and wait step their own frames, so they skip the two trailing frames.
                return true;
            case "mouse":
                Need(args, 2, "mouse AXIS VALUE");
                // The axis is everything before the last space, so a two-word axis needs no
                // quotes. For example, "mouse Mouse X 0.5" sets "Mouse X" to 0.5.
                var axis = rest.Substring(0, rest.LastIndexOf(' ')).Trim().Trim('"');
                Input.SetAxis(axis, float.Parse(args[args.Count - 1], Inv));
                break;
            case "press":
                Need(args, 1, "press ACTION");
                // Action names match without regard to case, as the dictionary was built.
                if (!Actions.TryGetValue(args[0], out var action))
                {
                    throw new HostError("no action '" + args[0] + "' here (actions now: " + (Actions.Count == 0 ? "none" : string.Join(", ", Actions.Keys)) + ")");
                }
                action();
                break;
            case "move":
                Move(args);
                break;
            case "send":
                Send(args);
                break;
            case "wait":
                Need(args, 1, "wait SECONDS");
                Frames(float.Parse(args[0], Inv));
                return true;
            case "show":
                Show(args.Count > 0 ? args[0] : null);
                break;
            default:
                return false;
        }
        // Two frames: what the command showed gets its Start before the next command, as a person is never that quick.
        Engine.Frame();
        Engine.Frame();
        return true;
    }

    // ---- commands ----

    static void Click(GameObject go)
    {
        var button = go.GetComponent<Button>();
        var selectable = go.GetComponent<Selectable>();
        // A disabled control is an error rather than a silent no-op.
        if (selectable != null && !selectable.interactable)
        {
            throw new HostError(Path(go) + " is not interactable");
        }
        if (EventSystem.current != null && selectable != null)
        {
            EventSystem.current.SetSelectedGameObject(go);
        }
        // An object with a Selectable but no Button, such as a slider, is only selected.
        if (button == null)
        {
            if (selectable == null)
            {
                throw new HostError(Path(go) + " has no button");
            }
            return;
        }
        button?.onClick.Invoke();
    }

    static void Type(GameObject go, string text)
    {
        var field = Component<TMP_InputField>(go, "input field");
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(go);
        }
        // The text is set whole, not typed character by character.
        field.text = text;
    }

    void Key(List<string> args)
    {
        Need(args, 1, "key KEY [SECONDS|hold]");
        // The key name matches KeyCode names without regard to case; the exact spelling found is
        // then parsed.
        var name = Enum.GetNames(typeof(KeyCode)).FirstOrDefault(n => string.Equals(n, args[0], StringComparison.OrdinalIgnoreCase));
        if (name == null)
        {
            throw new HostError("unknown key '" + args[0] + "' (KeyCode names: Space, Return, Tab, Escape, E, Mouse0, Mouse1 ...)");
        }
        var key = (KeyCode)Enum.Parse(typeof(KeyCode), name);
        Input.Press(key);
        // "hold" must be lowercase; any other second word is read as seconds.
        if (args.Count > 1 && args[1] == "hold")
        {
            // Held until the next `key` of the same key, so mouse moves can be typed meanwhile.
            Engine.Frame();
            return;
        }
        if (args.Count > 1)
        {
            Frames(float.Parse(args[1], Inv));
        }
        else
        {
            Engine.Frame();
        }
        // The key is released, then one more frame runs so the release is seen.
        Input.Release(key);
        Engine.Frame();
    }

    static void Move(List<string> args)
    {
        Need(args, 4, "move PATH X Y Z [YAW]");
        var go = Active(args, "move PATH X Y Z [YAW]");
        var target = new Vector3(float.Parse(args[1], Inv), float.Parse(args[2], Inv), float.Parse(args[3], Inv));
        // A character controller walks there first, so what it bumps into is hit (and pushed) on the way.
        go.GetComponent<CharacterController>()?.Move(target - go.transform.position);
        // The object always ends exactly at the target, even if the controller's walk was blocked.
        go.transform.position = target;
        if (args.Count > 4)
        {
            // Only the yaw is set; pitch and roll become zero.
            go.transform.rotation = Quaternion.Euler(0, float.Parse(args[4], Inv), 0);
        }
    }

    static void Send(List<string> args)
    {
        Need(args, 2, "send PATH METHOD [ARG]");
        var go = Active(args, "send PATH METHOD [ARG]");
        // Null entries, as left by missing scripts, are skipped. The method is searched first so a
        // wrong name gives an error that names the path.
        var method = go.GetComponents<MonoBehaviour>().Where(c => c != null)
            .Select(c => FindMethod(c.GetType(), args[1])).FirstOrDefault(m => m != null);
        if (method == null)
        {
            throw new HostError("no method '" + args[1] + "' on " + Path(go));
        }
        if (args.Count < 3)
        {
            go.SendMessage(args[1]);
            return;
        }
        // The argument is tried as an int, then a float, then kept as a string: "3" gives 3, "0.5"
        // gives 0.5f, "Open" gives "Open".
        object value = int.TryParse(args[2], NumberStyles.Integer, Inv, out var i) ? i
            : float.TryParse(args[2], NumberStyles.Float, Inv, out var f) ? f : (object)args[2];
        var parameters = method.GetParameters();
        // When the receiver's single parameter has another type, the raw text is converted again:
        // enums by name ignoring case, others through Convert in the invariant culture.
        if (parameters.Length == 1 && !parameters[0].ParameterType.IsInstanceOfType(value))
        {
            var type = parameters[0].ParameterType;
            value = type.IsEnum ? Enum.Parse(type, args[2], true) : Convert.ChangeType(args[2], type, Inv);
        }
        go.SendMessage(args[1], value);
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        // Walks from the most derived class up to MonoBehaviour, excluding it. Private methods are
        // included, and only methods with zero or one parameter count.
        for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    static void Frames(float seconds)
    {
        // Sixty frames per second, rounded, and never fewer than one: 0.5 gives 30 frames and
        // 0.001 gives 1.
        var count = Math.Max(1, (int)Math.Round(seconds * 60));
        // Stops early once the game asks to quit.
        for (var i = 0; i < count && !Application.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    // ---- show ----

    void Show(string path)
    {
        if (path != null)
        {
            // A named object is shown even when inactive.
            var go = Resolve(path, true);
            if (go == null)
            {
                throw new HostError("no object at " + path);
            }
            // Where it stands, for what only moves (the camera's orbit, the compass strip, the player).
            var rect = go.transform as RectTransform;
            output.WriteLine("(position " + go.transform.position + ", rotation " + go.transform.eulerAngles + (rect != null ? ", anchored " + rect.anchoredPosition : "") + ")");
            Print(go, 0, true);
            return;
        }
        for (var i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            output.WriteLine("[scene " + scene.name + "]");
            // Without a path, only active roots are printed.
            foreach (var root in scene.GetRootGameObjects().Where(r => r.activeSelf))
            {
                Print(root, 1, false);
            }
        }
    }

    void Print(GameObject go, int depth, bool forced)
    {
        var line = new string(' ', depth * 2) + Label(go);
        var details = Describe(go, out var folded);
        if (details != "")
        {
            line += " " + details;
        }
        // Only the object asked for can be inactive here, since children are printed only when
        // active.
        if (!go.activeInHierarchy && forced)
        {
            line += " (inactive)";
        }
        var children = Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).ToList();
        // Inactive children are counted but not printed.
        var hidden = children.Count(c => !c.activeSelf);
        if (hidden > 0)
        {
            line += " (+" + hidden + " hidden)";
        }
        output.WriteLine(line);
        foreach (var child in children)
        {
            // A folded label is skipped because its text is already on the button's line.
            if (child.activeSelf && child != folded)
            {
                Print(child, depth + 1, false);
            }
        }
    }

    /// <summary>Name, with #k when siblings share it (the form Resolve reads).</summary>
    static string Label(GameObject go)
    {
        var parent = go.transform.parent;
        if (parent == null)
        {
            // Roots always get the bare name, even when other roots share it.
            return go.name;
        }
        var same = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).Where(c => c.name == go.name).ToList();
        // k is 1-based in child order among same-named siblings, inactive ones included: three
        // "Item" children give Item#1, Item#2 and Item#3.
        return same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
    }

    /// <summary>What the object shows: texts, fields, values, states. A button's own label child is folded into its line.</summary>
    static string Describe(GameObject go, out GameObject folded)
    {
        folded = null;
        var parts = new List<string>();
        var button = go.GetComponent<Button>();
        if (button != null)
        {
            // The label is folded only when the button has exactly one child, that child has no
            // children of its own, and it carries a TMP_Text.
            var label = go.transform.childCount == 1 && go.transform.GetChild(0).childCount == 0 ? go.transform.GetChild(0).GetComponent<TMP_Text>() : null;
            if (label != null && label.gameObject.activeSelf)
            {
                folded = label.gameObject;
            }
            parts.Add("[button" + (label != null && folded != null ? " " + Quote(label.text) : "") + (button.interactable ? "" : ", disabled") + "]");
        }
        var input = go.GetComponent<TMP_InputField>();
        if (input != null)
        {
            parts.Add("[input " + Quote(input.text) + "]");
        }
        var dropdown = go.GetComponent<TMP_Dropdown>();
        if (dropdown != null)
        {
            var caption = dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? " " + Quote(dropdown.options[dropdown.value].text) : "";
            parts.Add("[dropdown " + dropdown.value + "/" + dropdown.options.Count + caption + "]");
        }
        var text = go.GetComponent<TMP_Text>();
        // An object with an input field shows its text only through the input part, not twice.
        if (text != null && input == null)
        {
            parts.Add(Quote(text.text));
        }
        var slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            parts.Add("[slider " + Num(slider.value) + " of " + Num(slider.minValue) + ".." + Num(slider.maxValue) + "]");
        }
        var image = go.GetComponent<Image>();
        // A button's own image is not described.
        if (image != null && button == null)
        {
            // White, the default, is left out, and fill is shown only below 1.
            if (image.color != Color.white)
            {
                parts.Add("colour " + Hex(image.color));
            }
            if (image.fillAmount < 1f)
            {
                parts.Add("fill " + Num(image.fillAmount));
            }
            var texture = image.sprite != null ? image.sprite.texture : null;
            if (texture != null)
            {
                // The fog of war's overlay: how many of its pixels are revealed.
                parts.Add("[texture " + texture.width + "x" + texture.height + ", " + texture.GetPixels().Count(p => p.a == 0) + " clear]");
            }
        }
        var skin = go.GetComponent<PlayerSkin>();
        if (skin != null)
        {
            parts.Add("[skin " + skin.selectedPreset + " " + skin.selectedHead + " " + skin.selectedEyebrow + " " + skin.selectedHair
                + ", skin " + Hex(skin.selectedSkinColor) + " hair " + Hex(skin.selectedHairColor) + " scar " + Hex(skin.selectedScarColor)
                + " eyes " + Hex(skin.selectedEyesColor) + " art " + Hex(skin.selectedBodyArtColor) + "]");
        }
        foreach (var behaviour in go.GetComponents<MonoBehaviour>())
        {
            // Any component with a public "stateMachine" field shows its "currentState", read as a
            // field or a property.
            var machine = behaviour == null ? null : behaviour.GetType().GetField("stateMachine")?.GetValue(behaviour);
            var state = machine?.GetType().GetField("currentState")?.GetValue(machine) ?? machine?.GetType().GetProperty("currentState")?.GetValue(machine);
            if (state != null)
            {
                parts.Add("[state " + state + "]");
            }
        }
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go)
        {
            parts.Add("(selected)");
        }
        return string.Join(" ", parts);
    }

    static string Quote(string text)
    {
        // Newlines are escaped so each object stays on one line; texts are cut at 100 characters.
        text = (text ?? "").Replace("\n", "\\n");
        return "\"" + (text.Length > 100 ? text.Substring(0, 100) + "..." : text) + "\"";
    }

    static string Num(float value)
    {
        // At most two decimals: 0.333 prints "0.33" and 1 prints "1".
        return value.ToString("0.##", Inv);
    }

    static string Hex(Color c)
    {
        // Each channel is clamped to 0..1 and scaled to 255: (1, 0.5, 0) gives #FF8000. Alpha is
        // appended only when below 1.
        int Byte(float v) => (int)Math.Round(Math.Clamp(v, 0f, 1f) * 255);
        return "#" + Byte(c.r).ToString("X2") + Byte(c.g).ToString("X2") + Byte(c.b).ToString("X2") + (c.a < 1f ? Byte(c.a).ToString("X2") : "");
    }

    // ---- paths ----

    static IEnumerable<GameObject> Roots()
    {
        for (var i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            // Only loaded scenes count; inactive roots are included.
            if (scene.isLoaded)
            {
                foreach (var root in scene.GetRootGameObjects())
                {
                    yield return root;
                }
            }
        }
    }

    /// <summary>The object at "Root/Child/..." among the loaded scenes, active ones first; "Name#2" picks the second of same-named siblings.</summary>
    public static GameObject Resolve(string path)
    {
        return Resolve(path, true);
    }

    static GameObject Resolve(string path, bool allowInactive)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        // Leading and trailing slashes are ignored, so "/Canvas/HUD/" equals "Canvas/HUD".
        var segments = path.Trim('/').Split('/');
        var found = Walk(Roots().ToList(), segments, 0);
        // The name-only fallback searches inactive objects too, and succeeds only when exactly one
        // object in all scenes has that name.
        if (found == null && segments.Length == 1)
        {
            // A lone name that now stands under another object (the player riding a platform) is still found.
            var named = UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None).Where(t => t.name == segments[0]).ToList();
            found = named.Count == 1 ? named[0].gameObject : null;
        }
        return found != null && (allowInactive || found.activeInHierarchy) ? found : null;
    }

    static GameObject Walk(List<GameObject> level, string[] segments, int index)
    {
        var segment = segments[index];
        var hash = segment.LastIndexOf('#');
        List<GameObject> candidates;
        // "#k" counts only after the first character and only when k parses as an integer;
        // otherwise, as in "Item#x", the whole segment is the name.
        if (hash > 0 && int.TryParse(segment.Substring(hash + 1), out var nth))
        {
            var named = level.Where(g => g.name == segment.Substring(0, hash)).ToList();
            // A k outside 1..count matches nothing.
            candidates = nth >= 1 && nth <= named.Count ? new List<GameObject> { named[nth - 1] } : new List<GameObject>();
        }
        else
        {
            candidates = level.Where(g => g.name == segment).OrderBy(g => g.activeInHierarchy ? 0 : 1).ToList();
        }
        // If one candidate's subtree lacks the rest of the path, the next same-named candidate is
        // tried.
        foreach (var candidate in candidates)
        {
            if (index == segments.Length - 1)
            {
                return candidate;
            }
            var children = Enumerable.Range(0, candidate.transform.childCount).Select(i => candidate.transform.GetChild(i).gameObject).ToList();
            var found = Walk(children, segments, index + 1);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static string Path(GameObject go)
    {
        // Built from labels, so Resolve reads the path back to the same object.
        var path = Label(go);
        for (var t = go.transform.parent; t != null; t = t.parent)
        {
            path = Label(t.gameObject) + "/" + path;
        }
        return path;
    }

    // ---- parsing ----

    static List<string> Tokens(string text)
    {
        var tokens = new List<string>();
        var i = 0;
        while (i < text.Length)
        {
            if (char.IsWhiteSpace(text[i]))
            {
                i++;
                continue;
            }
            var quoted = text[i] == '"';
            // A quoted token runs to the next quote, or to the end of the line if there is none. A
            // plain token ends at a space or tab.
            var end = quoted ? text.IndexOf('"', i + 1) : text.IndexOfAny(new[] { ' ', '\t' }, i);
            if (end < 0)
            {
                end = text.Length;
            }
            tokens.Add(quoted ? text.Substring(i + 1, end - i - 1) : text.Substring(i, end - i));
            // Skips the closing quote or the separator.
            i = end + 1;
        }
        return tokens;
    }

    /// <summary>The rest of the line after the PATH token (quotes around it are dropped).</summary>
    static string TextAfterPath(string rest)
    {
        rest = rest.TrimStart();
        // end is just past the closing quote of a quoted path, or at the first space or tab. An
        // unclosed quote gives 0.
        int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOfAny(new[] { ' ', '\t' });
        if (end <= 0 || end >= rest.Length)
        {
            return "";
        }
        // Skips the separator: for "\"My Field\" hello world", end is 10 and the text is "hello
        // world".
        var text = rest.Substring(end + 1);
        // Quotes around the whole text are dropped, and the inner spaces kept.
        return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
    }

    static void Need(List<string> args, int count, string usage)
    {
        if (args.Count < count)
        {
            throw new HostError("usage: " + usage);
        }
    }

    static GameObject Active(List<string> args, string usage)
    {
        Need(args, 1, usage);
        var go = Resolve(args[0], true);
        if (go == null)
        {
            throw new HostError("no object at " + args[0]);
        }
        // Inactive objects are found but refused with their own message, distinct from a missing
        // path.
        if (!go.activeInHierarchy)
        {
            throw new HostError(args[0] + " is not active");
        }
        return go;
    }

    static T Component<T>(GameObject go, string what) where T : Component
    {
        var component = go.GetComponent<T>();
        if (component == null)
        {
            throw new HostError(Path(go) + " has no " + what);
        }
        return component;
    }

    void Error(string message)
    {
        output.WriteLine("error: " + message);
    }

    /// <summary>
    /// Errors of this type print their message bare, without the exception's type name.
    /// </summary>
    class HostError : Exception
    {
        public HostError(string message) : base(message)
        {
        }
    }
}
