// The host: stands in for the Unity player that would load the game's scenes. It registers the
// scenes (every class here named <Name>Scene with a static Build()), loads Start, then plays by
// commands read from standard input, one a line; `show` prints what is on screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// The login name; the Start scene passes it to RcClient.Connect, and the first command-line
    /// argument replaces it.
    /// </summary>
    public static string AccountName = "Player";

    /// <summary>
    /// How many Debug records `log` has already printed, so each `log` prints only the ones added
    /// since.
    /// </summary>
    static int m_iLogShown = 0;

    public static void Main(string[] args)
    {
        if (args.Length > 0)
            AccountName = args[0];
        // The remote settings are read only when the file sits next to the program.
        string settings = Path.Combine(AppContext.BaseDirectory, "RemoteSettings.json");
        if (File.Exists(settings))
            RemoteSettings.Load(settings);

        bool bHasStart = false;
        // A type becomes a scene when its name ends in "Scene" and it has a public static Build;
        // the five-letter suffix is cut, so MapScene registers as "Map". The Action delegate
        // requires Build to take no arguments.
        foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
        {
            MethodInfo build = type.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
            if (!type.Name.EndsWith("Scene") || build == null)
                continue;
            bHasStart |= type.Name == "StartScene";
            Engine.RegisterScene(type.Name.Substring(0, type.Name.Length - 5), (Action)Delegate.CreateDelegate(typeof(Action), build));
        }
        // Start is loaded only when a StartScene type was found; either way one frame runs before
        // the first command is read.
        if (bHasStart)
            Application.LoadLevel("Start");
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line is split into at most three words, so the last one keeps its spaces: "click
            // Lobby/Start SetName Bob" gives click, Lobby/Start and "SetName Bob". Object paths
            // therefore cannot hold spaces.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            // Any failing command, such as a missing word, a bad number or an unknown object,
            // prints "error: " and the message, and reading goes on.
            try
            {
                Console.WriteLine(Run(words));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static string Run(string[] w)
    {
        switch (w[0])
        {
            case "click":
                return Click(Find(w[1]), w[2]);
            case "type":
                // With no third word the text becomes empty; onEndEdit is invoked by hand so the
                // listeners for finished editing run.
                InputField field = Find(w[1]).GetComponent<InputField>();
                field.text = w.Length > 2 ? w[2] : "";
                field.onEndEdit.Invoke(field.text);
                return "ok";
            case "pick":
                GameObject target = Find(w[1]);
                int index = int.Parse(w[2]);
                // A Toggle is preferred: 0 turns it off and any other number turns it on;
                // otherwise the object's Dropdown takes the index.
                if (target.GetComponent<Toggle>() != null)
                    target.GetComponent<Toggle>().isOn = index != 0;
                else
                    target.GetComponent<Dropdown>().value = index;
                return "ok";
            case "mouse":
                // Both coordinates are joined and split again, so "mouse 10" gives (10, 0) and
                // "mouse 10 20" gives (10, 20).
                string[] xy = (w[1] + " " + (w.Length > 2 ? w[2] : "0")).Split(' ');
                Input.SetMousePosition(new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0));
                return "ok";
            case "press":
            case "release":
                // Press sends pointer down plus OnMouseDown; release sends pointer up and then
                // click, so click handlers fire on release.
                return Pointer(Find(w[1]), w[0] == "press");
            case "frames":
                Engine.Frames(int.Parse(w[1]));
                return "t=" + Time.time.ToString("0.00");
            case "wait":
                // Game time keeps pace with the clock, so what is timed in game time (a ping) is real.
                float fStart = Time.time, fEnd = fStart + float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // After each frame the loop sleeps for as far as game time has run ahead of the
                // clock: 0.5 s of game time after 200 ms asleep gives a 300 ms sleep. The small
                // tolerance ends the loop despite float rounding.
                while (Time.time < fEnd - 1e-4f)
                {
                    Engine.Frame();
                    System.Threading.Thread.Sleep(Math.Max(0, (int)((Time.time - fStart) * 1000 - clock.ElapsedMilliseconds)));
                }
                return "t=" + Time.time.ToString("0.00");
            case "scene":
                Application.LoadLevel(w[1]);
                Engine.Frame();
                return "ok";
            case "show":
                StringWriter text = new StringWriter();
                foreach (GameObject go in w.Length > 1 ? new List<GameObject> { Find(w[1]) } : Engine.Roots)
                    Show(go, "", text);
                return text.ToString().TrimEnd();
            case "log":
                // Only records added since the last `log` are returned.
                List<string> lines = Debug.Records.Skip(m_iLogShown).ToList();
                m_iLogShown = Debug.Records.Count;
                return string.Join("\n", lines);
        }
        return "unknown command";
    }

    static GameObject Find(string path)
    {
        GameObject go = Engine.Find(path);
        if (go == null)
            throw new Exception("no object " + path);
        return go;
    }

    static string Click(GameObject go, string call)
    {
        string[] parts = call.Split(' ', 2);
        // The first public method on any MonoBehaviour with the given name and a matching
        // parameter count is called: none without an argument, one with it. The argument becomes
        // an int when the parameter is an int and stays a string otherwise, so "SelectTab 2"
        // passes 2. One frame follows the call.
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods().Where(m => m.Name == parts[0]))
            {
                ParameterInfo[] ps = method.GetParameters();
                if (ps.Length != (parts.Length > 1 ? 1 : 0))
                    continue;
                object[] args = ps.Length == 0 ? new object[0] : new object[] {
                    ps[0].ParameterType == typeof(int) ? (object)int.Parse(parts[1]) : parts[1] };
                method.Invoke(behaviour, args);
                Engine.Frame();
                return "ok";
            }
        }
        return "no method " + call;
    }

    static string Pointer(GameObject go, bool down)
    {
        // The event's position is the one last set by `mouse`.
        PointerEventData data = new PointerEventData(null) { position = Input.mousePosition };
        if (down)
        {
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            go.SendMessage("OnMouseDown");
        }
        else
        {
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        }
        Engine.Frame();
        return "ok";
    }

    static void Show(GameObject go, string indent, StringWriter text)
    {
        // A hidden object is printed with "(hidden)" and its children are skipped. Visible ones
        // add enabled label text, the fill of filled images and "(disabled)" for non-interactable
        // controls, with children indented two spaces deeper.
        if (!go.activeSelf)
        {
            text.WriteLine(indent + go.name + " (hidden)");
            return;
        }
        string line = indent + go.name;
        Text label = go.GetComponent<Text>();
        if (label != null && label.enabled)
            line += " \"" + label.text + "\"";
        Image image = go.GetComponent<Image>();
        if (image != null && image.type == Image.Type.Filled)
            line += " fill=" + image.fillAmount.ToString("0.00");
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable)
            line += " (disabled)";
        text.WriteLine(line);
        foreach (Transform child in go.transform)
            Show(child.gameObject, indent + "  ", text);
    }
}
