// Shop, stamina, ads and skins, run through the host from the start.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact opens a GameRun in a using declaration so it is disposed when the method ends. It
/// seeds the stored player through a lambda, plays a script of host commands that starts with Boot,
/// and then checks the text the run printed (read with GameRun.Shown) and the player read back with
/// game.Player().
/// </summary>
public class EconomyTests
{
    // The stamina time saved with the player (PlayerData sets it only to now).
    static void StaminaTime(PlayerData player, TimeSpan ago)
    {
        // Type.GetField returns null when no such private instance field exists, so if the field
        // is renamed SetValue throws NullReferenceException. With ago set to 25 minutes, the
        // stored value is now minus 15,000,000,000 ticks, because a tick is 100 ns.
        typeof(PlayerData).GetField("staminaUpdateTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(player, DateTime.Now.Ticks - ago.Ticks);
    }

    static int Count(string text, string part)
    {
        // Regex.Escape makes the parentheses in names such as GoodsPanel(Clone) match literally.
        // The count is of non-overlapping matches.
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    const string Boot = "frames 400";
    const string SolutionBuy = "click \"ShopPopup(Clone)/ShopSolutionGrid/GoodsPanel(Clone)/Goods_BuyButton\"";

    [Fact]
    public void ShopSellsSolutionsForGemsAfterAskingAndRefusesWhenShort()
    {
        using var game = new GameRun();
        game.Seed(p => p.AddCash(150));
        string output = game.Run(Boot, "send PopupManager Shop 1", "frames 5",
            "show \"ShopPopup(Clone)/ShopSolutionGrid/GoodsPanel(Clone)/txt_Goods_Price\"",
            SolutionBuy, "frames 2", "click \"QuestionPopup(Clone)/btn_Yes\"", "frames 5",
            "show \"GetPopup(Clone)/Items1/txt_EA\"", "show \"ShopPopup(Clone)/GemEA\"");
        // The price comes from the label the script printed, so the expected balances follow the
        // catalogue. With a price of 60, the shop label and the saved player both show 90 gems.
        int price = int.Parse(GameRun.Shown(output, "txt_Goods_Price", "UILabel.text"));
        Assert.Equal("x 1", GameRun.Shown(output, "txt_EA", "UILabel.text"));
        Assert.Equal((150 - price).ToString(), GameRun.Shown(output, "GemEA", "UILabel.text"));
        PlayerData player = game.Player();
        Assert.Equal(150 - price, player.GetCash());
        Assert.Equal(1, player.GetItemCount(0));

        // too few gems: the not-enough popup, nothing spent
        game.Seed(p => p.UseCash(p.GetCash() - (price - 1)));
        // No QuestionPopup click is sent here, because the short balance is expected to bring up
        // InfficientPopup instead. The item count staying at 1 shows that nothing was granted.
        output = game.Run(Boot, "send PopupManager Shop 1", "frames 5", SolutionBuy, "frames 2",
            "show \"InfficientPopup(Clone)/txt_Description\"");
        Assert.Equal("T0_R20", GameRun.Shown(output, "txt_Description", "UILabel.text"));
        Assert.Equal(price - 1, game.Player().GetCash());
        Assert.Equal(1, game.Player().GetItemCount(0));
    }

    [Fact]
    public void RealMoneyGoodsShowStorePricesAndTheStoreAnswersUnpaid()
    {
        using var game = new GameRun();
        // Tab 3 holds goods sold through the store. The second click hits the buy button placed
        // directly on ShopPopup, and the log must show a purchase request for each of the two
        // products checked below.
        string output = game.Run(Boot, "send PopupManager Shop 3", "frames 5",
            "show \"ShopPopup(Clone)/ShopGemGrid/GoodsPanel(Clone)/txt_Goods_Price\"",
            "click \"ShopPopup(Clone)/ShopGemGrid/GoodsPanel(Clone)/Goods_BuyButton\"", "frames 5",
            "show \"NoticePopup(Clone)/txt_Description\"",
            "click \"ShopPopup(Clone)/Goods_BuyButton\"", "frames 5");
        Assert.StartsWith("$", GameRun.Shown(output, "txt_Goods_Price", "UILabel.text"));
        Assert.Contains("Purchasing product asychronously : 'stellarfox_item_cash1'", output);
        Assert.Contains("Purchasing product asychronously : 'stellarfox_item_infinity_energy_1day'", output);
        Assert.Equal("T0_R21", GameRun.Shown(output, "txt_Description", "UILabel.text"));
        PlayerData player = game.Player();
        // The store answers without payment, so neither the gems nor infinite stamina reach the
        // player.
        Assert.Equal(0, player.GetCash());
        Assert.False(player.IsInfStamina());
    }

    [Fact]
    public void InfiniteStaminaOnlyWhenBought()
    {
        using var game = new GameRun();
        // One stamina is spent first so the bar is below its top, and the stamina goods can then
        // be bought with the 500 gems.
        game.Seed(p => { p.AddCash(500); p.UseStamina(); });
        string stamina = "click \"ShopPopup(Clone)/ShopStaminaGrid/GoodsPanel(Clone)/Goods_BuyButton\"";
        string output = game.Run(Boot, "send PopupManager Shop 2", "frames 5", stamina, "frames 2",
            "click \"QuestionPopup(Clone)/btn_Yes\"", "frames 2", "show \"ShopPopup(Clone)/stamina\"");
        // A value above 4 means the purchase added to the 4 left after the spend, and the printed
        // label must agree with the saved value.
        Assert.True(game.Player().GetStamina() > 4);
        Assert.Equal(game.Player().GetStamina().ToString(), GameRun.Shown(output, "stamina", "UILabel.text"));

        // Once permanent infinite stamina is owned, the same buy click must bring up a notice
        // instead of the question. It must also light the Infinity marker and leave the gems
        // untouched.
        game.Seed(p => p.SIPurchaseSpcItem("stellarfox_item_infinity_energy_permanent"));
        int cash = game.Player().GetCash();
        output = game.Run(Boot, "send PopupManager Shop 2", "frames 5", stamina, "frames 2",
            "show \"NoticePopup(Clone)/txt_Description\"", "show \"ShopPopup(Clone)/Infinity\"");
        Assert.Equal("T0_R69", GameRun.Shown(output, "txt_Description", "UILabel.text"));
        Assert.Contains("ShopPopup(Clone)/Infinity (active)", output);
        Assert.Equal(cash, game.Player().GetCash());
    }

    [Fact]
    public void ShopCatalogueIsNotAppendedAgainAfterAnAccountChange()
    {
        using var game = new GameRun();
        string output = game.Run(Boot, "send PopupManager Shop 1", "frames 5", "show \"ShopPopup(Clone)/ShopSolutionGrid\"",
            "scene", "send CustomNetwork CHANGE_LOGIN", "frames 60",
            "send PopupManager Shop 1", "frames 5", "show \"ShopPopup(Clone)/ShopSolutionGrid\"");
        // The scene command prints "scene: ", so shops[0] holds the first shop listing and
        // shops[1] holds everything after the account change. Exactly two catalogue loads in
        // total, with an equal GoodsPanel count, show that the second load rebuilt the grid
        // instead of adding to it.
        string[] shops = output.Split("scene: ");
        int goods = Count(shops[0], "- GoodsPanel(Clone)");
        Assert.True(goods > 0);
        Assert.Equal(2, Count(shops[1], "ShopDataLoadComplete") + Count(shops[0], "ShopDataLoadComplete"));
        Assert.Equal(goods, Count(shops[1], "- GoodsPanel(Clone)"));
    }

    [Fact]
    public void StaminaComesBackEveryTenMinutesWhileAwayUpToFive()
    {
        using var game = new GameRun();
        // Four spends leave 1 stamina. Being away 25 minutes is two full 10-minute steps, so the
        // boot brings stamina to 3 and keeps the remaining 5 minutes toward the next step.
        game.Seed(p => { for (int i = 0; i < 4; i++) p.UseStamina(); StaminaTime(p, TimeSpan.FromMinutes(25)); });
        game.Run(Boot);
        Assert.Equal(3, game.Player().GetStamina());

        // Three hours would be 18 steps, but stamina stops at the cap of 5.
        game.Seed(p => StaminaTime(p, TimeSpan.FromHours(3)));
        game.Run(Boot);
        Assert.Equal(5, game.Player().GetStamina());

        // left and back at once: the countdown goes on where it was, no stamina comes early
        game.Seed(p => { GameRun.Returning(p); p.UseStamina(); p.UseStamina(); StaminaTime(p, TimeSpan.FromMinutes(5)); });
        // The player has 3 stamina (asserted below) and 5 minutes have already passed on the
        // 10-minute countdown. After two pause and resume pairs, the timer must still read between
        // 04:40 and 04:59, and no stamina may have arrived.
        string output = game.Run(Boot, "send PopupManager StaminaStatus", "frames 2", "pause true", "pause false",
            "pause true", "pause false", "frames 2", "show \"StaminaPopup(Clone)/txt_Timer\"");
        Assert.Matches("^04:[45][0-9]$", GameRun.Shown(output, "txt_Timer", "UILabel.text"));
        Assert.Equal(3, game.Player().GetStamina());
    }

    [Fact]
    public void PlayTimeAndStaminaCountOnAfterALongFrame()
    {
        using var game = new GameRun();
        game.Seed(p => { p.UseStamina(); p.playData["TotalPlayed"] = 0; });
        PlayerData player = game.Player();
        // five minutes since the last count (past int ticks), with four left on the stamina timer
        Data.timeSinceLastSave = DateTime.Now.Ticks - TimeSpan.FromMinutes(5).Ticks;
        Data.staminaCooltime = TimeSpan.FromMinutes(4).Ticks;
        // The loaded flag is raised only around the call and lowered in finally, even if
        // UpdateTime throws, so the static flag is not left set for other facts.
        Global.bLoaded = true;
        try { Data.UpdateTime(); }
        finally { Global.bLoaded = false; }
        Assert.Equal(300, player.playData["TotalPlayed"]);
        // Four minutes were left on the timer and five passed, so one step lands (4 + 1 = 5). The
        // countdown restarts with one minute already used, leaving about 9 minutes, which is above
        // the 8 checked.
        Assert.Equal(5, game.Player().GetStamina());
        Assert.True(Data.staminaCooltime > TimeSpan.FromMinutes(8).Ticks);
    }

    [Fact]
    public void RewardedVideosGiveGemsWithinTheDailyCapAndRefillStamina()
    {
        using var game = new GameRun();
        // Two spends, with the update time reset to now, put the countdown at the top of a
        // 10-minute step, which the timer pattern below expects.
        game.Seed(p => { GameRun.Returning(p); p.UseStamina(); p.UseStamina(); p.SetStaminaUpdateTime(); });
        string output = game.Run(Boot, "send PopupManager StaminaStatus", "frames 2",
            "show \"StaminaPopup(Clone)/txt_Timer\"",
            "click \"StaminaPopup(Clone)/Stamina_btn_WatchAd\"", "frames 5",
            "send PopupManager ADPopup", "frames 2", "click \"ShowADPopup(Clone)/ShowAD_GemADButton\"", "frames 5");
        // The optional leading zero accepts both 9:5x and 09:5x.
        Assert.Matches("^0?9:5[0-9]$", GameRun.Shown(output, "txt_Timer", "UILabel.text"));
        PlayerData player = game.Player();
        // The stamina video refills the bar to 5. One gem video gives 50 gems and leaves the
        // RewardCap preference at 4.
        Assert.Equal(5, player.GetStamina());
        Assert.Equal(50, player.GetCash());
        Assert.Equal("4", game.Pref("RewardCap"));
    }

    [Fact]
    public void SkinsAreBoughtWithGemsAndChosen()
    {
        using var game = new GameRun();
        // 250 gems are too few for skin 2, so buying it opens the not-enough popup and nothing is
        // bought.
        game.Seed(p => { GameRun.Returning(p); p.AddCash(250); });
        string skin2 = "hit Skins/Skin2 CenterCollider";
        string output = game.Run(Boot, "send MainScene FoxRoom", "frames 60", "scene", skin2, "frames 2",
            "show FoxRoom/SkinName", "click FoxRoom/btn_Buy", "frames 2", "show \"InfficientPopup(Clone)/txt_Description\"");
        Assert.Contains("scene: FoxRoom", output);
        Assert.Equal("T18_R3", GameRun.Shown(output, "SkinName", "UILabel.text"));
        Assert.Equal("T0_R20", GameRun.Shown(output, "txt_Description", "UILabel.text"));
        Assert.False(game.Player().isSkinPurchased(2));

        // enough gems: skin 2 bought and chosen; only the skins the game can load are offered
        game.Seed(p => p.AddCash(450));
        game.Run(Boot, "send MainScene FoxRoom", "frames 60", skin2, "frames 2", "click FoxRoom/btn_Buy", "frames 2",
            "click FoxRoom/btn_Select", "frames 2", "hit Skins/Skin3 CenterCollider", "frames 2",
            "click FoxRoom/btn_Buy", "frames 2", "click FoxRoom/btn_Select", "frames 2");
        PlayerData player = game.Player();
        Assert.True(player.isSkinPurchased(2));
        Assert.False(player.isSkinPurchased(3));
        Assert.Equal(400, player.GetCash());
        Assert.Equal("2", game.Pref("Skin"));
    }

    [Fact]
    public void SavedPlayerLoadsBackAlsoFromAServerCopyWithZeroPadding()
    {
        using var game = new GameRun();
        // Every part of this seeded state is checked on the reloaded player before the padded copy
        // is loaded.
        game.Seed(p => { p.AddCash(42); p.AddItem(0, 3); p.UseStamina(); p.AddSkin(300, 2); p.PurchaseSkin(2); p.SIPurchaseSpcItem("stellarfox_item_adremove"); });
        PlayerData player = game.Player();
        Assert.Equal(42, player.GetCash());
        Assert.Equal(3, player.GetItemCount(0));
        Assert.Equal(4, player.GetStamina());
        Assert.True(player.isSkinPurchased(2));
        Assert.True(player.SICheckPurchased("stellarfox_item_adremove"));

        // Four NUL characters are appended to the saved string. Player_IO.Load must still read the
        // same cash and data version into Data.pData.
        PlayerPrefs.SetString("PlayerData", game.Pref("PlayerData") + "\0\0\0\0");
        Player_IO.Load();
        Assert.Equal(42, Data.pData.GetCash());
        Assert.Equal(player.GetDataVersion(), Data.pData.GetDataVersion());
    }

    [Fact]
    public void StaminaRefilledByAdLightsEveryGemInLevelSelect()
    {
        using var game = new GameRun();
        // Four spends leave 1 stamina, and the update time is set to now before the level select
        // opens.
        game.Seed(p => { GameRun.Returning(p); for (int i = 0; i < 4; i++) p.UseStamina(); p.SetStaminaUpdateTime(); });
        string output = game.Run(Boot, "send MainScene CustomMapLevelSelect MainScene", "frames 60", "scene",
            "show LevelManager/staminas0", "send PopupManager StaminaStatus", "frames 2",
            "click \"StaminaPopup(Clone)/Stamina_btn_WatchAd\"", "frames 5", "show LevelManager/staminas0", "show LevelManager/staminas3");
        Assert.Contains("scene: LevelSelect", output);
        // Splitting on the widget path puts each show's output in its own piece. shows[1] is
        // staminas0 before the video, at half alpha. shows[2] and shows[3] are staminas0 and
        // staminas3 after it, both fully opaque.
        string[] shows = output.Split("LevelManager/staminas");
        Assert.Contains("UISprite.color = (1, 1, 1, 0.5)", shows[1]);
        Assert.Contains("UISprite.color = (1, 1, 1, 1)", shows[2]);
        Assert.Contains("UISprite.color = (1, 1, 1, 1)", shows[3]);
        Assert.Equal(5, game.Player().GetStamina());
    }
}
