// Level select, the loading card, and playing a level (GameScene), run through the host; the
// progress rules (PlayerData) and the stroke smoothing (NMath_CR) in process.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test but the last two starts the host on its own folder; the last two run PlayerData and
/// NMath_CR in this process.
/// </summary>
public class PlayTests
{
    // Main, then chapter 1's card: LevelSelect with its level buttons (copies of one prefab, by index).
    static readonly string[] ToLevelSelect = { "frames 400", "send MainScene OnClickChapter Chapter_1", "frames 60" };

    /// <summary>
    /// Level numbers count from 1 and clone indices from 0: Button(10) gives the quoted path
    /// UI_Camera/levelbutton(Clone)#9/LevelButton, the button of 1-10.
    /// </summary>
    static string Button(int level)
    {
        return "\"UI_Camera/levelbutton(Clone)#" + (level - 1) + "/LevelButton\"";
    }

    // Level 1-10 (fox, stars, goal, a spike, a black star; 3 strokes of white ink) ready to draw.
    static readonly string[] ToLevel10 = ToLevelSelect.Concat(new[] {
        "click " + Button(10), "frames 90", "send GameEngine FadeoutTitle LoadingPanel", "frames 10",
        "send GameEngine RemoveLoadingFrame LoadingPanel", "frames 2" }).ToArray();

    // Levels 1-1 to 1-9 cleared with 2 stars: 1-10 is the newest open level.
    static void NineCleared(PlayerData player)
    {
        for (int l = 0; l < 9; l++)
            player.SetLevelClear(0, l, 2, 0);
    }

    /// <summary>
    /// The n-th line (from 0) that starts with obj and " (", minus the name and trimmed:
    /// "Result_Clear (active)" gives "(active)". Trim also drops a "\r" at the line end, and having
    /// fewer than n + 1 matching lines throws.
    /// </summary>
    static string Activity(string output, string obj, int n = 0)
    {
        string[] lines = output.Split('\n').Where(l => l.StartsWith(obj + " (")).ToArray();
        return lines[n].Substring(obj.Length).Trim();
    }

    [Fact]
    public void LevelSelectShowsStarsAndLocksAndPlaysTheStory()
    {
        using var game = new GameRun();
        // A short first host run on the empty folder comes before Seed, so Seed loads and changes
        // what that run saved rather than a new player.
        game.Run("frames 10");
        game.Seed(NineCleared);
        string output = game.Run(ToLevelSelect.Concat(new[] {
            "show LevelManager/chapterRating", "show LevelManager/totalRating",
            "show \"UI_Camera/levelbutton(Clone)#8/Star2\"", "show \"UI_Camera/levelbutton(Clone)#8/Star3\"",
            "show \"UI_Camera/levelbutton(Clone)#10/img_Lock\"",
            "click " + Button(11), "frames 40", "scene", "send LevelManager StoryScene", "frames 40", "scene" }).ToArray());

        // Nine levels at 2 stars give 18 of chapter 1's 54, and the total is also 18, as no other
        // chapter has stars. Member "text" matches through the "." + member case of Shown, as in
        // "UILabel.text".
        Assert.Equal("18/54", GameRun.Shown(output, "LevelManager/chapterRating", "text", 0));
        Assert.Equal("18", GameRun.Shown(output, "LevelManager/totalRating", "text", 0));
        // #8 is 1-9, cleared with 2 stars, so Star2 is lit and Star3 gray. The printed path has no
        // "#8", so Shown is given the path without it, with index 0 for the first show.
        Assert.Equal("Img_Star", GameRun.Shown(output, "UI_Camera/levelbutton(Clone)/Star2", "spriteName", 0));
        Assert.Equal("Img_Star_Gray", GameRun.Shown(output, "UI_Camera/levelbutton(Clone)/Star3", "spriteName", 0));
        // #10 is 1-11, one past 1-10, the newest open level.
        Assert.Equal("(active)", Activity(output, "UI_Camera/levelbutton(Clone)/img_Lock"));
        // the locked 1-11 does nothing; chapter 1's story is the prologue
        Assert.Matches("scene: LevelSelect\\s+scene: Prologue", output);
    }

    [Fact]
    public void LevelSelectWithoutStaminaShowsThePopupAndGoesBackToMain()
    {
        using var game = new GameRun();
        game.Run("frames 10");
        // Five uses of stamina, then SetStaminaUpdateTime; the 0 read at the end shows that the
        // five uses emptied it.
        game.Seed(p =>
        {
            NineCleared(p);
            for (int i = 0; i < 5; i++) p.UseStamina();
            p.SetStaminaUpdateTime();
        });
        string output = game.Run(ToLevelSelect.Concat(new[] {
            "click " + Button(10), "frames 40", "scene", "show \"UI_Camera/LackStamina(Clone)\"",
            "send LevelManager Back", "frames 40", "scene" }).ToArray());

        // The popup's active line follows the LevelSelect scene line with only whitespace between
        // them.
        Assert.Matches("scene: LevelSelect\\s+UI_Camera/LackStamina\\(Clone\\) \\(active\\)", output);
        // Back from the popup leads to Main.
        Assert.Contains("scene: Main", output);
        Assert.Equal(0, game.Player().GetStamina());
    }

    [Fact]
    public void LoadingShowsTheStageCardThenTheGameScene()
    {
        using var game = new GameRun();
        game.Run("frames 10");
        game.Seed(NineCleared);
        // 1-9 is cleared and open; 35 frames in, Loading shows the card, and after 60 more frames
        // the scene is GameScene.
        string output = game.Run(ToLevelSelect.Concat(new[] {
            "click " + Button(9), "frames 35", "scene", "show Loading/stageNum", "show Loading/title",
            "show Loading/txt_Difficulties", "show Loading/stars1", "frames 60", "scene" }).ToArray());

        Assert.Contains("scene: Loading", output);
        Assert.Equal("1 - 9", GameRun.Shown(output, "Loading/stageNum", "text", 0));
        Assert.Equal("T1_R9", GameRun.Shown(output, "Loading/title", "text", 0));       // text table 1, row 9
        // Only the start is checked, since the label has more after T0_R7.
        Assert.StartsWith("T0_R7", GameRun.Shown(output, "Loading/txt_Difficulties", "text", 0));
        Assert.Equal("Img_Star", GameRun.Shown(output, "Loading/stars1", "spriteName", 0));
        Assert.Contains("scene: GameScene", output);
        // Loads the saved player in this process before the pref is read; Pref on its own only
        // sets GAME_DATA.
        game.Player();
        // "9" matches the stage number shown, "1 - 9", not its index 8.
        Assert.Equal("9", game.Pref("LatestPlayStage"));
    }

    [Fact]
    public void PlayingALevelToTheGoalClearsItWithItsStars()
    {
        using var game = new GameRun();
        game.Run("frames 10");
        game.Seed(NineCleared);
        // The down, drag and up make one stroke; then play starts, and after 1.2 s the hits stand
        // in for the fox touching the named objects: the same star twice, then the goal.
        string output = game.Run(ToLevel10.Concat(new[] {
            "mouse 300 300 down", "mouse 450 300 drag", "mouse 600 300 up", "show GameEngine/buttons0/Text",
            "send GameEngine TogglePlay", "wait 1.2",
            "hit Player(Clone)_0 Star(Clone)_3", "frames 2", "hit Player(Clone)_0 Star(Clone)_3", "frames 2",
            "hit Player(Clone)_0 Goal(Clone)_2", "wait 4",
            "show Result_Clear", "show Result_Fail",
            "show GameEngine/resultStarUI_2", "show GameEngine/resultStarUI_3" }).ToArray());

        Assert.Equal("2", GameRun.Shown(output, "GameEngine/buttons0/Text", "text", 0));      // one of 3 strokes spent
        Assert.Equal("(active)", Activity(output, "Result_Clear"));
        Assert.Equal("(inactive)", Activity(output, "Result_Fail"));
        // The result shows 2 stars, the second lit and the third gray.
        Assert.Equal("Img_Star", GameRun.Shown(output, "GameEngine/resultStarUI_2", "spriteName", 0));
        Assert.Equal("Img_Star_Gray", GameRun.Shown(output, "GameEngine/resultStarUI_3", "spriteName", 0));
        PlayerData player = game.Player();
        // Index 9 is 1-10, now rated 2; index 10, which is 1-11, opens.
        Assert.Equal(2, player.GetLevelRating(0, 9, 0));
        Assert.True(player.GetLevelAvailability(0, 10, 0));
        // The clear costs one stamina, while the failures in the next test cost none.
        Assert.Equal(Data.staminaMax - 1, player.GetStamina());
    }

    [Fact]
    public void TheLevelFileIsLaidOutAndSpikesOrABlackStarKillTheFox()
    {
        using var game = new GameRun();
        game.Run("frames 10");
        game.Seed(NineCleared);
        // Both runs go to 1-10 on the same folder: the first shows the laid-out objects and dies
        // on the spikes, the second dies on the black star inside DeathStar(Clone)_69.
        string spikes = game.Run(ToLevel10.Concat(new[] {
            "show Player(Clone)_0", "show Goal(Clone)_2", "show Spikes(Clone)_5", "show \"DeathStar(Clone)_69\"",
            "send GameEngine TogglePlay", "wait 1.2", "hit Player(Clone)_0 Spikes(Clone)_5", "wait 1",
            "show Result_Fail", "show Result_Clear" }).ToArray());
        string blackStar = game.Run(ToLevel10.Concat(new[] {
            "send GameEngine TogglePlay", "wait 1.2", "hit Player(Clone)_0 \"DeathStar(Clone)_69/BlackStar_69\"", "wait 1",
            "show Result_Fail" }).ToArray());

        // cell (x, y) of the file is at (x - 4, 2 - y)
        Assert.Equal("(1, -15, 0)", GameRun.Shown(spikes, "Player(Clone)_0", "position", 0));
        // By the rule above, Player at (1, -15) is file cell (5, 17), the goal is cell (17, 17),
        // the spikes cell (13, 17), and DeathStar at (6, -13) is cell (10, 15).
        Assert.Equal("(13, -15, 0)", GameRun.Shown(spikes, "Goal(Clone)_2", "position", 0));
        Assert.Equal("(9, -15, 0)", GameRun.Shown(spikes, "Spikes(Clone)_5", "position", 0));
        Assert.Equal("(6, -13, 0)", GameRun.Shown(spikes, "DeathStar(Clone)_69", "position", 0));
        Assert.Equal("(active)", Activity(spikes, "Result_Fail"));
        Assert.Equal("(inactive)", Activity(spikes, "Result_Clear"));
        Assert.Equal("(active)", Activity(blackStar, "Result_Fail"));
        PlayerData player = game.Player();
        // After two failures 1-10 stays unrated, 1-11 stays closed and stamina is still
        // Data.staminaMax.
        Assert.Equal(0, player.GetLevelRating(0, 9, 0));
        Assert.False(player.GetLevelAvailability(0, 10, 0));
        Assert.Equal(Data.staminaMax, player.GetStamina());
    }

    [Fact]
    public void InkIsSpentPerStrokeRefusedPastTheLevelsAmountAndRefundedByTheEraser()
    {
        using var game = new GameRun();
        game.Run("frames 10");
        game.Seed(NineCleared);
        // Three strokes spend the level's 3: the first is dragged and the other two are a bare
        // down and up. Ink objects are numbered from 0, so the third is BlackInk(Clone)_2. The
        // stroke from 700 to 900 is the fourth, and once the eraser is toggled, a tap at (450,
        // 300) lies on the first stroke.
        string output = game.Run(ToLevel10.Concat(new[] {
            "mouse 300 300 down", "mouse 450 300 drag", "mouse 600 300 up",
            "mouse 300 500 down", "mouse 600 500 up", "mouse 300 100 down", "mouse 600 100 up",
            "show GameEngine/buttons0/Text", "show \"BlackInk(Clone)_2\"",
            "mouse 700 200 down", "mouse 900 200 up", "show GameEngine/buttons0/Text", "show \"BlackInk(Clone)_3\"",
            "send GameEngine ToggleInk_temp ToggleGameEraser", "mouse 450 300 down", "mouse 450 300 up",
            "show GameEngine/buttons0/Text", "show \"BlackInk(Clone)_0\"" }).ToArray());

        Assert.Equal("0", GameRun.Shown(output, "GameEngine/buttons0/Text", "text", 0));
        Assert.Contains("BlackInk(Clone)_2 (active)", output);
        // Index 1 is the second show of the counter, after the refused stroke; "no object" is what
        // the host prints for a show of a name it can't find.
        Assert.Equal("0", GameRun.Shown(output, "GameEngine/buttons0/Text", "text", 1));      // a fourth stroke is refused
        Assert.Contains("no object BlackInk(Clone)_3", output);
        // Index 2 comes after the eraser: the first stroke, BlackInk(Clone)_0, is gone and one
        // stroke is back.
        Assert.Equal("1", GameRun.Shown(output, "GameEngine/buttons0/Text", "text", 2));      // the erased stroke comes back
        Assert.Contains("no object BlackInk(Clone)_0", output);
    }

    [Fact]
    public void SetLevelClearKeepsTheBestRatingAndOpensTheNextLevel()
    {
        // In process, with no host: two chapters of 3 levels each, the second added with 9 as its
        // second number.
        var player = new PlayerData();
        player.AddChapter(new[] { 3, 0 }, 0);
        player.AddChapter(new[] { 3, 9 }, 0);

        // Only a chapter's first level is open at the start.
        Assert.True(player.GetLevelAvailability(0, 0, 0));
        Assert.False(player.GetLevelAvailability(0, 1, 0));
        player.SetLevelClear(0, 0, 2, 0);
        Assert.True(player.GetLevelAvailability(0, 1, 0));
        player.SetLevelClear(0, 0, 1, 0);
        player.SetLevelClear(0, 1, 3, 0);
        // The clear with 1 star doesn't lower 1-1's 2, so chapter 0 then holds 2 + 3 = 5.
        Assert.Equal(2, player.GetLevelRating(0, 0, 0));
        Assert.Equal(5, player.GetChapterRating(0, 0));

        // the next chapter opens (MainScene.ChapterUI) once this one is all clear
        Assert.False(player.isChapterAllClear(0, 0));
        Assert.False(player.GetChapterAvailability(1, 0));
        // The third and last level, cleared with 1 star, makes chapter 0 all clear.
        player.SetLevelClear(0, 2, 1, 0);
        Assert.True(player.isChapterAllClear(0, 0));
        player.UnlockChapter(1, 0);
        Assert.True(player.GetChapterAvailability(1, 0));
        // 2 + 3 + 1 = 6 over chapter 0; chapter 1 holds nothing yet.
        Assert.Equal(6, player.GetTotalRating(0));

        // out of range: no record, false or 0, and nothing changes
        player.SetLevelClear(0, 3, 3, 0);
        // Level 3 lies past chapter 0's three levels (0 to 2), and chapter 2 was never added; the
        // total still reads 6 at the end.
        player.SetLevelClear(2, 0, 3, 0);
        Assert.False(player.GetLevelAvailability(0, 3, 0));
        // A negative chapter gives false rather than throwing.
        Assert.False(player.GetLevelAvailability(-1, 0, 0));
        Assert.False(player.isLevelClear(2, 0, 0));
        Assert.Equal(0, player.GetLevelRating(5, 0, 0));
        // The same chapter with 1 in place of the 0 that every other call passes holds no rating.
        Assert.Equal(0, player.GetChapterRating(0, 1));
        Assert.False(player.isChapterAllClear(1, 1));
        Assert.Equal(6, player.GetTotalRating(0));
    }

    [Fact]
    public void AStrokeGivesDotsAtMostATenthApartEndingAtTheEndPoint()
    {
        var curve = new NMath_CR();
        var rows = new System.Collections.Generic.List<Vector3>();
        // Feeds one point. Whenever Stack_DrawDots returns true, every row of Curve (x in column
        // 0, y in column 1) is appended to rows, so rows joins all returned batches. The calls
        // pass 0 for a stroke's first point, 2 for the middle ones and 1 for its last.
        void Take(Vector3 p, int kind)
        {
            if (curve.Stack_DrawDots(p, kind))
                for (int i = 0; i < curve.Curve.GetLength(0); i++)
                    rows.Add(new Vector3(curve.Curve[i, 0], curve.Curve[i, 1], 0));
        }
        Take(new Vector3(0, 0, 0), 0);
        Take(new Vector3(1, 0, 0), 2);
        Take(new Vector3(2, 1, 0), 2);
        // Only 0.005 past the point before, and the end below is only 0.004 past (3, 3): tiny
        // steps that must still come out right.
        Take(new Vector3(2.005f, 1, 0), 2);
        Take(new Vector3(3, 3, 0), 2);
        Take(new Vector3(3, 3.004f, 0), 1);

        // The first row is exactly the start and the last exactly the end point.
        Assert.Equal(new Vector3(0, 0, 0), rows[0]);
        Assert.Equal(new Vector3(3, 3.004f, 0), rows[rows.Count - 1]);
        // Each gap is at most 0.1, with 1e-5 for float rounding; since rows joins the batches,
        // this also checks the step from one batch's last row to the next one's first.
        for (int i = 1; i < rows.Count; i++)
            Assert.True(Vector3.Distance(rows[i - 1], rows[i]) <= 0.1f + 1e-5f, "gap at row " + i);

        // an end right after the start still gives a row (the point itself)
        Assert.False(curve.Stack_DrawDots(new Vector3(5, 5, 0), 0));
        // A new stroke at (5, 5): its first point alone gives no rows, and an end at the same
        // point gives a single row, the point itself, with x 5.
        Assert.True(curve.Stack_DrawDots(new Vector3(5, 5, 0), 1));
        Assert.Equal(1, curve.Curve.GetLength(0));
        Assert.Equal(5f, curve.Curve[0, 0]);
    }
}
