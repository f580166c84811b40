// The example program: the engine host's part and no more. It registers and loads the scenes, runs the
// frames and passes on the player's input, read from standard input a line each (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const float frameLength = 0.02f;

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Start(Scenes.All);
        Engine.Frame(frameLength);
        Status();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try { Do(words); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
            Status();
        }
        // As the engine does when a game quits.
        PlayerPrefs.Save();
    }

    static void Do(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.Run(float.Parse(w[1]), frameLength); break;
            case "press": Input.Press(Enum.Parse<KeyCode>(w[1])); break;
            case "release": Input.Release(Enum.Parse<KeyCode>(w[1])); break;
            case "touch": Input.SetTouch(new Vector2(float.Parse(w[1]), float.Parse(w[2])), Enum.Parse<TouchPhase>(w[3])); break;
            case "untouch": Input.EndTouch(); break;
            case "click": Click(w[1], w.Skip(2).ToArray()); break;
            default: throw new ArgumentException("unknown input: " + w[0]);
        }
    }

    /// <summary>A UI button or event: calls that public method on the scene's component of that type.</summary>
    static void Click(string target, string[] args)
    {
        var parts = target.Split('.');
        var type = typeof(Game).Assembly.GetType(parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
        var component = Engine.Find(type) ?? throw new ArgumentException("no " + parts[0] + " in the scene");
        var method = type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance) ?? throw new ArgumentException("no method " + target);
        var parameters = method.GetParameters();
        var values = parameters.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        try { method.Invoke(component, values); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
    }

    /// <summary>The scene, the player's position, fuel, health and score, Game's state and the UI groups shown.</summary>
    static void Status()
    {
        var stickman = Engine.Find<Stickman>();
        var hud = Engine.Find<HUD>();
        var ui = Engine.Find<UIManager>();
        var groups = new[] { hud?.levelCompleteGroup, hud?.nextLevelButton, hud?.failLevelGroup, ui?.gameEndGroup, ui?.levelCompleteGroup };
        var shown = groups.Where(g => g && g.activeSelf).Select(g => g.name);
        Console.WriteLine(stickman
            ? $"[scene {SceneManager.GetActiveScene().buildIndex}] player {stickman.rootBone.position} fuel {stickman.jetpack.fuel:F2} " +
              $"health {stickman.health:F1} score {stickman.score} state {Engine.Find<Game>()?.state} shown [{string.Join(", ", shown)}]"
            : $"[scene {SceneManager.GetActiveScene().buildIndex}] menu");
    }
}
