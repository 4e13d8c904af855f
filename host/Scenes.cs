// Registers a builder for every scene the code names and the prefabs it loads. Each builder only does what
// Unity's scene files would: create the objects, add the real components, set inspector values, wire buttons.
using System.IO;
using UnityEngine;

public static partial class Scenes
{
    public static void Setup()
    {
        Player.Reset();
        Player.ResourcesRoot = Path.Combine(System.AppContext.BaseDirectory, "Resources");
        RegisterStartScenes();  // StartScenes.cs: Start, Intro, Menu, Award, Test, UmengDemo, AnalyticsEntry
        RegisterGameScene();    // GameScene.cs: Game and its prefabs
        RegisterTempleScene();  // TempleScene.cs: Temple
    }
}
