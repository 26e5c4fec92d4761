// The start: a console host doing the Unity player's part. It gives the engine stand-in each scene's root objects,
// points the game's time setting at the replacement time server on this machine, loads scene Main and runs the
// console device on standard input until input ends or the game quits.
using System;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (Environment.GetEnvironmentVariable("GAME_TIME_URL") == null)
            Environment.SetEnvironmentVariable("GAME_TIME_URL", TimeServer.Start());
        SceneManager.sceneBuilder = Scenes.Build;
        SceneManager.LoadScene("Main");
        ConsoleDevice.Run(Console.In, Console.Out);
        return Runtime.errors.Count == 0 ? 0 : 1;
    }
}

public static class Scenes
{
    public static bool Build(string scene)
    {
        switch (scene)
        {
            case "Main":
                new GameObject("Creator").AddComponent<Creator>();
                return true;
            default:
                return false;
        }
    }
}
