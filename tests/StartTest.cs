/*
 * A fresh start shows level 1, twenty restarts, and the level-one board of five rows with two
 * cells showing 1.
 */
using Player;
using Xunit;

public class StartTest : SceneTest
{
    [Fact]
    public void StartShowsLevelOneWithItsLabelAndCounts()
    {
        Start();
        Host.Wait(5);

        Assert.Equal("1", TextAt("CanvasGameUI/Level/Text"));
        Assert.Equal("Restart(20)", TextAt("CanvasGameUI/Reset/Text"));
        Assert.Equal(new[] { ". . . . .", ". . 1 . .", ". . . 1 .", ". . . . .", ". . . . ." }, Host.Board());
    }
}
