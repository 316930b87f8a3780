/*
 * Drives the map editor scene with Host commands and checks both what the editor shows and what it
 * writes to the copied MapData.txt. The helpers read the editor grid from the active
 * MapBlockhandler children of CanvasMap by their Y and X, so each lookup reflects the mode or
 * level that is currently laid out. EditorBoard renders that grid in the same '.'-for-empty row
 * format that Host.Board gives for the game. A level must be saved before Start is called again,
 * because the new scene reads the same temporary folder. MapFile reparses the file on every call,
 * so it always sees the latest save.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapEditorTest : SceneTest
{
    /// <summary>
    /// Keeps only the children that are active in the hierarchy and carry a MapBlockhandler. Cells
    /// hidden by a smaller mode, and children such as HintCount, drop out, so the count is the
    /// square of the current side.
    /// </summary>
    static MapBlockhandler[] Cells()
    {
        Transform map = At("CanvasMap").transform;
        return Enumerable.Range(0, map.childCount).Select(map.GetChild).Where(t => t.gameObject.activeInHierarchy)
            .Select(t => t.GetComponent<MapBlockhandler>()).Where(h => h != null).ToArray();
    }

    static Transform CellAt(int y, int x)
    {
        // First throws when no active cell has this position, so a lookup outside the current
        // square fails the test instead of finding a hidden cell.
        return Cells().First(c => c.Y == y && c.X == x).transform;
    }

    static string Cell(int y, int x)
    {
        return CellAt(y, x).Find("Text").GetComponent<Text>().text;
    }

    static string Marks(int y, int x)
    {
        // Joins the labels of the visible hint1 to hint3 slots in slot order, so marks 2 and 4
        // read "24". A cell with no marks gives "".
        return string.Concat(new[] { "hint1", "hint2", "hint3" }.Select(CellAt(y, x).Find)
            .Where(h => h.gameObject.activeSelf).Select(h => h.Find("Text").GetComponent<Text>().text));
    }

    static string[] EditorBoard()
    {
        // The side length is the largest Y plus one. In mode 1 the Ys run from 0 to 4, which gives
        // 5.
        int size = Cells().Max(c => c.Y) + 1;
        return Enumerable.Range(0, size).Select(y => string.Join(" ", Enumerable.Range(0, size)
            .Select(x => Cell(y, x) == "" ? "." : Cell(y, x)))).ToArray();
    }

    static void AssertCentred(int size)
    {
        // The corners must mirror each other about the parent's origin. If the top-left cell is at
        // (-200, 200), the top-right must be at (200, 200) and the bottom-left at (-200, -200),
        // all with z 0.
        Vector3 first = CellAt(0, 0).localPosition;
        Assert.True(first.x < 0 && first.y > 0);
        Assert.Equal(new Vector3(-first.x, first.y, 0), CellAt(0, size - 1).localPosition);
        Assert.Equal(new Vector3(first.x, -first.y, 0), CellAt(size - 1, 0).localPosition);
    }

    static string HintLabel()
    {
        return TextAt("CanvasMap/HintCount/Text");
    }

    JsonNode MapFile()
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "4.Etc", "MapData.txt")));
    }

    [Fact]
    public void LevelMadeByClicksIsSavedLoadedBackAfterRestartAndPlayedInTheGame()
    {
        // Mode 1 lays out 25 cells. Three clicks on (3,2) step that cell to 3. In hint mode the
        // marks take the numbers 1, 2 and 3 in click order, so (1,2) ends up with 13 and (3,3)
        // with 2.
        Start(editor: true);
        Run("call Manager.ButtonMapMode 1");
        Assert.Equal(25, Cells().Length);
        Assert.False(At("CanvasGameUI").activeSelf);
        Run("edit 1 1");
        Run("edit 1 3");
        Run("edit 3 2");
        Run("edit 3 2");
        Run("edit 3 2");
        Run("set CanvasMap/HintMode true");
        Run("edit 1 2");
        Run("edit 3 3");
        Run("edit 1 2");
        Run("set CanvasMap/LevelText 7");
        // ButtonMap 1 saves under LevelText and copies that number into both load fields.
        Run("call Manager.ButtonMap 1");

        Assert.Contains("Level(7) Save Done", Output);
        Assert.Equal("7", At("CanvasMap/LoadLevelText").GetComponent<InputField>().text);
        Assert.Equal("7", At("CanvasTest/LoadLevelText").GetComponent<InputField>().text);
        string[] made = { ". . . . .", ". 1 . 1 .", ". . . . .", ". . 3 . .", ". . . . ." };

        // The scene starts in mode 3, which is a 9-cell side, but loading level 7 relays the grid
        // to the level's own side, so EditorBoard reads five rows.
        Start(editor: true);
        Run("call Manager.ButtonMapMode 3");
        Run("set CanvasMap/LoadLevelText 7");
        Run("call Manager.ButtonMap 2");
        Assert.Equal(made, EditorBoard());
        Assert.Equal("13", Marks(1, 2));
        Assert.Equal("2", Marks(3, 3));

        Run("call Manager.ButtonMapMode 4");
        Assert.True(At("CanvasGameUI").activeSelf);
        Assert.False(At("CanvasMap").activeSelf);
        Run("set CanvasTest/LoadLevelText 7");
        Run("call Manager.ButtonMap 4");
        Host.Wait(2);
        Assert.Equal("7", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(made, Host.Board());
        // The two 1s lie on ring 1 of (1,2) and clear. The 3 at (3,2) is two rows away and stays.
        Run("tap 1 2");
        Host.Wait(3);
        Assert.Equal(new[] { ". . . . .", ". . . . .", ". . . . .", ". . 3 . .", ". . . . ." }, Host.Board());
    }

    [Fact]
    public void EachModeLaysOutItsSquareCentredAndHidesTheRest()
    {
        Start(editor: true);
        // The largest side comes first, so each smaller mode that follows has to hide the extra
        // cells and recentre the rest.
        foreach ((int mode, int size) in new[] { (5, 11), (1, 5), (2, 7), (3, 9) })
        {
            Run("call Manager.ButtonMapMode " + mode);
            Assert.Equal(size * size, Cells().Length);
            Assert.Equal(size - 1, Cells().Max(c => c.Y));
            AssertCentred(size);
        }
    }

    [Fact]
    public void ClicksCycleEmptyOneToNineEmptyCtrlClearsAndTypeModeSetsOnlyTheType()
    {
        Start(editor: true);
        Run("call Manager.ButtonMapMode 1");
        // Ten clicks on one cell step it through 1 to 9 and then back to empty.
        string[] seen = Enumerable.Range(0, 10).Select(i =>
        {
            Run("edit 2 2");
            return Cell(2, 2);
        }).ToArray();
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "" }, seen);

        Run("edit 2 2");
        Run("edit 2 2");
        // A click while LeftControl is held empties the cell, and the next plain click starts
        // again at 1.
        Run("hold LeftControl");
        Run("edit 2 2");
        Run("release LeftControl");
        Assert.Equal("", Cell(2, 2));
        Run("edit 2 2");
        Assert.Equal("1", Cell(2, 2));

        // With Type set, a click changes only the type. Cell (2,2) is flat index 2*5+2 = 12, and
        // the type sum of 1 shows no other cell was changed.
        Run("set CanvasMap/Type 1");
        Run("edit 2 2");
        Assert.Equal("1", Cell(2, 2));
        Run("set CanvasMap/LevelText 9");
        Run("call Manager.ButtonMap 1");
        JsonNode level = MapFile()["9"];
        Assert.Equal(1, (int)level["type"][12]);
        Assert.Equal(1, (int)level["num"][12]);
        Assert.Equal(1, level["type"].AsArray().Sum(t => (int)t));
    }

    [Fact]
    public void HintMarksPackOldestFirstUpToThreeCountNineLoadWithGapsThenDeleteClearsThem()
    {
        Start(editor: true);
        Run("call Manager.ButtonMapMode 1");
        Run("set CanvasMap/HintMode true");
        // Each press of ButtonHintCount raises the next mark number, and each placed mark raises
        // it again. Here the label goes 2, then 3 after the first edit.
        Run("call MapCreate.ButtonHintCount");
        Run("edit 0 0");
        Assert.Equal("2", Marks(0, 0));
        Assert.Equal("3", HintLabel());
        Run("call MapCreate.ButtonHintCount");
        Run("edit 0 0");
        Assert.Equal("24", Marks(0, 0));
        Run("call MapCreate.ButtonHintCount");
        Run("call MapCreate.ButtonHintCount");
        // The second edit finds all three slots full, so the mark "247" and the label 8 both stay
        // as they are.
        Run("edit 0 0");
        Run("edit 0 0");
        Assert.Equal("247", Marks(0, 0));
        Assert.Equal("8", HintLabel());

        Run("call MapCreate.ButtonHintCount");
        // Cell (1,1) takes mark 9. A mark numbered 10 is not placed, so (2,2) stays empty, and the
        // next press wraps the label back to 1.
        Run("edit 1 1");
        Run("edit 2 2");
        Assert.Equal("9", Marks(1, 1));
        Assert.Equal("", Marks(2, 2));
        Assert.Equal("10", HintLabel());
        Run("call MapCreate.ButtonHintCount");
        Assert.Equal("1", HintLabel());

        Run("set CanvasMap/LevelText 8");
        Run("call Manager.ButtonMap 1");
        // Marks are saved as one number per cell: 247 at index 0, and 9 at index 6, which is
        // 1*5+1.
        Assert.Equal(247, (int)MapFile()["8"]["hint"][0]);
        Assert.Equal(9, (int)MapFile()["8"]["hint"][6]);
        Start(editor: true);
        Run("set CanvasMap/LoadLevelText 8");
        Run("call Manager.ButtonMap 2");
        Assert.Equal("247", Marks(0, 0));
        Assert.Equal("9", Marks(1, 1));

        // Delete mode clears every mark of the clicked cell and leaves the other cells alone.
        Run("set CanvasMap/HintDelete true");
        Run("edit 0 0");
        Assert.Equal("", Marks(0, 0));
        Assert.Equal("9", Marks(1, 1));
        Run("set CanvasMap/HintDelete false");
        Run("call MapCreate.ButtonHintCount");
        // ButtonMap 3 clears the remaining marks and resets the label to 1. Nine presses then
        // bring it back to 1, because the count cycles through 1 to 9.
        Run("call Manager.ButtonMap 3");
        Assert.Equal("", Marks(1, 1));
        Assert.Equal("1", HintLabel());
        for (int i = 0; i < 9; i++)
        {
            Run("call MapCreate.ButtonHintCount");
        }
        Assert.Equal("1", HintLabel());
    }

    [Fact]
    public void SaveAsKeyCopiesLevels116To190Into146To220()
    {
        Start(editor: true);
        JsonNode before = MapFile();
        // ButtonMap 5 shifts levels 116 to 190 up by 30. Level 145 and the source level 116 stay
        // the same, while level 146 is overwritten.
        Run("call Manager.ButtonMap 5");
        JsonNode after = MapFile();

        Assert.Contains("Save As Done", Output);
        Assert.True(JsonNode.DeepEquals(before["116"], after["146"]));
        Assert.True(JsonNode.DeepEquals(before["190"], after["220"]));
        Assert.True(JsonNode.DeepEquals(before["145"], after["145"]));
        Assert.True(JsonNode.DeepEquals(before["116"], after["116"]));
        Assert.False(JsonNode.DeepEquals(before["146"], after["146"]));
    }

    [Fact]
    public void SaveWithoutLevelNumberWritesNothingAndUnknownLevelLoadsLevelOne()
    {
        Start(editor: true);
        string file = File.ReadAllText(Path.Combine(dir, "4.Etc", "MapData.txt"));
        // No level number was typed in, so the save leaves the file byte for byte the same.
        Run("call Manager.ButtonMapMode 5");
        Run("edit 0 0");
        Run("call Manager.ButtonMap 1");
        Assert.Equal(file, File.ReadAllText(Path.Combine(dir, "4.Etc", "MapData.txt")));

        // Level 999 is not in the file, so loading it gives level 1's 5x5 board, laid out and
        // centred again from mode 5's 11x11.
        Run("set CanvasMap/LoadLevelText 999");
        Run("call Manager.ButtonMap 2");
        Assert.Equal(new[] { ". . . . .", ". . 1 . .", ". . . 1 .", ". . . . .", ". . . . ." }, EditorBoard());
        AssertCentred(5);
    }
}
