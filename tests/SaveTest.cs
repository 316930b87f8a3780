/*
 * Checks that progress is stored in PlayerPrefs under "SDC" and in an SDC file in the temporary
 * saves folder, and how a file already in that folder with a higher or lower best level is handled
 * when the game starts. WriteCloud puts the given values into the static SaveData fields while it
 * serialises, then restores the previous values, so the scene starts with the test defaults while
 * the file holds other progress.
 */
using System.IO;
using LitJson;
using Player;
using UnityEngine;
using Xunit;

public class SaveTest : SceneTest
{
    string CloudFile
    {
        get { return Path.Combine(dir, "saves", "SDC"); }
    }

    void WriteCloud(int bestLevel, int gold, int resetRemain)
    {
        // The old values are kept so that only the written file carries the given progress.
        int[] kept = { SaveData.bestLevel, SaveData.gold, SaveData.resetRemain };
        SaveData.bestLevel = bestLevel;
        SaveData.gold = gold;
        SaveData.resetRemain = resetRemain;
        Directory.CreateDirectory(Path.Combine(dir, "saves"));
        File.WriteAllText(CloudFile, JsonMapper.ToJson(new SaveData()));
        SaveData.bestLevel = kept[0];
        SaveData.gold = kept[1];
        SaveData.resetRemain = kept[2];
    }

    static JsonData Saved(string json)
    {
        return JsonMapper.ToObject(json);
    }

    static bool ServerMsgOpen()
    {
        return At("CanvasGameUI/ServerMsgWindow").activeSelf;
    }

    [Fact]
    public void ProgressFromPlayComesBackAtTheNextStart()
    {
        // Level 1 is cleared within 14 s, then a restart and a hint each cost one charge, leaving
        // 19 of each.
        Start();
        Host.Wait(3);
        Run("tap 2 2");
        Host.Wait(14);
        Run("call Manager.ButtonReset");
        Host.Wait(4);
        Run("call Manager.ButtonGame 1");
        Host.Wait(1);
        int gold = SaveData.gold;
        string board = Board();
        Assert.True(gold > 100);

        // Scrambling the fields before Start shows that the values below come back from storage.
        SaveData.bestLevel = 1;
        SaveData.gold = 0;
        SaveData.resetRemain = 5;
        SaveData.hintRemain = 5;
        Start();
        Host.Wait(3);

        Assert.Equal(2, SaveData.bestLevel);
        Assert.Equal(gold, SaveData.gold);
        Assert.Equal("2", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(board, Board());
        Assert.Equal("Restart(19)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal("Hint(19)", TextAt("CanvasGameUI/Hint/Text"));
    }

    [Fact]
    public void HigherCloudLevelOpensServerMessageAndRestoreTakesItOver()
    {
        WriteCloud(30, 5000, 7);
        Start();
        Host.Wait(3);
        Run("call Manager.ButtonReset");
        // The message window is not open 30 s after start and is open by 50 s. The level stays at
        // 1 until RestoreData runs.
        Host.Wait(27);
        Assert.False(ServerMsgOpen());

        Host.Wait(20);
        Assert.True(ServerMsgOpen());
        Assert.Equal("1", TextAt("CanvasGameUI/Level/Text"));

        Run("call SaveManager.RestoreData");
        Host.Wait(3);

        Assert.False(ServerMsgOpen());
        Assert.Equal("30", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal("Restart(7)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal(5000, SaveData.gold);
        Assert.Equal(30, (int)Saved(PlayerPrefs.GetString("SDC"))["bestLevel"]);

        // After the restore, the next save writes to the file again: 7 charges minus the one just
        // spent gives 6.
        Run("call Manager.ButtonReset");
        Assert.Equal(6, (int)Saved(File.ReadAllText(CloudFile))["resetRemain"]);
    }

    [Fact]
    public void LowerCloudLevelChangesNothingAndLaterSavesOverwriteIt()
    {
        WriteCloud(3, 5000, 7);
        StartAt(10);
        Host.Wait(50);

        Assert.False(ServerMsgOpen());
        Assert.Equal("10", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal(100, SaveData.gold);

        // The lower copy is replaced by the current progress: level 10 and 19 restarts.
        Run("call Manager.ButtonReset");
        JsonData cloud = Saved(File.ReadAllText(CloudFile));
        Assert.Equal(10, (int)cloud["bestLevel"]);
        Assert.Equal(19, (int)cloud["resetRemain"]);
    }

    [Fact]
    public void WithoutCloudCopyNothingOpensAndLaterSavesCreateIt()
    {
        Start();
        Host.Wait(50);

        Assert.False(ServerMsgOpen());
        Assert.False(File.Exists(CloudFile));

        // The first save creates the file with exactly the string stored in PlayerPrefs.
        Run("call Manager.ButtonReset");
        Assert.Equal(PlayerPrefs.GetString("SDC"), File.ReadAllText(CloudFile));
    }
}
