// Settings, cloud save and notifications, run through the host.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Xunit;

/// <summary>
/// Each test builds its own GameRun in a using declaration, so the host is disposed when the test
/// ends. Tests that need a particular player save a PlayerData with game.Save before the first Run
/// and read the results back with game.Player and game.Pref.
/// </summary>
public class SettingsTests
{
    // Boot a first run, skip the prologue to the lobby and open Settings.
    static readonly string[] OpenSettings = { "frames 400", "send PrologueManager Skip", "frames 200", "send PopupManager Settings", "frames 5" };

    /// <summary>
    /// P puts the popup's path under UI_Camera in front of a child name and wraps the whole path in
    /// double quotes. For example, P("UserName") gives
    /// "\"UI_Camera/SettingPopup(Clone)/UserName\"", and the path is quoted like that inside every
    /// command that uses it.
    /// </summary>
    static string P(string child) { return "\"UI_Camera/SettingPopup(Clone)/" + child + "\""; }

    /// <summary>
    /// Cmds joins the command arrays in the order given into one array, so OpenSettings can be
    /// followed by a test's own steps. With no parts it returns an empty array.
    /// </summary>
    static string[] Cmds(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

    /// <summary>
    /// NewPlayer makes a PlayerData that carries only the given ID. The tests pass "device-a" and
    /// then change cash, chapters or stamina before saving it.
    /// </summary>
    static PlayerData NewPlayer(string id)
    {
        var p = new PlayerData();
        p.SetID(id);
        return p;
    }

    [Fact]
    public void ProfileShowsThePlayerAndTakesANameAndACountry()
    {
        // The first Run boots the game so that two maps can be published through
        // CustomTests.Publish. The second Run then expects the created-map count to be 2.
        using var game = new GameRun();
        game.Run("frames 400");
        CustomTests.Publish(game, "-m1", CustomTests.Uuid(game), "Mine", 0, 0, file: false);
        CustomTests.Publish(game, "-m2", CustomTests.Uuid(game), "Mine 2", 0, 0, file: false);
        // The name is submitted twice, first empty, which must raise the notice popup, and then
        // after set_value Foxy. After that the kr entry of the country menu is picked.
        string output = game.Run(Cmds(OpenSettings, new[] {
            "wait 2", "click " + P("Setting_btn_Profile"), "show " + P("totalPlayTime"), "show " + P("totalCreateMaps"),
            "click " + P("Setting_btn_SetUserName"), "send " + P("UserName") + " Submit", "frames 2", "show UI_Camera/NoticePopup(Clone)/txt_Description",
            "send " + P("UserName") + " set_value Foxy", "send " + P("UserName") + " Submit", "show " + P("Setting_txt_ProfileID"),
            "click " + P("ChangeCountry"), "click " + P("SettingMenu6/kr"), "show " + P("CountryFlag") }));

        // Play time is shown as hours, minutes and seconds, and after this short run only the
        // seconds may differ from zero.
        Assert.Matches(@"^00h:00m:\d\ds$", GameRun.Shown(output, "totalPlayTime", "UILabel.text"));
        Assert.Equal("2", GameRun.Shown(output, "totalCreateMaps", "UILabel.text"));
        Assert.Equal("T19_R111", GameRun.Shown(output, "txt_Description", "UILabel.text"));   // an empty name: the notice
        Assert.Equal("Foxy", GameRun.Shown(output, "Setting_txt_ProfileID", "UILabel.text"));
        Assert.Equal("kr", GameRun.Shown(output, "CountryFlag", "UISprite.spriteName"));
        // The name and the country must also reach firebase_db.json in the data folder. They are
        // matched as raw fragments with no spaces, so key order does not matter but the spacing
        // and the key names do.
        string db = File.ReadAllText(Path.Combine(game.DataFolder, "firebase_db.json"));
        Assert.Contains("\"username\":\"Foxy\"", db);
        Assert.Contains("\"country\":\"kr\"", db);
    }

    [Fact]
    public void OptionsAreSavedAndALanguageReloadsTheScreen()
    {
        // OpenSettings.Skip(3) drops the boot and prologue steps, which the custom prefix already
        // ran after its trip to Chapter_1 and back. Only the Settings call and its five frames are
        // left.
        using var game = new GameRun();
        // after a trip to a level list and back, music off stops the lobby music that plays
        string output = game.Run(Cmds(new[] { "frames 400", "send PrologueManager Skip", "frames 200",
            "send MainScene OnClickChapter Chapter_1", "frames 60", "send LevelManager Back", "frames 100" }, OpenSettings.Skip(3).ToArray(), new[] {
            "click " + P("Setting_btn_Setting"), "click " + P("Setting_btn_BGM"), "show MainSound", "click " + P("Setting_btn_SFX"),
            "click " + P("Setting_btn_Record"), "click " + P("Setting_btn_Push"), "click " + P("Resolution_Low"),
            "show " + P("Setting_txt_Language"), "click " + P("Setting_btn_Language"), "click " + P("Setting_btn_Languages2"),
            "wait 1", "scene", "show " + P("Setting_txt_Language"), "show " + P("LanguageCountryFlag") }));

        // After one click each, BGM and SFX read False, Recording True, Notification False, and
        // Resolution 2 after Resolution_Low. The pref names are read through game.Pref in the same
        // order as the expected values.
        Assert.Equal(new[] { "False", "False", "True", "False", "2" },
            new[] { "BGM", "SFX", "Recording", "Notification", "Resolution" }.Select(game.Pref));
        // The disabled AudioSource on MainSound shows that turning BGM off stops the lobby music
        // at once, not only on the next start.
        Assert.Equal("False", GameRun.Shown(output, "MainSound", "AudioSource.enabled"));
        // Picking Setting_btn_Languages2 stores Language as 3.
        Assert.Equal("3", game.Pref("Language"));
        // The output is cut at the first "scene: Main" report. The label shown before the cut is
        // the old English one, and the one after it comes from the reloaded scene.
        int reload = output.IndexOf("scene: Main");
        Assert.Equal("English", GameRun.Shown(output.Substring(0, reload), "Setting_txt_Language", "UILabel.text"));
        // the scene is loaded again with the new texts, and the options page open again
        Assert.Equal("français", GameRun.Shown(output.Substring(reload), "Setting_txt_Language", "UILabel.text"));
        Assert.Equal("fr", GameRun.Shown(output, "LanguageCountryFlag", "UISprite.spriteName"));
    }

    [Fact]
    public void SharingAndLikingGiveThirtyGemsOnceEach()
    {
        // The share is sent through both btn_ShareEtc and btn_ShareTwitter, and Facebook is
        // pressed twice. The cash must end at 60, that is 30 for sharing plus 30 for liking, so
        // the repeated share and like add nothing.
        using var game = new GameRun();
        string output = game.Run(Cmds(OpenSettings, new[] {
            "click " + P("Setting_btn_Share"), "click " + P("btn_ShareEtc"), "wait 3", "click " + P("btn_ShareTwitter"), "wait 3",
            "click " + P("Setting_btn_Facebook"), "wait 2", "click " + P("Setting_btn_Facebook"), "wait 2",
            "show " + P("ShareReward"), "show " + P("LikeFacebook"), "click " + P("Setting_btn_Contact") }));

        // Each share route, the Facebook page and the contact button leave a line in the output
        // that names the channel or the URL that was opened.
        Assert.Contains("Share: media: ", output);
        Assert.Contains("Share: twitter: ", output);
        Assert.Contains("Application.OpenURL: https://www.facebook.com/", output);
        Assert.Contains("Application.OpenURL: mailto:", output);
        PlayerData player = game.Player();
        Assert.Equal(60, player.GetCash());
        Assert.True(player.CheckShared() && player.CheckLiked());
        // Once the rewards are claimed, both reward badges are reported inactive.
        Assert.Contains("SettingPopup(Clone)/ShareReward (inactive)", output);
        Assert.Contains("SettingPopup(Clone)/LikeFacebook (inactive)", output);
    }

    [Fact]
    public void StoryAndCreditsReplaysComeBackToSettings()
    {
        using var game = new GameRun();
        var player = NewPlayer("device-a");
        // AddChapter and a cleared level 0-0 are saved before the run, so that TouchStart leaves
        // the lobby in Main and the Settings popup can then open there.
        player.AddChapter(new[] { 18, 0 }, 0);
        player.SetLevelClear(0, 0, 3, 0);   // past the tutorial: the lobby's tap stays in Main
        game.Save(player);

        // The Prologue button opens the story list, and ViewStory 2 is then sent straight to
        // PopupManager. Each replay leaves Main and is ended with Escape.
        string output = game.Run("frames 400", "send PrologueManager Skip", "frames 200", "send MainScene TouchStart", "wait 2",
            "send PopupManager Settings", "frames 5", "click " + P("Setting_btn_Setting"), "click " + P("Setting_btn_Prologue"),
            "send PopupManager ViewStory 2", "wait 1", "scene", "wait 3", "key Escape", "wait 2", "scene",
            "show " + P("SettingMenu2"), "show " + P("StoryChapters"),
            "click " + P("Setting_btn_Credit"), "wait 1", "scene", "key Escape", "wait 2", "scene", "show " + P("SettingMenu2"));

        // Only lines that start with "scene: " are kept, so exactly these four scene reports must
        // appear, in this order.
        Assert.Equal(new[] { "StoryScene", "Main", "Credit", "Main" },
            output.Split('\n').Where(l => l.StartsWith("scene: ")).Select(l => l.Substring(7).Trim()));
        // Replaying story 2 records ChapterStory_2 as 1.
        Assert.Equal("1", game.Pref("ChapterStory_2"));
        Assert.Contains("SettingPopup(Clone)/StoryChapters (active)", output);
        // Splitting on the active SettingMenu2 report and subtracting one counts its occurrences.
        // The options page must be reported open after each of the two returns.
        Assert.Equal(2, output.Split("SettingPopup(Clone)/SettingMenu2 (active)").Length - 1);
    }

    // The saved player goes to the server at start, the newer copy wins.
    [Fact]
    public void TheNewerOfTheSavedAndTheServerCopyWinsAtStart()
    {
        // The saved 500-cash player is uploaded on the first start because the server has no copy
        // yet.
        using var game = new GameRun();
        var player = NewPlayer("device-a");
        player.AddCash(500);
        game.Save(player);
        string output = game.Run("frames 300");
        Assert.Contains("send Set User Data", output);   // nothing on the server yet: uploaded

        // PlayerPrefs.json is copied aside before the extra 300 cash is saved. Restoring that copy
        // later makes the local player older than the one just uploaded.
        string prefs = Path.Combine(game.DataFolder, "PlayerPrefs.json"), older = prefs + ".old";
        File.Copy(prefs, older);
        player = game.Player();
        player.AddCash(300);
        game.Save(player);
        game.Run("frames 300");                           // newer here: uploaded
        File.Copy(older, prefs, true);
        // The restored prefs hold the old 500 cash before the next start.
        Assert.Equal(500, game.Player().GetCash());

        game.Run("frames 300");                           // newer on the server: it comes back
        // The server copy wins, so 500 + 300 = 800 comes back into the local prefs.
        Assert.Equal(800, game.Player().GetCash());
    }

    // Cloud save and Settings' Google login: a second device signing in to the same Google account gets its player.
    [Fact]
    public void ASecondDeviceLinkingTheGoogleAccountGetsItsPlayerBack()
    {
        using var game = new GameRun();
        Directory.CreateDirectory(game.DataFolder);
        // social.json is written before the first run and names the Google account g-fox, together
        // with a declines value of 1.
        File.WriteAllText(Path.Combine(game.DataFolder, "social.json"), "{\"id\":\"g-fox\",\"declines\":1}");
        var player = NewPlayer("device-a");
        player.AddCash(500);
        game.Save(player);
        // The same link command is used on both devices.
        string link = "click " + P("Setting_btn_Google");
        string output = game.Run(Cmds(OpenSettings, new[] { "click " + P("Setting_btn_Setting"), link, "wait 1" }));
        Assert.Contains("google play service login failed", output);   // dismissed at start: the button is on
        Assert.Contains("Change Login to (g-fox)", output);             // a new Google account takes this player

        // the second device: no prefs, another device id; the same server and Google account
        File.Delete(Path.Combine(game.DataFolder, "PlayerPrefs.json"));
        // With the prefs and the device id deleted, the second run starts as a new device.
        // firebase_db.json and social.json stay in the data folder.
        File.Delete(Path.Combine(game.DataFolder, "device_id"));
        // Resolution_Low is clicked before linking so that the reset after the account change
        // shows in the Resolution pref.
        output = game.Run(Cmds(OpenSettings, new[] { "click " + P("Setting_btn_Setting"), "click " + P("Resolution_Low"), link, "wait 1",
            "click UI_Camera/LinkAccountPopup(Clone)/LinkAccount_btn_Yes", "wait 2", "scene" }));
        // After Yes in the link popup, the server's player replaces the local one. Its 500 cash
        // and UUID 1 come back, and the output ends in Main.
        Assert.Contains("receive Change Player Data", output);
        player = game.Player();
        Assert.Equal(500, player.GetCash());
        Assert.Equal(1, player.GetUUID());
        Assert.Equal("1", game.Pref("Resolution"));   // Global.DataReset: low quality forgotten
        Assert.EndsWith("scene: Main", output.TrimEnd());
    }

    // Leaving the game sets the stamina and reminder notifications, coming back cancels them;
    // with push off, none.
    [Fact]
    public void LeavingSetsNotificationsAndComingBackCancelsThem()
    {
        using var game = new GameRun();
        var player = NewPlayer("device-a");
        // Two stamina uses plus a fresh update time make the stamina notification due in about 20
        // minutes, as the pattern below allows for.
        player.UseStamina();
        player.UseStamina();
        player.SetStaminaUpdateTime();
        game.Save(player);
        // The run pauses, resumes, turns push off and pauses again. Each "scene" command splits
        // the output, so each step can be checked on its own.
        string output = game.Run(Cmds(OpenSettings, new[] { "pause true", "scene", "pause false", "scene",
            "click " + P("Setting_btn_Setting"), "click " + P("Setting_btn_Push"), "pause true", "scene" }));

        // Counting from the end, parts[^4] ends with the first pause, parts[^3] holds the resume,
        // and parts[^2] holds the push-off clicks and the second pause. Any earlier text stays in
        // lower parts.
        string[] parts = output.Split("scene: ");
        // The first pause sets four notifications, and three of them are matched by delay and text
        // key below.
        Assert.Equal(4, parts[^4].Split("\n").Count(l => l.StartsWith("Notification ")));
        Assert.Matches(@"Notification \d+ in 0\.00:(19|20):\d\d: T0_R38", parts[^4]);   // two short: full in 20 min
        Assert.Contains("in 3.00:00:00: T0_R100", parts[^4]);
        Assert.Contains("in 7.00:00:00: T0_R101", parts[^4]);
        Assert.Contains("Notifications cancelled", parts[^3]);
        Assert.DoesNotContain("Notification ", parts[^2]);
        // Turning push off is also saved as the Notification pref.
        Assert.Equal("False", game.Pref("Notification"));
    }
}
