/*
 * Tests for the settings window, the tutorial pages, and window and back-key handling in the game
 * scene. Each test starts the scene with Start or StartAt and drives it through Run with "call",
 * "key" or "press" commands. Host.Wait or Host.Frames moves time forward. The test then reads
 * objects by hierarchy path with At and TextAt and checks the Output text or the saved values. A
 * second Start inside a test checks what survives a relaunch, such as the language, sound and
 * progress kept in PlayerPrefs. SaveData fields set before a start are the saved state the scene
 * loads.
 */
using System;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class SettingsTest : SceneTest
{
    /// <summary>
    /// The toggle name is appended to the settings window's ToggleGroup path. If At finds no
    /// object, the result is false rather than an exception, so a missing toggle reads as off.
    /// </summary>
    static bool On(string toggle)
    {
        GameObject go = At("CanvasGameUI/SettingWindow/ToggleGroup/" + toggle);
        return go != null && go.GetComponent<Toggle>().isOn;
    }

    /// <summary>
    /// activeSelf is the object's own flag, so it can be true while a parent is inactive. The
    /// result of At is not null-checked here.
    /// </summary>
    static bool Active(string path)
    {
        return At(path).activeSelf;
    }

    [Fact]
    public void KoreanChoiceRetextsTheUiAndComesBackAtTheNextStart()
    {
        Start();
        Run("call Manager.SettingWindowOpen");
        // With nothing saved and the process's default LANG, English is the selected language on a
        // first start.
        Assert.True(On("ToggleEng"));

        // Choosing Korean changes the texts across the whole canvas, including the upgrade window,
        // which this test never opens.
        Run("call Manager.SettingWindowKor true");
        Assert.Equal("다시하기(20)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal("힌트(20)", TextAt("CanvasGameUI/Hint/Text"));
        Assert.Equal("설정", TextAt("CanvasGameUI/SettingWindow/Text"));
        Assert.Equal("1개", TextAt("CanvasGameUI/UpgradeWindow/ButtonReset/Text"));

        // Starting again without clearing anything acts as a relaunch, so both the Korean texts
        // and the Korean toggle must come back from the saved choice.
        Start();
        Run("call Manager.SettingWindowOpen");
        Assert.Equal("다시하기(20)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.True(On("ToggleKor"));
        Assert.False(On("ToggleEng"));

        // Switching back shows that the choice can be reversed, and the English text returns with
        // the same count.
        Run("call Manager.SettingWindowEng true");
        Assert.Equal("Restart(20)", TextAt("CanvasGameUI/Reset/Text"));
    }

    [Fact]
    public void SavedLanguageWinsOverTheDeviceLanguage()
    {
        // Setting LANG to a Korean locale is how this test makes the device language Korean, so
        // with no saved choice the scene opens in Korean.
        Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
        Start();
        Run("call Manager.SettingWindowOpen");
        Assert.Equal("상점", TextAt("CanvasGameUI/Shop/Text"));
        Assert.True(On("ToggleKor"));
        Assert.False(On("ToggleEng"));

        // After English is chosen explicitly, the relaunch shows English even though LANG still
        // names Korean, so a saved choice is read ahead of the device language.
        Run("call Manager.SettingWindowEng true");
        Start();
        Run("call Manager.SettingWindowOpen");
        Assert.Equal("Shop", TextAt("CanvasGameUI/Shop/Text"));
        Assert.True(On("ToggleEng"));
        Assert.False(On("ToggleKor"));
    }

    [Fact]
    public void SoundAndMusicSwitchOffAndStayOffAtTheNextStart()
    {
        Start();
        Run("call Manager.SettingWindowOpen");
        // Each Image child is inactive while its setting is on; the asserts after the save calls
        // show it as the off marker.
        Assert.False(Active("CanvasGameUI/SettingWindow/Sound/Image"));
        Assert.False(Active("CanvasGameUI/SettingWindow/Music/Image"));
        Assert.True(At("SoundManager/music").GetComponent<AudioSource>().isPlaying);

        // SoundSave and MusicSave each flip their setting and save it. One call each turns both
        // off, shows both images and stops the music immediately.
        Run("call SoundManager.SoundSave");
        Run("call SoundManager.MusicSave");
        Assert.True(Active("CanvasGameUI/SettingWindow/Sound/Image"));
        Assert.True(Active("CanvasGameUI/SettingWindow/Music/Image"));
        Assert.False(At("SoundManager/music").GetComponent<AudioSource>().isPlaying);

        Start();
        // Waiting six seconds reaches the point where music plays when it is on, as the last check
        // of this test shows. Silence here therefore comes from the saved setting.
        Host.Wait(6);
        Assert.False(At("SoundManager/music").GetComponent<AudioSource>().isPlaying);
        Run("call Manager.SettingWindowOpen");
        // With sound off, opening the window plays no touch sound.
        Assert.False(At("SoundManager/uiTouch").GetComponent<AudioSource>().isPlaying);
        Assert.True(Active("CanvasGameUI/SettingWindow/Sound/Image"));
        Assert.True(Active("CanvasGameUI/SettingWindow/Music/Image"));

        // A second MusicSave turns music back on while sound stays off, and the music plays after
        // a relaunch, so the two settings are saved separately.
        Run("call SoundManager.MusicSave");
        Start();
        Host.Wait(6);
        Assert.True(At("SoundManager/music").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void RateAndMoreGamesOpenTheirStorePages()
    {
        Start();
        // Both calls report their links as OpenURL lines in Output, and only the link text is
        // checked.
        Run("call Manager.SettingWindowRate");
        Run("call Manager.SettingWindowMoreGame");

        Assert.Contains("OpenURL market://details?id=com.example.match3wave", Output);
        Assert.Contains("OpenURL market://details?id=com.example.brainoflegend", Output);
    }

    [Fact]
    public void TestResetPutsProgressBackSavesItAndLoadsLevelOne()
    {
        // These non-default values are the progress the reset must undo. Both ad flags set to
        // false mean removed ads, and the reset turns them back to true.
        SaveData.resetLevel = 4;
        SaveData.resetRemain = 5;
        SaveData.hintRemain = 7;
        SaveData.dayViewCount = 5;
        SaveData.resetAd = false;
        SaveData.bannerAd = false;
        // StartAt(30) begins with a best level of 30, so the return to level 1 is visible.
        StartAt(30);
        Host.Wait(3);

        Run("call Manager.TestResetSaveData");
        Host.Wait(3);

        Assert.Equal("1", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal("Restart(20)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal("Hint(20)", TextAt("CanvasGameUI/Hint/Text"));
        // The save is one string under the PlayerPrefs key SDC. The fragments keep their trailing
        // comma so that a value of 1 cannot also match 10 or 11.
        string saved = PlayerPrefs.GetString("SDC");
        foreach (string value in new[] { "\"bestLevel\":1,", "\"resetLevel\":1,", "\"resetRemain\":20,", "\"dayViewCount\":0,", "\"resetAd\":true", "\"bannerAd\":true" })
        {
            Assert.Contains(value, saved);
        }

        // A relaunch after the reset shows the level-one board, so the reset was saved and not
        // only displayed. Host.Board returns one string per row.
        Start();
        Host.Wait(3);
        Assert.Equal(new[] { ". . . . .", ". . 1 . .", ". . . 1 .", ". . . . .", ". . . . ." }, Host.Board());
    }
}

public class TutorialsTest : SceneTest
{
    static bool Interactable(string button)
    {
        return At("CanvasGameUI/TutorialsWindow/miniBar/" + button).GetComponent<Button>().interactable;
    }

    /// <summary>
    /// Returns the number of the first active page child, 1 to 5, under Mask, or 0 when none is
    /// active. It relies on at most one page being shown at a time.
    /// </summary>
    static int Page()
    {
        for (int i = 1; i <= 5; i++)
        {
            if (At("CanvasGameUI/TutorialsWindow/Mask/" + i).activeSelf)
            {
                return i;
            }
        }
        return 0;
    }

    [Fact]
    public void LevelOneOpensTheTutorialAfterTwoSecondsAndPagesSlide()
    {
        Start();
        // Checking at 1.8 and again at 2.2 seconds pins the automatic opening between those two
        // times.
        Host.Wait(1.8f);
        Assert.False(At("CanvasGameUI/TutorialsWindow").activeSelf);
        Host.Wait(0.4f);
        Assert.True(At("CanvasGameUI/TutorialsWindow").activeSelf);
        Assert.Equal(1, Page());
        Assert.False(Interactable("left"));
        Assert.True(Interactable("right"));

        // Each slide gets one second of simulated time before Page is read.
        Run("call TutorialsManager.ButtonRight");
        Host.Wait(1);
        Assert.Equal(2, Page());
        Assert.True(Interactable("left"));

        Run("call TutorialsManager.ButtonLeft");
        Host.Wait(1);
        Assert.Equal(1, Page());

        // After the window is closed, TutorialsWindowOpenFast shows it again on page 1 without the
        // two-second delay.
        Run("call Manager.TutorialsWindowClose");
        Host.Wait(1);
        Assert.False(At("CanvasGameUI/TutorialsWindow").activeSelf);
        Run("call Manager.TutorialsWindowOpenFast");
        Assert.True(At("CanvasGameUI/TutorialsWindow").activeSelf);
        Assert.Equal(1, Page());
    }

    /// <summary>
    /// Starts at the given best level and checks the page the tutorial opens on by itself. It then
    /// reopens from page 1 and presses right until the button is disabled, recording the right
    /// button's state on each page. Entries after the first false keep their default false.
    /// Example: best level 15 opens on page 4, and right is enabled on pages 1 to 3, giving true,
    /// true, true, false, false.
    /// </summary>
    bool[] RightByPage(int bestLevel, int autoPage)
    {
        StartAt(bestLevel);
        Host.Wait(2.5f);
        Assert.Equal(autoPage, Page());
        Run("call Manager.TutorialsWindowClose");
        Host.Wait(1);
        Run("call Manager.TutorialsWindowOpenFast");
        bool[] right = new bool[5];
        for (int page = 1; page <= 5; page++)
        {
            right[page - 1] = Interactable("right");
            if (!right[page - 1])
            {
                break;
            }
            Run("call TutorialsManager.ButtonRight");
            Host.Wait(1);
            Assert.Equal(page + 1, Page());
        }
        return right;
    }

    [Fact]
    public void RightButtonStopsAtThePagesTheBestLevelHasNotReached()
    {
        // Right stops at page 3 for best level 1, at page 4 for best level 15, and at page 5, the
        // last page, for best level 40.
        Assert.Equal(new[] { true, true, false, false, false }, RightByPage(1, 1));
        Assert.Equal(new[] { true, true, true, false, false }, RightByPage(15, 4));
        Assert.Equal(new[] { true, true, true, true, false }, RightByPage(40, 5));
        // This reads the state left by the last call, page 5, where left is still enabled.
        Assert.True(Interactable("left"));
    }
}

public class WindowsTest : SceneTest
{
    [Fact]
    public void BackKeyClosesEachWindow()
    {
        StartAt(2);
        Host.Wait(3);
        // Each entry pairs a window with the Manager method that opens it, split on the colon.
        // Escape must close both the window and the PopupBG backdrop, and none of these presses
        // may quit.
        foreach (string window in new[] { "LevelSelectWindow:ButtonLevelSelectOpen", "UpgradeWindow:UpgradeWindowOpen", "ShopWindow:ShopWindowOpen", "SettingWindow:SettingWindowOpen", "TutorialsWindow:TutorialsWindowOpenFast" })
        {
            string[] w = window.Split(':');
            Run("call Manager." + w[1]);
            Host.Wait(1);
            Assert.True(At("CanvasGameUI/" + w[0]).activeSelf, w[0]);
            Run("key Escape");
            Host.Wait(1);
            Assert.False(At("CanvasGameUI/" + w[0]).activeSelf, w[0]);
            Assert.False(At("CanvasGameUI/PopupBG").activeSelf, w[0]);
        }
        Assert.DoesNotContain("Application.Quit", Output);
    }

    [Fact]
    public void BackKeyTwiceWithinTwoSecondsOnTheBoardQuits()
    {
        StartAt(2);
        Host.Wait(3);
        Run("key Escape");
        Host.Wait(1.9f);
        // The second Escape on the board comes 1.9 seconds after the first, inside the two-second
        // limit.
        Run("key Escape");

        Assert.Contains("Application.Quit", Output);
    }

    [Fact]
    public void BackKeyQuitsOnlyOnASecondBoardPressWithinTwoSeconds()
    {
        StartAt(2);
        Host.Wait(3);
        Run("key Escape");
        // With 2.1 seconds between presses, the first press has expired, so the second only starts
        // a new count. The following 2.1-second wait lets that press expire as well.
        Host.Wait(2.1f);
        Run("key Escape");
        Assert.DoesNotContain("Application.Quit", Output);

        Host.Wait(2.1f);
        Run("call Manager.SettingWindowOpen");
        // No time passes between these presses. The first closes the settings window and does not
        // count toward quitting; the second is the first board press, and the third quits.
        Run("key Escape");
        Run("key Escape");
        Assert.DoesNotContain("Application.Quit", Output);

        Run("key Escape");
        Assert.Contains("Application.Quit", Output);
    }

    /// <summary>
    /// Calls pointer down or pointer up directly on whichever of the two animation components the
    /// object has. A null entry matches neither type pattern and is skipped.
    /// </summary>
    static void Hold(string path, bool down)
    {
        foreach (MonoBehaviour b in new MonoBehaviour[] { At(path).GetComponent<ButtonAnimation>(), At(path).GetComponent<ButtonNormalAnimation>() })
        {
            if (down && b is IPointerDownHandler d)
            {
                d.OnPointerDown(new PointerEventData());
            }
            if (!down && b is IPointerUpHandler u)
            {
                u.OnPointerUp(new PointerEventData());
            }
        }
    }

    static float Scale(string path)
    {
        return At(path).transform.localScale.x;
    }

    [Fact]
    public void PressedButtonShrinksAndBouncesBackToOne()
    {
        Start();
        // A full press must lift the largest scale seen over 60 frames to at least 1.14, then
        // settle back to exactly 1.
        Run("press CanvasGameUI/Reset");
        float most = 0;
        for (int i = 0; i < 60; i++)
        {
            Host.Frames(1);
            most = Math.Max(most, Scale("CanvasGameUI/Reset"));
        }
        Assert.True(most >= 1.14f);
        Assert.Equal(1f, Scale("CanvasGameUI/Reset"));

        // While held down the button stays at a scale of 0.8, and it returns to 1 after release.
        Hold("CanvasGameUI/Reset", true);
        Host.Wait(0.5f);
        Assert.Equal(0.8f, Scale("CanvasGameUI/Reset"));
        Hold("CanvasGameUI/Reset", false);
        Host.Wait(1);
        Assert.Equal(1f, Scale("CanvasGameUI/Reset"));
    }

    [Fact]
    public void ShopButtonAnimatesOnlyWhileInteractable()
    {
        StartAt(2);
        Host.Wait(3);
        Run("call Manager.ShopWindowOpen");
        Host.Wait(1);
        // The shop's ButtonReset shrinks only to 0.96 while held.
        Hold("CanvasGameUI/ShopWindow/ButtonReset", true);
        Host.Wait(0.5f);
        Assert.Equal(0.96f, Scale("CanvasGameUI/ShopWindow/ButtonReset"));
        Hold("CanvasGameUI/ShopWindow/ButtonReset", false);
        Host.Wait(0.5f);
        Assert.Equal(1f, Scale("CanvasGameUI/ShopWindow/ButtonReset"));

        // Once the reset product is paid for, the button is no longer interactable, and holding it
        // leaves its scale at 1.
        StandInStore.paying = true;
        Run("call Purchaser.BuyAdBlocReset");
        Assert.False(At("CanvasGameUI/ShopWindow/ButtonReset").GetComponent<Button>().interactable);
        Hold("CanvasGameUI/ShopWindow/ButtonReset", true);
        Host.Wait(0.5f);
        Assert.Equal(1f, Scale("CanvasGameUI/ShopWindow/ButtonReset"));
    }

    [Fact]
    public void MessageWindowsOpenWithTheirTextsAndClose()
    {
        StartAt(2);
        Host.Wait(3);
        // Each message window is opened and closed through Manager methods named after it, and
        // PopupBG comes and goes with each one.
        foreach (string name in new[] { "RateMsg", "ServerMsg", "EndingMsg" })
        {
            Run("call Manager." + name + "WindowOpen");
            Host.Wait(1);
            Assert.True(At("CanvasGameUI/" + name + "Window").activeSelf, name);
            Assert.True(At("CanvasGameUI/PopupBG").activeSelf, name);
            Run("call Manager." + name + "WindowClose");
            Host.Wait(1);
            Assert.False(At("CanvasGameUI/" + name + "Window").activeSelf, name);
            Assert.False(At("CanvasGameUI/PopupBG").activeSelf, name);
        }
        // The texts are read after the windows close, so they stay set on inactive windows.
        Assert.Equal("Enjoying the game? Please give it a rating!", TextAt("CanvasGameUI/RateMsgWindow/Text"));
        Assert.StartsWith("A saved game with a higher level", TextAt("CanvasGameUI/ServerMsgWindow/Text"));
        Assert.Equal("Congratulations!\nYou cleared all 220 levels!", TextAt("CanvasGameUI/EndingMsgWindow/Text"));
    }
}
