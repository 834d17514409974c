/*
 * Drives the map editor through GameRun scripts and also checks Level_EX directly. The shared
 * scripts build on each other: OpenEditor reaches the editor, PlayTest places a fox, a goal and
 * three stars and starts a play-test, and Clear adds ToGoal(3) to finish that play-test, while At
 * and Tap turn grid cells into pointer positions. Scripted facts read printed widget state with
 * GameRun.Shown and Activity, and they read the files left under DataFolder: WIP.xml, the JSON
 * database, the storage folder and clipboard.txt. The Level_EX facts call Init before any
 * addObject and check the ids, return codes and link bookkeeping of adding, moving, removing,
 * changing width and a write/read round trip.
 */
using System.IO;
using System.Linq;
using Assets.Scripts;
using Xunit;

public class EditorTests
{
    // From the lobby into the editor with a new map; its settings panel closed.
    static readonly string[] OpenEditor = { "frames 400", "key Escape", "frames 100", "send MainScene LoadEditor", "frames 200",
        "send EditorEngine ToggleSettings" };

    // The pointer over grid cell (x, y): world (x - 4, 2 - y), 72 pixels a unit, the camera at the origin.
    static string At(int x, int y)
    {
        float wx = x - 4, wy = 2 - y;
        // Each coordinate is pushed 0.2 unit further from zero, and a zero becomes +0.2. For cell
        // (3, 2), wx goes from -1 to -1.2 and wy from 0 to 0.2. That gives pixels 640 - 86.4 =
        // 553.6 and 360 + 14.4 = 374.4, printed as "554 374".
        wx += wx < 0 ? -0.2f : 0.2f;
        wy += wy < 0 ? -0.2f : 0.2f;
        // Format "0" rounds to a whole number, and the invariant culture keeps the text the same
        // under any locale.
        return (640 + wx * 72).ToString("0", System.Globalization.CultureInfo.InvariantCulture) + " "
            + (360 + wy * 72).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns one script element holding a press and a release on the same cell, separated by a
    /// newline as in ToGoal, so the editor gets a click without a drag.
    /// </summary>
    static string Tap(int x, int y) { return "mouse " + At(x, y) + " down\nmouse " + At(x, y) + " up"; }

    // A map with a fox, three stars and a goal in a row, play-tested (in GameScene, the round started).
    static readonly string[] PlayTest = OpenEditor.Concat(new[] {
        "click Obj_Fox", Tap(3, 2), "click Obj_Goal", Tap(8, 2),
        "click Obj_Star", Tap(5, 2), "click Obj_Star", Tap(6, 2), "click Obj_Star", Tap(7, 2),
        "send EditorEngine TogglePlay", "wait 5", "send GameEngine TogglePlay", "wait 1.2" }).ToArray();

    // The fox takes the stars (all three, or as many as given), then meets the goal.
    static string[] ToGoal(int stars)
    {
        // Enumerable.Repeat throws ArgumentOutOfRangeException for a negative count and yields
        // nothing for 0. Each repeat hits the same star object and is followed by two frames. The
        // goal hit is followed by a 4-second wait for the result.
        return Enumerable.Repeat("hit Player(Clone)_0 Star(Clone)_3\nframes 2", stars)
            .Concat(new[] { "hit Player(Clone)_0 Goal(Clone)_2", "wait 4" }).ToArray();
    }

    /// <summary>
    /// Static initializers run in the order written, so OpenEditor and PlayTest must stay above
    /// this line. If they were moved below it, Concat would get null and the type initializer would
    /// fail.
    /// </summary>
    static readonly string[] Clear = PlayTest.Concat(ToGoal(3)).ToArray();

    static string Activity(string output, string obj)
    {
        // Returns what follows the first line that starts with the name and " (": for example,
        // "GameEngine/Clear_MapEditor (active)" gives "(active)". First throws
        // InvalidOperationException when no such line was printed.
        return output.Split('\n').First(l => l.StartsWith(obj + " (")).Substring(obj.Length).Trim();
    }

    static Level_EX Wip(GameRun game)
    {
        // The using declaration closes the reader only when the method returns, after
        // Level_IO.Read has built the level from it.
        using var reader = new StreamReader(Path.Combine(game.DataFolder, "Levels", "CustomMap", "WIP.xml"));
        return Level_IO.Read(reader);
    }

    [Fact]
    public void EditorPlacesErasesMovesLinksAutosavesAndReopensTheWorkInProgress()
    {
        using var game = new GameRun();
        // Paints ground from cell (4, 3) to (6, 3) in one drag and erases (5, 3). It places the
        // fox at (4, 2) and drags it to (5, 2), puts an orange warp at (7, 2) and a blue one at
        // (9, 2), and links them. It then waits 31 seconds so that one 30-second autosave passes.
        string output = game.Run(OpenEditor.Concat(new[] {
            "click Ground", "mouse " + At(4, 3) + " down", "mouse " + At(5, 3) + " drag", "mouse " + At(6, 3) + " up",
            "send EditorEngine ToggleEraser btn_Eraser", Tap(5, 3),
            "send EditorEngine ToggleObjectMode btn_ObjectMode", "click Obj_Fox", Tap(4, 2),
            "send EditorEngine ToggleObjectMove", "mouse " + At(4, 2) + " down", "mouse " + At(5, 2) + " drag",
            "mouse " + At(5, 2) + " up", "send EditorEngine ToggleObjectMove",
            "click Obj_Warp_Orange", Tap(7, 2), "click Obj_Warp_Blue", Tap(9, 2),
            "send EditorEngine SetWarpLink", Tap(7, 2), "send EditorEngine SetWarpLink",
            "wait 31" }).ToArray());
        // Any exception text printed during the run fails the fact.
        Assert.DoesNotContain("Exception", output);

        // the autosave (every 30 s) wrote what the grid shows
        Level_EX wip = Wip(game);
        // Type 1 is checked where ground stays and type 0 where the fox went. Cells (5, 3) and (4,
        // 2) must be gone entirely, not just empty of one type.
        Assert.NotNull(wip.FindObject_type(4, 3, 1));
        Assert.Null(wip.GetCell(5, 3));
        Assert.NotNull(wip.FindObject_type(6, 3, 1));
        Assert.Null(wip.GetCell(4, 2));
        Assert.NotNull(wip.FindObject_type(5, 2, 0));
        // A warp link reads as source id, x, y, then target id, x, y. Element 0 is skipped, and
        // the rest must name the blue warp at (9, 2) pointing to the orange one at (7, 2).
        int[] link = wip.GetWarpLink(wip.FindObject_type(9, 2, 15).id);
        Assert.Equal(new[] { 9, 2, wip.FindObject_type(7, 2, 14).id, 7, 2 }, new[] { link[1], link[2], link[3], link[4], link[5] });

        // the editor opens the work in progress again; its Load lists the player's maps and opens the one picked; exit leads to Main
        CustomTests.Publish(game, "-m1", CustomTests.Uuid(game), "Mine", 2, 0);
        output = game.Run("frames 400", "key Escape", "frames 100", "send MainScene LoadEditor", "frames 200", "show Player(Clone)_0",
            "send EditorEngine LoadLevels", "frames 100", "show Spacer/customLevelbutton(Clone)/MapName",
            "click Spacer/customLevelbutton(Clone)", "frames 5", "send LevelManager LoadLevel_CustomMap", "wait 3", "scene",
            "show Goal(Clone)_2", "send EditorEngine Exit", "frames 100", "scene");
        Assert.Contains("Player(Clone)_0 (active)", output);
        // The reopened fox is at world (1, 0, 0), which is cell (5, 2) under At's mapping (5 - 4 =
        // 1 and 2 - 2 = 0), the place it was moved to.
        Assert.Contains("Transform.position = (1, 0, 0)", output);
        // The last argument of Shown picks which printed occurrence to read, with 0 being the
        // first.
        Assert.Equal("Mine", GameRun.Shown(output, "Spacer/customLevelbutton(Clone)/MapName", "UILabel.text", 0));
        Assert.Contains("scene: MapEditor", output);
        Assert.Contains("Goal(Clone)_2 (active)", output);
        // Exit must be the last scene change, so the output has to end on the Main scene line.
        Assert.EndsWith("scene: Main", output.Trim());
    }

    [Fact]
    public void AHistorySlotIsDimmedWhileMovingAndUsableAfter()
    {
        using var game = new GameRun();
        // Turns on object mode, then turns move mode on and off, printing the fourth history slot
        // in each state. Occurrence 0 is the print while moving and occurrence 1 the print after
        // moving.
        string output = game.Run(OpenEditor.Concat(new[] {
            "send EditorEngine ToggleObjectMode btn_ObjectMode", "send EditorEngine ToggleObjectMove", "frames 2",
            "show HistoryGrid/HistorySlot_4", "send EditorEngine ToggleObjectMove", "frames 2",
            "show HistoryGrid/HistorySlot_4" }).ToArray());
        // the fourth slot holds the spike
        Assert.Equal("(1, 1, 1, 0.5)", GameRun.Shown(output, "HistoryGrid/HistorySlot_4", "UISprite.color", 0));
        Assert.Equal("(1, 1, 1, 1)", GameRun.Shown(output, "HistoryGrid/HistorySlot_4", "UISprite.color", 1));
        Assert.Equal("True", GameRun.Shown(output, "HistoryGrid/HistorySlot_4", "UIButton.enabled", 1));
    }

    [Fact]
    public void PlayTestNeedsThreeStarsAFoxAndAGoal()
    {
        using var game = new GameRun();
        // The first TogglePlay comes with only two stars placed, so the editor must stay where it
        // is. After the third star is placed, the second TogglePlay must load GameScene.
        string output = game.Run(OpenEditor.Concat(new[] {
            "click Obj_Fox", Tap(4, 2), "click Obj_Goal", Tap(8, 2),
            "click Obj_Star", Tap(5, 2), "click Obj_Star", Tap(6, 2),
            "send EditorEngine TogglePlay", "frames 5", "scene",
            "click Obj_Star", Tap(7, 2),
            "send EditorEngine TogglePlay", "frames 100", "scene" }).ToArray());
        // Only these two scene lines may appear, in this order, which shows that the first attempt
        // did not switch scenes.
        string[] scenes = output.Split('\n').Where(l => l.StartsWith("scene: ")).ToArray();
        Assert.Equal(new[] { "scene: MapEditor", "scene: GameScene" }, scenes.Select(s => s.Trim()));
    }

    [Fact]
    public void AddObjectRefusesAToolCodeAndASecondOfATypeInACell()
    {
        var level = new Level_EX();
        level.Init();
        // Ids count up from 0 only on success. The refused duplicate of type 1 takes no id, so the
        // type 3 object in the same cell gets 1, and the cell then holds two objects.
        Assert.Equal(0, level.addObject(3, 4, 1));
        Assert.Equal(-1, level.addObject(3, 4, 1));
        Assert.Equal(1, level.addObject(3, 4, 3));
        Assert.Equal(2, level.GetCell(3, 4).nObjectCount);
        // A tool code such as Eraser is refused with -1, and no cell is created at (5, 5).
        Assert.Equal(-1, level.addObject(5, 5, (int)TerrainSelect.Eraser));
        Assert.Null(level.GetCell(5, 5));
    }

    [Fact]
    public void MoveObjectAnswersWhyItDidNotMoveAndCarriesLinksAlong()
    {
        var level = new Level_EX();
        level.Init();
        // Ids are orb 0, jet 1, warpA 2 and warpB 3, plus a second type-62 object at (3, 3) that
        // blocks moves into that cell.
        int orb = level.addObject(1, 1, 62), jet = level.addObject(2, 1, 58);
        int warpA = level.addObject(5, 5, 14), warpB = level.addObject(6, 5, 15);
        level.addObject(3, 3, 62);
        level.LinkObjects(new[] { 1, 1, orb }, new[] { 2, 1, jet });
        level.AddWarpLink(warpB, 6, 5, warpA, 5, 5);

        // The return codes are: 0 when no such object is at the source (1, 2); -1 when the target
        // column equals width and so lies outside the level; -2 when the target already holds that
        // type; and 1 when the object moved, after which the source cell is removed.
        Assert.Equal(0, level.moveObject(1, 2, 4, 4, 62));
        Assert.Equal(-1, level.moveObject(1, 1, level.width, 4, 62));
        Assert.Equal(-2, level.moveObject(1, 1, 3, 3, 62));
        Assert.Equal(1, level.moveObject(1, 1, 4, 4, 62));
        Assert.Null(level.GetCell(1, 1));
        // The jet's link to the orb must follow the orb to (4, 4). Moving warpA to (8, 9) must
        // update the target coordinates of the link that points to it.
        Link toOrb = level.FindObject_id(2, 1, jet).linkedObjects.Single();
        Assert.Equal((orb, 4, 4), (toOrb.id, toOrb.x, toOrb.y));

        Assert.Equal(1, level.moveObject(5, 5, 8, 9, 14));
        Assert.Equal(new[] { warpB, 6, 5, warpA, 8, 9 }, level.GetWarpLink(warpB));
    }

    [Fact]
    public void RemoveObjectTakesItsLinksFromItsPartners()
    {
        var level = new Level_EX();
        level.Init();
        // Removing the stone must strip the matching entry from the bar's link list. Removing
        // warpB, the target of warpA's link, must delete that link.
        int stone = level.addObject(1, 1, 78), bar = level.addObject(2, 2, 70);
        int warpA = level.addObject(5, 5, 14), warpB = level.addObject(6, 5, 15);
        level.LinkObjects(new[] { 1, 1, stone }, new[] { 2, 2, bar });
        level.AddWarpLink(warpA, 5, 5, warpB, 6, 5);

        level.removeObject(1, 1, 78);
        Assert.Null(level.GetCell(1, 1));
        Assert.Empty(level.FindObject_id(2, 2, bar).linkedObjects);
        level.removeObject(6, 5, 15);
        Assert.Null(level.GetWarpLink(warpA));
    }

    [Fact]
    public void AWarpHasOneOutgoingLinkAndRemovingItAnswersTheTarget()
    {
        var level = new Level_EX();
        level.Init();
        // Arguments are source id, x, y, then target id, x, y. A second link from warp 1 replaces
        // the first, so 1 ends up pointing to 3, and 3 points back to 1.
        level.AddWarpLink(1, 0, 0, 2, 3, 0);
        level.AddWarpLink(1, 0, 0, 3, 4, 0);
        level.AddWarpLink(3, 4, 0, 1, 0, 0);
        Assert.Equal(new[] { 1, 0, 0, 3, 4, 0 }, level.GetWarpLink(1));
        // GetAllWarpLinks(3) counts links where 3 is at either end, which is 2 here.
        // RemoveWarpLink returns the target id of the removed link, or -1 when the source has
        // none, and this leaves one link that touches 3.
        Assert.Equal(2, level.GetAllWarpLinks(3).Count);
        Assert.Equal(3, level.RemoveWarpLink(1));
        Assert.Equal(-1, level.RemoveWarpLink(1));
        Assert.Null(level.GetWarpLink(1));
        Assert.Single(level.GetAllWarpLinks(3));
    }

    [Fact]
    public void SetWidthKeepsTheColumnsThatStayAndDropsTheRest()
    {
        var level = new Level_EX();
        level.Init();
        // layout has one entry per column, so its length follows width. Growing the width to 90
        // keeps the object at column 10.
        level.addObject(10, 4, 1);
        level.setWidth(90);
        int stone = level.addObject(60, 4, 78), bar = level.addObject(40, 4, 70);
        level.LinkObjects(new[] { 60, 4, stone }, new[] { 40, 4, bar });
        Assert.Equal(90, level.layout.Length);
        Assert.NotNull(level.FindObject_type(10, 4, 1));

        // Shrinking to 45 keeps column 10 but drops the stone at column 60. The bar's link entry
        // goes with it, even though the bar at column 40 stays.
        level.setWidth(45);
        Assert.Equal(45, level.width);
        Assert.Equal(45, level.layout.Length);
        Assert.NotNull(level.FindObject_type(10, 4, 1));
        Assert.Empty(level.FindObject_id(40, 4, bar).linkedObjects);
    }

    [Fact]
    public void ALevelWrittenAndReadBackIsTheSame()
    {
        var level = new Level_EX { width = 60 };
        level.Init();
        level.fGravity = 0.3f;
        level.fDrag = 0.5f;
        level.nCloneCount = 5;
        level.nTerrain = 3;
        level.nFoxDirection = -1;
        level.nInkAmount[2] = -1;
        level.bActiveInk[2] = false;
        level.addObject(4, 2, 0);
        // Ids follow the order of addition: fox 0, orb 1, jet 2, the type-1 object 3, warpA 4 and
        // warpB 5, so the final addObject on the read level must return 6.
        int orb = level.addObject(50, 7, 62), jet = level.addObject(51, 7, 58);
        level.addObject(51, 7, 1);
        int warpA = level.addObject(5, 5, 14), warpB = level.addObject(6, 5, 15);
        level.LinkObjects(new[] { 50, 7, orb }, new[] { 51, 7, jet });
        level.AddWarpLink(warpA, 5, 5, warpB, 6, 5);

        // Writes the level to a StringWriter and reads it back from that text. Every field set
        // above, the second object in cell (51, 7), the link and the warp link must survive the
        // format.
        var text = new StringWriter();
        Level_IO.Write(level, text);
        Level_EX read = Level_IO.Read(new System.IO.StringReader(text.ToString()));

        Assert.Equal((60, 0.3f, 0.5f, 5, 3, -1), (read.width, read.fGravity, read.fDrag, read.nCloneCount, read.nTerrain, read.nFoxDirection));
        Assert.Equal(level.nInkAmount, read.nInkAmount);
        Assert.Equal(level.bActiveInk, read.bActiveInk);
        Assert.True(read.PlayerExists());
        Assert.Equal(2, read.GetCell(51, 7).nObjectCount);
        Link link = read.FindObject_id(51, 7, jet).linkedObjects.Single();
        // The link stored on the jet carries the orb's id, position and type.
        Assert.Equal((orb, 50, 7, 62), (link.id, link.x, link.y, link.type));
        Assert.Equal(new[] { warpA, 5, 5, warpB, 6, 5 }, read.GetWarpLink(warpA));
        // new objects get ids past the read ones
        Assert.Equal(warpB + 1, read.addObject(0, 0, 1));
    }

    [Fact]
    public void APlayTestClearsWithThreeStarsGoesBackToTheEditorWithTheMapAndFailsWithFewer()
    {
        using var game = new GameRun();
        // The first play-test collects all three stars and must show the clear panel with the
        // third result star lit. After Exit, and back in the editor, a second play-test collects
        // only two stars.
        string output = game.Run(Clear.Concat(new[] { "show GameEngine/Clear_MapEditor", "show GameEngine/Fail_MapEditor",
            "show GameEngine/resultStarUI_3_MapEditor", "send GameEngine Exit", "wait 2", "scene", "frames 30",
            "show Player(Clone)_0", "show Goal(Clone)_2", "show EditorEngine",
            "send EditorEngine TogglePlay", "wait 5", "send GameEngine TogglePlay", "wait 1.2" })
            .Concat(ToGoal(2)).Concat(new[] { "show GameEngine/Fail_MapEditor", "show GameEngine/Clear_MapEditor" }).ToArray());
        Assert.DoesNotContain("Exception", output);

        Assert.Equal("(active)", Activity(output, "GameEngine/Clear_MapEditor"));
        Assert.Equal("(inactive)", Activity(output, "GameEngine/Fail_MapEditor"));
        Assert.Equal("Img_Star", GameRun.Shown(output, "GameEngine/resultStarUI_3_MapEditor", "spriteName", 0));
        // back in the editor, the map as it was: fox, goal, all three stars placed
        Assert.Contains("scene: MapEditor", output);
        // Positions follow At's mapping of x - 4: the fox from cell 3 sits at -1 and the goal from
        // cell 8 sits at 4.
        Assert.Equal("(-1, 0, 0)", GameRun.Shown(output, "Player(Clone)_0", "position", 0));
        Assert.Equal("(4, 0, 0)", GameRun.Shown(output, "Goal(Clone)_2", "position", 0));
        Assert.Equal("0", GameRun.Shown(output, "EditorEngine", "StarCount", 0));
        // played again, two of three stars: the goal fails the play-test
        string again = output.Substring(output.IndexOf("scene: MapEditor"));
        // Cutting the output at the first MapEditor scene line leaves only the second play-test,
        // so Activity reads that run's panels rather than the first run's.
        Assert.Equal("(active)", Activity(again, "GameEngine/Fail_MapEditor"));
        Assert.Equal("(inactive)", Activity(again, "GameEngine/Clear_MapEditor"));
    }

    [Fact]
    public void AClearedMapIsPublishedUnderTheUsersNameAndItsLinkCopied()
    {
        using var game = new GameRun();
        // Clears the map, sets the user name Foxy, names the map Hills, then shares the map and
        // copies the link.
        string output = game.Run(Clear.Concat(new[] {
            "send GameEngine PublishMap", "show GameEngine/SetUserName_MapEditor",
            "send GameEngine/SetUserName_MapEditor/UserName set_value Foxy",
            "send PopupManager SetUserName GameEngine/SetUserName_MapEditor", "frames 20",
            "send GameEngine/nameSpace set_value Hills", "send GameEngine SetCustomMapName", "frames 30",
            "show GameEngine/Publish_MapEditor", "send GameEngine MapShare", "send PopupManager CopyURL",
            "show PopupManager/ShareURL" }).ToArray());
        Assert.DoesNotContain("Exception", output);

        Assert.Equal("(active)", Activity(output, "GameEngine/SetUserName_MapEditor"));
        Assert.Equal("(active)", Activity(output, "GameEngine/Publish_MapEditor"));
        // The database file must hold exactly one map record and one user record; Single throws if
        // there are none or several.
        var db = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(game.DataFolder, "firebase_db.json"))).RootElement;
        var map = db.GetProperty("map").EnumerateObject().Single();
        Assert.Equal("Hills", map.Value.GetProperty("mapname").GetString());
        Assert.Equal("Foxy", map.Value.GetProperty("username").GetString());
        Assert.Equal("Foxy", db.GetProperty("user").EnumerateObject().Single().Value.GetProperty("username").GetString());
        // the level file, under the record's key, in storage
        Level_EX stored = Level_IO.Read(new StreamReader(Path.Combine(game.DataFolder, "storage", "map", map.Name)));
        // The stored level file is named by the map record's key. Range(5, 3) gives columns 5, 6
        // and 7 on row 2, where the three stars of type 3 were placed.
        Assert.Equal(3, Enumerable.Range(5, 3).Count(x => stored.FindObject_type(x, 2, 3) != null));
        // the share link names the map, and it is what was copied
        string link = GameRun.Shown(output, "PopupManager/ShareURL", "text", 0);
        // EscapeDataString turns "=" into %3D, so the link must contain id%3D followed by the
        // record key.
        Assert.Contains(System.Uri.EscapeDataString("id=" + map.Name), link);
        Assert.Equal(link, File.ReadAllText(Path.Combine(game.DataFolder, "clipboard.txt")));
    }

    // Storage refuses the level file (a file stands where its folder goes): the wait ends on the notice.
    [Fact]
    public void AFailedUploadClosesTheWaitingPanelAndShowsTheNotice()
    {
        using var game = new GameRun();
        // A plain file named storage takes the place of the folder the upload would need, so
        // storing the level fails.
        Directory.CreateDirectory(game.DataFolder);
        File.WriteAllText(Path.Combine(game.DataFolder, "storage"), "");
        string output = game.Run(Clear.Concat(new[] {
            "send GameEngine PublishMap", "send GameEngine/SetUserName_MapEditor/UserName set_value Foxy",
            "send PopupManager SetUserName GameEngine/SetUserName_MapEditor", "frames 20",
            "send GameEngine/nameSpace set_value Hills", "send GameEngine SetCustomMapName", "frames 30",
            "show GameEngine/WaitingPanel", "show UI_Camera/NoticePopup(Clone)/txt_Description" }).ToArray());

        // After the failure, the waiting panel must be hidden again and the notice shown.
        Assert.Equal("(inactive)", Activity(output, "GameEngine/WaitingPanel"));
        Assert.Equal("T0_R25", GameRun.Shown(output, "UI_Camera/NoticePopup(Clone)/txt_Description", "text", 0));
    }

    [Fact]
    public void AnEmptyUserNameIsRefusedAndAnEmptyMapNameBecomesTheUsersNextLevel()
    {
        using var game = new GameRun();
        // SetUserName is sent first with the name field untouched, which must be refused with a
        // notice while the panel stays open. After Foxy is set, SetCustomMapName is sent with no
        // map name.
        string output = game.Run(Clear.Concat(new[] {
            "send GameEngine PublishMap", "send PopupManager SetUserName GameEngine/SetUserName_MapEditor", "frames 2",
            "show UI_Camera/NoticePopup(Clone)/txt_Description", "show GameEngine/SetUserName_MapEditor",
            "send GameEngine/SetUserName_MapEditor/UserName set_value Foxy",
            "send PopupManager SetUserName GameEngine/SetUserName_MapEditor", "frames 20",
            "send GameEngine SetCustomMapName", "frames 30" }).ToArray());

        Assert.Equal("T19_R111", GameRun.Shown(output, "UI_Camera/NoticePopup(Clone)/txt_Description", "text", 0));
        Assert.Equal("(active)", Activity(output, "GameEngine/SetUserName_MapEditor"));
        string db = File.ReadAllText(Path.Combine(game.DataFolder, "firebase_db.json"));
        Assert.Contains("\"mapname\":\"Foxy\\u0027s Level 1\"", db);
    }
}
