// Stand-in for the phone's touch screen and display: reads one command a line and prints what is on screen as text.
//   wait S | tap NAME | hold NAME | release NAME | drag NAME DX DY | toggle NAME | slide NAME V | keydown K | keyup K | screen
// `screen` prints each active Text and Slider (path: text or value), then the buttons that can be tapped.
// NAME is an active object's name or path (A/B); NAME#N picks the N-th active object that fits.
// An active Image stretched over the screen (RectTransform anchors 0,0 to 1,1) takes the touches meant for anything drawn
// before it, earlier in the hierarchy: a tap, hold, drag, toggle or slide there is refused, and `screen` leaves it out.
// `look NAME` prints NAME's rotation, then each Text, Slider, Toggle and Image (sprite, colour) of NAME and what lies under it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stubs
{
    public static class ConsoleDevice
    {
        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while (!Runtime.quitRequested && (line = input.ReadLine()) != null)
            {
                string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0 || a[0].StartsWith("#")) continue;
                try { Execute(a, output); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    output.WriteLine("error: " + line.Trim() + ": " + e.Message);
                }
            }
        }

        public static void Execute(string[] a, TextWriter output)
        {
            string cmd = a[0];
            if (cmd == "wait") { Runtime.RunSeconds(Float(a[1])); return; }
            if (cmd == "screen") { Screen(output); return; }
            if (cmd == "keydown" || cmd == "keyup")
            {
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true), cmd == "keydown");
                Runtime.Step();
                return;
            }
            string name = string.Join(" ", a.Skip(1).Take(a.Length - 1 - (cmd == "drag" ? 2 : cmd == "slide" ? 1 : 0)));
            GameObject go = Find(name);
            if (go == null) { output.WriteLine("error: no active object " + name); return; }
            List<GameObject> shown = Shown().ToList();
            if (cmd != "look" && cmd != "release" && shown.IndexOf(go) < Cover(shown))
            {
                output.WriteLine("error: " + name + " is covered");
                return;
            }
            PointerEventData data = new PointerEventData();
            switch (cmd)
            {
                case "look": Look(go, output); return;
                case "tap":
                    Button button = Up<Button>(go);
                    if (button != null && (!button.interactable || !button.enabled)) { output.WriteLine("error: " + name + " is not interactable"); return; }
                    Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                    Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                    button?.onClick.Invoke();
                    break;
                case "hold": Pointer<IPointerDownHandler>(go, h => h.OnPointerDown(data)); break;
                case "release": Pointer<IPointerUpHandler>(go, h => h.OnPointerUp(data)); break;
                case "drag":
                    data.delta = new Vector2(Float(a[a.Length - 2]), Float(a[a.Length - 1]));
                    Pointer<IDragHandler>(go, h => h.OnDrag(data));
                    break;
                case "toggle": Up<Toggle>(go).isOn = !Up<Toggle>(go).isOn; break;
                case "slide": Up<Slider>(go).value = Float(a[a.Length - 1]); break;
                default: output.WriteLine("error: unknown command " + cmd); return;
            }
            Runtime.Step();
        }

        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static IEnumerable<GameObject> Shown()
        {
            return Runtime.objects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()
                .SelectMany(r => r.Hierarchy()).Where(g => g.activeInHierarchy);
        }

        // The index in shown of the last covering image, -1 when none.
        static int Cover(List<GameObject> shown)
        {
            return shown.FindLastIndex(g => g.GetComponent<Image>() is Image i && i.enabled
                && ((RectTransform)g.transform).anchorMin.Equals(Vector2.zero) && ((RectTransform)g.transform).anchorMax.Equals(Vector2.one));
        }

        public static GameObject Find(string name)
        {
            int n = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
            else hash = -1;
            List<GameObject> all = Shown().Where(g => Path(g) == name || Path(g).EndsWith("/" + name)).ToList();
            if (hash > 0) return all.Skip(n - 1).FirstOrDefault();
            // A plain NAME found in several layers (children of a root) goes to the layer drawn on top, the last one.
            return all.GroupBy(Layer).LastOrDefault()?.First();
        }

        static Transform Layer(GameObject g)
        {
            Transform t = g.transform;
            while (t.parent != null && t.parent.parent != null) t = t.parent;
            return t;
        }

        static string Path(GameObject g) { return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name; }

        static T Up<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && (!(c is Behaviour b) || b.enabled)) return c;
            }
            return null;
        }

        static void Pointer<T>(GameObject go, Action<T> send) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = t.gameObject.components.Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) send(h);
                return;
            }
        }

        public static void Screen(TextWriter output)
        {
            List<GameObject> shown = Shown().ToList();
            foreach (GameObject g in shown)
            {
                Text t = g.GetComponent<Text>();
                if (t != null && t.enabled && !string.IsNullOrEmpty(t.text)) output.WriteLine(Path(g) + ": " + t.text.Replace("\n", " | "));
                Slider s = g.GetComponent<Slider>();
                if (s != null && s.enabled) output.WriteLine(Path(g) + ": " + s.value.ToString(CultureInfo.InvariantCulture));
            }
            foreach (Toggle o in shown.Select(g => g.GetComponent<Toggle>()).Where(o => o != null && o.enabled))
                output.WriteLine(Path(o.gameObject) + ": " + (o.isOn ? "on" : "off"));
            output.WriteLine("buttons: " + string.Join(" ", shown.Skip(Math.Max(Cover(shown), 0)).Where(g => g.GetComponent<Button>() is Button b && b.enabled && b.interactable).Select(g => g.name)));
            output.Flush();
        }

        static string Numbers(params float[] n) { return string.Join(",", n.Select(f => (Math.Round(f, 2) + 0.0).ToString(CultureInfo.InvariantCulture))); }

        static void Look(GameObject go, TextWriter output)
        {
            Vector3 e = go.transform.eulerAngles;
            output.WriteLine(Path(go) + ": rotation " + Numbers(e.x, e.y, e.z));
            foreach (GameObject g in go.Hierarchy().Where(g => g.activeInHierarchy))
            {
                Text t = g.GetComponent<Text>();
                if (t != null && t.enabled) output.WriteLine(Path(g) + ": " + t.text.Replace("\n", " | "));
                Slider s = g.GetComponent<Slider>();
                if (s != null && s.enabled) output.WriteLine(Path(g) + ": " + s.value.ToString(CultureInfo.InvariantCulture));
                Toggle o = g.GetComponent<Toggle>();
                if (o != null && o.enabled) output.WriteLine(Path(g) + ": " + (o.isOn ? "on" : "off"));
                Image i = g.GetComponent<Image>();
                if (i != null && i.enabled) output.WriteLine(Path(g) + ": image " + (i.sprite == null ? "-" : i.sprite.name) + " " + Numbers(i.color.r, i.color.g, i.color.b, i.color.a));
            }
            output.Flush();
        }
    }
}
