// Runs the game as its README starts it (the host), in a process of its own, on a data folder of the test's
// own, and gives back what it printed. Player and Pref read what the game saved there; Save writes a player
// for a test to start from.
using System;
using System.Diagnostics;
using System.IO;
using Assets.Scripts;
using UnityEngine;
using Xunit;

// Tests share the game's static state (Data, PlayerPrefs) in this process: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public bool Offline;

    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["GAME_DATA"] = DataFolder;
        start.Environment["GAME_OFFLINE"] = Offline ? "1" : "0";
        using var process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(120000))
            process.Kill();
        return output + error.Result;
    }

    public PlayerData Player()
    {
        Use();
        Player_IO.Load();
        return Data.pData;
    }

    public void Save(PlayerData player)
    {
        Use();
        Data.pData = player;
        Player_IO.Save();
    }

    public string Pref(string key)
    {
        Use();
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, PlayerPrefs.GetInt(key).ToString()) : null;
    }

    void Use()
    {
        Environment.SetEnvironmentVariable("GAME_DATA", DataFolder);
    }

    public void Dispose()
    {
        if (Directory.Exists(DataFolder))
            Directory.Delete(DataFolder, true);
    }
}
