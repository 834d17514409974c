// Round controls, hints and chapter rewards, run through the host from the start.
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Xunit;

public class RoundTests
{
    // Boot, skip the prologue, tap to start (1-1, the first level, opens), then Next up to 1-5, a level
    // without a tutorial.
    static readonly string[] ToLevel5 = {
        "frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
        "send GameEngine NextLevel nextButton", "wait 1", "send GameEngine NextLevel nextButton", "wait 1",
        "send GameEngine NextLevel nextButton", "wait 1", "send GameEngine NextLevel nextButton", "wait 1",
        "wait 2", "send GameEngine RemoveLoadingFrame StageTitleNum" };

    // One white stroke (1-5 gives three).
    static readonly string[] Stroke = { "mouse 600 300 down", "mouse 650 300 drag", "mouse 700 300 drag", "mouse 700 300 up" };

    static string[] Then(string[] start, params string[] more)
    {
        return start.Concat(more).ToArray();
    }

    // The n-th `show` of an object (from 1): a member's value, and whether it was active.
    static string Show(string output, string obj, int n)
    {
        var blocks = Regex.Split(output, "\n(?=\\S)").Where(b => b.StartsWith(obj + " (")).ToArray();
        return blocks.Length >= n ? blocks[n - 1] : "";
    }

    static string Shown(string output, string obj, int n, string member)
    {
        return Regex.Match(Show(output, obj, n), Regex.Escape(member) + " = (.*)").Groups[1].Value.Trim();
    }

    static bool Active(string output, string obj, int n)
    {
        return Show(output, obj, n).StartsWith(obj + " (active)");
    }

    [Fact]
    public void RetryKeepingTheStrokesIsOfferedAndRemembered()
    {
        using var game = new GameRun();
        string output = game.Run(Then(Then(ToLevel5, Stroke),
            "send GameEngine RetryMode", "frames 5", "show GameEngine/SelectRetry",
            "send GameEngine RetryModeFix retryModeCheck_Retry", "send GameEngine Restart_Dirty", "wait 2",
            "show GameEngine/buttons0/Text", "show GameEngine/SelectRetry",
            "send GameEngine RetryMode", "frames 5", "show GameEngine/SelectRetry", "wait 2",
            "show GameEngine/buttons0/Text"));

        Assert.True(Active(output, "GameEngine/SelectRetry", 1));
        Assert.Equal("2", Shown(output, "GameEngine/buttons0/Text", 1, "UILabel.text"));
        Assert.False(Active(output, "GameEngine/SelectRetry", 2));
        // the remembered choice: no question, the strokes stay
        Assert.False(Active(output, "GameEngine/SelectRetry", 3));
        Assert.Equal("2", Shown(output, "GameEngine/buttons0/Text", 2, "UILabel.text"));
        Assert.Equal("2", game.Pref("TotalDirtyRetries"));
    }

    [Fact]
    public void RetryAfreshClearsTheStrokesAndWithoutStrokesAsksNothing()
    {
        using var game = new GameRun();
        string output = game.Run(Then(Then(ToLevel5, Stroke),
            "send GameEngine RetryMode", "frames 5", "send GameEngine Restart_Fresh", "wait 2",
            "show GameEngine/buttons0/Text",
            // no strokes now: Global.retryMode 0, a fresh restart at once
            "send GameEngine RetryMode", "frames 5", "show GameEngine/SelectRetry", "wait 2"));

        Assert.Equal("3", Shown(output, "GameEngine/buttons0/Text", 1, "UILabel.text"));
        Assert.False(Active(output, "GameEngine/SelectRetry", 1));
        Assert.Equal("2", game.Pref("TotalFreshRetries"));
    }

    [Fact]
    public void SpeedCameraPauseMenuTogglesAndExit()
    {
        using var game = new GameRun();
        string output = game.Run(Then(Then(ToLevel5,
            "send GameEngine GameSpeed", "frames 2", "show GameEngine/speedButton",
            "send GameEngine ToggleCamera"), Then(Stroke,
            "show GameEngine/buttons0/Text", "send GameEngine ToggleCamera",
            "send GameEngine HomeButton", "frames 2", "send GameEngine BGMOnOff HomePopup/btn_BGM",
            "send GameEngine SFXOnOff HomePopup/btn_Sound", "show GameEngine/HomePopup/btn_BGM",
            "send GameEngine Exit", "wait 2", "scene")));

        Assert.Equal("Btn_Speed_3", Shown(output, "GameEngine/speedButton", 1, "UISprite.spriteName"));
        Assert.Equal("3", Shown(output, "GameEngine/buttons0/Text", 1, "UILabel.text")); // a drag in camera mode draws nothing
        Assert.Equal("Btn_BGM_Off", Shown(output, "GameEngine/HomePopup/btn_BGM", 1, "UISprite.spriteName"));
        Assert.Equal("False", game.Pref("BGM"));
        Assert.Equal("False", game.Pref("SFX"));
        Assert.Contains("scene: LevelSelect", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void NextLevelWithoutStaminaShowsTheLackStaminaPopup()
    {
        using var game = new GameRun();
        var player = new PlayerData();
        for (int i = 0; i < 5; i++)
            player.UseStamina();
        player.SetStaminaUpdateTime();
        game.Save(player);
        string output = game.Run("frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
            "send GameEngine NextLevel nextButton", "wait 1", "scene", "show \"LackStamina(Clone)\"", "show GameEngine/txt_StageNum");

        Assert.Contains("LackStamina(Clone) (active)", output);
        Assert.Contains("UILabel.text = 1 - 1", output);
    }
}
