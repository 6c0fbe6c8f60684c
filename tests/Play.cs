// Plays the game through the host's scenes and commands, from a fresh start in each test.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // No saved progress, the store unpaid, the garage open.
    public static void Fresh()
    {
        // The engine is reset and prefs are wiped before the scene opens, so it loads with no
        // saved state.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Open();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Commands.Execute(command);
    }

    // From the garage into the first level, with the run started.
    public static void Run()
    {
        Do("Garage.Race", "LevelSelect.PlayLevel", "InterfaceManager.SkipShowObjectives", "InterfaceManager.CloseObjectivesList");
    }

    // Two of the car's colliders reach the trigger at that path in one physics step.
    public static void EnterTwice(string path)
    {
        Commands.Enter(path);
        Commands.Enter(path);
    }

    public static T Find<T>() where T : Component
    {
        // Returns null when no such component is in the scene.
        return (T)Object.FindObjectOfType(typeof(T));
    }

    public static dfSprite Child(dfControl control, string name)
    {
        // A missing child throws NullReferenceException.
        return control.transform.FindChild(name).GetComponent<dfSprite>();
    }

    public static string Text(dfControl control, string child)
    {
        return control.transform.FindChild(child).GetComponent<dfLabel>().Text;
    }

    // What the game logs while it does something.
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }
}
