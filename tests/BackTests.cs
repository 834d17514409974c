// The back key in a level and in the upsell scene, the ads between levels and the banner, and the
// lobby's custom-map tabs when the network drops, run through the host from the start.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Xunit;

public class BackTests
{

    // Chapter 1's level 7 from LevelSelect (1-1 to 1-6 cleared), the fox dies: the fail screen.
    static readonly string[] FailLevel7 = {
        "frames 400", "send MainScene OnClickChapter Chapter_1", "frames 60",
        "click \"UI_Camera/levelbutton(Clone)#6/LevelButton\"", "frames 90", "send GameEngine FadeoutTitle LoadingPanel",
        "frames 10", "send GameEngine RemoveLoadingFrame LoadingPanel", "frames 2",
        "send GameEngine TogglePlay", "wait 2", "send \"Player(Clone)_0\" KillFox", "wait 1" };

    static void SixCleared(GameRun game, bool bought)
    {
        game.Run("frames 10");
        PlayerData player = game.Player();
        for (int l = 0; l < 6; l++)
            player.SetLevelClear(0, l, 2, 0);
        if (bought)
            player.BuyGame();
        game.Save(player);
    }

    // The activity ("active"/"inactive") of each `show` of the object, in order.
    static string Shows(string output, string obj)
    {
        return string.Join(",", Regex.Matches(output, "(?m)^" + Regex.Escape(obj) + @" \((\w+)\)").Select(m => m.Groups[1].Value));
    }

    static string Scenes(string output)
    {
        return string.Join(",", Regex.Matches(output, "scene: (\\w+)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void EscapeInALevelPausesClosesTheMenuAndLeavesTheFailScreenTheBannerFollowing()
    {
        using var game = new GameRun();
        string output = game.Run(GameRun.Then(GameRun.ToLevel5,
            "key Escape", "frames 2", "show GameEngine/HomePopup", "show GameEngine/BannerAD",
            "key Escape", "frames 20", "show GameEngine/HomePopup", "show GameEngine/BannerAD",
            "send GameEngine TogglePlay", "wait 2", "send \"Player(Clone)_0\" KillFox", "wait 1", "show Result_Fail", "show GameEngine/BannerAD",
            "key Escape", "wait 2", "scene"));

        // the pause menu opens (the banner with it) and the next Escape closes it (the banner goes)
        Assert.Equal("active,inactive", Shows(output, "GameEngine/HomePopup"));
        Assert.Equal("active,inactive,active", Shows(output, "GameEngine/BannerAD"));
        // the fail screen shows the banner again; there Escape leaves the level (chapter 1 before 1-7: no upsell)
        Assert.Equal("active", Shows(output, "Result_Fail"));
        Assert.Equal("LevelSelect", Scenes(output));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void LeavingLevelSevenShowsAnInterstitialAndTheUpsellWhoseShopIsUnpaidAndEscapeReturns()
    {
        using var game = new GameRun();
        SixCleared(game, false);
        string output = game.Run(GameRun.Then(FailLevel7,
            "key Escape", "frames 40", "scene",
            // the back key waits a second in the upsell scene
            "key Escape", "frames 2", "scene",
            "send AD_BuyPopup Shop", "frames 5", "show \"NoticePopup(Clone)/txt_Description\"",
            "wait 1", "key Escape", "wait 1", "scene"));

        Assert.Contains("show : ", output); // the interstitial
        Assert.Contains("Purchasing product asychronously : 'stellarfox_item_perfect_package_sale'", output);
        Assert.Contains("UILabel.text = T0_R21", output); // payment failed
        Assert.Equal("ADScene,ADScene,LevelSelect", Scenes(output));
        Assert.False(game.Player().PurchasedGame());
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ABuyerOfAdRemovalSeesNoInterstitialAndNoUpsell()
    {
        using var game = new GameRun();
        SixCleared(game, true);
        string output = game.Run(GameRun.Then(FailLevel7, "key Escape", "frames 40", "scene"));

        Assert.DoesNotContain("show : ", output);
        Assert.Equal("LevelSelect", Scenes(output));
    }

    [Fact]
    public void CustomMapTabsWhenTheNetworkDropsShowTheDisconnectedPopup()
    {
        using var game = new GameRun();
        string output = game.Run("frames 400", "key Escape", "wait 2", "send MainScene ChangeGameMode btn_MapEditor",
            "offline on", "send MainScene CustomMapLevelSelect DailyMap", "wait 1", "scene",
            "show \"NoticePopup(Clone)/txt_Description\"", "click \"NoticePopup(Clone)/btn_Yes\"", "frames 20",
            "offline off", "send MainScene CustomMapLevelSelect DailyMap", "wait 1", "scene");

        Assert.Contains("UILabel.text = T0_R25", output);
        Assert.Equal("Main,LevelSelect", Scenes(output));
        Assert.DoesNotContain("Exception", output);
    }
}
