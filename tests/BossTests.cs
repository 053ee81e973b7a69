/*
 * Plays the boss fight through typed input. Summon loads the level and clogs both toilets, which
 * brings on the boss, then waits for it to appear. ThrowAtBoss moves a thing under the hero, picks
 * it up, puts the boss 2.5 units to its right and throws. The tests use these steps to check the
 * boss's jumping, dazing and death, the roll it summons, and the win.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : Play
{
    private static void Summon()
    {
        Level();
        Run("wait");
        // Clogging both toilets is what starts boss mode, as EnemyTests shows.
        Get<Toilet>("ToiletA").Clog();
        Get<Toilet>("ToiletB").Clog();
        Run("wait 60");
    }

    /// <summary>The hero takes the thing where it stands and throws it at the boss put before it.</summary>
    private static void ThrowAtBoss(string thing)
    {
        Put(thing, At("Hero").x);
        Run("pickup");
        Run("wait 30");
        // The boss is put in only after the pickup has had 30 frames, 2.5 units ahead of the hero,
        // so that the throw reaches it.
        Put("Boss", At("Hero").x + 2.5f);
        Run("throw");
        Run("wait 20");
    }

    [Fact]
    public void JumpsAtTheHeroIsDazedThenFilledToDeathAndGoesDownABrokenToiletToWin()
    {
        Summon();
        Run("wait 150");
        Assert.InRange(At("Boss").x, 0, 5);
        Assert.Contains("Jump", Get<Animator>("Boss").triggers);
        // The hero is taken to x = -3 at ground height 0.75, the height it lands at in HeroTests.
        Find("Hero").transform.position = new Vector2(-3, 0.75f);
        ThrowAtBoss("Crate");
        // A crate dazes the awake boss, and a bucket then kills the dazed boss and is used up.
        Assert.Equal(true, Parameter("Boss", "Dazed"));
        ThrowAtBoss("Bucket");
        Assert.False(Find("Bucket").activeSelf);
        Assert.Equal(true, Parameter("Boss", "Dead"));
        Assert.Equal(1, Played("sndKill"));
        Run("wait 30");
        // The dead boss is put under the hero so the hero outlines it and can pick it up, then
        // throws it down a broken toilet from x = 4.5 to reach Win.
        Put("Boss", At("Hero").x);
        Run("wait");
        Assert.True(Outlined("Boss"));
        Run("pickup");
        Find("Hero").transform.position = new Vector2(4.5f, 0.75f);
        Run("throw");
        Run("wait 20");
        Assert.Equal("Win", Engine.sceneName);
    }

    [Fact]
    public void AwakeHitsTakeHealthByWeightOnceEachAndDazedHitsFillIt()
    {
        Summon();
        Find("Hero").transform.position = new Vector2(-3, 0.75f);
        ThrowAtBoss("Bucket");
        ThrowAtBoss("Bucket");
        // Hitting twice with the same bucket plays sndBoss only once, and the crate brings it to
        // two.
        Assert.Equal(1, Played("sndBoss"));
        ThrowAtBoss("Crate");
        Assert.Equal(true, Parameter("Boss", "Dazed"));
        Assert.Equal(2, Played("sndBoss"));
        ThrowAtBoss("Plunger");
        Assert.False(Find("Plunger").activeSelf);
        // A plunger is used up on the dazed boss but does not kill it, so Dead is never set.
        Assert.Null(Parameter("Boss", "Dead"));
    }

    [Fact]
    public void SummonsRollsAfterItsRunOfJumpsAndItsDeathFinishesThem()
    {
        Summon();
        // After 400 more frames the boss has summoned exactly one roll, and its death marks that
        // roll donezo.
        Run("wait 400");
        GameObject[] rolls = Engine.objects.Where(go => go.name == "Roll").ToArray();
        Assert.Single(rolls);
        Assert.Contains("Summon", Get<Animator>("Boss").triggers);
        Find("Hero").transform.position = new Vector2(-3, 0.75f);
        ThrowAtBoss("Crate");
        ThrowAtBoss("Bucket");
        Assert.True(rolls[0].GetComponent<ToiletPaper>().donezo);
    }
}
