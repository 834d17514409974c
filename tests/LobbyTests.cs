// Boot, prologue, lobby (Main), the daily login reward and the back key, run through the host from the start.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Xunit;

/// <summary>
/// Each test starts its own GameRun, so the host reads a fresh temporary data folder that Dispose
/// deletes; most tests pass Boot first and then read the printed output through GameRun.Show and
/// Shown or the two helpers below.
/// </summary>
public class LobbyTests
{
    /// <summary>
    /// Four hundred frames handed to the host before any other command; the tests that seed a
    /// returning player expect Main once they have passed, and those on a fresh folder expect the
    /// prologue.
    /// </summary>
    const string Boot = "frames 400";

    /// <summary>
    /// Every "Exception" in the output, with the rest of its line (the dot stops at a line end), is
    /// joined into one string and compared with "", so a failing test prints each offending line
    /// instead of a bare false. The output holds the host's standard error after its standard
    /// output, so both are searched.
    /// </summary>
    static void NoExceptions(string output)
    {
        Assert.Equal("", string.Join("\n", Regex.Matches(output, "Exception.*").Select(m => m.Value)));
    }

    /// <summary>
    /// The word after each "scene: " in print order, joined by commas: a run printing "scene: Main"
    /// and then "scene: Loading" gives "Main,Loading", and a run printing none gives "".
    /// </summary>
    static string Scenes(string output)
    {
        return string.Join(",", Regex.Matches(output, "scene: (\\w+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void BootLoadsTheSoundsAndOpensMainOnceTheTutorialIsCleared()
    {
        using var game = new GameRun();
        // The save is written in this process before Run, into the folder the host is pointed at
        // through GAME_DATA; a fresh folder boots into the prologue instead, as the prologue test
        // shows.
        game.Seed(GameRun.Returning);
        // One "scene" command after Boot, so Scenes must be exactly "Main", with no other scene
        // line.
        string output = game.Run(Boot, "scene", "show MainScene/txt_tapToStart");
        NoExceptions(output);
        Assert.Contains("ShopDataLoadComplete", output);
        Assert.Equal("Main", Scenes(output));
        // Main's start plays sound 68 of the 68, then writes "tap to start"
        Assert.Equal("T0_R34", GameRun.Shown(output, "txt_tapToStart", "UILabel.text"));
        // Read in this process after the host has exited; Pref gives a string value as stored or
        // an int one as its digits, so "1" passes for either form.
        Assert.Equal("1", game.Pref("bFinishPrologue"));
    }

    [Fact]
    public void OfflineBootShowsTheNoticeWhoseYesQuits()
    {
        // Offline sets GAME_OFFLINE to "1" in the host's environment; five frames are enough here
        // for the notice to be shown and clicked.
        using var game = new GameRun { Offline = true };
        string output = game.Run("frames 5", "show \"NoticePopup(Clone)/txt_Description\"",
            "click \"NoticePopup(Clone)/btn_Yes\"", "scene");
        Assert.Equal("T19_R95", GameRun.Shown(output, "NoticePopup(Clone)/txt_Description", "UILabel.text"));
        Assert.DoesNotContain("Login ID", output);
        // The "scene" command comes after the click on Yes, yet no scene line is printed at all.
        Assert.Equal("", Scenes(output));
    }

    [Fact]
    public void TextTablesHoldEveryRowTheCodeReadsAndTheSixtyEightSounds()
    {
        // Runs in this process with no host: the tables and sources are read straight from the
        // source tree.
        string root = AppContext.BaseDirectory;
        // Climbs from the test binaries' folder to the first ancestor that holds a "src" folder.
        while (!Directory.Exists(Path.Combine(root, "src")))
            root = Path.GetDirectoryName(root);
        string text = Path.Combine(root, "src", "Assets", "Resources", "Text");
        // Every literal Strings[t][r] index pair in the game's .cs files, spaces allowed inside
        // the brackets, without repeats; only integer literals match, so a read through a variable
        // is not checked.
        var reads = Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Strings\s*\[\s*(\d+)\s*\]\s*\[\s*(\d+)\s*\]"))
            .Select(m => (t: int.Parse(m.Groups[1].Value), r: int.Parse(m.Groups[2].Value))).Distinct().ToList();
        // Keeps the test from passing on an empty or near-empty list if the pattern stops finding
        // the reads.
        Assert.True(reads.Count > 200);
        foreach (var (t, r) in reads)
        {
            string[] rows = File.ReadAllLines(Path.Combine(text, "Strings_" + t + ".csv"));
            Assert.True(r < rows.Length && rows[r].Split(',').Length == 4, "Strings[" + t + "][" + r + "]");
        }
        string[] sounds = File.ReadAllLines(Path.Combine(text, "AudioStrings.csv")).Where(l => l != "").ToArray();
        Assert.Equal(68, sounds.Length);
    }

    // A table saved with Windows line ends and one after its last row, read in the third language
    [Fact]
    public void TextTableWithWindowsLineEndsAndALastLineEndReadsItsRows()
    {
        // The copy beside the test binaries, where the host is started from, not the one under
        // src.
        string table = Path.Combine(AppContext.BaseDirectory, "Resources", "Text", "Strings_0.csv");
        string saved = File.ReadAllText(table);
        using var game = new GameRun();
        game.Seed(GameRun.Returning);
        // Set after Seed has pointed GAME_DATA at this run's folder and before the host starts.
        UnityEngine.PlayerPrefs.SetInt("Language", 3);
        try
        {
            // Each "\n" becomes "\r\n", and one more "\r\n" is added after the last row.
            File.WriteAllText(table, saved.Replace("\n", "\r\n") + "\r\n");
            string output = game.Run(Boot, "show MainScene/txt_tapToStart");
            NoExceptions(output);
            // The "\n" right after the value makes a "\r" left at the end of the label fail the
            // check.
            Assert.Contains("UILabel.text = T0_R34\n", output);
        }
        finally
        {
            // Restores the table even when an assertion throws; tests run one at a time, so no
            // other test reads the changed file meanwhile.
            File.WriteAllText(table, saved);
        }
    }

    [Fact]
    public void PrologueShowsSixPanelsOneNextAtATimeThenMain()
    {
        // No Seed: on a fresh folder the boot lands on the prologue.
        using var game = new GameRun();
        string output = game.Run(Boot, "scene", "show PrologueManager/prologueText",
            "send btn_Next UnHideToggle", "wait 14", "show Panels/Scene2", "show PrologueManager/prologueText",
            "send btn_Next UnHideToggle", "wait 9", "send btn_Next UnHideToggle", "wait 4", "send btn_Next UnHideToggle", "wait 4",
            "send btn_Next UnHideToggle", "wait 4", "show Panels/Scene6", "show PrologueManager/prologueText", "scene",
            "send btn_Next UnHideToggle", "wait 5", "scene");
        NoExceptions(output);
        Assert.Contains("T2_R1", output);
        Assert.Contains("Panels/Scene2 (active)", output);
        Assert.Contains("T2_R2", output);
        Assert.Contains("Panels/Scene6 (active)", output);
        // Shown with no index takes the last show of prologueText, the one after Scene6, so the
        // sixth panel's text is checked.
        Assert.Equal("T2_R6", GameRun.Shown(output, "prologueText", "UILabel.text"));
        // The three "scene" commands come after Boot, after the fifth Next, and after the sixth
        // Next and five seconds, the first of them on Main.
        Assert.Equal("Prologue,Prologue,Main", Scenes(output));
    }

    [Fact]
    public void EscapeSkipsThePrologueAndAFirstTapStartsTutorialOneOne()
    {
        using var game = new GameRun();
        // Escape leaves the prologue for Main; a first tap there, with 1-1 not cleared, goes to
        // Loading for 1-1.
        string output = game.Run(Boot, "key Escape", "wait 2", "scene", "send MainScene TouchStart", "wait 1", "scene",
            "show Loading/stageNum");
        NoExceptions(output);
        Assert.Equal("Main,Loading", Scenes(output));
        Assert.Equal("1 - 1", GameRun.Shown(output, "stageNum", "UILabel.text"));
    }

    [Fact]
    public void LobbyShowsTheChaptersAndTheirStarsAndOpensOnlyUnlockedOnes()
    {
        using var game = new GameRun();
        game.Seed(GameRun.Returning);
        string output = game.Run(Boot, "scene", "send MainScene TouchStart", "frames 2", "show MainScene/totalRating",
            "show Chapter_1/Stars/Rating", "show Chapter_2", "send MainScene OnClickChapter Chapter_2", "frames 2",
            "show UI_Camera", "send MainScene ChangeGameMode btn_Challenge", "frames 2", "show \"NoticePopup(Clone)/txt_Description\"",
            "send MainScene OnClickChapter Chapter_1", "wait 1", "scene");
        NoExceptions(output);
        // Returning gives only 1-1's 3 stars, so the lobby total is 3.
        Assert.Equal("3", GameRun.Shown(output, "totalRating", "UILabel.text"));
        // 54 matches chapter 1's 18 levels at 3 stars each.
        Assert.Equal("3/54", GameRun.Shown(output, "Chapter_1/Stars/Rating", "UILabel.text"));
        Assert.Equal("True", GameRun.Shown(output, "Chapter_2", "ChapterInformation.isLock"));
        Assert.Equal("Btn_Area2_Locked", GameRun.Shown(output, "Chapter_2", "UISprite.spriteName"));
        // The click on the locked Chapter_2 brings up AreaLockPopup and, as the scene list shows,
        // changes no scene.
        Assert.Contains("AreaLockPopup(Clone)", output);
        // With only 1-1 cleared, the Challenge tab shows this notice; the next test clears all of
        // chapter 1 and sees no notice there.
        Assert.Equal("T0_R58", GameRun.Shown(output, "NoticePopup(Clone)/txt_Description", "UILabel.text"));
        // Main from the boot, then LevelSelect from the click on Chapter_1.
        Assert.Equal("Main,LevelSelect", Scenes(output));
    }

    [Fact]
    public void LobbyTabsChallengeOnceChapterOneIsClearAndMapsAndExit()
    {
        using var game = new GameRun();
        // Returning clears level 0 and the loop clears levels 1 to 17 with 2 stars, so all 18
        // levels of chapter 1 are clear.
        game.Seed(p => { GameRun.Returning(p); for (int l = 1; l < 18; l++) p.SetLevelClear(0, l, 2, 0); });
        string output = game.Run(Boot, "send MainScene TouchStart", "frames 2",
            "send MainScene ChangeGameMode btn_Challenge", "frames 2", "show Challenge_1", "show MainScene/Challenge_TotalStar",
            "send MainScene ChangeGameMode btn_MapEditor", "frames 2", "show MainScene/btn_Leaderboard",
            "send MainScene OpenLeaderBoard", "send MainScene OpenYoutubeTutorial",
            "send MainScene CustomMapLevelSelect MyMap", "wait 1", "scene", "send LevelManager Back", "wait 2", "scene",
            "send MainScene LoadEditor", "wait 3", "scene", "send EditorEngine Exit", "wait 2", "scene",
            "send MainScene ExitGame", "scene");
        NoExceptions(output);
        // Checked over the whole output, unlike the test above, which gets a NoticePopup on the
        // same tab.
        Assert.DoesNotContain("NoticePopup(Clone)", output);
        Assert.Equal("False", GameRun.Shown(output, "Challenge_1", "ChapterInformation.isLock"));
        Assert.Contains("MainScene/Challenge_TotalStar (active)", output);
        Assert.Contains("MainScene/btn_Leaderboard (active)", output);
        // The host prints calls to Application.OpenURL; only the start of the address is checked.
        Assert.Contains("Application.OpenURL: https://youtu.be/", output);
        // CustomMapLevelSelect gives LevelSelect, Back gives Main, LoadEditor gives MapEditor and
        // Exit gives Main; after ExitGame the last "scene" prints nothing.
        Assert.Equal("LevelSelect,Main,MapEditor,Main", Scenes(output));
        Assert.Equal("1", game.Pref("LevelType"));
    }

    [Fact]
    public void DailyRewardComesOnceADayAndAnAdDoublesIt()
    {
        using var game = new GameRun();
        game.Seed(GameRun.Returning);
        // A returning player whose daily reward has not been taken in this folder taps Main and
        // waits one and a half seconds before the popup's buttons are clicked.
        string output = game.Run(Boot, "send MainScene TouchStart", "wait 1.5",
            "click \"DailyRewardPopup(Clone)/ADButton\"", "frames 5", "show \"DailyRewardPopup(Clone)/Reward/txt_EA\"",
            "click \"DailyRewardPopup(Clone)/Confirm\"", "frames 2", "show UI_Camera");
        NoExceptions(output);
        Assert.Equal("x2", GameRun.Shown(output, "txt_EA", "UILabel.text"));
        // Only the last UI_Camera dump, printed after Confirm, is searched, and "- " marks a child
        // line in it.
        Assert.DoesNotContain("- DailyRewardPopup(Clone)", output.Substring(output.LastIndexOf("UI_Camera (")));
        // Item 0's count is 2 in the save, matching the "x2" shown.
        Assert.Equal(2, game.Player().GetItemCount(0));
        // The taken reward is saved, and the second run below, on the same folder, reads it.
        Assert.False(game.Player().isRewardAvailable());

        // the same day: no popup
        output = game.Run(Boot, "send MainScene TouchStart", "wait 1.5", "show UI_Camera");
        // No popup anywhere in the second run's output.
        Assert.DoesNotContain("DailyRewardPopup(Clone)", output);
    }

    // Back on Main from another screen before 1-1 is cleared, the tap-to-start collider stays off
    // (the old StopCoroutine(StartCollider()) left the coroutine to switch it on after 11 s).
    [Fact]
    public void TapToStartColliderStaysOffBackOnMainBeforeTheTutorialIsCleared()
    {
        using var game = new GameRun();
        // A fresh folder: Escape skips the prologue, so Main opens with 1-1 not cleared, and
        // FoxRoom with its Exit makes the return to Main. The twelve-second wait outlasts the 11 s
        // in the comment above, so a coroutine still running would have switched the collider on
        // before the show.
        string output = game.Run(Boot, "key Escape", "wait 2", "send MainScene FoxRoom", "wait 1", "send FoxRoom Exit",
            "wait 12", "scene", "show MainScene/startCollider");
        NoExceptions(output);
        Assert.Equal("Main", Scenes(output));
        Assert.Equal("False", GameRun.Shown(output, "startCollider", "BoxCollider2D.enabled"));
    }
}
