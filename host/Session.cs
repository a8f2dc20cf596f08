// The host's command layer, standing in for the Unity player and the person holding the phone:
// it registers the scene builders, loads the first scene, and carries out one typed command at a
// time (wait, tap, drag, click, hold, type, key, clock, pause/resume, button, show, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One instance drives a run: the constructor resets state and registers the scenes, Start
    /// loads the first scene, Execute handles one line at a time, and Quit becomes true after the
    /// quit command.
    /// </summary>
    public class Session
    {
        public bool Quit { get; private set; }

        /// <summary>
        /// Points persistentDataPath at dataDir, clears the clock offset and simulated time, and
        /// registers the scene builders, which must happen before Start loads a scene by name.
        /// </summary>
        public Session(string dataDir)
        {
            PlayerLoop.ResetAll();
            Application.persistentDataPath = dataDir;
            UnbiasedTime.Offset = TimeSpan.Zero;
            GameManager.simulatedTime = false;
            Scenes.Register();
        }

        public void Start() { SceneManager.LoadNow(Scenes.First); }

        static void Say(string line) { PlayerLoop.Log(line); }

        /// <summary>Carries out one command line; a command that cannot be done says why and changes nothing.</summary>
        public void Execute(string line)
        {
            // Blank lines and lines starting with "#" do nothing. A missing argument throws
            // IndexOutOfRangeException and a bad number throws FormatException, and both are
            // reported below; for example "wait" on its own fails on words[1]. Any other exception
            // is not caught.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            // rest is the line after the command word with its inner spaces kept, so "tap
            // Canvas/Play Button" gives the path "Canvas/Play Button".
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "wait": PlayerLoop.Run(Number(words[1])); break;
                    case "tap": Tap(words.Skip(1).ToArray(), rest); break;
                    case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
                    case "click": Click(rest); break;
                    case "hold": Hold(words[1], Number(words[2])); break;
                    // The first word is the field's path and the remainder is the text, so "type
                    // Name Ann Lee" types "Ann Lee" into Name; the paths given to type, hold and
                    // button cannot contain spaces.
                    case "type": TypeText(words[1], rest.Substring(words[1].Length).Trim()); break;
                    case "key": Key(words[1]); break;
                    case "clock": Clock(words[1]); break;
                    case "pause": PlayerLoop.SetPaused(true); break;
                    // Resuming also runs one frame straight away.
                    case "resume": PlayerLoop.SetPaused(false); PlayerLoop.Frame(); break;
                    case "button": InspectorButton(words[1], words[2]); break;
                    // With anything after "show", it reports that single object, whose path may
                    // contain spaces; without, it reports the whole screen.
                    case "show": Say(words.Length > 1 ? ScreenReport.ShowObject(rest) : ScreenReport.Show()); break;
                    case "quit": PlayerLoop.Quit(); Quit = true; break;
                    default: Say("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Say("cannot do '" + line.Trim() + "': " + e.Message);
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads the same in every locale; bad input
        /// throws the FormatException that Execute reports.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// Runs one frame after setting the pointer, so the game's per-frame code sees the new
        /// pointer state.
        /// </summary>
        static void Press(Vector2 at, bool pressed)
        {
            Input.SetPointer(at, pressed);
            PlayerLoop.Frame();
        }

        /// <summary>
        /// "tap 540 960" taps coordinates, which applies only when there are exactly two words and
        /// the first is a number; anything else, such as "tap Canvas/Play", is looked up as the
        /// path of an active object. Points off screen are refused.
        /// </summary>
        void Tap(string[] args, string rest)
        {
            Vector2 at;
            if (args.Length == 2 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                at = new Vector2(x, Number(args[1]));
            else
            {
                GameObject go = ScreenReport.FindActive(rest);
                if (go == null) { Say("nothing active is named " + rest); return; }
                at = ScreenReport.ScreenPoint(go);
            }
            if (!ScreenReport.OnScreen(at))
            {
                Say(rest + " is off screen");
                return;
            }
            // A tap on a UI button presses it, as the EventSystem does; elsewhere the game reads the touch.
            var hits = new List<RaycastResult>();
            // Takes the topmost raycast hit, finds the object that handles pointer-down for it,
            // and passes that object's Button along only when the Button is enabled and
            // interactable.
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = at }, hits);
            Button button = hits.Count > 0 ? ExecuteEvents.GetEventHandler<IPointerDownHandler>(hits[0].gameObject)?.GetComponent<Button>() : null;
            PressAndRelease(at, button != null && button.enabled && button.IsInteractable() ? button : null);
        }

        /// <summary>
        /// Uses two frames: the first with the pointer down, the second after the pointer is
        /// raised, and onClick fires between the two.
        /// </summary>
        static void PressAndRelease(Vector2 at, Button button)
        {
            Press(at, true);
            Input.SetPointer(at, false);
            if (button != null) button.onClick.Invoke();
            PlayerLoop.Frame();
        }

        /// <summary>
        /// Sends pointer positions for i = 0 to 30, which is 31 frames, each pressed at the next
        /// evenly spaced point, and then releases at the end; "drag 0 0 300 0" moves 10 pixels a
        /// frame. Begin, drag and end events go to the drag handler of the topmost UI hit.
        /// </summary>
        void Drag(float x1, float y1, float x2, float y2)
        {
            const int frames = 30;
            // A drag that starts on the UI goes to the drag handler there (a ScrollRect), as the EventSystem sends it.
            var data = new PointerEventData(EventSystem.current) { position = new Vector2(x1, y1) };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);
            GameObject handler = hits.Count > 0 ? ExecuteEvents.GetEventHandler<IDragHandler>(hits[0].gameObject) : null;
            ExecuteEvents.Execute(handler, data, ExecuteEvents.beginDragHandler);
            for (int i = 0; i <= frames; i++)
            {
                data.position = Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), i / (float)frames);
                Press(data.position, true);
                ExecuteEvents.Execute(handler, data, ExecuteEvents.dragHandler);
            }
            Press(new Vector2(x2, y2), false);
            ExecuteEvents.Execute(handler, data, ExecuteEvents.endDragHandler);
        }

        /// <summary>
        /// Returns the active object's T only when it is enabled and interactable; otherwise it
        /// says why and returns null, and each caller simply stops.
        /// </summary>
        static T Control<T>(string path) where T : Selectable
        {
            GameObject go = ScreenReport.FindActive(path);
            if (go == null) { Say("no active object at " + path); return null; }
            T control = go.GetComponent<T>();
            if (control == null) { Say(path + " has no " + typeof(T).Name); return null; }
            if (!control.enabled || !control.IsInteractable()) { Say(path + " is not interactable"); return null; }
            return control;
        }

        /// <summary>
        /// Invokes onClick directly at the button's own point with no raycast, so a button covered
        /// by other UI is still clicked.
        /// </summary>
        void Click(string path)
        {
            Button button = Control<Button>(path);
            if (button != null) PressAndRelease(ScreenReport.ScreenPoint(button.gameObject), button);
        }

        /// <summary>
        /// Any Selectable can be held: pointer-down is sent first, the pointer stays pressed for
        /// the given seconds of play, and then pointer-up is sent and one more frame runs.
        /// </summary>
        void Hold(string path, float seconds)
        {
            Selectable control = Control<Selectable>(path);
            if (control == null) return;
            Vector2 at = ScreenReport.ScreenPoint(control.gameObject);
            control.OnPointerDown(new PointerEventData(EventSystem.current) { position = at });
            Input.SetPointer(at, true);
            PlayerLoop.Run(seconds);
            Input.SetPointer(at, false);
            control.OnPointerUp(new PointerEventData(EventSystem.current) { position = at });
            PlayerLoop.Frame();
        }

        /// <summary>
        /// Replaces the whole text, fires onEndEdit once with it, and runs a frame.
        /// </summary>
        void TypeText(string path, string text)
        {
            InputField field = Control<InputField>(path);
            if (field == null) return;
            field.text = text;
            field.onEndEdit.Invoke(text);
            PlayerLoop.Frame();
        }

        /// <summary>
        /// Enum.TryParse without ignoreCase is case-sensitive, so "Escape" is found and "escape" is
        /// not.
        /// </summary>
        void Key(string name)
        {
            if (!Enum.TryParse(name, out KeyCode key)) { Say("no key " + name); return; }
            Input.PressKey(key);
            PlayerLoop.Frame();
        }

        /// <summary>
        /// The last character picks the unit: d for days, h for hours, anything else minutes. "+2h"
        /// gives 2 hours, "90m" gives 90 minutes and "30" gives 30 minutes; a leading '+' is
        /// optional.
        /// </summary>
        void Clock(string amount)
        {
            char unit = amount[amount.Length - 1];
            double n = double.Parse(amount.TrimStart('+').TrimEnd('h', 'm', 'd'), CultureInfo.InvariantCulture);
            TimeSpan span = unit == 'd' ? TimeSpan.FromDays(n) : unit == 'h' ? TimeSpan.FromHours(n) : TimeSpan.FromMinutes(n);
            UnbiasedTime.Advance(span);
            Say("device clock: " + UnbiasedTime.Instance.Now().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The first component with a parameterless instance method of that name, searched up its
        /// base types, decides the outcome. The method runs only if it carries an attribute named
        /// ButtonAttribute or is Reset or OnValidate; otherwise the command stops without looking
        /// at the other components.
        /// </summary>
        void InspectorButton(string path, string method)
        {
            GameObject go = ScreenReport.FindAny(path);
            if (go == null) { Say("no object at " + path); return; }
            foreach (Component c in go.GetComponents<Component>())
            {
                MethodInfo m = null;
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                bool inspector = m.GetCustomAttributes().Any(a => a.GetType().Name == "ButtonAttribute") || method == "Reset" || method == "OnValidate";
                if (!inspector) { Say(method + " is not an inspector button of " + c.GetType().Name); return; }
                m.Invoke(c, null);
                // The editor saves the scene after an inspector button: serialized fields left null get their empty values.
                foreach (Component sc in UnityEngine.Object.FindObjectsOfType<Component>(true)) SceneKit.FillEmpty(sc, 0);
                Say("ran " + c.GetType().Name + "." + method);
                return;
            }
            Say(path + " has no inspector button " + method);
        }
    }
}
