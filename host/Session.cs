// A player at the screen: runs the frame loop at the wall clock's pace and carries out the commands
// click, type, call, wait, show and quit on the objects of the running scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GamesHost
{
    public class Session
    {
        readonly TextWriter output;
        public bool Ended { get; private set; }

        public Session(string scene, TextWriter output)
        {
            this.output = output;
            Scenes.Define();
            EngineLoop.LoadSceneNow(scene);
        }

        /// <summary>Lets the game run for the given seconds of wall-clock time.</summary>
        public void Wait(float seconds) { EngineLoop.Run(seconds); }

        /// <summary>Runs one command line as a player would; answers false on a command it cannot carry out.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            EngineLoop.Step(0f);
            try
            {
                switch (words[0])
                {
                    case "click": return Click(words[1]);
                    case "type": return Type(words[1], words.Length > 2 ? words[2] : "");
                    case "call": return Call(words[1], words.Length > 2 ? words[2] : "");
                    case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return true;
                    case "show": Show(words.Length > 1 ? words[1] : null); return true;
                    case "quit": Quit(); return true;
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                output.WriteLine("! " + line + ": " + (e is TargetInvocationException t ? t.InnerException : e).Message);
                return false;
            }
            output.WriteLine("! unknown command: " + words[0]);
            return false;
        }

        public void Quit()
        {
            if (Ended) return;
            Ended = true;
            EngineLoop.Quit();
        }

        /// <summary>The active object at a hierarchy path from a root object.</summary>
        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path.Contains('/') ? path : path + "/");
            if (go == null && !path.Contains('/')) go = GameObject.Find(path);
            return go;
        }

        GameObject Require(string path)
        {
            GameObject go = Find(path);
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        bool Click(string path)
        {
            GameObject go = Require(path);
            var handler = go.GetComponents<Component>().OfType<IPointerClickHandler>().FirstOrDefault();
            if (handler == null) throw new ArgumentException("nothing to click at " + path);
            if (handler is Selectable s && !s.IsInteractable()) throw new ArgumentException(path + " is not interactable");
            handler.OnPointerClick(new PointerEventData { pointerPress = go });
            EngineLoop.Step(0f);
            return true;
        }

        bool Type(string path, string text)
        {
            GameObject go = Require(path);
            if (go.GetComponent<InputField>() is InputField field) field.Type(text);
            else if (go.GetComponent<TMPro.TMP_InputField>() is TMPro.TMP_InputField tmp) tmp.Type(text);
            else throw new ArgumentException("no input field at " + path);
            EngineLoop.Step(0f);
            return true;
        }

        bool Call(string path, string rest)
        {
            GameObject go = Require(path);
            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string[] target = parts[0].Split('.');
            Component component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == target[0])
                ?? throw new ArgumentException("no " + target[0] + " at " + path);
            string[] args = parts.Skip(1).ToArray();
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length >= args.Length
                    && m.GetParameters().Skip(args.Length).All(p => p.IsOptional))
                ?? throw new ArgumentException("no public " + parts[0] + " taking " + args.Length + " arguments");
            object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            object result = method.Invoke(component, values);
            if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb) mb.StartCoroutine(routine);
            EngineLoop.Step(0f);
            return true;
        }

        static object Convert(string arg, System.Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            if (typeof(Component).IsAssignableFrom(type)) return Find(arg)?.GetComponent(type);
            if (type == typeof(bool)) return bool.Parse(arg);
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Prints every active object under the path (all, without one) that shows something.</summary>
        public void Show(string path)
        {
            foreach (string line in Lines(path)) output.WriteLine(line);
        }

        public List<string> Lines(string path)
        {
            IEnumerable<GameObject> tops = path == null
                ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)
                : new[] { Require(path) };
            var lines = new List<string>();
            foreach (GameObject top in tops) Describe(top.transform, PathOf(top.transform), lines);
            return lines;
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        static void Describe(Transform t, string path, List<string> lines)
        {
            if (!t.gameObject.activeInHierarchy) return;
            string shown = Shown(t.gameObject);
            if (shown != null) lines.Add(path + ": " + shown);
            foreach (Transform c in t) Describe(c, path + "/" + c.name, lines);
        }

        static string Shown(GameObject go)
        {
            if (go.GetComponent<InputField>() is InputField input && input.enabled) return input.text;
            if (go.GetComponent<TMPro.TMP_InputField>() is TMPro.TMP_InputField tmpInput && tmpInput.enabled) return tmpInput.text;
            if (go.GetComponent<Text>() is Text text && text.enabled) return text.text;
            if (go.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp && tmp.enabled) return tmp.text;
            if (go.GetComponent<TextMesh>() is TextMesh mesh) return mesh.text;
            if (go.GetComponent<Toggle>() is Toggle toggle && toggle.enabled) return toggle.isOn ? "on" : "off";
            if (go.GetComponent<Image>() is Image image && image.enabled && image.sprite != null) return "[" + image.sprite.name + "]";
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sr && sr.enabled && sr.sprite != null) return "[" + sr.sprite.name + "]";
            return null;
        }
    }
}
