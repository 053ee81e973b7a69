/*
 * Checks the menu scenes. Up and down move between the options, wrapping round. Pickup opens the
 * chosen option's scene. Cancel goes back to Title, or quits when already there. From the level,
 * cancel returns to Title and submit starts the level again.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void OptionsWrapBothWaysAndOpenTheirScene()
    {
        Engine.LoadScene("Lose");
        // The options wrap both ways: up from Retry reaches Title, and two downs from Retry come
        // back to it.
        Run("up");
        Assert.True(Find("Title").activeSelf);
        Assert.False(Find("Retry").activeSelf);
        Run("down");
        Assert.True(Find("Retry").activeSelf);
        Run("down");
        Run("down");
        Assert.True(Find("Retry").activeSelf);
        Run("pickup");
        Assert.Equal("Main", Engine.sceneName);
    }

    [Fact]
    public void CancelQuitsOnTitleAndGoesBackToTitleElsewhere()
    {
        Engine.LoadScene("Win");
        Run("cancel");
        Assert.Equal("Title", Engine.sceneName);
        // The first cancel only loads Title, and quit is set only by cancelling on Title.
        Assert.False(Engine.quit);
        Run("cancel");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CancelInTheLevelGoesBackToTitle()
    {
        Level();
        Run("right 10");
        Run("cancel");
        Assert.Equal("Title", Engine.sceneName);
        Run("submit");
        Assert.Equal("Main", Engine.sceneName);
    }
}
