// Starts the game as the host does, on a phone (PlayerPrefs file) of its own, and drives it with typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : StaticData.StaticDataMgr
{
    // A new install: an empty PlayerPrefs file.
    public static void NewPhone()
    {
        string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", file);
    }

    // Starts the app on the current phone, as the host does, and runs it until the logo has passed.
    public static string Launch(float seconds = 5f)
    {
        mInstance = null;
        return Capture(() =>
        {
            Scenes.Setup();
            Player.LoadFirstScene("Start");
            Player.Wait(seconds);
        });
    }

    // A new install, launched.
    public static string Fresh(float seconds = 5f)
    {
        NewPhone();
        return Launch(seconds);
    }

    // Loads the scene as the game does and runs it for a while; returns what the phone printed.
    public static string Load(string scene, float seconds = 2)
    {
        return Capture(() =>
        {
            SceneLoader.LoadScene(scene);
            Player.Wait(seconds);
        });
    }

    public static GameObject Go(string name)
    {
        return GameObject.Find(name);
    }

    public static string TextOf(string name)
    {
        return Go(name).GetComponent<Text>().text;
    }

    // Types the commands; returns what the phone printed.
    public static string Run(params string[] commands)
    {
        return Capture(() =>
        {
            foreach (string command in commands)
            {
                Player.Run(command);
            }
        });
    }

    public static string Capture(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }
}
