// The host's commands: clicks on UI handlers, waits, triggers, jumps and keys, each followed by a frame,
// and the UI controls that changed since the last look.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
    // The handlers that a button calls, where the scripts disable that button.
    static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
    {
        { "LevelSelect.PlayLevel", "LevelSelect/PlayButton" },
        { "Garage.UpgradePower", "UnlockedItems/Power/Upgrade" },
        { "Garage.UpgradeTorque", "UnlockedItems/Torque/Upgrade" },
        { "Garage.UpgradeNitro", "UnlockedItems/Nitro/Upgrade" },
    };

    static readonly Dictionary<dfControl, string> seen = new Dictionary<dfControl, string>();

    public static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "wait") { Engine.Run(Number(words, 1, 0)); return; }
        if (words[0] == "enter") Enter(words[1]);
        else if (words[0] == "air") Air(Number(words, 1, 0), Number(words, 2, 0), Number(words, 3, 5));
        else if (words[0] == "key") Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
        else Click(words[0]);
        Engine.Frame();
    }

    static float Number(string[] words, int index, float otherwise)
    {
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : otherwise;
    }

    // Calls a public handler on the scene's script of that type, as a click on its control would.
    static void Click(string handler)
    {
        string[] parts = handler.Split('.');
        Type type = parts.Length == 2 ? typeof(Account).Assembly.GetType(parts[0]) : null;
        Component target = type == null ? null : Object.FindObjectOfType(type) as Component;
        MethodInfo method = target == null ? null : type.GetMethods().Where(m => m.Name == parts[1]).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null) { Console.WriteLine("No handler " + handler + " in this scene"); return; }
        GameObject button = buttons.ContainsKey(handler) ? Find(buttons[handler]) : null;
        if (button != null && !button.GetComponent<dfControl>().IsEnabled) { Console.WriteLine(buttons[handler] + " is disabled"); return; }
        method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { target.GetComponent<dfControl>(), new dfMouseEventArgs() });
    }

    // The car drives into the trigger at that path.
    public static void Enter(string path)
    {
        GameObject trigger = Find(path);
        if (trigger == null) { Console.WriteLine("No object " + path); return; }
        Collider car = ((CarDynamics)Object.FindObjectOfType(typeof(CarDynamics))).GetComponent<Collider>();
        trigger.SendMessage("OnTriggerEnter", car);
    }

    // The car leaves the ground at a speed, rolls in whole degrees and lands after some seconds.
    static void Air(float seconds, float degrees, float speed)
    {
        CarDynamics car = (CarDynamics)Object.FindObjectOfType(typeof(CarDynamics));
        car.wheelsOnGround = false;
        car.GetComponent<Rigidbody>().velocity = car.transform.TransformDirection(Vector3.forward) * speed;
        int frames = (int)Math.Round(seconds / Engine.FrameLength);
        for (int i = 1; i <= frames; i++)
        {
            Engine.Frame();
            car.transform.Rotate(new Vector3(0, 0, (float)(Math.Round(degrees * i / frames) - Math.Round(degrees * (i - 1) / frames))));
        }
        car.wheelsOnGround = true;
    }

    public static GameObject Find(string path)
    {
        return Engine.Objects.FirstOrDefault(o => Path(o.transform) == path);
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
    }

    // A control is seen when it and the controls it lies on are visible.
    static bool Shown(Transform t)
    {
        dfControl c = t.GetComponent<dfControl>();
        return (c == null || c.IsVisible) && (t.parent == null || Shown(t.parent));
    }

    // Each UI control whose visibility, text, sprite, fill or value changed, where what it lies on is seen;
    // a new one when it is shown.
    public static List<string> Changes()
    {
        List<string> changes = new List<string>();
        foreach (dfControl c in Engine.Objects.Select(o => o.GetComponent<dfControl>()).Where(c => c != null))
        {
            string state = State(c), old;
            if ((seen.TryGetValue(c, out old) ? old != state : state.StartsWith("shown")) && (c.transform.parent == null || Shown(c.transform.parent))) changes.Add(Path(c.transform) + ": " + state);
            seen[c] = state;
        }
        return changes;
    }

    static string State(dfControl c)
    {
        dfLabel label = c as dfLabel;
        dfSprite sprite = c as dfSprite;
        dfProgressBar bar = c as dfProgressBar;
        string state = Shown(c.transform) ? "shown" : "hidden";
        if (!c.IsEnabled) state += " disabled";
        if (label != null) state += " \"" + label.Text + "\"";
        if (sprite != null && sprite.SpriteName != "") state += " sprite " + sprite.SpriteName;
        if (sprite != null && sprite.FillAmount < 1) state += " fill " + sprite.FillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        if (bar != null) state += " value " + bar.Value.ToString("0.##", CultureInfo.InvariantCulture);
        return state;
    }
}
