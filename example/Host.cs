using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: registers the scenes, loads scene 0, runs frames and turns typed commands into input and button presses.
public static class Host
{
    /// <summary>
    /// TypeOf searches these assemblies in this order, so a game component shadows an engine
    /// component with the same short name.
    /// </summary>
    static readonly Assembly[] assemblies = { typeof(CardManager).Assembly, typeof(GameObject).Assembly };

    public static void Boot(string dataPath)
    {
        // Order matters here. The data path is set before anything can read it. Prefabs.Make runs
        // before the builders, which read Prefabs fields. Scene 0 loads only after all three
        // builders are registered.
        Engine.Reset();
        Application.persistentDataPath = Path.GetFullPath(dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        Prefabs.Make();
        SceneManager.SetBuilder(0, MainScene.Build);
        SceneManager.SetBuilder(1, MazeScene.Build);
        SceneManager.SetBuilder(2, StudyScene.Build);
        SceneManager.LoadScene(0);
    }

    public static void Main(string[] args)
    {
        // With no argument, the data goes under the temp folder in "snake-road".
        Boot(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "snake-road"));
        Console.WriteLine("data: " + Application.persistentDataPath);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
                Console.WriteLine(Run(line));
        }
    }

    // one typed command; what it shows, or an error
    public static string Run(string command)
    {
        // Empty entries are dropped, so repeated spaces are harmless. A set value is rejoined with
        // single spaces, so runs of spaces inside it collapse to one.
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // An empty command fails here inside the try and comes back as an error message
            // instead of throwing.
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(words[1]));
                    return "frame " + Engine.frameCount + ", time " + Time.time.ToString("0.00") + ", timeScale " + Time.timeScale;
                case "mouse":
                    Vector3 world = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    // Coordinates are world units, converted through Camera.main, so the active
                    // scene needs a main camera.
                    Input.SetMouse(Camera.main.WorldToScreenPoint(world));
                    return "mouse " + world;
                case "press":
                    Input.SetButton(true);
                    return "press";
                case "release":
                    Input.SetButton(false);
                    return "release";
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    return "key " + words[1];
                case "call":
                    return Call(words[1], words.Skip(2).ToArray());
                case "set":
                    return Set(words[1], string.Join(" ", words.Skip(2)));
                case "show":
                    return Show(Find(words[1]));
                case "count":
                    // A GameObject with two matching components counts twice. Inactive objects are
                    // skipped, unlike Find.
                    return words[1] + ": " + Engine.Objects.Where(g => g.activeInHierarchy).Sum(g => Components(g, TypeOf(words[1])).Count());
                case "files":
                    return Files();
                case "scene":
                    CardManager cm = CardManager.Instance;
                    return "scene " + SceneManager.GetActiveScene().buildIndex + ", cardType " + cm.cardType + ", gameType " + cm.gameType;
            }
            return "error: unknown command " + words[0];
        }
        catch (Exception e)
        {
            // Methods reached through call throw wrapped in TargetInvocationException, so their
            // own message is shown.
            return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message;
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    static Type TypeOf(string name)
    {
        foreach (Assembly a in assemblies)
            foreach (Type t in a.GetTypes())
                if (t.Name == name && typeof(Component).IsAssignableFrom(t))
                    return t;
        // Only Component types match, and the first match by short name wins.
        throw new ArgumentException("no component type " + name);
    }
    static IEnumerable<Component> Components(GameObject go, Type type)
    {
        return go.GetComponents<Component>().Where(c => type.IsInstanceOfType(c));
    }
    // T or T#N: the N-th object of type T in the scene, active or not
    public static Component Find(string name)
    {
        string[] parts = name.Split('#');
        Type type = TypeOf(parts[0]);
        int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        Component c = Engine.Objects.SelectMany(g => Components(g, type)).ElementAtOrDefault(index);
        return c ?? throw new ArgumentException("no " + name + " in the scene");
    }

    static object Parse(string text, Type type)
    {
        if (typeof(Component).IsAssignableFrom(type))
            return Find(text);
        if (type.IsEnum)
            return Enum.Parse(type, text);
        // Written as "x,y" or "x,y,z". A missing z is 0, and a Vector2 drops z.
        if (type == typeof(Vector3) || type == typeof(Vector2))
        {
            float[] v = text.Split(',').Select(float.Parse).ToArray();
            Vector3 p = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            return type == typeof(Vector3) ? p : (object)(Vector2)p;
        }
        return Convert.ChangeType(text, type);
    }

    static string Call(string target, string[] args)
    {
        string[] parts = target.Split('.');
        Component c = Find(parts[0]);
        // GetMethods returns only public methods. Among overloads, the one whose count of
        // non-component parameters is closest to the typed argument count wins, and a tie goes to
        // the earliest.
        MethodInfo m = c.GetType().GetMethods().Where(x => x.Name == parts[1])
            .OrderBy(x => Math.Abs(x.GetParameters().Count(p => !typeof(Component).IsAssignableFrom(p.ParameterType)) - args.Length)).FirstOrDefault()
            ?? throw new ArgumentException("no method " + target);
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0, a = 0; i < ps.Length; i++)
        {
            // Component parameters never use typed arguments. They get the first object of the
            // parameter's type, as Find with index 0.
            if (typeof(Component).IsAssignableFrom(ps[i].ParameterType))
                values[i] = Find(ps[i].ParameterType.Name);
            else
                values[i] = a < args.Length ? Parse(args[a++], ps[i].ParameterType) : ps[i].DefaultValue;
        }
        object result = m.Invoke(c, values);
        return "called " + target + (m.ReturnType == typeof(void) ? "" : " = " + Describe(result));
    }

    static string Set(string target, string value)
    {
        string[] parts = target.Split('.');
        Component c = Find(parts[0]);
        // Only public fields are reachable.
        FieldInfo f = c.GetType().GetField(parts[1]) ?? throw new ArgumentException("no field " + target);
        object current = f.GetValue(c);
        // A field holding a UI widget keeps its widget. The widget's value is set instead, so
        // onValueChanged listeners added by the scene builders run.
        if (current is Toggle toggle)
            toggle.isOn = bool.Parse(value);
        else if (current is Slider slider)
            slider.value = float.Parse(value);
        else if (current is InputField input)
            input.text = value;
        else
            f.SetValue(c, Parse(value, f.FieldType));
        return target + " = " + Describe(f.GetValue(c));
    }

    static string Describe(object v)
    {
        // The first matching case wins. Toggle, Slider and InputField are Selectables and must
        // stay above the Selectable and Component cases.
        switch (v)
        {
            case null: return "null";
            case Text t: return "\"" + t.text + "\"";
            case InputField i: return "\"" + i.text + "\"" + (i.interactable ? "" : " (not interactable)");
            case Toggle t: return "isOn " + t.isOn;
            case Slider s: return "value " + s.value;
            case Image i: return "fill " + i.fillAmount;
            case Selectable s: return s.interactable ? "interactable" : "not interactable";
            // The GameObject test uses Unity's overloaded bool, so a destroyed object reads
            // "destroyed" instead of throwing.
            case GameObject g: return g ? (g.activeSelf ? "active" : "inactive") : "destroyed";
            case Transform t: return t ? t.position.ToString() : "destroyed";
            case EdgeCollider2D e: return (e.enabled ? "enabled, " : "disabled, ") + e.pointCount + " points";
            case LineRenderer l: return l.positionCount + " positions";
            case TrailRenderer t: return (t.enabled ? "enabled, " : "disabled, ") + t.positionCount + " points";
            case Component c: return c ? c.GetType().Name + " on " + c.name : "destroyed";
            case string s: return "\"" + s + "\"";
            case IList<Text> texts: return texts.Count + " items: " + string.Join(" | ", texts.Select(t => t.text));
            case ICollection list: return list.Count + " items";
            default: return v.ToString();
        }
    }

    static string Show(Component c)
    {
        StringBuilder sb = new StringBuilder(c.GetType().Name + " on " + c.name + (c.gameObject.activeInHierarchy ? ", active" : ", inactive") + ", position " + c.transform.position);
        // Lists public instance fields only, not properties.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            sb.Append("\n  " + f.Name + ": " + Describe(f.GetValue(c)));
        return sb.ToString();
    }

    static string Files()
    {
        string root = Application.persistentDataPath;
        // Ordinal sorting keeps the listing order independent of culture. Sizes are in bytes.
        IEnumerable<string> files = Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal);
        return "files:" + string.Concat(files.Select(f => "\n  " + Path.GetRelativePath(root, f) + " " + new FileInfo(f).Length));
    }
}
