/*
 * Plays the hero's moves: running, turning, jumping, picking up, throwing and using doors. Picking
 * up outlines what the hero touches and stacks held things under Possessions. Held checks ancestry
 * at any depth, so stacked things count as held.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests : Play
{
    [Fact]
    public void RunsTurnsJumpsOnlyFromTheGroundLandsAndStopsAtWalls()
    {
        Level();
        Run("right 30");
        // Thirty frames of running right reach x ≈ 2.4.
        Assert.Equal(2.4f, At("Hero").x, 1);
        Run("left");
        Assert.True(Find("Hero").transform.localScale.x < 0);
        Run("jump");
        Run("wait 5");
        // A second jump 5 frames later is mid-air and ignored, so only one sndJump plays. The hero
        // goes above y = 2 and lands back at 0.75.
        Run("jump");
        Run("wait 10");
        Assert.True(At("Hero").y > 2);
        Run("wait 60");
        Assert.Equal(0.75f, At("Hero").y, 2);
        Assert.Equal(1, Played("sndJump"));
        Run("left 300");
        // Running left for 300 frames stops at the wall at -17.5.
        Assert.Equal(-17.5f, At("Hero").x, 2);
    }

    [Fact]
    public void OutlinesWhatItTouchesAndStacksItAboveTheHead()
    {
        Level();
        Run("right 30");
        Assert.True(Outlined("Bucket"));
        Assert.False(Outlined("Crate"));
        Run("pickup");
        Assert.True(Held("Bucket"));
        // Once held, the bucket is no longer outlined.
        Assert.False(Outlined("Bucket"));
        // Taking the bucket frees the plunger stuck to it, which falls at the hero's feet.
        Run("wait 60");
        Assert.Equal(0.3f, At("Plunger").y, 2);
        Run("pickup");
        Run("wait 30");
        Assert.True(Held("Plunger"));
        // Once picked up, the plunger rides at 2.6 above the bucket, and the stack follows the
        // hero's x as it runs.
        Assert.Equal(2.6f, At("Plunger").y, 2);
        Run("left 40");
        Assert.Equal(At("Hero").x, At("Bucket").x, 2);
    }

    [Fact]
    public void PickingUpPastTheLimitDropsTheOldestFirst()
    {
        Level();
        Run("right 30");
        Run("pickup");
        Run("wait 60");
        Run("pickup");
        Run("wait 610");
        GameObject roll = Engine.objects.Last(go => go.name == "Roll");
        roll.GetComponent<ToiletPaper>().Daze();
        // A dazed roll set at the hero's feet can be picked up.
        roll.transform.position = new Vector2(At("Hero").x, 0.69f);
        Run("pickup");
        // Taking the roll as a third thing drops the bucket, the oldest, and keeps the plunger.
        Assert.False(Held("Bucket"));
        Assert.True(Held("Plunger"));
        Assert.True(roll.transform.IsChildOf(Find("Possessions").transform));
        Find("Hero").transform.position = new Vector2(-3, 0.75f);
        Run("pickup");
        Assert.True(Held("Crate"));
        // After the crate is taken, Possessions has a single direct child.
        Assert.Equal(1, Find("Possessions").transform.childCount);
    }

    [Fact]
    public void ThrowsTheBottomOfTheStackTheWayItFacesIntoAToilet()
    {
        Level();
        Run("left 40");
        Run("pickup");
        Run("left 20");
        Run("throw");
        // The crate leaves the stack at once and is gone 30 frames later, with a splash and
        // ToiletA clogged.
        Assert.False(Held("Crate"));
        Run("wait 30");
        Assert.False(Find("Crate").activeSelf);
        Assert.Equal(1, Played("sndSplash"));
        Assert.True(Get<Toilet>("ToiletA").clogged);
    }

    [Fact]
    public void UpOrStairsAtADoorTakesTheHeroToTheDoorItLinksTo()
    {
        Level();
        Run("up");
        Run("wait 10");
        // Up away from any door leaves the hero at x = 0.
        Assert.Equal(0, At("Hero").x, 2);
        Run("left 96");
        Assert.True(Outlined("DoorDown"));
        Run("up");
        Run("wait 30");
        // Up at DoorDown lands the hero at (11, 6.75), and stairs there return it to (-8, 0.75).
        Assert.Equal(11, At("Hero").x, 2);
        Assert.Equal(6.75f, At("Hero").y, 2);
        Run("stairs");
        Run("wait 30");
        Assert.Equal(-8, At("Hero").x, 2);
        Assert.Equal(0.75f, At("Hero").y, 2);
    }
}
