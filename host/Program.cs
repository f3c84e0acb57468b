using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TanksMP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The start: registers prefabs and scene builders, loads the menu and then runs the typed
    /// commands of standard input, one a line, until quit or the end of input.
    /// </summary>
    public static class Program
    {
        private const string Help =
            "commands: scene NAME | click PATH [METHOD [ARG]] | wait SECONDS | input NAME VALUE | show [PATH] | quit";

        public static void Main()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            Scenes.RegisterPrefabs();
            Scenes.RegisterScenes();
            SceneManager.LoadScene(Scenes.Menu);
            Engine.Step();

            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                if (line.StartsWith("#"))
                {
                    Console.WriteLine(line);
                    continue;
                }

                Console.WriteLine("> " + line);
                if (!Run(line))
                {
                    break;
                }
            }

            // The app closes: the scripts save as they would when Unity quits.
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// Runs one command; false ends the session.
        /// </summary>
        private static bool Run(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? line.Substring(line.IndexOf(words[1], words[0].Length, StringComparison.Ordinal)) : "";

            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "quit":
                    case "exit":
                        return false;
                    case "scene":
                        SceneManager.LoadScene(rest);
                        Engine.Step();
                        break;
                    case "click":
                        if (words.Length < 2)
                        {
                            Console.WriteLine(Help);
                            break;
                        }
                        Click(words[1], words.Length > 2 ? words[2] : null, words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                        Engine.Step();
                        break;
                    case "wait":
                        Engine.Run(ParseFloat(words.Length > 1 ? words[1] : "1"));
                        break;
                    case "input":
                        SetInput(words[1], ParseFloat(words[2]));
                        break;
                    case "show":
                        Show(words.Length > 1 ? words[1] : null);
                        break;
                    default:
                        Console.WriteLine(Help);
                        break;
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }

            return !Engine.QuitRequested;
        }

        private static float ParseFloat(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void SetInput(string name, float value)
        {
            if (name == "Horizontal" || name == "Vertical")
            {
                Input.SetAxis(name, value);
            }
            else
            {
                Input.SetButton(name, value != 0f);
            }
        }

        // ---------------------------------------------------------------- click

        /// <summary>
        /// Without a method: the Button at the path, as a tap would press it. With one: a public
        /// method of the first component there that has it, as a persistent listener calls it.
        /// </summary>
        private static void Click(string path, string method, string arg)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                Console.WriteLine("not found: " + path);
                return;
            }

            if (method == null)
            {
                Button button = go.GetComponent<Button>();
                if (button == null)
                {
                    Console.WriteLine("no Button at " + path);
                }
                else if (!go.activeInHierarchy)
                {
                    Console.WriteLine("not clickable: " + path + " is not active");
                }
                else if (!button.interactable || !GroupsAllowInteraction(go))
                {
                    Console.WriteLine("not clickable: " + path + " is not interactable");
                }
                else
                {
                    button.onClick.Invoke();
                }
                return;
            }

            foreach (Component component in go.GetComponents<Component>())
            {
                if (component == null)
                {
                    continue;
                }

                MethodInfo target = null;
                object[] args = null;
                foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                             .Where(m => m.Name == method)
                             .OrderBy(m => m.GetParameters().Length))
                {
                    args = BindArguments(m.GetParameters(), arg);
                    if (args != null)
                    {
                        target = m;
                        break;
                    }
                }

                if (target != null)
                {
                    object result = target.Invoke(component, args);
                    if (target.ReturnType != typeof(void))
                    {
                        Console.WriteLine("= " + result);
                    }
                    return;
                }
            }

            Console.WriteLine("no public method " + method + (arg == null ? "()" : "(" + arg + ")") + " at " + path);
        }

        /// <summary>
        /// Arguments for a call with no or one given value; the other parameters must be optional.
        /// Null when the method does not fit.
        /// </summary>
        private static object[] BindArguments(ParameterInfo[] parameters, string arg)
        {
            int given = arg == null ? 0 : 1;
            if (parameters.Length < given || parameters.Skip(given).Any(p => !p.IsOptional))
            {
                return null;
            }

            var args = new object[parameters.Length];
            for (int i = given; i < parameters.Length; i++)
            {
                args[i] = parameters[i].DefaultValue;
            }

            if (given == 1)
            {
                Type type = parameters[0].ParameterType;
                type = Nullable.GetUnderlyingType(type) ?? type;
                try
                {
                    if (type == typeof(string))
                        args[0] = arg;
                    else if (type.IsEnum)
                        args[0] = Enum.Parse(type, arg, true);
                    else if (type == typeof(bool))
                        args[0] = arg == "1" || bool.Parse(arg);
                    else if (type == typeof(int) || type == typeof(float) || type == typeof(double) || type == typeof(byte))
                        args[0] = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                    else
                        return null;
                }
                catch (FormatException)
                {
                    return null;
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }

            return args;
        }

        /// <summary>
        /// A CanvasGroup above the object with interactable off blocks its buttons, as in Unity.
        /// </summary>
        private static bool GroupsAllowInteraction(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // ---------------------------------------------------------------- paths

        /// <summary>
        /// Slash path from a root, inactive objects included; "Name[2]" picks the third child of
        /// that name (clones of list items share one name).
        /// </summary>
        private static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject current = Pick(Engine.Roots, parts[0]);
            for (int i = 1; i < parts.Length && current != null; i++)
            {
                current = Pick(Children(current), parts[i]);
            }
            return current;
        }

        private static GameObject Pick(IEnumerable<GameObject> candidates, string part)
        {
            int index = 0;
            int open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
            {
                part = part.Substring(0, open);
            }
            return candidates.Where(g => g != null && g.name == part).Skip(index).FirstOrDefault();
        }

        private static IEnumerable<GameObject> Children(GameObject go)
        {
            var result = new List<GameObject>();
            for (int i = 0; i < go.transform.childCount; i++)
            {
                result.Add(go.transform.GetChild(i).gameObject);
            }
            return result;
        }

        // ---------------------------------------------------------------- show

        /// <summary>
        /// The screen: active objects as an indented tree with their UI state.
        /// </summary>
        private static void Show(string path)
        {
            if (path == null)
            {
                foreach (GameObject root in Engine.Roots.ToList())
                {
                    ShowTree(root, 0, root.name);
                }
                return;
            }

            GameObject go = Find(path);
            if (go == null)
            {
                Console.WriteLine("not found: " + path);
            }
            else if (!go.activeInHierarchy)
            {
                Console.WriteLine(path + " is not active");
            }
            else
            {
                ShowTree(go, 0, path.Trim('/'));
            }
        }

        private static void ShowTree(GameObject go, int depth, string label)
        {
            if (go == null || !go.activeSelf)
            {
                return;
            }

            var line = new StringBuilder();
            line.Append(' ', depth * 2).Append(label);
            Describe(go, line);
            Console.WriteLine(line.ToString());

            var seen = new Dictionary<string, int>();
            foreach (GameObject child in Children(go))
            {
                int n;
                seen.TryGetValue(child.name, out n);
                seen[child.name] = n + 1;
                ShowTree(child, depth + 1, n == 0 ? child.name : child.name + "[" + n + "]");
            }
        }

        private static void Describe(GameObject go, StringBuilder line)
        {
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                line.Append(" \"").Append(text.text).Append('"');
                if (!text.enabled)
                    line.Append(" (hidden)");
            }

            Image image = go.GetComponent<Image>();
            if (image != null)
            {
                line.Append(" <image");
                if (image.sprite != null)
                    line.Append(' ').Append(image.sprite.name);
                if (image.fillAmount < 1f)
                    line.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                if (!image.enabled)
                    line.Append(" off");
                line.Append('>');
            }

            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                line.Append(button.interactable ? " [button]" : " [button, not interactable]");
            }

            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                line.Append(" slider=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }

            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                line.Append(toggle.isOn ? " [x]" : " [ ]");
            }

            // A tank in the match: who drives it, its team, where it is and whether it is shown.
            Player player = go.GetComponent<Player>();
            if (player != null && player.enabled && player.GetView().viewID != 0)
            {
                Vector3 p = go.transform.position;
                line.Append(" {").Append(player.GetView().GetName()).Append(", team ").Append(player.GetView().GetTeamNew())
                    .Append(", at ").Append(p.x.ToString("0.0", CultureInfo.InvariantCulture)).Append(' ')
                    .Append(p.z.ToString("0.0", CultureInfo.InvariantCulture));
                Renderer body = go.GetComponentInChildren<Renderer>();
                if (body != null && !body.enabled)
                {
                    line.Append(", destroyed");
                }
                line.Append('}');
            }
        }
    }
}
