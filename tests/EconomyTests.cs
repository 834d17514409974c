// Shop, stamina, ads and skins, run through the host from the start.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class EconomyTests
{
    // A saved player to start from: its change applied to a new one; "lobby" clears 1-1, so the game opens on Main.
    static void Seed(GameRun game, Action<PlayerData> change, bool lobby = false)
    {
        PlayerData player = Saved(game);
        if (lobby)
        {
            player.AddChapter(new[] { 18, 0 }, 0);
            player.SetLevelClear(0, 0, 3, 0);
        }
        change(player);
        game.Save(player);
    }

    // The saved player. PlayerPrefs keeps the file it read last, so it is made to read the game's file again.
    static PlayerData Saved(GameRun game)
    {
        Environment.SetEnvironmentVariable("GAME_DATA", System.IO.Path.GetTempPath());
        PlayerPrefs.HasKey("PlayerData");
        return game.Player();
    }

    // The stamina time saved with the player (PlayerData sets it only to now).
    static void StaminaTime(PlayerData player, TimeSpan ago)
    {
        typeof(PlayerData).GetField("staminaUpdateTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(player, DateTime.Now.Ticks - ago.Ticks);
    }

    // The text of the label `show PATH` printed (the last such show in the output).
    static string Label(string output, string path)
    {
        int at = output.LastIndexOf("/" + path + " (");
        Assert.True(at >= 0, "not shown: " + path);
        return Regex.Match(output.Substring(at), @"UILabel\.text = (.*)").Groups[1].Value;
    }

    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    const string Boot = "frames 400";
    const string SolutionBuy = "click \"ShopPopup(Clone)/ShopSolutionGrid/GoodsPanel(Clone)/Goods_BuyButton\"";

    [Fact]
    public void ShopSellsSolutionsForGemsAfterAskingAndRefusesWhenShort()
    {
        using var game = new GameRun();
        Seed(game, p => p.AddCash(150));
        string output = game.Run(Boot, "send PopupManager Shop 1", "frames 5",
            "show \"ShopPopup(Clone)/ShopSolutionGrid/GoodsPanel(Clone)/txt_Goods_Price\"",
            SolutionBuy, "frames 2", "click \"QuestionPopup(Clone)/btn_Yes\"", "frames 5",
            "show \"GetPopup(Clone)/Items1/txt_EA\"", "show \"ShopPopup(Clone)/GemEA\"");
        int price = int.Parse(Label(output, "txt_Goods_Price"));
        Assert.Equal("x 1", Label(output, "txt_EA"));
        Assert.Equal((150 - price).ToString(), Label(output, "GemEA"));
        PlayerData player = Saved(game);
        Assert.Equal(150 - price, player.GetCash());
        Assert.Equal(1, player.GetItemCount(0));

        // too few gems: the not-enough popup, nothing spent
        Seed(game, p => p.UseCash(p.GetCash() - (price - 1)));
        output = game.Run(Boot, "send PopupManager Shop 1", "frames 5", SolutionBuy, "frames 2",
            "show \"InfficientPopup(Clone)/txt_Description\"");
        Assert.Equal("T0_R20", Label(output, "txt_Description"));
        Assert.Equal(price - 1, Saved(game).GetCash());
        Assert.Equal(1, Saved(game).GetItemCount(0));
    }
}
