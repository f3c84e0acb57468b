/*
 * Runs the game without a screen, driven by commands read from standard input. Main registers
 * prefabs and scenes, loads the menu, then sends each line to Run, which loads a scene, clicks,
 * drags, waits, sets input or prints objects. Scene loads, clicks and drags are each followed by
 * one Engine.Step. Find resolves slash paths with optional [n] indices over Engine.Roots and their
 * children. ShowAll prints the same [n] labels, so a printed label can be typed back as a path. A
 * failing command prints its error and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts.UI;
using TanksMP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host;

/// <summary>Builds the menu, then runs the typed commands of standard input, one a line.</summary>
public static class Program
{
    public static void Main()
    {
        // Invariant culture on both the default and the current thread, so float.Parse reads "0.5"
        // and formats such as {x:0.00} write a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.RegisterPrefabs();
        Scenes.RegisterScenes();
        SceneManager.LoadScene(Scenes.Menu);
        // One step after the load, the same single step that follows each later scene, click and
        // drag command.
        Engine.Step();

        string line;
        // Stops on end of input or when the engine asks to quit. Either way control falls through
        // to the quit broadcast below.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of it.
            // Blank lines and lines whose first word starts with # are skipped without being
            // echoed.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith('#'))
            {
                continue;
            }
            // Echoes the command before its output, so a transcript pairs each result with its
            // line.
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                // Reflection calls wrap what the called method throws in an outer exception, so
                // one level is unwrapped to print the real type and message.
                e = e.InnerException ?? e;
                Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
            }
        }
        Engine.Broadcast("OnApplicationQuit"); // the scripts save as when Unity quits
    }

    private static void Run(string[] words)
    {
        string path = words.ElementAtOrDefault(1);
        // The when guards send a command that lacks its words to the usage line; "scene" alone
        // prints usage. A bare "show" must match the null-path case before the general one.
        switch (words[0])
        {
            case "scene" when path != null:
                SceneManager.LoadScene(path);
                Engine.Step();
                break;
            case "click" when path != null:
                // Words from the fourth on are joined by single spaces into one argument, so
                // "click A/B SetName Red Tank" passes "Red Tank".
                Click(path, words.ElementAtOrDefault(2), words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                Engine.Step();
                break;
            case "drag" when words.Length > 3:
                // float.Parse throws FormatException on a non-number; Main catches and reports it.
                Drag(path, float.Parse(words[2]), float.Parse(words[3]));
                Engine.Step();
                break;
            case "wait":
                // Runs the given number of seconds, or 1 when none is given.
                Engine.Run(float.Parse(path ?? "1"));
                break;
            case "input" when words.Length > 2:
                float value = float.Parse(words[2]);
                // Only these two names are axes. Any other name is a button, held for a nonzero
                // value and released for 0.
                if (path is "Horizontal" or "Vertical")
                    Input.SetAxis(path, value);
                else
                    Input.SetButton(path, value != 0f);
                break;
            case "show" when path == null:
                ShowAll(Engine.Roots, 0);
                break;
            case "show":
                GameObject go = Find(path);
                if (go == null || !go.activeInHierarchy)
                    Console.WriteLine((go == null ? "not found: " : "not active: ") + path);
                else
                    Show(go, path.Trim('/'), 0);
                break;
            default:
                Console.WriteLine("commands: scene NAME | click PATH [METHOD [ARG]] | drag PATH FROM_X TO_X | wait SECONDS | input NAME VALUE | show [PATH] | quit");
                break;
        }
    }

    /// <summary>Presses the Button (or flips the Toggle) at path, or calls a public method of a component there with at most one argument.</summary>
    private static void Click(string path, string method, string arg)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine("not found: " + path);
        }
        else if (method == null)
        {
            // Only the first Selectable counts, and only a Button or Toggle that is active in the
            // hierarchy and interactable, as a user could press it.
            var control = go.GetComponent<Selectable>();
            if (control is not (Button or Toggle) || !go.activeInHierarchy || !control.IsInteractable())
                Console.WriteLine("not clickable: " + path);
            else if (control is Button button)
                button.onClick.Invoke();
            else
                ((Toggle)control).isOn ^= true;
        }
        else
        {
            foreach (Component component in go.GetComponents<Component>())
            {
                // Every component is tried in order, and within one its public methods of that
                // name from fewest parameters up. The first that Bind accepts is invoked and the
                // search ends, so with no argument a parameterless overload wins.
                foreach (MethodInfo m in component.GetType().GetMethods().Where(m => m.Name == method).OrderBy(m => m.GetParameters().Length))
                {
                    if (Bind(m.GetParameters(), arg) is object[] args)
                    {
                        m.Invoke(component, args);
                        return;
                    }
                }
            }
            Console.WriteLine($"no method {method} at {path}");
        }
    }

    /// <summary>A horizontal drag over the object at path, sent to its drag handlers as Unity's event system sends it.</summary>
    private static void Drag(string path, float fromX, float toX)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine((go == null ? "not found: " : "not active: ") + path);
            return;
        }
        Component[] components = go.GetComponents<Component>();
        // All begin handlers run first at fromX, then all drag handlers at toX, then all end
        // handlers at toX. Each gets a fresh event with only its position set, and y is always 0.
        foreach (IBeginDragHandler handler in components.OfType<IBeginDragHandler>())
            handler.OnBeginDrag(new PointerEventData { position = new Vector2(fromX, 0f) });
        foreach (IDragHandler handler in components.OfType<IDragHandler>())
            handler.OnDrag(new PointerEventData { position = new Vector2(toX, 0f) });
        foreach (IEndDragHandler handler in components.OfType<IEndDragHandler>())
            handler.OnEndDrag(new PointerEventData { position = new Vector2(toX, 0f) });
    }

    /// <summary>Arguments for no or one given value, the rest optional; null when the method does not fit.</summary>
    private static object[] Bind(ParameterInfo[] parameters, string arg)
    {
        int given = arg == null ? 0 : 1;
        // The method fits when the given value can fill its first parameter and every later one is
        // optional. Foo(int a, bool b = false) fits "3". Foo(int a) fails with no argument, and
        // Foo() fails with one.
        if (parameters.Length < given || parameters.Skip(given).Any(p => !p.IsOptional))
        {
            return null;
        }
        // Starting from declared defaults keeps omitted optional parameters at their values.
        object[] args = parameters.Select(p => p.DefaultValue).ToArray();
        if (given == 1)
        {
            Type type = Nullable.GetUnderlyingType(parameters[0].ParameterType) ?? parameters[0].ParameterType;
            try
            {
                // Enums parse by name in any case. A bool takes "1" as true, else bool.Parse.
                // Other types go through Convert.ChangeType, under the invariant culture set in
                // Main.
                args[0] = type.IsEnum ? Enum.Parse(type, arg, true) : type == typeof(bool) ? arg == "1" || bool.Parse(arg) : Convert.ChangeType(arg, type);
            }
            catch (Exception e) when (e is FormatException or ArgumentException or InvalidCastException)
            {
                return null;
            }
        }
        return args;
    }

    /// <summary>Slash path from a root, inactive objects included; "Name[2]" is the third child of that name.</summary>
    private static GameObject Find(string path)
    {
        IEnumerable<GameObject> candidates = Engine.Roots;
        GameObject found = null;
        foreach (string part in path.Trim('/').Split('/'))
        {
            // Splits "Item[2]" into the name Item and index 2. Without a digit suffix the index is
            // 0, the first sibling of that name.
            Match m = Regex.Match(part, @"^(.+?)(?:\[(\d+)\])?$");
            // Inactive objects count, and null entries are skipped. An index past the last match
            // yields null, so "not found".
            found = candidates.Where(g => g != null && g.name == m.Groups[1].Value).ElementAtOrDefault(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0);
            if (found == null)
            {
                return null;
            }
            candidates = Children(found);
        }
        return found;
    }

    private static IEnumerable<GameObject> Children(GameObject go) =>
        Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).ToList();

    /// <summary>The active ones as an indented tree; siblings of one name are told apart as paths take them.</summary>
    private static void ShowAll(IEnumerable<GameObject> siblings, int depth)
    {
        // Counts every non-null sibling of a name, inactive ones too, so indices match Find. For A
        // (active), A (inactive), A (active), the second is skipped and the third prints as A[2].
        var seen = new Dictionary<string, int>();
        foreach (GameObject go in siblings.Where(g => g != null))
        {
            int n = seen[go.name] = seen.GetValueOrDefault(go.name) + 1;
            if (go.activeSelf)
            {
                Show(go, n == 1 ? go.name : $"{go.name}[{n - 1}]", depth);
            }
        }
    }

    private static void Show(GameObject go, string label, int depth)
    {
        // Two spaces per depth level, followed by annotations for the components found on the
        // object.
        string line = new string(' ', depth * 2) + label;
        if (go.GetComponent<Text>() is Text text)
            line += $" \"{text.text}\"" + (text.enabled ? "" : " (hidden)");
        if (go.GetComponent<Image>() is Image image)
            line += " <image" + (image.sprite != null ? " " + image.sprite.name : "") + (image.fillAmount < 1f ? $" fill={image.fillAmount:0.00}" : "")
                + (image.color.r + image.color.g + image.color.b < 3f ? $" color=({image.color.r:0.#},{image.color.g:0.#},{image.color.b:0.#})" : "") + (image.enabled ? ">" : " off>");
        if (go.GetComponent<Button>() is Button button)
            line += button.interactable ? " [button]" : " [button, not interactable]";
        if (go.GetComponent<Slider>() is Slider slider)
            line += $" slider={slider.value:0.00}";
        if (go.GetComponent<Toggle>() is Toggle toggle)
            line += toggle.isOn ? " [x]" : " [ ]";
        if (go.GetComponent<TankPreview>() != null)
            line += $" {{y rotation {go.transform.rotation.eulerAngles.y:0.0}}}";
        if (go.GetComponent<Player>() is Player player && PhotonNetwork.inRoom && player.GetView().viewID != 0)
            line += $" {{{player.GetView().GetName()}, team {player.GetView().GetTeamNew()}, at {go.transform.position.x:0.0} {go.transform.position.z:0.0}"
                    + (go.GetComponentInChildren<Renderer>()?.enabled == false ? ", destroyed}" : "}");
        Console.WriteLine(line);
        // Only active children are printed, so an inactive object's subtree is never shown.
        ShowAll(Children(go), depth + 1);
    }
}
