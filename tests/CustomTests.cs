// Custom maps: browsing the lists, playing one and opening a share link. Maps are seeded in
// the Firebase stand-in as DBHelper and StorageHelper keep them: the record under map/<id> in
// firebase_db.json, the level file under <data>/storage/map/<id>.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test makes its own GameRun, seeds the player, the database file and map files, then runs
/// commands and checks the shown texts and sprites and the saved records.
/// </summary>
public class CustomTests
{
    /// <summary>
    /// The level file from the build output that every published map uses as its content, so a
    /// map's preview and play hold that level's objects, such as Goal(Clone) and Star(Clone).
    /// </summary>
    static readonly string Level = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Chapter1", "1_1.xml");

    // The player after a first run (data made), past the prologue.
    static PlayerData Started(GameRun game)
    {
        // This first run lets the game write its player data and game_server.json, so that Seed
        // has data to change and Uuid has an account to read.
        game.Run("frames 400");
        return game.Seed(p => p.SetLevelClear(0, 0, 3, 0));
    }

    // The player's uuid, as the server stand-in gave it (the key of its user record).
    internal static string Uuid(GameRun game)
    {
        // Needs a run that has written game_server.json; the file is parsed anew on each call.
        var server = JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataFolder, "game_server.json")));
        // Only the first entry of "accounts" is taken, its value being the uuid; with no accounts
        // the loop does nothing and null is returned.
        foreach (var account in server["accounts"].AsObject())
            return account.Value.ToString();
        return null;
    }

    // A published map: its record (as UpdateNewMap writes it) and its file in storage.
    internal static void Publish(GameRun game, string id, string user, string name, int plays, int threeStars, bool file = true)
    {
        // Every map gets good 4 and bad 1 and the same author name and flag; with 10 plays and 8
        // three-star clears, the hall test expects Rating "80%" and Like "4".
        var map = new MapData(id, user, name, "Ann", "flag3") { playcount = plays, threestar = threeStars, good = 4, bad = 1 };
        // The first call makes the "map" object if it is missing, so the second can index into it;
        // each Db call reads and rewrites the whole file.
        Db(game, db => db["map"] = db["map"] ?? new JsonObject());
        Db(game, db => db["map"][id] = JsonNode.Parse(JsonUtility.ToJson(map)));
        // With file false the record is published without a level file, for tests where the file
        // is already downloaded or absent.
        if (!file) return;
        Directory.CreateDirectory(Path.Combine(game.DataFolder, "storage", "map"));
        // File.Copy does not overwrite, so publishing the same id twice in one GameRun throws.
        File.Copy(Level, Path.Combine(game.DataFolder, "storage", "map", id));
    }

    /// <summary>
    /// Reads firebase_db.json, or starts an empty object when the file is missing; with no change
    /// it only reads, otherwise it applies the change and writes the whole object back. Each call
    /// parses the file again, so an object returned earlier does not see later writes.
    /// </summary>
    static JsonObject Db(GameRun game, Action<JsonObject> change = null)
    {
        string path = Path.Combine(game.DataFolder, "firebase_db.json");
        var db = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
        if (change == null) return db;
        change(db);
        File.WriteAllText(path, db.ToJsonString());
        return db;
    }


    /// <summary>
    /// The row path used by the hall, daily and random lists; My maps and Favorites put their rows
    /// under Spacer instead.
    /// </summary>
    const string Row = "Spacer_2/customLevelbutton(Clone)";
    /// <summary>
    /// Several commands in one string, one per line, as the later tests also pass their command
    /// lists.
    /// </summary>
    const string Hall = "send MainScene ChangeGameMode btn_MapEditor\nsend MainScene CustomMapLevelSelect GloryHall\nframes 100";

    [Fact]
    public void GloryHallListsTheMapsAndThePreviewDownloadsAndSharesOne()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        Publish(game, "-m2", "98", "Dunes", 3, 1);
        // A dailymax entry keyed by the current time lists only -m2, so the hall's Daily tab shows
        // Dunes while All shows Hills.
        Db(game, db => db["dailymax"] = new JsonObject { [DateTime.Now.ToString("yyyyMMddHHmmss")] = new JsonArray("-m2") });
        string output = game.Run("frames 400", Hall, "show " + Row + "/MapName", "show " + Row + "/Rating",
            "show " + Row + "/PlayTime", "show " + Row + "/Like", "click " + Row, "frames 5", "show Map(Clone)",
            "send LevelManager ShareMap", "show ShareURL",
            "send LevelManager DailyRanking btn_Daily", "frames 5", "show " + Row + "/MapName", "show btn_All",
            "send LevelManager DailyRanking btn_All", "frames 5", "show " + Row + "/MapName", "show btn_Daily");
        // Hills, with 10 plays against Dunes' 3, fills the first row of the All list.
        Assert.Equal("Hills", GameRun.Shown(output, Row + "/MapName", "UILabel.text", 0));
        Assert.Equal("80%", GameRun.Shown(output, Row + "/Rating", "UILabel.text", 0));
        Assert.Equal("10", GameRun.Shown(output, Row + "/PlayTime", "UILabel.text", 0));
        Assert.Equal("4", GameRun.Shown(output, Row + "/Like", "UILabel.text", 0));
        Assert.Contains("File downloaded.", output);
        // The search starts at the preview's show, so the Goal object counts only when it is
        // inside the loaded preview map.
        Assert.Contains("  - Goal(Clone)", output.Substring(output.IndexOf("Map(Clone) (active)")));
        // Downloading stores the map under Levels/CustomMap/<id>.xml, the place the next test
        // fills by hand.
        Assert.True(File.Exists(Path.Combine(game.DataFolder, "Levels", "CustomMap", "-m1.xml")));
        // %3D is the URL-encoded '=', so the link ends with the encoded query id=-m1 followed by
        // the app parameters.
        Assert.EndsWith("id%3D-m1&apn=YOUR_BUNDLE_ID&ibi=YOUR_BUNDLE_ID", GameRun.Shown(output, "PopupManager/ShareURL", "UILabel.text", 0));
        // the hall's Daily lists the day's maps, All those most played; each button switches the other's look
        Assert.Equal("Dunes", GameRun.Shown(output, Row + "/MapName", "UILabel.text", 1));
        // After Daily is pressed the All button shows the _False sprite, and after All is pressed
        // the Daily button does.
        Assert.Equal("CustomLevelListSelectBtn_False", GameRun.Shown(output, "btn_All", "UISprite.spriteName", 0));
        Assert.Equal("Hills", GameRun.Shown(output, Row + "/MapName", "UILabel.text", 2));
        Assert.Equal("CustomLevelListSelectBtn_False", GameRun.Shown(output, "btn_Daily", "UISprite.spriteName", 0));
    }

    [Fact]
    public void PreviewLoadsTheMapFileAlreadyDownloaded()
    {
        using var game = new GameRun();
        Started(game);
        // The record has no storage file; the same level is put where a download would leave it,
        // so the preview must use it without downloading.
        Publish(game, "-m1", "99", "Hills", 10, 8, file: false);
        Directory.CreateDirectory(Path.Combine(game.DataFolder, "Levels", "CustomMap"));
        File.Copy(Level, Path.Combine(game.DataFolder, "Levels", "CustomMap", "-m1.xml"));
        string output = game.Run("frames 400", Hall, "click " + Row, "frames 5", "show Map(Clone)");
        Assert.DoesNotContain("File downloaded.", output);
        Assert.Contains("  - Goal(Clone)", output);
    }

    [Fact]
    public void MyMapsAndRandomByDifficultyListTheirMaps()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        // Only -m2 carries the player's uuid, so My maps lists Mine alone and the count shows 1.
        Publish(game, "-m2", Uuid(game), "Mine", 2, 0);
        string output = game.Run("frames 400", "send MainScene ChangeGameMode btn_MapEditor", "send MainScene CustomMapLevelSelect MyMap",
            "frames 100", "show Spacer/customLevelbutton(Clone)/MapName", "show TitlePanel_Default/txt_ListEA");
        Assert.Equal("Mine", GameRun.Shown(output, "Spacer/customLevelbutton(Clone)/MapName", "UILabel.text", 0));
        Assert.Equal("(1/40)", GameRun.Shown(output, "TitlePanel_Default/txt_ListEA", "UILabel.text", 0));

        // A second run of the same GameRun, on the same data folder, seeded maps and saved data.
        output = game.Run("frames 400", "send MainScene CustomMapLevelSelect RandomLevel", "frames 100",
            "show " + Row + "/MapName", "send LevelManager SelectDifficulties btn_Hard", "frames 5", "show " + Row + "/MapName");
        Assert.Equal("Hills", GameRun.Shown(output, Row + "/MapName", "UILabel.text", 0));
        // The search starts at the last MapName show, the one after Hard is chosen, where Mine
        // heads the list instead of Hills.
        Assert.Equal("Mine", GameRun.Shown(output.Substring(output.LastIndexOf(Row + "/MapName (active)")), Row + "/MapName", "UILabel.text", 0));
        // Choosing Hard is kept in the prefs as SetDifficulty "2".
        Assert.Equal("2", game.Pref("SetDifficulty"));
    }

    [Fact]
    public void FavouriteIsAddedThenRemoved()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        // FavoriteMap on the preview writes -m1 as the first favourite under the player's user
        // record, checked before the second run removes it.
        game.Run("frames 400", Hall, "click " + Row, "frames 5", "send LevelManager FavoriteMap");
        Assert.Equal("-m1", (string)Db(game)["user"][Uuid(game)]["favorites"][0]["mapid"]);

        string output = game.Run("frames 400", "send MainScene CustomMapLevelSelect Favorites", "frames 100",
            "show Spacer/customLevelbutton(Clone)/MapName", "click Spacer/customLevelbutton(Clone)", "frames 5",
            "show PreviewButtons0", "send LevelManager FavoriteMap", "show PreviewButtons0");
        Assert.Equal("Hills", GameRun.Shown(output, "Spacer/customLevelbutton(Clone)/MapName", "UILabel.text", 0));
        Assert.Contains("UISprite.spriteName = CustomLevelLikeBtn_Active", output);
        // Cutting the output at the last fillAmount line makes EndsWith check the spriteName line
        // just before it, the Like sprite after the second FavoriteMap.
        Assert.EndsWith("UISprite.spriteName = CustomLevelLikeBtn_False", output.Substring(0, output.LastIndexOf("\n  UISprite.fillAmount")));
        // The removal leaves the favourites array in place but empty.
        Assert.Empty(Db(game)["user"][Uuid(game)]["favorites"].AsArray());
    }

    // The day's list under dailymap/<yyyyMMddHHmmss>; a new key resets the daily stars and rewards.
    [Fact]
    public void DailyListFillsAfterTheResetAndClearingADailyMapCounts()
    {
        using var game = new GameRun();
        PlayerData player = Started(game);
        // Three stars on an old map and an old reset time, so the start must reset them;
        // afterwards the stored time equals the key and -old has 0 stars, as checked below.
        player.SetDailyStar(3, "-old");
        player.SetDailyResetTimeString("20000101000000");
        game.Save(player);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        // Taken when seeding; this run reads the list under dailymap, not under dailymax as in the
        // hall test.
        string key = DateTime.Now.ToString("yyyyMMddHHmmss");
        Db(game, db => db["dailymap"] = new JsonObject { [key] = new JsonArray("-m1") });

        string daily = "send MainScene ChangeGameMode btn_MapEditor\nsend MainScene CustomMapLevelSelect DailyMap\nframes 100";
        // The two Star(Clone)_3 hits before the goal give 2 stars: playcount goes from 10 to 11,
        // twostar to 1 and the user's star total to 2.
        string output = game.Run("frames 400", daily, "show " + Row + "/MapName", "show Daily_RemainTime",
            "show Custom_DailyReward(Clone)/TotalStar", "click " + Row, "frames 5", "send LevelManager LoadLevel_CustomMap",
            "wait 5", "send GameEngine TogglePlay", "wait 1.2", "hit Player(Clone)_0 Star(Clone)_3", "frames 2",
            "hit Player(Clone)_0 Star(Clone)_3", "frames 2", "hit Player(Clone)_0 Goal(Clone)_2", "wait 2", "scene");
        Assert.Contains("ResetDaily!", output);
        Assert.Equal("Hills", GameRun.Shown(output, Row + "/MapName", "UILabel.text", 0));
        // Only a prefix is checked, so the seconds that pass before the show do not change the
        // result.
        Assert.StartsWith("08:5", GameRun.Shown(output, "LevelManager/Daily_RemainTime", "UILabel.text", 0));
        Assert.Equal("0/45", GameRun.Shown(output, "Custom_DailyReward(Clone)/TotalStar", "UILabel.text", 0));
        Assert.Contains("scene: GameScene", output);
        player = game.Player();
        Assert.Equal(key, player.GetDailyResetTimeString());
        Assert.Equal(0, player.GetDailyStar("-old"));
        Assert.Equal(2, player.GetDailyStar("-m1"));
        var map = Db(game)["map"]["-m1"];
        Assert.Equal(11, (int)map["playcount"]);
        Assert.Equal(1, (int)map["twostar"]);
        Assert.Equal(2, (int)Db(game)["user"][Uuid(game)]["star"]);

        // a later visit the same day: the reward panel with the day's stars; the 15-star reward is given once
        player = game.Seed(p => { for (int i = 0; i < 5; i++) p.SetDailyStar(3, "-d" + i); });
        output = game.Run("frames 400", daily, "show " + Row + "/MapName", "show Custom_DailyReward/TotalStar",
            "click Custom_DailyReward/Reward_1", "frames 5", "click DailyChallengeReward(Clone)/Confirm", "frames 5",
            "click Custom_DailyReward/Reward_1", "frames 5");
        Assert.DoesNotContain("ResetDaily!", output);
        Assert.Equal("Hills", GameRun.Shown(output, Row + "/MapName", "UILabel.text", 0));
        Assert.Equal("17/45", GameRun.Shown(output, "Custom_DailyReward/TotalStar", "UILabel.text", 0));
        Assert.Contains("inactive Reward_1", output);
        Assert.True(game.Player().CheckDailyMapReward(0));
        // The second click on Reward_1 after the claim adds nothing, so cash rises by 20 in all.
        Assert.Equal(player.GetCash() + 20, game.Player().GetCash());
    }

    [Fact]
    public void PlayingAMapSpendsStaminaUnlessItIsOwnAndTheClearCountsAndRates()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        Publish(game, "-m2", Uuid(game), "Mine", 2, 0);
        // Three Star(Clone)_3 hits and then the goal: a three-star clear, raising threestar from 8
        // to 9 and the user's star total to 3.
        string play = "click " + Row + "\nframes 5\nsend LevelManager LoadLevel_CustomMap\nwait 5\nsend GameEngine TogglePlay\nwait 1.2\n"
            + "hit Player(Clone)_0 Star(Clone)_3\nframes 2\nhit Player(Clone)_0 Star(Clone)_3\nframes 2\n"
            + "hit Player(Clone)_0 Star(Clone)_3\nframes 2\nhit Player(Clone)_0 Goal(Clone)_2\nwait 2";
        // Like raises good from 4 to 5 on the map record.
        string output = game.Run("frames 400", Hall, play, "show Popup_Rating", "send GameEngine Like");
        Assert.Contains("GameEngine/Popup_Rating (active)", output);
        var map = Db(game)["map"]["-m1"];
        Assert.Equal(11, (int)map["playcount"]);
        Assert.Equal(9, (int)map["threestar"]);
        Assert.Equal(5, (int)map["good"]);
        Assert.Equal(3, (int)Db(game)["user"][Uuid(game)]["star"]);
        // The test expects 4 stamina left after playing another user's map.
        Assert.Equal(4, game.Player().GetStamina());

        PlayerData player = game.Player();
        // Stamina is drained with UseStamina until 0 and saved; another user's map then sends the
        // player back to LevelSelect, while the own map -m2 still plays.
        while (player.GetStamina() > 0)
            player.UseStamina();
        game.Save(player);
        output = game.Run("frames 400", Hall, "click " + Row, "frames 5", "send LevelManager LoadLevel_CustomMap", "wait 2", "scene");
        Assert.Contains("scene: LevelSelect", output);
        // My maps puts its rows under Spacer, so the play commands get that path instead of Row.
        output = game.Run("frames 400", "send MainScene ChangeGameMode btn_MapEditor", "send MainScene CustomMapLevelSelect MyMap",
            "frames 100", play.Replace(Row, "Spacer/customLevelbutton(Clone)"), "scene");
        Assert.Contains("scene: GameScene", output);
        Assert.Equal(1, (int)Db(game)["map"]["-m2"]["threestar"]);
        Assert.Equal(0, game.Player().GetStamina());
    }

    [Fact]
    public void InfiniteStaminaPlaysAnotherUsersMapWithNoStaminaLeft()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        // The seed drains stamina, then buys the permanent infinite-energy item; the run must
        // still reach GameScene with 0 stamina.
        game.Seed(p => { while (p.GetStamina() > 0) p.UseStamina(); p.SetStaminaUpdateTime(); p.SIPurchaseSpcItem("stellarfox_item_infinity_energy_permanent"); });
        string output = game.Run("frames 400", Hall, "click " + Row, "frames 5", "send LevelManager LoadLevel_CustomMap", "wait 2", "scene");
        Assert.Contains("scene: GameScene", output);
    }

    [Fact]
    public void ShareLinkOpensTheMapAndSharingItGivesItsId()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8);
        // The link carries the map id as id=-m1; four seconds later the map is loaded in
        // GameScene, and its name label and share link are checked.
        string output = game.Run("frames 400", "link https://links.example/map?id=-m1", "wait 4", "scene",
            "show CustomMapName", "send GameEngine MapShare", "show ShareURL");
        Assert.Contains("scene: GameScene", output);
        Assert.Equal("Hills", GameRun.Shown(output, "GameEngine/CustomMapName", "UILabel.text", 0));
        Assert.Contains("id%3D-m1&", GameRun.Shown(output, "PopupManager/ShareURL", "UILabel.text", 0));
    }

    // A link opened while the game starts, to a map whose level file is not in storage: the start goes on.
    [Fact]
    public void ShareLinkToAMapWithoutItsFileLetsTheStartGoOn()
    {
        using var game = new GameRun();
        Started(game);
        Publish(game, "-m1", "99", "Hills", 10, 8, file: false);
        // The link arrives 5 frames in, before the 400-frame start is over; with no level file in
        // storage, the start must still end in Main.
        string output = game.Run("frames 5", "link https://links.example/map?id=-m1", "frames 400", "scene");
        Assert.Contains("scene: Main", output);
    }
}
