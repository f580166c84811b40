using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one shared state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a test's world: the example's scenes or a small scene of its own, on fresh progress.</summary>
static class World
{
    public const float Step = 0.02f;

    public static void Menu()
    {
        PlayerPrefs.DeleteAll();
        Engine.Start(Scenes.All);
        Engine.Frame(Step);
    }

    public static void Level(int index)
    {
        Menu();
        SceneManager.LoadScene(index);
        Engine.Frame(Step);
    }

    public static void Scene(params Action[] scenes)
    {
        PlayerPrefs.DeleteAll();
        Engine.Start(scenes);
    }

    /// <summary>What the scripts print while the action runs.</summary>
    public static string Printed(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }

    public static T Make<T>(float x = 0, float y = 0, params Type[] more) where T : Component
    {
        var g = new GameObject(typeof(T).Name, more);
        g.transform.position = new Vector3(x, y, 0);
        return g.AddComponent<T>();
    }
}
