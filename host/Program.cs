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

            // Engine.FrameTime keeps its default: 0.05 s of game time a frame.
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
            string command = words[0].ToLowerInvariant();
            int needed = command == "input" ? 3 : command == "scene" || command == "click" ? 2 : 1;
            if (words.Length < needed)
            {
                Console.WriteLine(Help);
                return true;
            }

            try
            {
                switch (command)
                {
                    case "quit":
                        return false;
                    case "scene":
                        SceneManager.LoadScene(words[1]);
                        Engine.Step();
                        break;
                    case "click":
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
                string where = e.TargetSite != null && e.TargetSite.DeclaringType != null
                    ? " (in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")"
                    : "";
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + where);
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
                Toggle toggle = go.GetComponent<Toggle>();
                Selectable control = button != null ? (Selectable)button : toggle;
                if (control == null)
                {
                    Console.WriteLine("no Button at " + path);
                }
                else if (!go.activeInHierarchy)
                {
                    Console.WriteLine("not clickable: " + path + " is not active");
                }
                else if (!control.IsInteractable())
                {
                    Console.WriteLine("not clickable: " + path + " is not interactable");
                }
                else if (button != null)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    toggle.isOn = !toggle.isOn;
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
                ShowList(Engine.Roots.ToList(), 0);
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

        /// <summary>
        /// Siblings of one name are told apart as Name[1], Name[2]... (as paths take them); a run
        /// of plain ones (no UI state, no children shown) is one line "Name x N".
        /// </summary>
        private static void ShowList(List<GameObject> siblings, int depth)
        {
            var seen = new Dictionary<string, int>();
            var plain = new Dictionary<string, int>();
            var lines = new List<object>();
            foreach (GameObject go in siblings)
            {
                int n;
                seen.TryGetValue(go.name, out n);
                seen[go.name] = n + 1;
                if (go == null || !go.activeSelf)
                {
                    continue;
                }

                var description = new StringBuilder();
                Describe(go, description);
                if (description.Length == 0 && !Children(go).Any(c => c.activeSelf))
                {
                    if (!plain.ContainsKey(go.name))
                    {
                        lines.Add(go.name);
                    }
                    plain.TryGetValue(go.name, out n);
                    plain[go.name] = n + 1;
                    continue;
                }
                lines.Add(new KeyValuePair<GameObject, string>(go, n == 0 ? go.name : go.name + "[" + n + "]"));
            }

            foreach (object entry in lines)
            {
                var name = entry as string;
                if (name != null)
                {
                    Console.WriteLine(new string(' ', depth * 2) + name + (plain[name] > 1 ? " x " + plain[name] : ""));
                }
                else
                {
                    var item = (KeyValuePair<GameObject, string>)entry;
                    ShowTree(item.Key, depth, item.Value);
                }
            }
        }

        private static void ShowTree(GameObject go, int depth, string label)
        {
            var line = new StringBuilder();
            line.Append(' ', depth * 2).Append(label);
            Describe(go, line);
            Console.WriteLine(line.ToString());
            ShowList(Children(go).ToList(), depth + 1);
        }

        private static string Hex(float channel)
        {
            return ((int)Math.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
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
                if (image.color != Color.white)
                    line.Append(" #").Append(Hex(image.color.r)).Append(Hex(image.color.g)).Append(Hex(image.color.b));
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

            Animation animation = go.GetComponent<Animation>();
            if (animation != null && animation.isPlaying)
            {
                line.Append(" (playing)");
            }

            // A tank in the match (while in the room): who drives it, its team, heading and place,
            // and whether it is destroyed.
            Player player = go.GetComponent<Player>();
            if (player != null && player.GetView().viewID != 0 && PhotonNetwork.inRoom)
            {
                Vector3 p = go.transform.position;
                line.Append(" {").Append(player.GetView().GetName()).Append(", team ").Append(player.GetView().GetTeamNew())
                    .Append(", heading ").Append(go.transform.rotation.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture))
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
