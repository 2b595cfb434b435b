// The host: plays Unity's part for the game. It makes each scene's root objects, runs the frame loop
// and hands a player's taps, drags, keys and swipes to the game, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameHost
{
    public static void Main(string[] args)
    {
        Start();
        // The command file named by the first argument is read when one is given; otherwise
        // commands come from standard input. The game is started before the first line is read.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        // The quit flag is checked before each read, so once a `quit` line runs, no later line is
        // read; end of input also ends the loop.
        while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
        {
            Run(line);
        }
    }

    // Starts the game as Unity does: the first scene is the main menu.
    public static void Start()
    {
        // Resets the engine loop and drops any level content that earlier `onload` lines
        // registered, so a restart begins with no placed content.
        EngineLoop.Reset();
        sceneContent.Clear();
        // The setup hook is installed before the first load, so the main menu's roots are made
        // through MakeScene, as every later scene's roots are.
        EngineLoop.SceneSetup = MakeScene;
        UnityEngine.SceneManagement.SceneManager.LoadScene("mainMenu");
        EngineLoop.RunFrames(2);
    }

    // A level's own content, as its scene file would hold it: the `new` and `set` lines given by
    // `onload SCENE ...`, placed each time SCENE loads, before its objects wake and the game's
    // scene-loaded handlers run.
    static readonly Dictionary<string, List<string[]>> sceneContent = new Dictionary<string, List<string[]>>();

    /// <summary>
    /// The scene's roots come first, then that scene's registered `new` and `set` lines, in the
    /// order they were given. They go straight to Execute, so they skip Run's comment filter and
    /// its EndPlacing step.
    /// </summary>
    static void MakeScene(string scene)
    {
        SceneSetup.Make(scene);
        if (sceneContent.TryGetValue(scene, out List<string[]> lines))
            foreach (string[] words in lines)
                Execute(words[0], words.Skip(1).ToArray());
    }

    /// <summary>
    /// Each input line is split into words. A blank line, or one whose first word starts with #,
    /// does nothing, and any failure prints one [Host] line instead of ending the loop.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = Split(line);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        try
        {
            // As in a scene file, placed objects get their inspector values before their Awake runs.
            if (words[0] != "new" && words[0] != "set")
                EngineLoop.EndPlacing();
            Execute(words[0], words.Skip(1).ToArray());
        }
        catch (Exception e)
        {
            // Reflection wraps the game's exception in TargetInvocationException. Unwrapping it
            // reports the game's own error, such as "[Host] call failed:
            // InvalidOperationException: ...".
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.WriteLine("[Host] " + words[0] + " failed: " + e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// ARGS holds the words after the command. A missing argument throws out of the switch, and Run
    /// prints that failure.
    /// </summary>
    static void Execute(string command, string[] args)
    {
        switch (command)
        {
            case "scene":
                UnityEngine.SceneManagement.SceneManager.LoadScene(args[0]);
                EngineLoop.RunFrames(2);
                break;
            // Seconds are parsed with the invariant culture, so "0.5" is accepted and "0,5" is
            // not.
            case "wait": EngineLoop.RunSeconds(Float(args[0])); break;
            case "frames": EngineLoop.RunFrames(int.Parse(args[0])); break;
            case "click": Click(Find(args[0])); break;
            // The first word is the drag source, the last is the drop target, and the words
            // between are stops passed in order. For example, "drag A B C D" drags A over B and C
            // onto D. With a single word, the source is also the target and there are no stops.
            case "drag": Drag(Find(args[0]), Find(args[args.Length - 1]), args.Skip(1).Take(args.Length - 2).Select(Find).ToArray()); break;
            case "key":
                // Key names match KeyCode ignoring case, so "space" gives KeyCode.Space. The key
                // is held for the given seconds or for one frame, then released, and one more
                // frame runs.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), args[0], true);
                Input.SetKey(key, true);
                if (args.Length > 1) EngineLoop.RunSeconds(Float(args[1])); else EngineLoop.Step();
                Input.SetKey(key, false);
                EngineLoop.Step();
                break;
            case "swipe":
                // Each swipe is 200 units. Any word other than left, right or up counts as down.
                Vector2 delta = args[0] == "left" ? new Vector2(-200, 0) : args[0] == "right" ? new Vector2(200, 0)
                    : args[0] == "up" ? new Vector2(0, 200) : new Vector2(0, -200);
                LeanTouch.RaiseSwipe(delta);
                EngineLoop.Step();
                break;
            case "type":
                GameObject field = Find(args[0]);
                // The remaining words are joined with single spaces; a quoted word keeps its own
                // spacing. InputField is tried before TMP_InputField, and no frame is run.
                string text = string.Join(" ", args.Skip(1));
                if (field.GetComponent<InputField>() != null) field.GetComponent<InputField>().text = text;
                else field.GetComponent<TMP_InputField>().text = text;
                break;
            case "select": Find(args[0]).GetComponent<Dropdown>().value = int.Parse(args[1]); EngineLoop.Step(); break;
            // Words are the object path, the component type name, the method name, then the
            // method's arguments; one frame runs after the call.
            case "call": Call(Component(Find(args[0]), args[1]), args[2], args.Skip(3).ToArray()); EngineLoop.Step(); break;
            case "new": New(args); break;
            // No frame runs here, so `set` can follow `new` while objects are still being placed.
            case "set": Set(Component(Find(args[0]), args[1]), args[2], args[3]); break;
            case "get": Console.WriteLine(Show(Get(Component(Find(args[0]), args[1]), args[2]))); break;
            case "text": Console.WriteLine(TextOf(Find(args[0]))); break;
            case "show":
                // Lists every active object that has non-empty text, optionally filtered by a word
                // found in its path or its text. For example, "show Gold" prints each "path: text"
                // containing Gold.
                foreach (GameObject go in ActiveObjects())
                {
                    string t = TextOf(go);
                    if (!string.IsNullOrEmpty(t) && (args.Length == 0 || Path(go).Contains(args[0]) || t.Contains(args[0])))
                        Console.WriteLine(Path(go) + ": " + t);
                }
                break;
            case "onload":
                // Lines for the same scene accumulate in order. They take effect on the next load
                // of that scene, not on a scene that is already loaded.
                if (!sceneContent.ContainsKey(args[0])) sceneContent[args[0]] = new List<string[]>();
                sceneContent[args[0]].Add(args.Skip(1).ToArray());
                break;
            case "quit": EngineLoop.QuitRequested = true; break;
            default: Console.WriteLine("[Host] unknown command " + command); break;
        }
    }

    // A tap: pointer down, a frame, pointer up, then the click handlers (a Button's onClick among them);
    // world objects get OnMouseDown, OnMouseUp and OnMouseUpAsButton.
    public static void Click(GameObject target)
    {
        // A target whose graphics are all disabled receives nothing at all. Afterwards the
        // pointer-over list is cleared, so the next command starts with nothing hovered.
        if (!Hit(target))
            return;
        PointOver(target);
        // The position is read after PointOver, so for a world object the event carries the screen
        // point of its centre.
        PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        SendToBehaviours(target, "OnMouseDown");
        EngineLoop.Step();
        foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        SendToBehaviours(target, "OnMouseUp");
        foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        SendToBehaviours(target, "OnMouseUpAsButton");
        EngineLoop.Step();
        EventSystem.current.pointerOver.Clear();
    }

    // The pointer passes over each of OVER (such as a UI strip) on its way from FROM to TO.
    static void Drag(GameObject from, GameObject to, GameObject[] over)
    {
        if (!Hit(from))
            return;
        // Stops whose graphics are all disabled are silently dropped. The drop target is checked
        // separately at the end.
        over = over.Where(Hit).ToArray();
        PointOver(from);
        PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        foreach (IBeginDragHandler h in from.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        foreach (IDragHandler h in from.GetComponents<IDragHandler>()) h.OnDrag(data);
        EngineLoop.Step();
        foreach (GameObject o in over)
        {
            PointOver(o);
            data.position = Input.mousePosition;
            foreach (IPointerEnterHandler h in o.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
            foreach (IDragHandler h in from.GetComponents<IDragHandler>()) h.OnDrag(data);
            foreach (IPointerExitHandler h in o.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            EngineLoop.Step();
        }
        PointOver(to);
        data.position = Input.mousePosition;
        // A target that is not hit still lets the source get its final OnDrag and OnEndDrag, but
        // the target itself gets no enter, drop or exit.
        bool hit = Hit(to);
        if (hit) foreach (IPointerEnterHandler h in to.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        foreach (IDragHandler h in from.GetComponents<IDragHandler>()) h.OnDrag(data);
        if (hit) foreach (IDropHandler h in to.GetComponents<IDropHandler>()) h.OnDrop(data);
        foreach (IEndDragHandler h in from.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        if (hit) foreach (IPointerExitHandler h in to.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
        EngineLoop.Step();
        EventSystem.current.pointerOver.Clear();
    }

    // The pointer is over the object: UI objects are what the event system hits; a world object is
    // under the pointer where the camera sees it.
    static void PointOver(GameObject target)
    {
        // An object with a collider is reached only by moving the mouse to its projected screen
        // point while a main camera exists. Otherwise the object is added to the event system's
        // hovered list, provided it passes Hit.
        EventSystem.current.pointerOver.Clear();
        if (target.GetComponents<Collider>().Length > 0 && Camera.main != null)
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
        else if (Hit(target))
            EventSystem.current.pointerOver.Add(target);
    }

    // Unity's raycaster hits no disabled graphic: a target whose graphics are all disabled gets no pointer event.
    static bool Hit(GameObject target)
    {
        Graphic[] graphics = target.GetComponents<Graphic>();
        // An object with no Graphic at all, such as a world object or a bare root, counts as hit.
        // When graphics are present, one enabled graphic is enough.
        return graphics.Length == 0 || graphics.Any(g => g.enabled);
    }

    static void SendToBehaviours(GameObject target, string message)
    {
        // Disabled behaviours are skipped, and only parameterless methods match. The search walks
        // from the runtime type toward the base types and stops at the first type that declares
        // the method, so a derived class's version wins.
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
        {
            // As Unity does, a message reaches a private method declared by a base class (such as BaseEnemy.OnMouseDown).
            MethodInfo m = null;
            for (Type type = b.GetType(); m == null && type != null; type = type.BaseType)
                m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null && b.enabled) m.Invoke(b, null);
        }
    }

    /// <summary>
    /// Words: the name, comma-separated component type names, then parent=PATH, tag=TAG, layer=N or
    /// numbers. For example, "new Wall BoxCollider 0 0 4 layer=0" places a wall at (0,0,4).
    /// </summary>
    static void New(string[] args)
    {
        EngineLoop.BeginPlacing();
        Transform parent = null;
        string tag = null;
        int layer = -1;
        List<float> position = new List<float>();
        foreach (string w in args.Skip(2))
        {
            // The parent must already be findable as an active object when this line runs.
            if (w.StartsWith("parent=")) parent = Find(w.Substring(7)).transform;
            else if (w.StartsWith("tag=")) tag = w.Substring(4);
            else if (w.StartsWith("layer=")) layer = int.Parse(w.Substring(6));
            else position.Add(Float(w));
        }
        Type[] types = args[1].Split(',').Select(TypeNamed).ToArray();
        GameObject go = EngineLoop.CreateSceneObject(args[0], parent, types);
        // Only exactly three numbers set the position; any other count of numbers is ignored.
        if (position.Count == 3) go.transform.position = new Vector3(position[0], position[1], position[2]);
        if (tag != null) go.tag = tag;
        if (layer >= 0) go.layer = layer;
    }

    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // The path is matched from its last part upward, so "Panel/Button" finds a Button under a
        // Panel at any depth. The first match in FindObjectsOfType's order is returned.
        GameObject found = ActiveObjects().FirstOrDefault(go => Matches(go.transform, parts, parts.Length - 1));
        if (found == null)
            throw new ArgumentException("no active object " + path);
        return found;
    }

    static bool Matches(Transform t, string[] parts, int i)
    {
        // NAME#N is the Nth (from 0) of the siblings named NAME, such as the clones of one prefab.
        string[] part = parts[i].Split('#');
        if (t == null || t.name != part[0]) return false;
        // The index counts only same-named siblings, in child order. With children A, B, A, "A#1"
        // is the third child. A #N part never matches an object that has no parent.
        if (part.Length > 1 && (t.parent == null || t.parent.Cast<Transform>().Where(c => c.name == part[0]).ToList().IndexOf(t) != int.Parse(part[1])))
            return false;
        // Reaching the first part ends the match even if the object has further ancestors, so a
        // path does not have to start at a root.
        return i == 0 || Matches(t.parent, parts, i - 1);
    }

    static IEnumerable<GameObject> ActiveObjects()
    {
        return Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>();
    }

    static string Path(GameObject go)
    {
        // For example, "Canvas/LeftSheet/HatSlot". No #N is added, so same-named siblings print
        // the same path.
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    static object Component(GameObject go, string typeName)
    {
        if (typeName == "GameObject") return go;
        Type type = TypeNamed(typeName);
        // When the object lacks the component, this returns null.
        return type == typeof(Transform) ? go.transform : (object)go.GetComponent(type);
    }

    static Type TypeNamed(string name)
    {
        // The game's assembly is searched before the engine's. Within an assembly, a short name or
        // a full name matches, and the first type in GetTypes order is taken.
        foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly })
        {
            Type t = assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t != null) return t;
        }
        throw new ArgumentException("no type " + name);
    }

    static void Call(object target, string method, string[] args)
    {
        // A base class's private methods (such as BaseEnemy.PerformAttack) are listed only by the type that declares them.
        MethodInfo m = null;
        for (Type type = target.GetType(); m == null && type != null; type = type.BaseType)
        {
            // A method matches by name when the given word count lies between its required
            // parameter count and its total parameter count. Among overloads, the first in
            // GetMethods order is taken.
            m = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
        }
        if (m == null)
            throw new ArgumentException("no method " + method);
        ParameterInfo[] ps = m.GetParameters();
        // Trailing parameters without a word take their declared defaults. For example, Foo(int a,
        // bool b = false) called with "3" receives (3, false).
        object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(target, values);
        // A coroutine result is not printed; it is started on the target when the target is a
        // MonoBehaviour. Any other non-void result is printed through Show.
        if (m.ReturnType != typeof(void) && !(result is System.Collections.IEnumerator))
            Console.WriteLine(Show(result));
        else if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
            mb.StartCoroutine(routine);
    }

    static void Set(object target, string member, string value)
    {
        // A dotted MEMBER sets a value inside an inspector reference, such as an enemy's data asset.
        int dot = member.LastIndexOf('.');
        // "data.health" first reads data with Get, then sets health on the value that was read. A
        // leading dot gives dot 0, which is treated as no dot.
        if (dot > 0)
        {
            target = Get(target, member.Substring(0, dot));
            member = member.Substring(dot + 1);
        }
        FieldInfo f = Field(target.GetType(), member);
        // A field found on the type or any base type is tried first. Only then is a public
        // property of that name used.
        if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
        PropertyInfo p = target.GetType().GetProperty(member);
        p.SetValue(target, Convert(value, p.PropertyType));
    }

    static object Get(object target, string members)
    {
        // Each dotted step reads a field, then a property of any visibility, then a parameterless
        // method of that name. For example, "transform.position" ends at a Vector3.
        foreach (string member in members.Split('.'))
        {
            FieldInfo f = Field(target.GetType(), member);
            if (f != null) target = f.GetValue(target);
            else
            {
                PropertyInfo p = target.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                target = p != null ? p.GetValue(target) : target.GetType().GetMethod(member, Type.EmptyTypes).Invoke(target, null);
            }
        }
        return target;
    }

    static FieldInfo Field(Type type, string name)
    {
        // DeclaredOnly together with this walk up the base types is what reaches private fields
        // declared by base classes.
        for (; type != null; type = type.BaseType)
        {
            FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        return null;
    }

    static object Convert(string value, Type type)
    {
        // The word "null" gives null for any target type, including string.
        if (value == "null") return null;
        if (type == typeof(string)) return value;
        if (type.IsEnum) return Enum.Parse(type, value, true);
        if (type == typeof(Vector3))
        {
            // For example, "1,2,3" gives new Vector3(1, 2, 3), with each part parsed in the
            // invariant culture.
            float[] v = value.Split(',').Select(Float).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(LayerMask)) return (LayerMask)int.Parse(value);
        if (type == typeof(GameObject)) return Find(value);
        if (type == typeof(Transform)) return Find(value).transform;
        if (typeof(Component).IsAssignableFrom(type)) return Find(value).GetComponent(type);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
            // Empty items are skipped, so "a,,b" gives two items and an empty value gives an empty
            // list.
            foreach (string item in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                list.Add(Convert(item, type.GetGenericArguments()[0]));
            return list;
        }
        if (type.IsArray)
        {
            string[] items = value.Split(',', StringSplitOptions.RemoveEmptyEntries);
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
            return array;
        }
        // Other values are converted in the invariant culture, such as "1.5" to a float or "true"
        // to a bool.
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    static string Show(object value)
    {
        // Strings are tested first because a string is also an enumerable of chars.
        if (value is string s) return s;
        if (value is System.Collections.IEnumerable e)
            return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    // What the object shows: the text of its Text, TextMeshPro or input field (asked without the
    // implicit scene adding one).
    public static string TextOf(GameObject go)
    {
        // Components are checked in their order on the object, and the first text-bearing one
        // wins. Null means the object shows no text, and `show` skips it.
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Text t) return t.text;
            if (c is TMP_Text tmp) return tmp.text;
            if (c is InputField f) return f.text;
            if (c is TMP_InputField tf) return tf.text;
        }
        return null;
    }

    static float Float(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Words are separated by whitespace. A double-quoted span becomes one word without its quotes,
    /// so 'type Name "Sir Bob"' gives type, Name, Sir Bob.
    /// </summary>
    static string[] Split(string line)
    {
        List<string> words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i])) { i++; continue; }
            if (line[i] == '"')
            {
                int end = line.IndexOf('"', i + 1);
                // An unclosed quote takes the rest of the line as one word. A quote inside a word,
                // as in a"b, is kept as an ordinary character.
                if (end < 0) end = line.Length;
                words.Add(line.Substring(i + 1, end - i - 1));
                i = end + 1;
                continue;
            }
            int start = i;
            while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
            words.Add(line.Substring(start, i - start));
        }
        return words.ToArray();
    }
}
