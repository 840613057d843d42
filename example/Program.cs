// The start: plays the host's part of the Unity engine. It loads the first scene (StartScreen), runs the player loop on
// simulated time, follows scene loads, and reads typed commands, one a line (see README.md).
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Boot("StartScreen");
        // With no input the game boots to its first scene after StartScreen (the world map, or a saved match).
        for (int i = 0; i < 3600 && !Host.QuitRequested && SceneManager.GetActiveScene().name == "StartScreen"; i++) Host.Frame();
        Host.Run(2f);
        Console.WriteLine("[scene] " + SceneManager.GetActiveScene().name);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { if (!Commands.Run(line)) break; }
            catch (Exception ex) { Console.WriteLine("error: " + (ex.InnerException ?? ex).Message); }
        }
        Host.Shutdown();
        return 0;
    }
}

/// <summary>The host's commands: tap, key, wait, show, pause, resume, quit.</summary>
public static class Commands
{
    public static bool Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tap": Console.WriteLine(Tap(arg)); Host.Frame(); return true;
            case "key": foreach (string k in arg.Split('+')) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k, true)); Host.Frame(); return true;
            case "wait": Host.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
            case "show": Console.Write(Show()); return true;
            case "pause": Host.SendPause(true); Host.Frame(); return true;
            case "resume": Host.SendPause(false); Host.Frame(); return true;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + parts[0]); return true;
        }
    }

    /// <summary>"Type.Method [args]" calls a public handler on the active object that has that component;
    /// otherwise the argument names an active object whose Button is clicked or whose Toggle is switched
    /// (a menu's before the HUD's; "name#n": the n-th active one of that name),
    /// or, without either, a world object that gets OnMouseDown (a map spot or boat).</summary>
    public static string Tap(string target)
    {
        string[] words = target.Split(' ');
        int dot = words[0].LastIndexOf('.');
        Type type = dot > 0 ? FindType(words[0].Substring(0, dot)) : null;
        if (type != null)
        {
            string method = words[0].Substring(dot + 1);
            Component c = Object.FindObjectsOfType(type).Cast<Component>().FirstOrDefault(x => !(x is Behaviour b) || b.isActiveAndEnabled);
            if (c == null) return "no active " + type.Name;
            MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= words.Length - 1);
            if (m == null) return "no public handler " + type.Name + "." + method;
            object[] values = m.GetParameters().Select((p, i) => i + 1 < words.Length ? Convert(words[i + 1], p.ParameterType) : p.DefaultValue).ToArray();
            m.Invoke(c, values);
            return "tapped " + type.Name + "." + method;
        }
        int last = target.LastIndexOf(' ');
        if (last > 0 && int.TryParse(target.Substring(last + 1), out int option))
        {
            Dropdown dropdown = Object.FindObjectsOfType<Dropdown>().FirstOrDefault(d => d.name == target.Substring(0, last) && d.interactable);
            if (dropdown != null) { dropdown.value = option; return "chose option " + option + " of " + dropdown.name; }
        }
        string[] nth = target.Split('#');
        int skip = nth.Length == 2 && int.TryParse(nth[1], out int n) ? n - 1 : 0;
        GameObject go = Object.FindObjectsOfType<Selectable>().Select(s => s.gameObject).Where(g => g.name == nth[0] && g.activeInHierarchy)
            .OrderBy(g => g.GetComponentInParent<MenuManager>() == null).Skip(skip).FirstOrDefault();
        if (go == null) return ClickObject(target) ? "clicked " + target : "no active button " + target;
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) { if (toggle.interactable) toggle.isOn = !toggle.isOn; return "toggled " + target; }
        Button button = go.GetComponent<Button>();
        if (button == null || !button.interactable || !button.enabled) return target + " is not interactable";
        button.onClick.Invoke();
        return "tapped " + target;
    }

    /// <summary>A click on a world object (no Button): the engine sends OnMouseDown to the components of the named active object.</summary>
    static bool ClickObject(string name)
    {
        GameObject go = Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
        MonoBehaviour[] clickable = go == null ? new MonoBehaviour[0] : go.GetComponents<MonoBehaviour>()
            .Where(b => b.isActiveAndEnabled && b.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null).ToArray();
        foreach (MonoBehaviour b in clickable)
            b.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(b, null);
        return clickable.Length > 0;
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
    }

    static Type FindType(string name)
    {
        return typeof(GameManager).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())
            .Where(t => typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name))
            .OrderBy(t => t.Namespace == null ? 0 : 1).FirstOrDefault();
    }

    /// <summary>The screen in text: the scene, the open menus and the texts of active objects.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("[scene] " + SceneManager.GetActiveScene().name);
        if (MenuManager.Instance != null)
            foreach (Transform layer in new[] { MenuManager.Instance.bottomMenus, MenuManager.Instance.topMenus })
                foreach (Transform menu in layer)
                    if (menu.gameObject.activeInHierarchy) sb.AppendLine("[menu] " + menu.name);
        foreach (Text t in Object.FindObjectsOfType<Text>())
            if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + Path(t.transform) + ": " + t.text.Replace("\n", " / "));
        foreach (TMPro.TMP_Text t in Object.FindObjectsOfType<TMPro.TMP_Text>())
            if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + Path(t.transform) + ": " + t.text.Replace("\n", " / "));
        return sb.ToString();
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
