using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's hands: mouse, keyboard and a look at the screen, each a typed command of the start
/// (the tests call the same methods).
/// </summary>
public static class Player
{
    /// <summary>The active object named so, else the active UI object whose text reads so.</summary>
    public static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy)
            ?? Engine.Scene<Text>().FirstOrDefault(t => t.text == name && t.isActiveAndEnabled)?.gameObject;
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>Puts the pointer on the object: on a UI object through the event system, on a world object at its point on the screen.</summary>
    public static void Move(GameObject target)
    {
        bool ui = target.transform is RectTransform;
        EventSystem.PointerOn(ui ? target : null);
        Input.SetMousePosition(ui ? target.transform.position : Camera.main.WorldToScreenPoint(target.transform.position));
    }

    /// <summary>Moves the pointer by pixels; it stays on the UI object it is on.</summary>
    public static void Move(float dx, float dy)
    {
        Input.SetMousePosition(Input.mousePosition + new Vector3(dx, dy, 0));
    }

    public static void Click(GameObject target)
    {
        Move(target);
        Input.PressMouse(0);
        Engine.Frame();
        Input.ReleaseMouse(0);
        Engine.Frame();
    }

    public static string Show()
    {
        var screen = new StringBuilder();
        Camera cam = Camera.main;
        screen.AppendLine(cam.name + " at " + cam.transform.position + " facing " + cam.transform.forward);
        foreach (Text t in Engine.Scene<Text>().Where(t => t.isActiveAndEnabled)) screen.AppendLine(t.name + ": " + t.text);
        foreach (Image i in Engine.Scene<Image>().Where(i => i.isActiveAndEnabled)) screen.AppendLine(i.name + " fill " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (AudioSource a in Engine.Scene<AudioSource>().Where(a => a.isPlaying && a.isActiveAndEnabled))
        {
            screen.AppendLine(a.name + " plays " + (a.clip ? a.clip.name : "nothing") + " at volume " + a.volume.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (WorldWeaponSlot slot in Engine.Scene<WorldWeaponSlot>())
        {
            string[] shown = Enumerable.Range(0, 2).Select(i => slot.transform.GetChild(i).gameObject).Where(g => g.activeInHierarchy).Select(g => g.name).ToArray();
            if (shown.Length > 0) screen.AppendLine(slot.name + " shows " + string.Join(", ", shown));
        }
        foreach (ParticleSystem p in Engine.Scene<ParticleSystem>().Where(p => p.isPlaying && p.gameObject.activeInHierarchy)) screen.AppendLine(p.name + " plays");
        foreach (GameObject go in Engine.Objects.Where(go => go.name.EndsWith("(Clone)") && go.activeInHierarchy))
        {
            screen.AppendLine(go.name + " at " + go.transform.position);
        }
        return screen.ToString();
    }

    /// <summary>Runs one command line; says so when the command or the name is unknown.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        float number;
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "click":
            case "move":
                if (words[0] == "move" && words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    Move(number, float.Parse(words[2], CultureInfo.InvariantCulture));
                    return;
                }
                GameObject target = Find(rest);
                if (target == null) Console.WriteLine("No object named " + rest);
                else if (words[0] == "click") Click(target);
                else Move(target);
                return;
            case "press":
                Input.PressMouse(int.Parse(rest));
                return;
            case "release":
                Input.ReleaseMouse(int.Parse(rest));
                return;
            case "axis":
                int split = rest.LastIndexOf(' ');
                Input.SetAxis(rest.Substring(0, split), float.Parse(rest.Substring(split + 1), CultureInfo.InvariantCulture));
                return;
            case "show":
                Console.Write(Show());
                return;
        }
        Console.WriteLine("Unknown command: " + words[0]);
    }
}
