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
            case "City Act 1":
            case "Hospital Act 1":
            case "Hospital Act 2":
            case "Library Act 1":
                Level(CydaFen.GameMode.Campaign);
                return true;
            case "DailyChallenge":
                Level(CydaFen.GameMode.Daily);
                return true;
            default:
                return false;
        }
    }

    // A level scene: the controller, the player's rig (aim receiver, camera, weapon holder) and spawn points ahead of it.
    static void Level(CydaFen.GameMode mode)
    {
        new GameObject("InGameController").AddComponent<InGameController>().curMode = mode;
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<FPSAimInputReceiver>();
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.SetParent(player.transform, false);
        camera.transform.localPosition = new Vector3(0, 1.6f, 0);
        new GameObject("Container").transform.SetParent(camera.transform, false);
        GameObject body = new GameObject("PlayerTrigger"); // a zombie's attack trigger reaches the player through it
        body.transform.SetParent(player.transform, false);
        body.transform.localPosition = new Vector3(0, 1, 0);
        body.AddComponent<SphereCollider>().isTrigger = true;
        body.AddComponent<TriggerListener>().processor = player.transform;
        foreach (float x in new[] { 0f, -3f, 3f })
            new GameObject("SpawnPoint") { tag = "SpawnPoint" }.transform.position = new Vector3(x, 0, 12);
    }
}
