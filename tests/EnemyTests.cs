/*
 * Tests the rolls and the toilets. Rolls wander, hurt the hero on touch and get dazed by thrown
 * things. Toilets spawn rolls on a shortening timer and reuse inactive ones. Clogging breaks a
 * toilet, and the last clog brings the boss. Rolls re-reads the engine's objects on each use, so
 * it always reflects the spawns so far.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
    private static GameObject[] Rolls => Engine.objects.Where(go => go.name == "Roll").ToArray();

    [Fact]
    public void RollsWanderAndHurtTheHeroWhoFlickersDropsAllAndLosesAtZero()
    {
        Level();
        Run("right 30");
        Run("pickup");
        // The first rolls appear between frames 590 and 610, so after waiting 610 two exist.
        Run("wait 610");
        // One roll is switched off so that only the other can reach the hero.
        Rolls[0].SetActive(false);
        GameObject roll = Rolls[1];
        // With the hero far left at -15, the roll wanders away from about x = 6 without touching
        // it.
        Find("Hero").transform.position = new Vector2(-15, 0.75f);
        Run("wait 150");
        Assert.NotEqual(6, roll.transform.position.x, 1);
        AudioSource audio = Get<AudioSource>("GameManager");
        // Touching the roll plays sndHurt, drops everything held and knocks the hero into Jumping.
        // Two frames later the hero's sprite is at alpha 0.4.
        roll.transform.position = At("Hero");
        Run("wait");
        Assert.Equal(1, Played("sndHurt"));
        Assert.False(Held("Bucket"));
        Assert.Equal(true, Parameter("Hero", "Jumping"));
        Run("wait 2");
        Assert.Equal(0.4f, Get<SpriteRenderer>("Hero").color.a);
        // Unhurtable while it flickers.
        roll.transform.position = At("Hero");
        Run("wait");
        Assert.Equal(1, Played("sndHurt"));
        // The loop touches the hero every 200 frames until the scene turns to Lose, at most five
        // times. The three sndHurt sounds show that the third hurt ends the game.
        for (int frames = 0; Engine.sceneName == "Main" && frames < 1000; frames += 200)
        {
            Run("wait 200");
            roll.transform.position = At("Hero");
            Run("wait");
        }
        Assert.Equal("Lose", Engine.sceneName);
        Assert.Equal(3, audio.oneShots.Count(c => c.name == "sndHurt"));
    }

    [Fact]
    public void ARollWalkingAcrossZeroReachesItsTarget()
    {
        Level();
        Run("wait 610");
        ToiletPaper roll = Rolls[0].GetComponent<ToiletPaper>();
        while (roll.velocity.x == 0)
            Run("wait");
        // Starting at -10 with target 2 makes the roll cross zero. The loop stops once it halts or
        // picks a new target, and it must end within 0.1 of 2.
        roll.transform.position = new Vector2(-10, roll.transform.position.y);
        roll.movingTowards = 2;
        while (roll.velocity.x != 0 && roll.movingTowards == 2)
            Run("wait");
        Assert.Equal(2, roll.transform.position.x, 0.1f);
        // Targets stay short of the walls (inner faces at x = -18 and 18), so each can be reached.
        Find("Hero").transform.position = new Vector2(11, 6.75f);
        for (int seconds = 0; seconds < 120; seconds++)
        {
            Run("wait 60");
            Assert.All(Rolls, go => Assert.InRange(Mathf.Abs(go.GetComponent<ToiletPaper>().movingTowards), 0, 18 - 1.29f / 2));
        }
    }

    [Fact]
    public void AThrownThingDazesARollThatShakesThenRecovers()
    {
        Level();
        Run("right 30");
        Run("pickup");
        Run("wait 610");
        ToiletPaper roll = Rolls[1].GetComponent<ToiletPaper>();
        // The roll is put at x = 4.5, in the path of the bucket thrown right from about 2.4.
        roll.transform.position = new Vector2(4.5f, roll.transform.position.y);
        Run("throw");
        Run("wait 10");
        Assert.True(roll.dazed);
        Assert.Equal(true, roll.GetComponent<Animator>().parameters["Dazed"]);
        Run("wait 150");
        float x = roll.transform.position.x;
        Run("wait");
        // While dazed it shakes by 0.1 per frame, and 60 frames later it has recovered.
        Assert.Equal(0.1f, Mathf.Abs(roll.transform.position.x - x), 3);
        Run("wait 60");
        Assert.False(roll.dazed);
    }

    [Fact]
    public void ToiletsSpawnOnAShrinkingTimerAndReuseInactiveRolls()
    {
        Level();
        Run("wait 590");
        Assert.Empty(Rolls);
        Run("wait 20");
        Assert.Equal(2, Rolls.Length);
        Assert.Equal(2, Played("sndEmerge"));
        Rolls[0].SetActive(false);
        Run("wait 550");
        // With one roll switched off, the next spawn has not come 550 frames later. It comes
        // within 20 more frames, sooner than the first did. There are then three rolls, all
        // active, so the inactive one was brought back.
        Assert.Equal(2, Played("sndEmerge"));
        Run("wait 20");
        Assert.Equal(3, Rolls.Length);
        Assert.True(Rolls.All(go => go.activeSelf));
    }

    [Fact]
    public void OneClogBreaksItsToiletAndTheLastBurstsThemAllAndSummonsTheBoss()
    {
        Level();
        Run("left 40");
        Run("pickup");
        Run("left 20");
        Run("throw");
        Run("wait 30");
        Toilet toilet = Get<Toilet>("ToiletA");
        Assert.True(toilet.broken);
        float x = At("ToiletA").x;
        Run("wait 2");
        // The broken toilet moves between frames, which is its shaking.
        Assert.NotEqual(x, At("ToiletA").x);
        Assert.False(GameManager.instance.bossMode);
        Get<Toilet>("ToiletB").Clog();
        Assert.True(Find("Crate").activeSelf);
        // Clogging ToiletB, the last one, bursts every toilet: ToiletA is no longer clogged, the
        // crate is back and boss mode starts.
        Assert.False(toilet.clogged);
        Assert.True(GameManager.instance.bossMode);
        Assert.Equal("Boss", GameManager.instance.GetBoss().name);
        Assert.Equal("songBattle", Get<AudioSource>("GameManager").clip.name);
        // A broken toilet takes only the boss back.
        Run("wait 120");
        Put("Crate", At("Hero").x);
        Run("pickup");
        Find("Hero").transform.position = new Vector2(-4.5f, 0.75f);
        Run("left");
        Run("throw");
        Run("wait 30");
        // Thrown left from x = -4.5 into broken ToiletA, the crate stays active.
        Assert.True(Find("Crate").activeSelf);
    }
}
