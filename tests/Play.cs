using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes through its own commands; returns what they printed.</summary>
static class Play
{
    public static void From(string scene)
    {
        Scenes.Register();
        Time.timeScale = 1;
        Host.quit = false;
        Host.Load(scene);
    }

    public static string Run(params string[] commands)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try
        {
            foreach (var c in commands) Program.Run(c);
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>Main, with companion k at a place, the others far away and no random drift.</summary>
    public static GameObject Alone(int k, Vector2 at)
    {
        From("main");
        Data.moveProba = 0;
        for (int i = 0; i < 4; i++)
            Data.friends[i].transform.position = i == k ? at : new Vector2(40 + 10 * i, 40);
        return Data.friends[k];
    }

    public static Gamedata Data => GameObject.Find("Master").GetComponent<Gamedata>();
}
