/*
 * Plays the game scene with Host taps and frame waits, then checks the board, the UI texts and
 * SaveData after each step. Most steps wait with Settle, which runs frames until
 * BlockController.Instance.isGameTouch is back on, because a tap made while input is locked has no
 * effect. Boards overwrites the copied MapData.txt with one level built from the test's own rows,
 * and it has to run before Start. Expected and PlayByHints reread the file on every call, so they
 * follow whichever file the test set up. Interstitials counts the matching lines the game printed
 * into Output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Play, clear a level, level select, restart, hint and previous/next level:
/// levels of src/4.Etc/MapData.txt played by their hint marks, and small boards of the tests' own
/// for the rules of the event ring.
/// </summary>
public class PlayTest : SceneTest
{
    // ----------------------------------------------------------------- play

    [Fact]
    public void ATapRipplesOutRingByRingAndLevelOneClearsItsTwoOnes()
    {
        // With no saved progress the game opens on level 1.
        Start();
        Settle();

        // On a 5x5 board, ring 1 of the centre is its eight neighbours and ring 2 is the border.
        // The tap locks input until the ripple ends.
        Assert.True(Host.Tap(2, 2));
        Assert.False(BlockController.Instance.isGameTouch);
        // Ring 1 turns while ring 2 rests; a ring later (0.25 s on a 5x5 board) ring 2 turns.
        Host.Wait(0.1f);
        Assert.True(Turning(1, 1));
        Assert.False(Turning(0, 0));
        Host.Wait(0.2f);
        Assert.True(Turning(0, 0));

        // Level 1's two 1s clear, so the board empties within 4 s.
        WaitUntil(() => Host.Board().All(row => row == ". . . . ."), 4);
    }

    [Fact]
    public void OnLevelFifteenTheOtherNumberOfTheEventRingCountsUpBeforeItClears()
    {
        StartAt(15);
        Settle();
        Assert.Equal(new[] { "9 2 . 9 .", ". . . . .", ". 3 . . .", ". . . . .", ". . . . ." }, Host.Board());

        // Ring 1 holds only the 3; on ring 3 the two 9s clear and the 2 counts up to 3.
        TapAndSettle(3, 1);
        Assert.Equal(new[] { ". 3 . . .", ". . . . .", ". 3 . . .", ". . . . .", ". . . . ." }, Host.Board());

        // From (1,3) both 3s are two columns away, on ring 2. Clearing them finishes level 15,
        // which saves 16 as the best level and loads level 16.
        TapAndSettle(1, 3);
        Assert.Equal(16, SaveData.bestLevel);
        Assert.Equal(Expected(16), Host.Board());
    }

    [Fact]
    public void EqualNumberGroupsOfTheFirstEventRingClear()
    {
        // From the centre, ring 1 holds 3 5 3 5 7 and ring 2 a pair of 4s.
        Boards("1",
            "4 . . . 4",
            ". 3 5 3 .",
            ". 5 . 7 .",
            ". . . . .",
            ". . . . .");
        Start();
        Settle();

        // The 3s and the 5s on ring 1 clear, and the 7 has no partner. The 4s on ring 2 stay,
        // because the search stops at the first ring with an event.
        TapAndSettle(2, 2);

        Assert.Equal(new[] { "4 . . . 4", ". . . . .", ". . . 7 .", ". . . . .", ". . . . ." }, Host.Board());
    }

    [Fact]
    public void ARunOfThreeThroughNineToOneClears()
    {
        Boards("1",
            ". . . . .",
            ". 9 1 2 .",
            ". 5 . . .",
            ". . . . .",
            ". . . . .");
        Start();
        Settle();

        // Ring 1 holds 9, 1 and 2, which is a run that wraps from 9 to 1, so they clear. The 5 is
        // not part of the run and stays.
        TapAndSettle(2, 2);

        Assert.Equal(new[] { ". . . . .", ". . . . .", ". 5 . . .", ". . . . .", ". . . . ." }, Host.Board());
    }

    [Fact]
    public void ARingWithoutAnEventDoesNotStopTheSearchAndATapOnANumberDoesNothing()
    {
        Boards("1",
            "7 . . . 7",
            ". 4 . 6 .",
            ". . . . .",
            ". . . . .",
            ". . . . .");
        Start();
        Settle();

        // The tap is accepted, but no ripple starts: input stays unlocked, no cell rotates, and
        // after 4 s the board is unchanged.
        Assert.True(Host.Tap(1, 1));
        Assert.True(BlockController.Instance.isGameTouch);
        Assert.False(Turning(0, 0));
        Assert.False(Turning(1, 2));
        Host.Wait(4);
        Assert.Equal(new[] { "7 . . . 7", ". 4 . 6 .", ". . . . .", ". . . . .", ". . . . ." }, Host.Board());

        // Ring 1 holds 4 and 6, no event; ring 2 holds the 7s.
        TapAndSettle(2, 2);

        Assert.Equal(new[] { ". . . . .", ". 4 . 6 .", ". . . . .", ". . . . .", ". . . . ." }, Host.Board());
    }

    [Fact]
    public void FromLevelFifteenTheCountingDirectionFlipsEachTime()
    {
        Boards("15",
            ". . . . .",
            ". . . . .",
            ". . . . .",
            ". . 2 1 5",
            ". . 2 1 .");
        StartAt(15);
        Settle();

        // Ring 1 of (4, 4): the 1s clear and the 5 counts up; the 2s are on ring 2.
        TapAndSettle(4, 4);
        // Only the two bottom rows are compared, because the rest of the board is empty.
        Assert.Equal(new[] { ". . 2 . 6", ". . 2 . ." }, Host.Board().Skip(3));

        // Ring 1 of (4, 3): the 2s clear and the 6 counts down.
        TapAndSettle(4, 3);
        Assert.Equal(new[] { ". . . . 5", ". . . . ." }, Host.Board().Skip(3));
    }

    // ----------------------------------------------------------------- clear a level

    [Fact]
    public void ClearingLevelOnePaysGoldSavesTheBestLevelAndFliesInLevelTwo()
    {
        Start();
        Settle();

        // Every tap comes from level 1's hint marks, and the last ripple clears the level.
        PlayByHints(1);
        WaitUntil(() => At("CanvasGameUI/ClearWindow").activeSelf, 6);

        // The player starts with 100 gold, so the gain must fall within minGoldChance to
        // maxGoldChance, which is 1 to 100 here.
        int gained = SaveData.gold - 100;
        Assert.InRange(gained, 1, 100);
        Assert.Equal("1 ~ 100", TextAt("CanvasGameUI/ClearWindow/gold/goldText"));
        Assert.False(At("CanvasGameUI/ClearWindow/Bonus").activeSelf);
        Assert.Equal(2, SaveData.bestLevel);
        JsonData saved = JsonMapper.ToObject(PlayerPrefs.GetString("SDC"));
        Assert.Equal(2, (int)saved["bestLevel"]);
        Assert.Equal(SaveData.gold, (int)saved["gold"]);

        Settle();
        // The RandomGold digits are read from digit3 down to digit0. For example, "0", "0", "4",
        // "2" gives 42, which must equal the gain.
        Assert.Equal(gained, int.Parse(string.Concat(Enumerable.Range(0, 4).Reverse().Select(i => TextAt("CanvasGameUI/ClearWindow/RandomGold/digit" + i)))));
        Assert.Equal("2", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(2), Host.Board());
    }

    [Fact]
    public void AGoldEventLevelPaysThreeTimesWithTheBonus()
    {
        // These values make the base gain 50 to 60, so a level that pays three times must pay
        // between 150 and 180, in steps of 3.
        SaveData.minGoldChance = 50;
        SaveData.maxGoldChance = 60;
        StartAt(10);
        Settle();

        PlayByHints(10);
        WaitUntil(() => At("CanvasGameUI/ClearWindow").activeSelf, 6);

        int gained = SaveData.gold - 100;
        Assert.InRange(gained, 150, 180);
        Assert.Equal(0, gained % 3);
        Assert.Equal("50 ~ 60", TextAt("CanvasGameUI/ClearWindow/gold/goldText"));
        Assert.True(At("CanvasGameUI/ClearWindow/Bonus").activeSelf);
        Assert.Equal(11, SaveData.bestLevel);
    }

    [Fact]
    public void ClearingLevelTwoHundredTwentyOpensTheEnding()
    {
        StartAt(220);
        Settle();

        PlayByHints(220);
        // Clearing level 220 opens the ending instead of loading another level, and the best level
        // stays at 220.
        WaitUntil(() => At("CanvasGameUI/EndingMsgWindow").activeSelf, 6);

        Assert.Equal("220", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(220, SaveData.bestLevel);
    }

    // ----------------------------------------------------------------- level select

    [Fact]
    public void LevelSelectLoadsLowerLevelsFreeAndTheBestLevelForAResetCharge()
    {
        StartAt(5);
        Settle();
        Run("call Manager.ButtonLevelSelectOpen");
        Assert.True(At("CanvasGameUI/LevelSelectWindow").activeSelf);

        // A locked level does nothing.
        Assert.True(Host.ClickLevel(6));
        Assert.True(At("CanvasGameUI/LevelSelectWindow").activeSelf);
        Assert.Equal("5", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(20, SaveData.resetRemain);

        // A lower level is free.
        Assert.True(Host.ClickLevel(3));
        Settle();
        Assert.False(At("CanvasGameUI/LevelSelectWindow").activeSelf);
        Assert.Equal("3", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(3), Host.Board());
        Assert.Equal(20, SaveData.resetRemain);

        // No charge left: an interstitial, resetLevel charges back, and no load.
        SaveData.resetRemain = 0;
        SaveData.resetLevel = 2;
        Run("call Manager.ButtonLevelSelectOpen");
        Assert.True(Host.ClickLevel(5));
        Assert.Equal(1, Interstitials());
        Assert.Equal(2, SaveData.resetRemain);
        Assert.Equal("Restart(2)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.True(At("CanvasGameUI/LevelSelectWindow").activeSelf);
        Assert.Equal("3", TextAt("CanvasGameUI/Level/Text"));

        // The best level costs a charge.
        Assert.True(Host.ClickLevel(5));
        Settle();
        Assert.Equal(1, SaveData.resetRemain);
        Assert.Equal("5", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(5), Host.Board());
        Assert.Equal(1, Interstitials());
    }

    // ----------------------------------------------------------------- restart

    [Fact]
    public void RestartReloadsTheShownLevelAndLocksResetForThreeSeconds()
    {
        StartAt(15);
        Settle();
        TapAndSettle(3, 1);

        // A restart of the best level costs one charge, going from 20 to 19. It reloads level 15
        // as the file holds it and disables the button.
        Run("call Manager.ButtonReset");
        Assert.Equal(19, SaveData.resetRemain);
        Assert.Equal("Restart(19)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.False(ResetInteractable());
        Settle();
        Assert.Equal(Expected(15), Host.Board());
        // The button is still locked 0.8 s after the reload settles and is usable again 0.3 s
        // later.
        Host.Wait(0.8f);
        Assert.False(ResetInteractable());
        Host.Wait(0.3f);
        Assert.True(ResetInteractable());

        // No charge left on the best level: an interstitial, charges back, no reload and no lock.
        TapAndSettle(3, 1);
        string[] played = Host.Board();
        SaveData.resetRemain = 0;
        SaveData.resetLevel = 3;
        Run("call Manager.ButtonReset");
        Assert.Equal(1, Interstitials());
        Assert.Equal(3, SaveData.resetRemain);
        Assert.True(ResetInteractable());
        Host.Wait(3);
        Assert.Equal(played, Host.Board());

        // A lower level restarts free, with the lock.
        Run("call BlockController.LevelSelect 0");
        Run("call Manager.ButtonReset");
        Assert.Equal(3, SaveData.resetRemain);
        Assert.False(ResetInteractable());
        Settle();
        Assert.Equal("14", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(14), Host.Board());
    }

    // ----------------------------------------------------------------- hint

    [Fact]
    public void HintShowsTheNextMarkOnItsCellForACharge()
    {
        StartAt(15);
        Settle();

        // None left: an interstitial and hintLevel charges back, no mark.
        SaveData.hintRemain = 0;
        SaveData.hintLevel = 3;
        Run("call Manager.ButtonGame 1");
        Assert.Equal(1, Interstitials());
        Assert.Equal(3, SaveData.hintRemain);
        Assert.Equal("Hint(3)", TextAt("CanvasGameUI/Hint/Text"));
        Assert.DoesNotContain(Cells(), c => c.Find("hint1").gameObject.activeSelf);

        // One charge shows level 15's first mark, 1, on (3,1), and no other cell gets a mark.
        Run("call Manager.ButtonGame 1");
        Assert.Equal(2, SaveData.hintRemain);
        Assert.Equal("Hint(2)", TextAt("CanvasGameUI/Hint/Text"));
        Assert.True(Cell(3, 1).Find("hint1").gameObject.activeSelf);
        Assert.Equal("1", Cell(3, 1).Find("hint1").Find("Text").GetComponent<Text>().text);
        Assert.Single(Cells(), c => c.Find("hint1").gameObject.activeSelf);

        // After the hint ad is removed the count stays 99.
        StandInStore.paying = true;
        Run("call Purchaser.BuyAdBlocHint");
        Assert.Equal("Hint(99)", TextAt("CanvasGameUI/Hint/Text"));
        Run("call Manager.ButtonGame 1");
        Assert.Equal(99, SaveData.hintRemain);
        Assert.Equal("Hint(99)", TextAt("CanvasGameUI/Hint/Text"));
        // The next hint shows mark 2 on (1,3). The count stays at 99 and no further interstitial
        // is shown.
        Assert.Equal("2", Cell(1, 3).Find("hint1").Find("Text").GetComponent<Text>().text);
        Assert.True(Cell(1, 3).Find("hint1").gameObject.activeSelf);
        Assert.Equal(1, Interstitials());
    }

    // ----------------------------------------------------------------- previous/next level

    [Fact]
    public void TheArrowsMoveOneLevelWithinOneAndTheBestLevel()
    {
        StartAt(3);
        Settle();

        // At the best level, 3, the forward arrow does nothing.
        Run("call BlockController.LevelSelect 1");
        Assert.Equal("3", TextAt("CanvasGameUI/Level/Text"));

        Run("call BlockController.LevelSelect 0");
        Assert.Equal("2", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(2), Host.Board());
        // Two more steps back from level 2 stop at level 1.
        Run("call BlockController.LevelSelect 0");
        Run("call BlockController.LevelSelect 0");
        Assert.Equal("1", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(1), Host.Board());

        Run("call BlockController.LevelSelect 1");
        Assert.Equal("2", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(Expected(2), Host.Board());
    }

    // ----------------------------------------------------------------- helpers

    static void WaitUntil(Func<bool> done, float seconds)
    {
        // Checks once per frame, at 60 frames per second of waiting. A 4 s limit allows at most
        // 240 frames, and the final assert checks the condition once more.
        for (int frame = 0; frame < seconds * 60 && !done(); frame++)
        {
            Host.Frames(1);
        }
        Assert.True(done(), "not within " + seconds + " s");
    }

    /// <summary>Until the board takes taps again: after a ripple, a load or a clear.</summary>
    static void Settle()
    {
        WaitUntil(() => BlockController.Instance.isGameTouch, 15);
    }

    static void TapAndSettle(int y, int x)
    {
        Assert.True(Host.Tap(y, x));
        Settle();
    }

    JsonData Map()
    {
        return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, "4.Etc", "MapData.txt")));
    }

    /// <summary>The level's board as the file holds it.</summary>
    string[] Expected(int level)
    {
        // The cells are stored flat in row-major order, so on a 5-cell side (3,1) is index 16. A
        // value of -1 is shown as ".".
        JsonData map = Map()[level.ToString()];
        int size = (int)map["size"];
        return Enumerable.Range(0, size)
            .Select(y => string.Join(" ", Enumerable.Range(0, size).Select(x => (int)map["num"][y * size + x]).Select(n => n == -1 ? "." : n.ToString())))
            .ToArray();
    }

    /// <summary>
    /// Taps the level's hint marks in order, settling after each but the last: each digit of a
    /// mark is a tap number, so 13 is taps 1 and 3 on that cell.
    /// </summary>
    void PlayByHints(int level)
    {
        JsonData map = Map()[level.ToString()];
        int size = (int)map["size"];
        List<(int tap, int y, int x)> taps = new List<(int, int, int)>();
        for (int i = 0; i < size * size; i++)
        {
            int hint = (int)map["hint"][i];
            if (hint != -1)
            {
                // Each digit of a mark is a tap number at that cell. A mark of 13 at index 7 on a
                // 5-cell side gives the taps (1, 1, 2) and (3, 1, 2).
                taps.AddRange(hint.ToString().Select(d => (d - '0', i / size, i % size)));
            }
        }
        // Tuples sort by tap number first, so the taps run in the order the marks give.
        taps.Sort();
        for (int i = 0; i < taps.Count; i++)
        {
            // Settle runs only between taps. The caller has to wait for the last ripple itself.
            if (i > 0)
            {
                Settle();
            }
            Assert.True(Host.Tap(taps[i].y, taps[i].x));
        }
    }

    /// <summary>The tests' own MapData.txt: one level of these rows, no hints.</summary>
    void Boards(string level, params string[] rows)
    {
        // "." becomes -1. The side is the number of rows, types are all 0 and hints are all -1, so
        // five rows give 25 entries in each array.
        int[] num = rows.SelectMany(r => r.Split(' ')).Select(c => c == "." ? -1 : int.Parse(c)).ToArray();
        string json = "{\"" + level + "\":{\"size\":" + rows.Length
            + ",\"type\":[" + string.Join(",", num.Select(n => 0))
            + "],\"num\":[" + string.Join(",", num)
            + "],\"hint\":[" + string.Join(",", num.Select(n => -1)) + "]}}";
        File.WriteAllText(Path.Combine(dir, "4.Etc", "MapData.txt"), json);
    }

    static IEnumerable<Transform> Cells()
    {
        Transform board = At("CanvasGame").transform;
        // Only active children that carry a BlockHandler count as cells.
        return Enumerable.Range(0, board.childCount).Select(board.GetChild).Where(t => t.gameObject.activeSelf && t.GetComponent<BlockHandler>() != null);
    }

    static Transform Cell(int y, int x)
    {
        // Single fails the test if no cell, or more than one cell, has this position.
        return Cells().Single(t => t.GetComponent<BlockHandler>().Y == y && t.GetComponent<BlockHandler>().X == x);
    }

    static bool Turning(int y, int x)
    {
        // Any non-zero Euler angle means the cell is in its turn animation, because a resting cell
        // has no rotation.
        Vector3 e = Cell(y, x).localRotation.eulerAngles;
        return e.x != 0f || e.y != 0f || e.z != 0f;
    }

    static bool ResetInteractable()
    {
        return At("CanvasGameUI/Reset").GetComponent<Button>().interactable;
    }

    int Interstitials()
    {
        // Each interstitial shown adds one line starting with "Interstitial shown" to Output.
        return Output.Split('\n').Count(line => line.StartsWith("Interstitial shown"));
    }
}
