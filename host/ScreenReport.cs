// The host's `show` command: what the screen shows (texts, open pages and popups, the activity and
// location, the sky, counts, filled item slots and tappable world objects with their screen
// points), or one object's position, rotation, scale, components and field values (a JuicedText's
// vertices too). Also finds objects by path for the other commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds text reports of the running scene for Session's show command, and resolves the object
    /// paths used by its tap, click, hold, type and button commands.
    /// </summary>
    public static class ScreenReport
    {
        /// <summary>
        /// Walks from the object up through every parent, inserting each name at the front, so a
        /// Button under Menu under Canvas gives "Canvas/Menu/Button".
        /// </summary>
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        /// <summary>
        /// Returns every Transform's object, including inactive ones because of the true argument,
        /// and runs a fresh scene search on each call.
        /// </summary>
        static IEnumerable<GameObject> All()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject);
        }

        /// <summary>
        /// GameObject.Find finds active objects only; the fallback takes the first active object
        /// whose path ends in "/" plus the given path, or whose name is exactly the path, so
        /// "Menu/Button" matches "Canvas/Menu/Button".
        /// </summary>
        public static GameObject FindActive(string path)
        {
            return GameObject.Find(path) ?? All().FirstOrDefault(g => g.activeInHierarchy && (PathOf(g).EndsWith("/" + path) || g.name == path));
        }

        /// <summary>
        /// Includes inactive objects: an exact full-path match is preferred, then the same
        /// suffix-or-name match that FindActive uses.
        /// </summary>
        public static GameObject FindAny(string path)
        {
            return All().FirstOrDefault(g => PathOf(g) == path) ?? All().FirstOrDefault(g => PathOf(g).EndsWith("/" + path) || g.name == path);
        }

        /// <summary>
        /// A RectTransform's position is returned as it is, and anything else is projected through
        /// Camera.main; converting to Vector2 drops z.
        /// </summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform) return go.transform.position;
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>
        /// The edges are inclusive, so both 0, 0 and Screen.width, Screen.height count as on
        /// screen.
        /// </summary>
        public static bool OnScreen(Vector2 p)
        {
            return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
        }

        /// <summary>
        /// Keeps at most two decimals with a dot in any locale: 3.14159 gives "3.14", 2.5 gives
        /// "2.5" and 4 gives "4".
        /// </summary>
        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Reports the scene and game clock, then a save summary when a GameManager with a save
        /// exists, then what is open, the visible texts, the filled item slots and the tappable
        /// colliders, with the trailing newline trimmed.
        /// </summary>
        public static string Show()
        {
            var s = new StringBuilder();
            s.AppendLine("== scene " + SceneManager.ActiveSceneName + " | clock " + GameManager.CurrentTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
            GameManager gm = GameManager.instance;
            if (gm && gm._save != null)
            {
                GameManager.Save save = gm._save;
                // The sky entry is the first sky renderer's sprite name, or "-" when there is no
                // renderer or it has no sprite.
                s.AppendLine("activity " + save._currentActivity + " \"" + gm.GetCurrentActivity().activityName + "\" at " + gm.GetCurrentActivity().location
                             + " (" + save._location + ") | " + gm._cycle + " | sky " + (gm.sky.Length > 0 && gm.sky[0].sprite ? gm.sky[0].sprite.name : "-")
                             + " | carrots " + save.carrots + " | fertiliser " + save.fertiliser + " | stars " + save.carrotFertilised
                             + " | tutorial " + save.tutorialProgress);
                s.AppendLine("inventory: " + string.Join(", ", save.inventoryItems.Select(i => i.name + " x" + i.quantity)));
            }
            var open = new List<string>();
            // InfoPopups are left out of the page list and are listed by the next loop with their
            // title text instead.
            foreach (UIPage page in UnityEngine.Object.FindObjectsOfType<UIPage>(true))
                if (page.Visible && !(page is InfoPopup)) open.Add("page " + page.name);
            foreach (InfoPopup info in UnityEngine.Object.FindObjectsOfType<InfoPopup>(true))
                if (info.shown) open.Add("info popup \"" + info.titleText.text + "\"");
            foreach (ShopPopup popup in UnityEngine.Object.FindObjectsOfType<ShopPopup>(true))
                if (popup.visible) open.Add("item popup (" + (popup.buyButton.activeSelf ? "buy" : popup.sellButton.activeSelf ? "sell" : "read-only") + ")");
            foreach (HelpPage help in UnityEngine.Object.FindObjectsOfType<HelpPage>(true))
                if (help.visible) open.Add("help page");
            UIController ui = UIController.instance;
            // These checks run only when a UIController exists, and the daily prize also needs the
            // GameManager.
            if (ui)
            {
                if (ui.dialogueManager._dialoguePage.activeInHierarchy) open.Add("dialogue");
                if (gm && gm._dailyRewardPopUp.activeInHierarchy) open.Add("daily prize");
                if (ui.diaryManager.DiaryPopUp.activeInHierarchy) open.Add("diary popup");
                if (ui.itemsMenu.itemsOpened) open.Add("bag menu");
                if (ui.blackOut) open.Add("black-out");
                if (ui.promoLoadingScreen.alpha > 0) open.Add("promo screen");
            }
            s.AppendLine("open: " + (open.Count == 0 ? "nothing" : string.Join(", ", open)));
            // Without the true argument, FindObjectsOfType skips inactive objects; newlines become
            // spaces so each text stays on one report line.
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text) && Seen(t.transform)) s.AppendLine("  " + PathOf(t.gameObject) + ": " + t.text.Replace("\n", " "));
            // A slot is listed only when its item image is enabled and its position indexes an
            // existing inventory entry; the name shown is that entry's name.
            foreach (InventorySlot slot in UnityEngine.Object.FindObjectsOfType<InventorySlot>())
                if (slot.item.enabled && slot.position < gm._save.inventoryItems.Count && Seen(slot.transform)) s.AppendLine("  " + PathOf(slot.gameObject) + " " + slot.position + ": " + gm._save.inventoryItems[slot.position].name + At(ScreenPoint(slot.gameObject)));
            // Colliders are listed only when Camera.main exists, because ScreenPoint projects
            // world objects through it.
            var taps = UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            if (taps.Count > 0 && Camera.main)
            {
                s.AppendLine("tappable:");
                foreach (Collider2D c in taps)
                    s.AppendLine("  " + c.name + " [" + c.tag + "]" + At(ScreenPoint(c.gameObject)));
            }
            return s.ToString().TrimEnd();
        }

        /// <summary>
        /// Formats a point, for example " at -20 300 (off screen)", adding the note whenever
        /// OnScreen is false.
        /// </summary>
        static string At(Vector2 p)
        {
            return " at " + F(p.x) + " " + F(p.y) + (OnScreen(p) ? "" : " (off screen)");
        }

        /// <summary>False under a faded-out CanvasGroup or a zero scale.</summary>
        static bool Seen(Transform t)
        {
            // Tests the object itself and then every ancestor; && binds tighter than ||, so a zero
            // x scale hides an object with or without a CanvasGroup, and an alpha below 0.05
            // counts as faded.
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha < 0.05f || t.localScale.x == 0) return false;
            }
            return true;
        }

        /// <summary>
        /// Prints a header with the path, active state, tag, world position, Euler rotation and
        /// local scale, then every component except the Transform with its listed fields.
        /// </summary>
        public static string ShowObject(string path)
        {
            GameObject go = FindAny(path);
            if (go == null) return "no object at " + path;
            var s = new StringBuilder();
            s.AppendLine(PathOf(go) + (go.activeInHierarchy ? " (active)" : " (inactive)") + " tag " + go.tag + " at " + Vec(go.transform.position)
                         + " rotation " + Vec(go.transform.eulerAngles) + " scale " + Vec(go.transform.localScale));
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Transform) continue;
                s.AppendLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
                // Climbs the type chain up to, but not including, MonoBehaviour or Component, so
                // inherited fields appear once each through DeclaredOnly; it lists public and
                // [SerializeField] fields and skips auto-property backing fields, whose names
                // contain '<'.
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.Name.Contains("<") && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                            s.AppendLine("    " + f.Name + " = " + Value(f.GetValue(c), 0));
                // Each character takes four vertices, so character i uses vertices 4i to 4i+3, and
                // the colour shown is that of its first vertex.
                if (c is BrunoMikoski.TextJuicer.JuicedText juiced)
                    for (int i = 0; i < juiced.CharacterIndices.Count; i++)
                        s.AppendLine("    char '" + juiced.TextComponent.text[juiced.CharacterIndices[i]] + "' vertices "
                                     + string.Join(" ", juiced.Vertices.Skip(4 * i).Take(4).Select(v => Vec(v.position))) + " " + Value(juiced.Vertices[4 * i].color, 0));
            }
            return s.ToString().TrimEnd();
        }

        static string Vec(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }

        /// <summary>
        /// Depth 0 is the field itself. Nested values are cut short: a list becomes its count and a
        /// plain object its type name. Unity objects show their name, or "null" when destroyed.
        /// Dictionaries expand at every depth. A top-level list shows up to eight items, so ten
        /// ints give "[10] 1, 2, 3, 4, 5, 6, 7, 8 ...".
        /// </summary>
        static string Value(object v, int depth)
        {
            switch (v)
            {
                case null: return "null";
                case UnityEngine.Object o: return o ? "\"" + o.name + "\"" : "null";
                case string str: return "\"" + str + "\"";
                case float f: return F(f);
                case Vector3 v3: return Vec(v3);
                case Vector2 v2: return "(" + F(v2.x) + ", " + F(v2.y) + ")";
                case Color c: return "rgba(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")";
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case IDictionary dict: return "{" + string.Join(", ", dict.Keys.Cast<object>().Select(k => k + ": " + Value(dict[k], depth + 1))) + "}";
                case IList list:
                    if (depth > 0) return "[" + list.Count + "]";
                    return "[" + list.Count + "] " + string.Join(", ", list.Cast<object>().Take(8).Select(i => Value(i, depth + 1))) + (list.Count > 8 ? " ..." : "");
            }
            Type t = v.GetType();
            // Primitives and enums use the invariant culture; types from UnityEngine.Events show
            // only their name, and any other top-level object lists its public instance fields one
            // level deep.
            if (t.IsPrimitive || t.IsEnum) return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (depth > 0 || t.Namespace == "UnityEngine.Events") return t.Name;
            return "{" + string.Join(", ", t.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + "=" + Value(f.GetValue(v), depth + 1))) + "}";
        }
    }
}
