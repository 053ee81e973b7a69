/*
 * Checks the camera and the sound. The camera trails the hero and then settles 2 above it. Each
 * cinematic command toggles the bars and lowers the camera. A crate landing hard plays a crash and
 * shakes the camera. The GameManager's AudioSource loops songMain, plays one-shots in order and
 * switches to songBattle.
 */
using UnityEngine;
using Xunit;

public class CameraSoundTests : Play
{
    [Fact]
    public void CameraFollowsSmoothlyShakesAndTogglesTheBars()
    {
        Level();
        Run("right 10");
        // After 10 frames the camera has moved right but is still at least 0.1 behind the hero.
        Assert.InRange(At("Camera").x, 0.1f, At("Hero").x - 0.1f);
        Run("wait 60");
        Assert.Equal(At("Hero").x, At("Camera").x, 2);
        Assert.Equal(At("Hero").y + 2, At("Camera").y, 2);
        // The first toggle brings the bars in to ±5 and drops the camera to 1.325 above the hero,
        // and the second sends the top bar back out to 6.
        Run("cinematic 60");
        Assert.Equal(5, Find("TopBar").transform.localPosition.y, 2);
        Assert.Equal(-5, Find("BottomBar").transform.localPosition.y, 2);
        Assert.Equal(At("Hero").y + 1.325f, At("Camera").y, 2);
        Run("cinematic 60");
        Assert.Equal(6, Find("TopBar").transform.localPosition.y, 2);
        // The crate lands hard after a throw: a crash, and the camera shakes.
        Put("Crate", At("Hero").x);
        Run("pickup");
        Run("wait 30");
        Run("throw");
        Run("wait 12");
        Assert.Equal(1, Played("sndCrash"));
        // The shake is what pulls the camera off the hero's x.
        Assert.NotEqual(At("Hero").x, At("Camera").x, 2);
    }

    [Fact]
    public void MainSongLoopsTheBattleSongReplacesItAndEventsPlayTheirSound()
    {
        Level();
        Run("wait");
        AudioSource audio = Get<AudioSource>("GameManager");
        Assert.True(audio.isPlaying && audio.loop);
        Assert.Equal("songMain", audio.clip.name);
        Run("jump");
        Run("right 30");
        Run("pickup");
        Run("throw");
        Assert.Equal(new[] { "sndJump", "sndFall", "sndJump", "sndThrow" }, audio.oneShots.ConvertAll(c => c.name));
        Get<Toilet>("ToiletB").Clog();
        Get<Toilet>("ToiletA").Clog();
        // The last clog replaces the looping song, as in EnemyTests.
        Assert.Equal("songBattle", audio.clip.name);
        Assert.True(audio.isPlaying && audio.loop);
    }
}
