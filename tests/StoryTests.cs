// Tutorials, stories and credits, and replay and share, run through the host.
using Xunit;

/// <summary>
/// Each test uses a new GameRun, and GameRun.Then appends its steps to ToMain or ToTutorial. In the
/// buttons5 checks, index 0 of GameRun.Show gives the dimmed state from the first show, and the
/// call without an index gives the enabled state.
/// </summary>
public class StoryTests
{
    // A first run: the prologue skipped, then Main.
    static readonly string[] ToMain = { "frames 400", "send PrologueManager Skip", "wait 4" };

    // The first tap in Main goes to tutorial 1-1; tapping the title starts its tutorial.
    static readonly string[] ToTutorial = { "frames 400", "send PrologueManager Skip", "wait 4",
        "send MainScene TouchStart", "wait 6", "scene", "send GameEngine FadeoutTitle LoadingPanel", "frames 30" };

    [Fact]
    public void FirstTapPlaysTutorial11AndItsPanelOpensTheButtonsStepByStep()
    {
        using var game = new GameRun();
        // The tutorial popup is closed, and then three NextTutorial steps are sent to the 1-1
        // tutorial before the second round of show commands.
        string output = game.Run(GameRun.Then(ToTutorial,
            "show PopupTutorial", "show buttons5", "click PopupTutorial/btn_Close", "frames 30",
            "send Tutorial_1-1(Clone) NextTutorial", "send Tutorial_1-1(Clone) NextTutorial",
            "send Tutorial_1-1(Clone) NextTutorial", "frames 2",
            "show Tutorial_1-1(Clone)/Tutorial_text0", "show Tutorial_1-1(Clone)/Tutorials2", "show buttons5",
            "show PopupTutorial"));
        Assert.Contains("scene: GameScene", output);
        // No exception may appear anywhere in the run's output.
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("UI_Camera/PopupTutorial (active)", output);
        // the play buttons are dimmed until the panel's step 3 opens the ink button
        Assert.Contains("UIButton.defaultColor = (1, 1, 1, 0.25)\n  UIButton.enabled = False", GameRun.Show(output, "buttons5", 0));
        Assert.Contains("UIButton.defaultColor = (1, 1, 1, 1)\n  UIButton.enabled = True", GameRun.Show(output, "buttons5"));
        // The first text of tutorial 1-1 must carry the key T16_R1.
        Assert.Contains("UILabel.text = T16_R1", GameRun.Show(output, "Tutorial_1-1(Clone)/Tutorial_text0", 0));
        // After the three steps, Tutorials2 is inactive and PopupTutorial is hidden.
        Assert.Contains("Tutorial_1-1(Clone)/Tutorials2 (inactive)", output);
        Assert.Contains("UI_Camera/PopupTutorial (inactive)", output);
    }

    [Fact]
    public void HintTutorialShowsOnceAndItsFlagIsSaved()
    {
        using var game = new GameRun();
        // HintPopup is sent twice, with the hint tutorial closed in between.
        string output = game.Run(GameRun.Then(ToTutorial,
            "click PopupTutorial/btn_Close", "frames 30", "send GameEngine HintPopup", "frames 5",
            "show HintTutorial(Clone)", "show Tutorial_1-1(Clone)", "click HintTutorial(Clone)/btn_Close", "frames 30",
            "send GameEngine HintPopup", "frames 5", "show HintTutorial(Clone)"));
        Assert.DoesNotContain("Exception", output);
        // the first press ends the panel and shows the hint tutorial instead of the hint popup
        Assert.Contains("UI_Camera/HintTutorial(Clone) (active)", output);
        // The same first press marks the tutorial panel as ended.
        Assert.Contains("TutorialPanel.bTutorialEnd = True", output);
        // The flag is kept in prefs as the string True.
        Assert.Equal("True", game.Pref("HintTutorial"));
        // the second press does not open it again
        Assert.StartsWith("UI_Camera/HintTutorial(Clone) (inactive)", output.Substring(output.LastIndexOf("UI_Camera/HintTutorial(Clone)")));
    }

    [Fact]
    public void ObjectHelpPagesTurnAndClose()
    {
        using var game = new GameRun();
        // "Tutorial Spike" switches the help to the spike pages, NextButton turns one page, and
        // Escape closes the help.
        string output = game.Run(GameRun.Then(ToTutorial,
            "click PopupTutorial/btn_Close", "frames 30", "send GameEngine OpenObjectTutorial", "frames 20",
            "show ObjectTutorial/TutorialText0", "send ObjectTutorial Tutorial Spike", "frames 2",
            "show ObjectTutorial/TutorialImage0", "show ObjectTutorial/nextButton_Right", "show ObjectTutorial/nextButton_Left",
            "send ObjectTutorial NextButton", "frames 2", "show ObjectTutorial/TutorialImage1", "show ObjectTutorial/nextButton_Right",
            "key Escape", "frames 30", "show ObjectTutorial"));
        Assert.DoesNotContain("Exception", output);
        // opens on the white ink's page
        Assert.Contains("UILabel.text = T19_R109", GameRun.Show(output, "ObjectTutorial/TutorialText0", 0));
        // the spike has two pages: the arrow to the right, then the one to the left
        Assert.Contains("UISprite.spriteName = Tuto_Thorn1", GameRun.Show(output, "ObjectTutorial/TutorialImage0", 0));
        // The arrow checks search the whole output. The right arrow is active and the left one
        // inactive on the first spike page, and the right arrow goes inactive once the last page
        // is reached.
        Assert.Contains("ObjectTutorial/nextButton_Right (active)", output);
        Assert.Contains("ObjectTutorial/nextButton_Left (inactive)", output);
        Assert.Contains("UISprite.spriteName = Tuto_Thorn2", GameRun.Show(output, "ObjectTutorial/TutorialImage1", 0));
        Assert.Contains("ObjectTutorial/nextButton_Right (inactive)", output);
        // the back key closes the help
        Assert.Contains("ObjectTutorial (inactive)", output);
    }

    [Fact]
    public void Tutorial12DrawsItsStrokeToTheThirdPoint()
    {
        using var game = new GameRun();
        // 1-1, then Next: 1-2 opens with its scripted stroke; the fox fire stays at the stroke's last dot
        string output = game.Run("frames 400", "key Escape", "frames 120", "send MainScene TouchStart", "frames 200",
            "send GameEngine NextLevel nextButton", "wait 3", "show \"FoxFire(Clone)\"");
        // The position is compared as an exact two-decimal string, so any change to the scripted
        // stroke's points changes it.
        Assert.Equal("(23.65, -2.09, 0)", GameRun.Shown(output, "FoxFire(Clone)", "Transform.position"));
    }

    [Fact]
    public void ChallengeTutorialShowsOnceChapter1IsAllClear()
    {
        using var game = new GameRun();
        // The first run creates the save. Seed then calls SetLevelClear with first argument 0 for
        // levels 0 to 17, the all-clear of chapter 1 that the test name refers to.
        game.Run("frames 400");
        game.Seed(p => { for (int l = 0; l < 18; l++) p.SetLevelClear(0, l, 3, 0); });
        // An update notice pops up after TouchStart and is closed first. The challenge tutorial
        // then shows Tuto_1, then Tuto_2, and after the second Next it is gone.
        string output = game.Run("frames 400", "send MainScene TouchStart",
            "frames 2", "click UpdateNoticePopup(Clone)/CloseButton", "frames 5", "show ChallengeTutorial(Clone)/Tuto_1",
            "send ChallengeTutorial(Clone) Next", "frames 2", "show ChallengeTutorial(Clone)/Tuto_2",
            "send ChallengeTutorial(Clone) Next", "frames 2", "show ChallengeTutorial(Clone)");
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("ChallengeTutorial(Clone)/Tuto_1 (active)", output);
        Assert.Contains("ChallengeTutorial(Clone)/Tuto_2 (active)", output);
        // The last show finding no object means the tutorial was removed after its second page.
        Assert.Contains("no object ChallengeTutorial(Clone)", output);
        // Seeing the tutorial through saves the ChallengeTutorial pref, so it is not shown again.
        Assert.Equal("True", game.Pref("ChallengeTutorial"));
    }

    [Fact]
    public void StoryReplaysFromSettingsAndIsMarkedSeen()
    {
        using var game = new GameRun();
        game.Run("frames 400");
        // UnlockChapter(1, 0) lets Story2 play, and it is recorded as ChapterStory_1. Likewise
        // Story6 below is recorded as ChapterStory_5.
        game.Seed(p => p.UnlockChapter(1, 0));
        string output = game.Run(GameRun.Then(ToMain,
            "send PopupManager Settings", "frames 5", "click Setting_btn_Prologue", "frames 5",
            "click Story2", "wait 1", "scene", "show StoryScene/ChapterName", "wait 3", "show StoryScene/Dialogue",
            "send StoryScene Skip", "wait 2", "scene"));
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("scene: StoryScene", output);
        // chapter 2's title and its first line
        Assert.Contains("UILabel.text = T3_R6", GameRun.Show(output, "StoryScene/ChapterName", 0));
        Assert.Contains("UILabel.text = T15_R1", GameRun.Show(output, "StoryScene/Dialogue", 0));
        // The output must end with the Main report, so the skip returns to Main.
        Assert.EndsWith("scene: Main\n", output);
        Assert.Equal("1", game.Pref("ChapterStory_1"));
    }

    [Fact]
    public void EpilogueReplaysOnceChapter5IsAllClear()
    {
        using var game = new GameRun();
        game.Run("frames 400");
        // All 18 levels are cleared with first argument 4 to unlock the last story button, Story6.
        game.Seed(p => { for (int l = 0; l < 18; l++) p.SetLevelClear(4, l, 3, 0); });
        string output = game.Run(GameRun.Then(ToMain, "send PopupManager Settings", "frames 5", "click Setting_btn_Prologue",
            "frames 5", "click Story6", "wait 1", "scene", "show StoryScene/StoryInfo", "show StoryScene/Stories4",
            "show StoryScene/Dialogue", "key Escape", "wait 2", "scene"));
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("scene: StoryScene", output);
        // no chapter title; the last story shows at once, with its first line
        Assert.Contains("StoryScene/StoryInfo (inactive)", output);
        Assert.Contains("StoryScene/Stories4 (active)", output);
        // The epilogue opens straight on Stories4, and its dialogue starts at T15_R21.
        Assert.Contains("UILabel.text = T15_R21", GameRun.Show(output, "StoryScene/Dialogue", 0));
        Assert.EndsWith("scene: Main\n", output);
        Assert.Equal("1", game.Pref("ChapterStory_5"));
    }

    [Fact]
    public void LockedChapterStoryDoesNotPlay()
    {
        using var game = new GameRun();
        // Nothing is seeded here, so Story3 stays locked.
        string output = game.Run(GameRun.Then(ToMain,
            "send PopupManager Settings", "frames 5", "click Setting_btn_Prologue", "frames 5", "show Story3",
            "click Story3", "wait 1", "scene"));
        Assert.Contains("StoryChapter.Unlock = False", output);
        Assert.Contains("UISprite.spriteName = Btn_Area3_Locked", output);
        Assert.Contains("scene: Main", output);
        // Pressing the locked button writes no ChapterStory_2 pref, so game.Pref returns null for
        // it.
        Assert.Null(game.Pref("ChapterStory_2"));
    }

    [Fact]
    public void CreditsRollAndTheBackKeyReturnsToMain()
    {
        using var game = new GameRun();
        // The Credit scene is left with Escape, and its first credit line must show T9_R1.
        string output = game.Run(GameRun.Then(ToMain,
            "send PopupManager Settings", "frames 5", "click Setting_btn_Credit", "wait 1", "scene",
            "show CreditManager/Credits0", "key Escape", "wait 1", "scene"));
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("scene: Credit", output);
        Assert.Contains("UILabel.text = T9_R1", GameRun.Show(output, "CreditManager/Credits0", 0));
        Assert.EndsWith("scene: Main\n", output);
    }

    [Fact]
    public void RecordingToggleIsSavedAndARecordedRoundSharesItsThumbnail()
    {
        using var game = new GameRun();
        // Recording is switched on in Settings before the first tap, so the tutorial round is
        // recorded. TogglePlay starts the recording, and ShareScreenshot then shares it with the
        // caption checked below.
        string output = game.Run("frames 400", "send PrologueManager Skip", "wait 4", "send PopupManager Settings", "frames 5",
            "click Setting_btn_Record", "frames 2", "show Setting_btn_Record", "send MainScene TouchStart", "wait 6",
            "send GameEngine FadeoutTitle LoadingPanel", "frames 30", "send GameEngine TogglePlay", "wait 2",
            "send GameEngine ShareScreenshot", "frames 2");
        Assert.DoesNotContain("Exception", output);
        // The toggle's sprite changes to its on state at once.
        Assert.Contains("UISprite.spriteName = Btn_Setting_On", output);
        Assert.Equal("True", game.Pref("Recording"));
        Assert.Contains("Recording Started", output);
        Assert.Contains("Share: media: Share Your Solution!: #StellarFox", output);
    }

    [Fact]
    public void RecordingOffRecordsNothing()
    {
        using var game = new GameRun();
        // Recording is never switched on here, so the pref stays False and TogglePlay records
        // nothing.
        string output = game.Run(GameRun.Then(ToTutorial, "send GameEngine TogglePlay", "wait 2"));
        Assert.Equal("False", game.Pref("Recording"));
        Assert.DoesNotContain("Recording Started", output);
    }
}
