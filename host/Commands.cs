// The host's typed commands (README, "Start"): what the player, the scene's animations and the
// outside services would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Commands
    {
        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "send": Send(rest); break;
                case "click": Click(Resolve(rest)); break;
                case "set": Set(rest); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                case "show": Show(rest); break;
                case "reply": { string[] a = Split2(rest); pomeloUnityClient.PomeloServer.Reply(a[0], a[1]); break; }
                case "push": { string[] a = Split2(rest); pomeloUnityClient.PomeloServer.Push(a[0], a[1]); break; }
                case "net": { string[] a = Split2(rest); pomeloUnityClient.PomeloServer.Net(int.Parse(a[0]), a[1]); break; }
                case "fb":
                    {
                        string[] a = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                        Facebook.Unity.FacebookStandIn.SetProfile(a[0], a[1], a.Length > 2 ? a[2] : "");
                        break;
                    }
                default: Console.WriteLine("host: unknown command " + parts[0]); break;
            }
        }

        static string[] Split2(string s)
        {
            string[] a = s.Split(new[] { ' ' }, 2);
            return new[] { a[0], a.Length > 1 ? a[1].Trim() : "" };
        }

        public static string PathOf(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        /// <summary>The object at PATH: a full path from a root, or the end of one; active objects first.</summary>
        public static GameObject Resolve(string path)
        {
            path = path.Trim('/');
            var matches = Engine.AllObjects.Where(g => { string p = PathOf(g); return p == path || p.EndsWith("/" + path); }).ToList();
            GameObject go = matches.FirstOrDefault(g => g.activeInHierarchy) ?? matches.FirstOrDefault();
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        static void Send(string rest)
        {
            string[] a = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            GameObject go = Resolve(a[0]);
            if (a.Length < 3) { go.SendMessage(a[1]); return; }
            Type parameter = go.GetComponents<MonoBehaviour>()
                .Select(c => FindMethod(c.GetType(), a[1]))
                .Where(m => m != null).Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault();
            object arg = a[2];
            GameObject target = Engine.AllObjects.Any(g => PathOf(g) == a[2] || PathOf(g).EndsWith("/" + a[2])) ? Resolve(a[2]) : null;
            if (target != null && parameter != null)
                arg = parameter == typeof(GameObject) ? (object)target : target.GetComponent(parameter);
            else if (double.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                arg = parameter == null || parameter == typeof(string) ? (object)a[2] : Convert.ChangeType(number, parameter, CultureInfo.InvariantCulture);
            go.SendMessage(a[1], arg);
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1);
                if (m != null) return m;
            }
            return null;
        }

        static void Click(GameObject go)
        {
            Toggle toggle = go.GetComponents<Toggle>().FirstOrDefault();
            if (toggle != null) { toggle.isOn = !toggle.isOn; return; }
            Button button = go.GetComponents<Button>().FirstOrDefault();
            if (button == null) throw new ArgumentException("no Button or Toggle at " + PathOf(go));
            button.onClick.Invoke();
        }

        static void Set(string rest)
        {
            string[] a = Split2(rest);
            GameObject go = Resolve(a[0]);
            InputField input = go.GetComponents<InputField>().FirstOrDefault();
            Slider slider = go.GetComponents<Slider>().FirstOrDefault();
            Toggle toggle = go.GetComponents<Toggle>().FirstOrDefault();
            if (input != null) input.text = a[1];
            else if (slider != null) slider.value = float.Parse(a[1], CultureInfo.InvariantCulture);
            else if (toggle != null) toggle.isOn = bool.Parse(a[1]);
            else throw new ArgumentException("no InputField, Slider or Toggle at " + PathOf(go));
        }

        /// <summary>The active texts under PATH (default all), one a line as "path: text".</summary>
        public static List<string> Texts(string path)
        {
            var lines = new List<string>();
            IEnumerable<GameObject> roots = string.IsNullOrEmpty(path)
                ? Engine.AllObjects.Where(g => g.transform.parent == null)
                : new[] { Resolve(path) };
            foreach (GameObject root in roots.ToList())
                foreach (Text t in root.GetComponentsInChildren<Text>())
                    lines.Add(PathOf(t.gameObject) + ": " + t.text.Replace("\n", " | "));
            return lines;
        }

        static void Show(string path)
        {
            foreach (string l in Texts(path)) Console.WriteLine(l);
        }
    }
}
