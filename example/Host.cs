// The host's side of the stand-in engine: the scene builders, the typed commands of the example, and the wiring
// step that does what Unity's scene loading does for serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
    public static partial class Host
    {
        /// <summary>
        /// Maps each scene name to its builder action; RegisterScenes fills it and registers each
        /// entry with EngineHost.
        /// </summary>
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // Prefabs that a scene's inspector lists hold (by name), filled by each area's Register*Prefabs method.
        public static readonly Dictionary<string, GameObject> InspectorPrefabs = new Dictionary<string, GameObject>();

        // Every scene name the code loads, with its builder (each area's builder sits in its own file).
        static void RegisterScenes()
        {
            // "Main" is registered with a builder that does nothing.
            builders["Main"] = () => { };
            // Turns any non-public static Host method named Build<Name>Scene with no parameters
            // into the builder for <Name>. Substring(5, length - 10) strips the five letters of
            // "Build" and of "Scene", so BuildLobbyScene gives "Lobby". CreateDelegate throws if
            // such a method does not return void.
            foreach (var m in typeof(Host).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                         .Where(m => m.Name.StartsWith("Build") && m.Name.EndsWith("Scene") && m.GetParameters().Length == 0))
                builders[m.Name.Substring(5, m.Name.Length - 10)] = (Action)Delegate.CreateDelegate(typeof(Action), m);
            // Registration happens only once the dictionary is complete, so every builder found
            // above is registered.
            foreach (var b in builders) EngineHost.RegisterScene(b.Key, b.Value);
        }

        // Each area's prefabs: static methods named Register*Prefabs (they also register Resources and bundle assets).
        static void RegisterPrefabs()
        {
            // Clears first so a second call does not keep earlier prefabs. Then it runs every
            // non-public static Register…Prefabs method except itself. GetMethods gives no fixed
            // order, so no area may depend on another area's entries.
            InspectorPrefabs.Clear();
            foreach (var m in typeof(Host).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                         .Where(m => m.Name.StartsWith("Register") && m.Name.EndsWith("Prefabs") && m.Name != nameof(RegisterPrefabs)))
                m.Invoke(null, null);
        }

        public static void Start(string scene)
        {
            // DataPath is filled only when it is empty: from GAME_DATA_DIR, or else "data".
            if (string.IsNullOrEmpty(EngineHost.DataPath)) EngineHost.DataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data";
            RegisterScenes();
            RegisterPrefabs();
            // Scenes and prefabs are registered before the first scene loads; one frame then runs.
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            EngineHost.Frame();
        }

        // Runs one typed command; false on quit.
        public static bool Command(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" do nothing and return true, so command
            // scripts can hold comments.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // Splits at the first space only. For example, "type Lobby/Name a b" gives "type" and
            // "Lobby/Name a b".
            string[] parts = line.Split(' ', 2);
            string rest = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "quit": return false;
                // Parses with the invariant culture, so "0.5" reads the same in any locale. A bad
                // number or unknown key name throws out of Command. Most commands run one frame
                // after acting.
                case "wait": EngineHost.RunFor(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "frames": for (int i = int.Parse(rest); i > 0; i--) EngineHost.Frame(); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); EngineHost.Frame(); break;
                case "show": Console.WriteLine(Show()); break;
                case "call": Console.WriteLine("=> " + Format(Call(rest))); EngineHost.Frame(); break;
                case "set": Set(rest); EngineHost.Frame(); break;
                case "click": Click(rest); EngineHost.Frame(); break;
                // The first word is the object path and the rest, or an empty string, becomes the
                // InputField's text.
                case "type": { var p = rest.Split(' ', 2); Find(p[0]).GetComponent<UnityEngine.UI.InputField>().SetTextFromHost(p.Length > 1 ? p[1] : ""); EngineHost.Frame(); break; }
                case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(rest); EngineHost.Frame(); break;
                default: Console.WriteLine("commands: call <Type>[#n].<Method> [args] | set <Type>[#n].<field> <text> | click <path>[#n] | type <path>[#n] <text> | key <KeyCode> | wait <s> | frames <n> | show | scene <name> | quit"); break;
            }
            return true;
        }

        /// <summary>
        /// Checks string before IEnumerable, since a string is itself enumerable. Other collections
        /// are joined with ", ".
        /// </summary>
        static string Format(object o) => o == null ? "null" : o is string s ? s : o is IEnumerable e ? string.Join(", ", e.Cast<object>()) : o.ToString();

        // "Type[#n].a.b.member": the n-th live component of that type (by short or full name; of several types with that
        // name, the one with a live object), or a static member; a.b walks fields and properties from there.
        static (Type type, object target, string member) Resolve(string spec)
        {
            // Tries the longest type-name prefix first. For "A.B.c.m" it tries A.B.c, then A.B,
            // then A. The parts between the type and the last part are walked as fields or
            // properties, and the last part is returned as the member name. A "#n" suffix on the
            // type picks the n-th component.
            string[] parts = spec.Split('.');
            for (int i = parts.Length - 1; i > 0; i--)
            {
                string typeName = string.Join(".", parts, 0, i);
                int index = 0, hash = typeName.IndexOf('#');
                if (hash >= 0) { index = int.Parse(typeName.Substring(hash + 1)); typeName = typeName.Substring(0, hash); }
                var types = FindTypes(typeName);
                if (types.Count == 0) continue;
                // Of several types with the same name, prefers the first one that has active
                // components.
                Type type = types.FirstOrDefault(t => Live(t).Count > 0) ?? types[0];
                object target = null;
                if (typeof(Component).IsAssignableFrom(type))
                {
                    var all = Live(type);
                    // When no active component exists, falls back to FindObjectsOfType(type,
                    // true), which also returns inactive ones.
                    if (all.Count == 0) all = UnityEngine.Object.FindObjectsOfType(type, true).Cast<Component>().ToList();
                    // An index past the end leaves target null, which only suits static members.
                    target = index < all.Count ? all[index] : null;
                }
                for (int j = i; j < parts.Length - 1; j++)
                {
                    var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
                    var f = type.GetField(parts[j], flags);
                    // Fields are checked before properties. Each step's value type becomes the
                    // type used for the next step.
                    target = f != null ? f.GetValue(target) : type.GetProperty(parts[j], flags)?.GetValue(target) ?? throw new ArgumentException("no member " + parts[j]);
                    type = target.GetType();
                }
                return (type, target, parts[parts.Length - 1]);
            }
            throw new ArgumentException("no type in " + spec);
        }

        /// <summary>
        /// Returns an empty list for non-Component types. FindObjectsOfType without the flag finds
        /// only active objects.
        /// </summary>
        static List<Component> Live(Type type) => typeof(Component).IsAssignableFrom(type)
            ? UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToList() : new List<Component>();

        // The game's types first, then the plug-ins' and the engine's (a date picker, a button).
        static readonly System.Reflection.Assembly[] assemblies = { typeof(CasinoGames.GameManager).Assembly, typeof(CalenderPicker.Calender).Assembly, typeof(GameObject).Assembly };

        static List<Type> FindTypes(string name)
        {
            foreach (var asm in assemblies)
            {
                var exact = asm.GetType(name);
                // Tries an exact full name first, then matches by short name or by full name with
                // '+' for nested types replaced by '.'. It stops at the first assembly with any
                // match, so the game's types win over the engine's.
                var found = exact != null ? new List<Type> { exact } : asm.GetTypes().Where(t => t.Name == name || t.FullName.Replace('+', '.') == name).ToList();
                if (found.Count > 0) return found;
            }
            return new List<Type>();
        }

        public static Type FindType(string name) => FindTypes(name).FirstOrDefault();

        /// <summary>
        /// Arguments are split with quote support. The overload is chosen by argument count,
        /// preferring one with a string parameter. For example, `X#1.M 5 "two words"` picks M with
        /// two parameters and converts "5" and "two words" to their parameter types.
        /// </summary>
        public static object Call(string spec)
        {
            string[] parts = Split(spec);
            var (type, target, member) = Resolve(parts[0]);
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var method = type.GetMethods(flags).Where(m => m.Name == member && m.GetParameters().Length == parts.Length - 1)
                .OrderBy(m => m.GetParameters().Any(p => p.ParameterType == typeof(string)) ? 0 : 1).FirstOrDefault()
                ?? throw new ArgumentException("no method " + spec);
            var ps = method.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = Convert(parts[i + 1], ps[i].ParameterType);
            object result = method.Invoke(method.IsStatic ? null : target, values);
            // When an enumerator comes back and the target is a MonoBehaviour, it is started as a
            // coroutine, and "started <member>" is returned instead of the enumerator.
            if (result is IEnumerator routine && target is MonoBehaviour mb) { mb.StartCoroutine(routine); return "started " + member; }
            return result;
        }

        public static void Set(string spec)
        {
            string[] parts = spec.Split(' ', 2);
            var (type, target, member) = Resolve(parts[0]);
            string text = parts.Length > 1 ? parts[1] : "";
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var field = type.GetField(member, flags);
            var prop = field == null ? type.GetProperty(member, flags) : null;
            Type ft = field?.FieldType ?? prop?.PropertyType ?? throw new ArgumentException("no field " + spec);
            object current = field != null ? field.GetValue(target) : prop.GetValue(target);
            var textProp = current?.GetType().GetProperty("text");
            // When the member currently holds a component with a text property, such as Text,
            // TMP_Text or InputField, only its text is set; the reference is left unchanged.
            if (current is Component && textProp != null) { textProp.SetValue(current, text); return; }
            object value = Convert(text, ft);
            if (field != null) field.SetValue(target, value); else prop.SetValue(target, value);
        }

        static string[] Split(string s)
        {
            // Quote characters toggle quoting and are dropped, and runs of unquoted spaces
            // collapse. For example, a "b c" gives a and b c, while a bare "" gives no part at
            // all.
            var list = new List<string>(); var sb = new StringBuilder(); bool quoted = false;
            foreach (char c in s)
            {
                if (c == '"') quoted = !quoted;
                else if (c == ' ' && !quoted) { if (sb.Length > 0) { list.Add(sb.ToString()); sb.Clear(); } }
                else sb.Append(c);
            }
            if (sb.Length > 0) list.Add(sb.ToString());
            return list.ToArray();
        }

        static object Convert(string text, Type t)
        {
            // String comes first, so a string parameter gets "null" as text. Enum names are
            // matched case-insensitively.
            if (t == typeof(string)) return text;
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (text == "null") return null;
            // Appending ".x" gives Resolve a last part to return, so the text only has to name the
            // type and its index.
            if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return Resolve(text + ".x").target is Component c && t == typeof(GameObject) ? c.gameObject : Resolve(text + ".x").target;
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
            if (t == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            // Anything else is read as JSON into the parameter type.
            return Newtonsoft.Json.JsonConvert.DeserializeObject(text, t);
        }

        // The active object whose path ends with the given one ("Lobby/Room1", or "Room1#2" for the third such object).
        public static GameObject Find(string path)
        {
            // Matches by whole path segments: the leading "/" means "Room1" matches "Lobby/Room1"
            // but not "MyRoom1". Only active objects are found. "#n" indexes the matches in
            // FindObjectsOfType order.
            int index = 0, hash = path.IndexOf('#');
            if (hash >= 0) { index = int.Parse(path.Substring(hash + 1)); path = path.Substring(0, hash); }
            var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => ("/" + Path(t)).EndsWith("/" + path)).ToList();
            return index < found.Count ? found[index].gameObject : throw new ArgumentException("no active object " + path);
        }

        // A left click (pointer down, up, click) on the object's handlers: buttons, toggles, bet spots.
        public static void Click(string path)
        {
            var go = Find(path);
            // One event object is shared by all handlers. Every down handler runs, then every up
            // handler, then every click handler, on this object only, not its parents.
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>()) h.OnPointerClick(data);
        }

        // The texts the active screens show, one line each.
        public static string Show()
        {
            var sb = new StringBuilder();
            // Lists the active Text, TMP_Text and InputField components with non-empty text as
            // path: text, in FindObjectsOfType order.
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                if (!c.gameObject.activeInHierarchy) continue;
                string text = c is UnityEngine.UI.Text t ? t.text : c is TMPro.TMP_Text tt ? tt.text : c is UnityEngine.UI.InputField f ? f.text : null;
                if (!string.IsNullOrEmpty(text)) sb.Append(Path(c.transform)).Append(": ").AppendLine(text);
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Builds the path from the root down, joined with "/", such as Lobby/Room1/Label.
        /// </summary>
        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
