// The host's command loop: registers the scenes, runs frames of 1/30 s, and passes the user's
// taps, keys, held axis and the physics engine's collisions in; `show` prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Each frame passed to EngineHost.Frame advances time by this step, so "frames 90" covers
    /// three seconds of game time unless the game asks to quit earlier.
    /// </summary>
    public const float FrameStep = 1f / 30f;

    // The button each tap ("object method [arg]") goes through, as the scenes wire them.
    static readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

    /// <summary>
    /// Both scene builders are registered before Application.LoadLevel("Menu") looks one up by
    /// name, and one frame runs before Program.Main reads the first command.
    /// </summary>
    public static void Start()
    {
        EngineHost.RegisterScene("Menu", MenuScene.Build);
        EngineHost.RegisterScene("Game", GameScene.Build);
        Application.LoadLevel("Menu");
        EngineHost.Frame(FrameStep);
    }

    // Runs one command; false once the session is over.
    public static bool Run(string line)
    {
        // Only spaces separate words and runs of them are dropped, so "click  A  B" still gives
        // three words; Trim removes surrounding whitespace of any kind.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # return true at once, without checking
        // quitRequested.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        switch (words[0])
        {
        case "click":
            // A command with too few words throws IndexOutOfRangeException, which Program.Main
            // catches and prints as "error: ...", and the session goes on.
            Click(words[1], words[2], words.Length > 3 ? words[3] : null);
            break;
        case "key":
            // The key name must match a KeyCode member exactly, e.g. "key Escape"; Enum.Parse is
            // case-sensitive here and throws on an unknown name.
            EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
            break;
        case "axis":
            // InvariantCulture makes "0.5" parse with a dot whatever the machine's locale; only
            // the "Horizontal" axis can be held.
            EngineHost.HoldAxis("Horizontal", float.Parse(words[1], CultureInfo.InvariantCulture));
            break;
        case "frames":
            // The count is read once; zero or a negative count runs no frame, and the loop stops
            // as soon as the game requests quit, e.g. "frames 30" runs up to one second.
            for (int i = int.Parse(words[1]); i > 0 && !EngineHost.quitRequested; i--)
            {
                EngineHost.Frame(FrameStep);
            }
            break;
        case "move":
            Transform body = Find(words[1]).transform;
            // Only x and y change; z is kept from the current position.
            body.position = new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), body.position.z);
            break;
        case "send":
            GameObject other = Find(words[3]);
            // Methods whose names start with "OnTrigger" receive the other object's Collider2D,
            // any other gets a Collision2D made from it, e.g. "send Car OnCollisionEnter2D Rock".
            Find(words[1]).SendMessage(words[2], words[2].StartsWith("OnTrigger") ? (object)other.GetComponent<Collider2D>() : new Collision2D(other));
            break;
        case "show":
            Console.Write(Show());
            break;
        case "quit":
            return false;
        default:
            Console.WriteLine("unknown command: " + words[0]);
            break;
        }
        // After any command the session ends once the game has requested quit, so Program.Main
        // stops reading input.
        return !EngineHost.quitRequested;
    }

    /// <summary>
    /// The tap string is the key, so wiring the same tap again replaces the earlier button.
    /// </summary>
    public static void Wire(GameObject button, string tap)
    {
        buttons[tap] = button;
    }

    // A tap on a button wired to the method; a button that plays a click sound plays it first.
    // A hidden or disabled button can't be tapped.
    static void Click(string objectName, string method, string arg)
    {
        // The target is looked up first, so a tap on an inactive or unknown object throws before
        // any button check.
        GameObject target = Find(objectName);
        GameObject button;
        // The key is rebuilt in the form the scenes wire, e.g. "WindowLevels OnLevelClick 3"; the
        // bool test on button treats a destroyed button as absent. A tap that matches no wired
        // button skips the hidden and disabled checks and goes straight to the target.
        if (buttons.TryGetValue(objectName + " " + method + (arg != null ? " " + arg : string.Empty), out button) && button)
        {
            // Hidden is checked before disabled, so a button that is both is reported as hidden.
            string reason = !button.activeInHierarchy ? "hidden" : (Disabled(button) ? "disabled" : null);
            if (reason != null)
            {
                Console.WriteLine(button.name + " can't be tapped: " + reason);
                return;
            }
        }
        // The click sound comes from the wired button if it has PlaySfxOnClick, otherwise from the
        // target itself. Every menu window gets one in MenuScene.MenuWindow.
        GameObject tapped = button && button.GetComponent<PlaySfxOnClick>() != null ? button : target;
        if (tapped.GetComponent<PlaySfxOnClick>() != null)
        {
            tapped.SendMessage("OnClickEvent");
        }
        // The argument goes through Parse, so "-1" arrives as the int -1 that the pager taps wire.
        target.SendMessage(method, arg != null ? Parse(arg) : null);
    }

    static bool Disabled(GameObject go)
    {
        Selectable selectable = go.GetComponent<Selectable>();
        UIButtonSpriteText button = go.GetComponent<UIButtonSpriteText>();
        // A non-interactable Selectable counts as disabled unless the object also has a Toggle, so
        // such toggles are still shown and tappable; NGUI buttons use isEnabled instead.
        return (selectable != null && !selectable.interactable && go.GetComponent<Toggle>() == null) || (button != null && !button.isEnabled);
    }

    static GameObject Find(string objectName)
    {
        // GameObject.Find only finds active objects, so a window that SceneKit.Window left
        // inactive can't be found until it is opened.
        GameObject go = GameObject.Find(objectName);
        if (go == null)
        {
            throw new ArgumentException("no active object named " + objectName);
        }
        return go;
    }

    /// <summary>
    /// Tried in order int, float, bool, then the word itself: "3" gives int 3, "1.5" and "1e3" give
    /// floats, "True" gives a bool, anything else stays a string.
    /// </summary>
    static object Parse(string word)
    {
        int i;
        float f;
        bool b;
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        {
            return i;
        }
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            return f;
        }
        return bool.TryParse(word, out b) ? (object)b : word;
    }

    // The screen: each open window and dialog with its active texts, a line an object; texts of
    // an object's leaf children (and toggles, as # on and - off; sprites, as [name]) stand on their parent's line.
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        StringBuilder rest = new StringBuilder();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (root.parent != null)
            {
                continue;
            }
            // Roots with a NavigationElement are windows or dialogs: each gets a bracketed header
            // and each direct child is rendered on its own line. Other roots are collected under
            // "[screen]".
            if (root.GetComponent<NavigationElement>() != null)
            {
                screen.AppendLine("[" + root.name + "]");
                foreach (Transform child in root)
                {
                    Render(child, true, screen);
                }
            }
            else
            {
                Render(root, false, rest);
            }
        }
        // The "[screen]" section appears only if some non-window root produced a line, and it
        // comes before the windows.
        return (rest.Length > 0 ? "[screen]" + Environment.NewLine + rest : string.Empty) + screen;
    }

    /// <summary>
    /// ownLine is true only for a window's direct children, which print even when they are leaves.
    /// Other leaves return early because their tokens are already on their parent's line. For
    /// example, the Level3 button with Text "3" and three "*" stars prints "  Level3: 3 * * *".
    /// </summary>
    static void Render(Transform node, bool ownLine, StringBuilder output)
    {
        // An inactive node is skipped together with its whole subtree.
        if (!node.gameObject.activeInHierarchy || (node.childCount == 0 && !ownLine))
        {
            return;
        }
        List<string> tokens = Tokens(node.gameObject);
        foreach (Transform child in node)
        {
            // Only active leaf children fold into this line; a child that has children of its own
            // gets its own line through the recursion below.
            if (child.childCount == 0 && child.gameObject.activeInHierarchy)
            {
                tokens.AddRange(Tokens(child.gameObject));
            }
        }
        // A node with no tokens prints no line, but its children are still rendered.
        if (tokens.Count > 0)
        {
            output.AppendLine("  " + node.name + ": " + string.Join(" ", tokens.ToArray()));
        }
        foreach (Transform child in node)
        {
            Render(child, false, output);
        }
    }

    /// <summary>
    /// Tokens come in a fixed order: Text, UILabel, toggle mark, image size, sprite name, then
    /// "(disabled)". Empty texts and sprite names add nothing.
    /// </summary>
    static List<string> Tokens(GameObject go)
    {
        List<string> tokens = new List<string>();
        Text text = go.GetComponent<Text>();
        UILabel label = go.GetComponent<UILabel>();
        Toggle toggle = go.GetComponent<Toggle>();
        UITexture texture = go.GetComponent<UITexture>();
        UISprite sprite = go.GetComponent<UISprite>();
        if (text != null && text.text.Length > 0)
        {
            tokens.Add(text.text);
        }
        if (label != null && label.text.Length > 0)
        {
            tokens.Add(label.text);
        }
        if (toggle != null)
        {
            tokens.Add(toggle.isOn ? "#" : "-");
        }
        if (texture != null && texture.material != null && texture.material.mainTexture != null)
        {
            // A texture shows only its size, e.g. "[image 256x128]", and only when both the
            // material and its main texture are set.
            tokens.Add(string.Format("[image {0}x{1}]", texture.material.mainTexture.width, texture.material.mainTexture.height));
        }
        if (sprite != null && sprite.spriteName.Length > 0)
        {
            tokens.Add("[" + sprite.spriteName + "]");
        }
        if (Disabled(go))
        {
            tokens.Add("(disabled)");
        }
        return tokens;
    }
}
