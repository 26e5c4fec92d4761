using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>Runs the console host (the README's start) as its own process with a PlayerPrefs file of the test's.</summary>
public sealed class Host : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "zs-test-" + Guid.NewGuid().ToString("N"));
    public string Prefs { get { return Path.Combine(Dir, "prefs.json"); } }
    public string Errors { get; private set; }
    /// <summary>The game's time server address; null starts the replacement one on this machine.</summary>
    public string TimeUrl;

    public string Run(params string[] commands)
    {
        Directory.CreateDirectory(Dir);
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        psi.Environment["UNITY_PLAYERPREFS"] = Prefs;
        psi.Environment["UNITY_RANDOM_SEED"] = "7";
        if (TimeUrl != null) psi.Environment["GAME_TIME_URL"] = TimeUrl;
        using (Process p = Process.Start(psi))
        {
            var err = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(string.Join("\n", commands) + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Errors = err.Result;
            if (Errors.Contains("Exception:")) throw new Exception("the game threw:\n" + Errors + "\n" + output);
            return output;
        }
    }

    /// <summary>The save as PlayerSave wrote it.</summary>
    public PlayerSaveVersion1 Load()
    {
        return JsonUtility.FromJson<PlayerSaveVersion1>((string)JObject.Parse(File.ReadAllText(Prefs))["ZMC1PlayerSave"]);
    }

    /// <summary>Writes the save, changed by edit, as PlayerSave stores it; with none given, a new game's save.</summary>
    public PlayerSaveVersion1 Save(Action<PlayerSaveVersion1> edit, PlayerSaveVersion1 save = null)
    {
        if (save == null)
        {
            save = new PlayerSaveVersion1();
            save.NewData();
        }
        edit(save);
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Prefs, JsonConvert.SerializeObject(new Dictionary<string, object> { ["ZMC1Ver"] = 1, ["ZMC1PlayerSave"] = JsonUtility.ToJson(save) }));
        return save;
    }

    public void Dispose() { try { Directory.Delete(Dir, true); } catch (IOException) { } }
}
