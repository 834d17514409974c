// Round controls, hints and chapter rewards, run through the host from the start.
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Xunit;

/// <summary>
/// Each test starts from a fresh folder or a player written by Save and drives the host from boot,
/// mostly through GameRun.ToLevel5, so play happens on 1-5.
/// </summary>
public class RoundTests
{

    // One white stroke (1-5 gives three).
    static readonly string[] Stroke = { "mouse 600 300 down", "mouse 650 300 drag", "mouse 700 300 drag", "mouse 700 300 up" };

    // Whether the n-th `show` of an object (from 1) showed it active.
    static bool Active(string output, string obj, int n)
    {
        // n counts from 1 and Show from 0, so n - 1 is passed, and a missing show gives "" and so
        // false. Show matches a path by its end, but the printed line starts with the full path,
        // so obj must be written out in full, as with "UI_Camera/HintADPopup(Clone)" below.
        return GameRun.Show(output, obj, n - 1).StartsWith(obj + " (active)");
    }

    [Fact]
    public void RetryKeepingTheStrokesIsOfferedAndRemembered()
    {
        using var game = new GameRun();
        // Then puts the stroke after ToLevel5 and these commands after both. With a stroke drawn,
        // RetryMode asks through SelectRetry; the choice made with retryModeCheck_Retry and
        // Restart_Dirty keeps the stroke, so 2 of the 3 strokes are left.
        string output = game.Run(GameRun.Then(GameRun.Then(GameRun.ToLevel5, Stroke),
            "send GameEngine RetryMode", "frames 5", "show GameEngine/SelectRetry",
            "send GameEngine RetryModeFix retryModeCheck_Retry", "send GameEngine Restart_Dirty", "wait 2",
            "show GameEngine/buttons0/Text", "show GameEngine/SelectRetry",
            "send GameEngine RetryMode", "frames 5", "show GameEngine/SelectRetry", "wait 2",
            "show GameEngine/buttons0/Text"));

        Assert.True(Active(output, "GameEngine/SelectRetry", 1));
        Assert.Equal("2", GameRun.Shown(output, "GameEngine/buttons0/Text", "UILabel.text", 0));
        // The second show comes after the restart, and the question is gone.
        Assert.False(Active(output, "GameEngine/SelectRetry", 2));
        // the remembered choice: no question, the strokes stay
        Assert.False(Active(output, "GameEngine/SelectRetry", 3));
        Assert.Equal("2", GameRun.Shown(output, "GameEngine/buttons0/Text", "UILabel.text", 1));
        // "2" counts the chosen restart and the one done later without asking, both keeping the
        // stroke.
        Assert.Equal("2", game.Pref("TotalDirtyRetries"));
    }

    [Fact]
    public void RetryAfreshClearsTheStrokesAndWithoutStrokesAsksNothing()
    {
        using var game = new GameRun();
        // Restart_Fresh takes the stroke away, so all 3 are back.
        string output = game.Run(GameRun.Then(GameRun.Then(GameRun.ToLevel5, Stroke),
            "send GameEngine RetryMode", "frames 5", "send GameEngine Restart_Fresh", "wait 2",
            "show GameEngine/buttons0/Text",
            // no strokes now: Global.retryMode 0, a fresh restart at once
            "send GameEngine RetryMode", "frames 5", "show GameEngine/SelectRetry", "wait 2"));

        Assert.Equal("3", GameRun.Shown(output, "GameEngine/buttons0/Text", "UILabel.text", 0));
        Assert.False(Active(output, "GameEngine/SelectRetry", 1));
        // "2" counts the chosen fresh restart and the one done at once with no strokes left.
        Assert.Equal("2", game.Pref("TotalFreshRetries"));
    }

    [Fact]
    public void SpeedCameraPauseMenuTogglesAndExit()
    {
        using var game = new GameRun();
        // One GameSpeed press; the camera is toggled on before the stroke and off after it; the
        // pause menu's BGM and SFX buttons are pressed once each before Exit.
        string output = game.Run(GameRun.Then(GameRun.Then(GameRun.ToLevel5,
            "send GameEngine GameSpeed", "frames 2", "show GameEngine/speedButton",
            "send GameEngine ToggleCamera"), GameRun.Then(Stroke,
            "show GameEngine/buttons0/Text", "send GameEngine ToggleCamera",
            "send GameEngine HomeButton", "frames 2", "send GameEngine BGMOnOff HomePopup/btn_BGM",
            "send GameEngine SFXOnOff HomePopup/btn_Sound", "show GameEngine/HomePopup/btn_BGM",
            "send GameEngine Exit", "wait 2", "scene")));

        // A single press gives the sprite Btn_Speed_3.
        Assert.Equal("Btn_Speed_3", GameRun.Shown(output, "GameEngine/speedButton", "UISprite.spriteName", 0));
        Assert.Equal("3", GameRun.Shown(output, "GameEngine/buttons0/Text", "UILabel.text", 0)); // a drag in camera mode draws nothing
        Assert.Equal("Btn_BGM_Off", GameRun.Shown(output, "GameEngine/HomePopup/btn_BGM", "UISprite.spriteName", 0));
        // Both prefs are read back as the text "False".
        Assert.Equal("False", game.Pref("BGM"));
        Assert.Equal("False", game.Pref("SFX"));
        // Exit from the level leads to LevelSelect.
        Assert.Contains("scene: LevelSelect", output);
        // A plain search over the whole output, as NoExceptions does in LobbyTests.
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void MusicTurnedOffWhileTheDayNightMusicFadesStaysOff()
    {
        using var game = new GameRun();
        // The first run lets the host save this folder before Seed changes it; Seed clears 1-1 and
        // unlocks chapter index 2, Chapter_3 in the lobby. In the run below, Skip ends that
        // chapter's story and levelbutton #0 is 3-1.
        game.Run("frames 400");
        game.Seed(p => { p.SetLevelClear(0, 0, 3, 0); p.UnlockChapter(2, 0); });
        // 3-1 (after chapter 3's story): its background, without weather, fades the music out and in at the
        // first day/night check; the music is turned off in the pause menu meanwhile
        string output = game.Run("frames 400", "send MainScene OnClickChapter Chapter_3", "wait 2", "send StoryScene Skip",
            "wait 2", "click \"UI_Camera/levelbutton(Clone)#0/LevelButton\"", "frames 90", "show \"Background_3(Clone)\"",
            "send GameEngine HomeButton", "frames 2", "send GameEngine BGMOnOff HomePopup/btn_BGM",
            "send GameEngine Back HomePopup", "wait 6", "show \"Background_3(Clone)\"");

        // Index 0, right after 3-1 loads: the background's AudioSource is on.
        Assert.Equal("True", GameRun.Shown(output, "Background_3(Clone)", "AudioSource.enabled", 0));
        Assert.Equal("False", game.Pref("BGM"));
        // Index 1, six seconds after the pause menu closed: the source is off, matching the BGM
        // pref saved as off.
        Assert.Equal("False", GameRun.Shown(output, "Background_3(Clone)", "AudioSource.enabled", 1));
    }

    [Fact]
    public void NextLevelWithoutStaminaShowsTheLackStaminaPopup()
    {
        using var game = new GameRun();
        // A new player with stamina used up, saved without Returning, so the boot shows the
        // prologue that Escape skips; the tap on Main still opens 1-1.
        var player = new PlayerData();
        for (int i = 0; i < 5; i++)
            player.UseStamina();
        player.SetStaminaUpdateTime();
        game.Save(player);
        string output = game.Run("frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
            "send GameEngine NextLevel nextButton", "wait 1", "scene", "show \"LackStamina(Clone)\"", "show GameEngine/txt_StageNum");

        // NextLevel from 1-1 gives LackStamina, and the stage label still reads 1 - 1.
        Assert.Contains("LackStamina(Clone) (active)", output);
        Assert.Contains("UILabel.text = 1 - 1", output);
    }

    // The hint tutorial shows once, before the first hint popup.
    static readonly string[] HintTutorial = {
        "send GameEngine HintPopup", "frames 5", "click \"HintTutorial(Clone)/btn_Close\"", "wait 1" };

    [Fact]
    public void ASolutionItemBuysTheLevelsHintOnce()
    {
        using var game = new GameRun();
        var player = new PlayerData();
        // One item 0 in the save, which shows as "1" on txt_SolutionEA.
        player.AddItem(0, 1);
        game.Save(player);
        string output = game.Run(GameRun.Then(GameRun.Then(GameRun.ToLevel5, HintTutorial),
            "send GameEngine HintPopup", "frames 5", "show GameEngine/hintPopup/txt_SolutionEA",
            "send GameEngine UseHint", "frames 20", "show GameEngine/menuButtons2/Img_Hint",
            // bought: the button now only turns the hint off and on
            "send GameEngine HintPopup", "frames 5", "show GameEngine/menuButtons2/Img_Hint"));

        Assert.Equal("1", GameRun.Shown(output, "GameEngine/hintPopup/txt_SolutionEA", "UILabel.text", 0));
        // Index 0, after UseHint, is Btn_LVS_On; index 1, after the next HintPopup, is
        // Btn_LVS_Off.
        Assert.Equal("Btn_LVS_On", GameRun.Shown(output, "GameEngine/menuButtons2/Img_Hint", "UISprite.spriteName", 0));
        Assert.Equal("Btn_LVS_Off", GameRun.Shown(output, "GameEngine/menuButtons2/Img_Hint", "UISprite.spriteName", 1));
        PlayerData saved = game.Player();
        // The item is spent.
        Assert.Equal(0, saved.GetItemCount(0));
        // Index 4 is 1-5; 1-6, index 5, stays unbought, so the purchase holds for one level only.
        Assert.True(saved.CheckHintPurchace(0, 4, 0));
        Assert.False(saved.CheckHintPurchace(0, 5, 0));
    }

    [Fact]
    public void WithoutItemsTheNotEnoughPopupLeadsToTheShopAndAnAdGivesTheHint()
    {
        using var game = new GameRun();
        // With no items saved, UseHint opens infficientHint, BuyHint opens the shop, and
        // ViewHintAD gives the hint without an item.
        string output = game.Run(GameRun.Then(GameRun.Then(GameRun.ToLevel5, HintTutorial),
            "send GameEngine HintPopup", "frames 5", "send GameEngine UseHint", "frames 20",
            "show GameEngine/infficientHint", "send GameEngine BuyHint", "frames 10", "show \"ShopPopup(Clone)\"",
            "send GameEngine ViewHintAD", "wait 1", "show GameEngine/menuButtons2/Img_Hint"));

        Assert.True(Active(output, "GameEngine/infficientHint", 1));
        Assert.Contains("ShopPopup(Clone) (active)", output);
        Assert.Equal("Btn_LVS_On", GameRun.Shown(output, "GameEngine/menuButtons2/Img_Hint", "UISprite.spriteName", 0));
        // The hint got through the ad is saved for 1-5.
        Assert.True(game.Player().CheckHintPurchace(0, 4, 0));
    }

    [Fact]
    public void AfterRepeatedFailuresAHintAdIsOffered()
    {
        using var game = new GameRun();
        // Global.nFailCapacity 3: three retries count, the fourth failure (the fox dies) offers the ad
        string output = game.Run(GameRun.Then(GameRun.ToLevel5,
            "send GameEngine RetryMode", "wait 1", "send GameEngine RetryMode", "wait 1", "send GameEngine RetryMode", "wait 1",
            "show \"HintADPopup(Clone)\"", "send GameEngine TogglePlay", "wait 2", "send \"Player(Clone)_0\" KillFox", "wait 1",
            "show Result_Fail", "show \"HintADPopup(Clone)\"", "click \"HintADPopup(Clone)/HintAD_btn_WatchAd\"", "wait 1"));

        // The first show, after the three retries, finds no popup, and the host prints "no object"
        // for it.
        Assert.Contains("no object HintADPopup(Clone)", output);
        Assert.True(Active(output, "Result_Fail", 1));
        // The second show, after the fox dies, finds the ad popup under UI_Camera.
        Assert.True(Active(output, "UI_Camera/HintADPopup(Clone)", 1));
        // Watching the ad buys 1-5's hint.
        Assert.True(game.Player().CheckHintPurchace(0, 4, 0));
    }

    // A player with 3 stars on chapter 1's levels 3 on (18 for 6 levels); 1-2 stays locked, so the start
    // still opens 1-1.
    static PlayerData WithStars(int levels)
    {
        // Five chapters of 18 levels, with second numbers 0, 18, 36, 54 and 72; levels from index
        // 2 on get 3 stars each, so WithStars(6) clears indices 2 to 7 for 18 stars.
        var player = new PlayerData();
        int[] thresholds = { 0, 18, 36, 54, 72 };
        foreach (int t in thresholds)
            player.AddChapter(new[] { 18, t }, 0);
        for (int l = 2; l < 2 + levels; l++)
            player.SetLevelClear(0, l, 3, 0);
        return player;
    }

    // From 1-1 the exit leads to the chapter's level select.
    static readonly string[] ToLevelSelect = {
        "frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
        "send GameEngine Exit", "wait 2", "scene" };

    [Fact]
    public void ChapterRewardAtEighteenStarsDoubledByAnAdGivenOnce()
    {
        using var game = new GameRun();
        // 6 levels give 18 stars, and Reward_1 shows as getable.
        game.Save(WithStars(6));
        string output = game.Run(GameRun.Then(ToLevelSelect,
            "show ArcadeReward/Reward_1", "click ArcadeReward/Reward_1", "frames 5",
            "click \"ChapterReward(Clone)/ADButton\"", "wait 1", "show \"ChapterReward(Clone)/ChapterReward_Gem/txt_EA\"",
            "click \"ChapterReward(Clone)/Confirm\"", "frames 5",
            // 36 stars are not there yet
            "click ArcadeReward/Reward_2", "frames 5", "show \"NoticePopup(Clone)/txt_Description\""));

        Assert.Contains("scene: LevelSelect", output);
        Assert.Equal("Btn_ChapReward_Getable", GameRun.Shown(output, "ArcadeReward/Reward_1", "UISprite.spriteName", 0));
        // x150 after the ad button; the saved cash is then 150, the same amount recorded under
        // "0_1_0".
        Assert.Equal("x150", GameRun.Shown(output, "UI_Camera/ChapterReward(Clone)/ChapterReward_Gem/txt_EA", "UILabel.text", 0));
        // Reward_2 gives a notice with some text, as 36 stars are not reached.
        Assert.NotEqual("", GameRun.Shown(output, "UI_Camera/NoticePopup(Clone)/txt_Description", "UILabel.text", 0));
        PlayerData saved = game.Player();
        Assert.Equal(150, saved.GetCash());
        Assert.Equal(150, saved.playData["0_1_0"]);
        // Nothing is recorded under "0_1_1", and Reward_2 was not given.
        Assert.False(saved.playData.ContainsKey("0_1_1"));

        // once given, the reward is gone from the chapter's bar
        output = game.Run(GameRun.Then(ToLevelSelect, "show ArcadeReward/Reward_1"));
        Assert.False(Active(output, "ArcadeReward/Reward_1", 1));
        // The cash stays 150 in the second run.
        Assert.Equal(150, game.Player().GetCash());
    }

    [Fact]
    public void NextAtTheChaptersEndOpensTheNextChapterAndItsStory()
    {
        using var game = new GameRun();
        PlayerData player = WithStars(16); // 1-3 to 1-18
        player.SetLevelClear(0, 1, 3, 0);  // 1-2 cleared, but not opened: the start opens 1-1
        player.BuyGame();                  // no ads between levels
        game.Save(player);
        var commands = new System.Collections.Generic.List<string> {
            "frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
            "send GameEngine TogglePlay", "wait 2", "hit \"Player(Clone)_0\" \"Goal(Clone)_2\"", "wait 2" };
        // TouchStart opens 1-1 and the goal hit clears it; each of the 17 Next presses then moves
        // one level, from 1-1 to 1-18.
        for (int level = 1; level < 18; level++)
            commands.AddRange(new[] { "send GameEngine NextLevel nextButton", "wait 0.7" });
        // One more Next, at 1-18, gives NoticeUnlockChallenge, whose Yes leads to StoryScene.
        commands.AddRange(new[] { "show GameEngine/txt_StageNum", "send GameEngine NextLevel nextButton", "wait 1",
            "show NoticeUnlockChallenge/txt_Description", "click NoticeUnlockChallenge/btn_Yes", "wait 2", "scene" });
        string output = game.Run(commands.ToArray());

        Assert.Equal("1 - 18", GameRun.Shown(output, "GameEngine/txt_StageNum", "UILabel.text", 0));
        // chapter 2 opens: the notice of the new chapter, whose Yes plays its story
        Assert.True(Active(output, "UI_Camera/NoticeUnlockChallenge/txt_Description", 1));
        Assert.Contains("scene: StoryScene", output);
    }

    [Fact]
    public void AClearReachingEighteenStarsOffersTheChapterReward()
    {
        using var game = new GameRun();
        // Levels 1-3 to 1-7 at 3 stars each make 15.
        game.Save(WithStars(5)); // 15 stars
        // Three hits of the same star and then the goal clear 1-1 with 3 stars: 15 + 3 = 18 in
        // chapter 1.
        string output = game.Run("frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
            "send GameEngine TogglePlay", "wait 2", "hit \"Player(Clone)_0\" \"Star(Clone)_3\"", "frames 2",
            "hit \"Player(Clone)_0\" \"Star(Clone)_3\"", "frames 2", "hit \"Player(Clone)_0\" \"Star(Clone)_3\"", "frames 2",
            "hit \"Player(Clone)_0\" \"Goal(Clone)_2\"", "wait 3", "show ChapterRewardPanel", "show \"ChapterReward(Clone)\"",
            "click \"ChapterReward(Clone)/Confirm\"", "frames 5");

        Assert.True(Active(output, "UI_Camera/ChapterReward(Clone)", 1));
        PlayerData saved = game.Player();
        Assert.Equal(18, saved.GetChapterRating(0, 0));
        // 75 after Confirm without the ad, where the test above saw 150 after the ad.
        Assert.Equal(75, saved.GetCash());
    }
}
