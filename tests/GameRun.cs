// Runs the game as its README starts it (the host), in a process of its own, on a data folder of the test's
// own, and gives back what it printed. Player and Pref read what the game saved there; Save and Seed write a
// player for a test to start from. Then, Show and Shown help the tests build commands and read the output.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

    // The saved player (a new one on a fresh folder), changed and saved again.
    public PlayerData Seed(Action<PlayerData> change)
    {
        PlayerData player = Player();
        change(player);
        Save(player);
        return player;
    }

    // 1-1 cleared (3 stars), so that the game opens on Main.
    public static void Returning(PlayerData player)
    {
        player.AddChapter(new[] { 18, 0 }, 0);
        player.SetLevelClear(0, 0, 3, 0);
    }

    // Boot, skip the prologue, tap to start (1-1, the first level, opens), then Next up to 1-5, a level
    // without a tutorial.
    public static readonly string[] ToLevel5 = {
        "frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
        "send GameEngine NextLevel nextButton", "wait 1", "send GameEngine NextLevel nextButton", "wait 1",
        "send GameEngine NextLevel nextButton", "wait 1", "send GameEngine NextLevel nextButton", "wait 1",
        "wait 2", "send GameEngine RemoveLoadingFrame StageTitleNum" };

    public static string[] Then(string[] start, params string[] more)
    {
        return start.Concat(more).ToArray();
    }

    // The n-th `show` (from 0; -1: the last) of the object whose path is or ends in name: its line and the
    // indented lines under it ("" when not shown).
    public static string Show(string output, string name, int n = -1)
    {
        string[] blocks = Regex.Split(output.Replace("\r", ""), "\n(?=\\S)")
            .Where(b => b.StartsWith(name + " (") || b.Split('\n')[0].Contains("/" + name + " (")).ToArray();
        n = n < 0 ? blocks.Length - 1 : n;
        return n >= 0 && n < blocks.Length ? blocks[n] : "";
    }

    // A member's value ("Type.member" or "member") in that `show`.
    public static string Shown(string output, string name, string member, int n = -1)
    {
        string line = Show(output, name, n).Split('\n').Skip(1)
            .First(l => l.StartsWith("  " + member + " = ") || l.Contains("." + member + " = "));
        return line.Substring(line.IndexOf(" = ") + 3);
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
