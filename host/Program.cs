// The start: Unity's part and no more. Registers the scenes and prefabs, opens the Start scene (or the one named,
// as the editor plays the open scene) and runs the simulated phone on the commands typed on standard input.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Setup();
        Player.LoadFirstScene(args.Length > 0 ? args[0] : "Start");
        Player.RunAll(System.Console.In);
    }
}
