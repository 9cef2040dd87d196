/*
 * Each test starts the game from a known point, by Program.Start or one of the Play setups such as
 * Opening, Aboard, AtSea, Beach or Unlocked, then feeds it steps written as text: a number with
 * optional held inputs like Horizontal=1, or press with a list of keys. Between steps it searches
 * the text Play.Run returns and checks objects reached through Scenes, FindObjectOfType and
 * Play.Get. Each step builds on the state the last one left, so the order of steps within a test
 * matters.
 */
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each feature of the game, played from typed input through the start's scenes.
/// </summary>
public class FeatureTests
{
    /// <summary>
    /// The game scene must not come before 2.9 seconds but must within 0.2 more; showing the cursor
    /// and running one frame checks that a frame hides it again.
    /// </summary>
    [Fact]
    public void Start_TheIntroEndsIntoTheGameWithTheCursorHidden()
    {
        Program.Start();
        Assert.Contains("scene=0", Play.Run("2.9"));
        Assert.False(Cursor.visible);
        Assert.Contains("scene=1", Play.Run("0.2"));
        Cursor.visible = true;
        Play.Frame();
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void Opening_TheWindBlowsTheBoatInWhileThePlayerSitsThenControlReturns()
    {
        Program.Start();
        Play.Run("3.1", "3");
        Animator player = Scenes.player.GetComponent<Animator>();
        Assert.True(player.GetBool("Sitting"));
        Assert.False(Scenes.player.canMove);
        // The boat's x must fall from the 73–110 band to 73 or below, so windDir -1 is seen
        // carrying it toward lower x before the wind stops and control returns.
        Play.Run("3");
        Assert.Equal(-1, Scenes.weather.windDir);
        Assert.InRange(Play.Boat.x, 73, 110);
        Play.Run("4");
        Assert.True(Play.Boat.x <= 73);
        Assert.Equal(0, Scenes.weather.windDir);
        Assert.False(player.GetBool("Sitting"));
        Assert.True(Scenes.player.canMove);
    }

    [Fact]
    public void WalkAndJump_MoveFaceJumpAndStepOnEachSurface()
    {
        Play.Opening();
        Animator animator = Scenes.player.GetComponent<Animator>();
        Rigidbody2D body = Scenes.player.GetComponent<Rigidbody2D>();
        // The returned text names the surface stepped on: Wood at first, SandWater a second
        // further right.
        Assert.Contains("Wood", Play.Run("0.3 Horizontal=1"));
        Assert.Equal(1, Scenes.player.transform.localScale.x);
        Assert.True(animator.GetBool("Walking"));
        Assert.Contains("SandWater", Play.Run("1"));
        Assert.True(animator.GetBool("Grounded"));

        Play.Run("0.1 Jump Horizontal=-1");
        // Jump must launch faster than 50 upward, and one more frame must cut that below 60
        // percent, e.g. from 60 to under 36.
        float rising = body.velocity.y;
        Assert.True(rising > 50);
        Assert.Equal(-1, Scenes.player.transform.localScale.x);
        Assert.True(animator.GetFloat("Vertical") > 0);
        Play.Frame();
        Assert.True(body.velocity.y < rising * 0.6f);

        // The pattern takes Sand and any one digit, so any numbered sand surface passes.
        Assert.Matches(new Regex("Sand[0-9]"), Play.Run("0.6 Horizontal=-1", "3"));
        Assert.Contains("on=ground", Play.Run("0.2 Down"));
        Assert.True(animator.GetBool("Down"));
    }

    [Fact]
    public void Boat_TheWindSailsItWithThePlayerAboardTurningSailAndBannerWithinTiltLimits()
    {
        Play.Aboard();
        Assert.InRange(Play.Boat.x, 60, 73);
        Play.Run("press Right Right Left Right");
        // Eight seconds in 0.1 steps check the tilt each time; the stub Transform wraps
        // eulerAngles.z into 0–360, so a lean of -10 reads 350, and 16 degrees either way is
        // allowed.
        for (int i = 0; i < 80; i++)
        {
            Play.Run("0.1");
            float tilt = Scenes.boat.transform.eulerAngles.z;
            Assert.True(tilt <= 16 || tilt >= 344, "tilt " + tilt);
        }
        Assert.True(Play.Boat.x > 150);
        Assert.True(Scenes.player.isOnBoat);
        Assert.InRange(Play.Player.x - Play.Boat.x, -4, 4);
        Assert.Equal(-1, Object.FindObjectOfType<Vela>().transform.localScale.x);
        Assert.Equal(1, Object.FindObjectOfType<Banner>().transform.localScale.x);
    }

    [Fact]
    public void Water_TheBoatSplashesTheSpringSurfaceAndFloatsWithWaves()
    {
        Play.Opening();
        // Linecast counts triggers and starts inside a box, so any water-layer box reaching the
        // segment from y -20 to -30 at x 0 passes.
        Assert.True(Physics2D.Linecast(new Vector2(0, -20), new Vector2(0, -30), 1 << Scenes.WaterLayer));
        LineRenderer surface = Scenes.water.GetComponent<LineRenderer>();
        float splash = 0;
        for (int i = 0; i < 300; i++)
        {
            Play.Frame();
            // The rounded x distance from the first point is used as an index, treating points as
            // one unit apart: boat x 70.4 and first point x 10 give node 60, compared with node
            // 120; the largest gap in 300 frames is kept.
            int node = Mathf.RoundToInt(Play.Boat.x - surface.GetPosition(0).x);
            float dip = Mathf.Abs(surface.GetPosition(node).y - surface.GetPosition(node + 60).y);
            splash = dip > splash ? dip : splash;
        }
        Assert.True(splash > 0.15f, "splash " + splash);
        Play.Run("20");
        Assert.InRange(Scenes.water.waveSize, 0.09f, 0.1f);
        Assert.InRange(Play.Boat.y, -9, -3);
    }

    [Fact]
    public void Weather_SunnyAndRainyEaseSkySandLightRainSeaWavesWindAndMusic()
    {
        Play.AtSea();
        ParticleSystem rain = Play.Get<ParticleSystem>(Scenes.weather, "rain");
        SpriteRenderer sky = Play.Get<SpriteRenderer>(Scenes.weather, "topSky");
        UnityEngine.U2D.SpriteShapeRenderer sand = Play.Get<UnityEngine.U2D.SpriteShapeRenderer[]>(Scenes.weather, "sand")[0];
        Assert.Equal(10, Play.Get<ParticleSystem>(Scenes.weather, "windParticles").emissionRate);

        // Eight seconds follow each sequence so values checked near their limits have arrived;
        // sunny is compared with the first sky and sand colours, one channel each, within 0.01.
        Play.Run("press Up Up Down Down", "8");
        Assert.Equal(WeatherControl.Weather.sunny, Scenes.weather.weather);
        Assert.InRange(sky.color.b - Play.Get<Color[]>(Scenes.weather, "topSkyColors")[0].b, -0.01f, 0.01f);
        Assert.InRange(sand.color.g - Play.Get<Color[]>(Scenes.weather, "sandColors")[0].g, -0.01f, 0.01f);
        Assert.True(Scenes.globalLight.intensity > 0.99f);
        Assert.True(Scenes.water.top < -11.9f);
        Assert.True(Scenes.water.waveSize < 0.01f);
        Assert.True(Scenes.weather.wind < 1);
        Assert.True(Play.Volume(Music.Musics.SCloudy) > 0.9f);

        // Down Up Down Down turns the weather rainy, and the same values must reach the opposite
        // limits.
        Play.Run("press Down Up Down Down", "8");
        Assert.Equal(WeatherControl.Weather.rainy, Scenes.weather.weather);
        Assert.True(Scenes.globalLight.intensity < 0.16f);
        Assert.True(rain.emissionRate > 19.9f);
        Assert.True(Scenes.water.top > -2.1f);
        Assert.True(Scenes.water.waveSize > 0.24f);
        Assert.True(Scenes.weather.wind > 49);
        Assert.True(Play.Volume(Music.Musics.rain) > 0.9f);
        Assert.True(Play.Volume(Music.Musics.SCloudy) < 0.1f);
    }

    [Fact]
    public void Dances_ArrowsCompleteUnlockedDancesButNotTheCurrentOne()
    {
        Play.Unlocked();
        Play.Run("press Book");
        // Three presses come back as sounds=Right,Right,Left; on arrow set 1 the third arrow's
        // blue falls under 0.1 while the fourth, not yet pressed, stays over 0.4.
        Assert.Contains("sounds=Right,Right,Left", Play.Run("press Right Right Left", "0.5"));
        Transform arrows = Play.Get<Transform[]>(Scenes.dance, "arrows")[1];
        Assert.True(arrows.GetChild(2).GetComponent<SpriteRenderer>().color.b < 0.1f);
        Assert.True(arrows.GetChild(3).GetComponent<SpriteRenderer>().color.b > 0.4f);

        Play.Run("press Right");
        Assert.Equal(1, Scenes.weather.windDir);
        Assert.False(Scenes.book.openBook);

        // Repeating the sequence that set windDir to 1, then two others, changes nothing and keeps
        // the book open; Up Down Up Down then completes, setting windDir 0 and closing it.
        Play.Run("press Book", "press Right Right Left Right", "press Down Down Up Up", "press Up Up Down Down");
        Assert.Equal(1, Scenes.weather.windDir);
        Assert.Equal(WeatherControl.Weather.cloudy, Scenes.weather.weather);
        Assert.True(Scenes.book.openBook);
        Play.Run("press Up Down Up Down");
        Assert.Equal(0, Scenes.weather.windDir);
        Assert.False(Scenes.book.openBook);
    }

    [Fact]
    public void Unlocks_NearAPointACutsceneFadesMusicReopensTheBookAndUnlocksOnce()
    {
        Play.Beach();
        Play.Run("3.5 Horizontal=-1", "1");
        Assert.True(Scenes.cutscene.onCutscene);
        Assert.True(Scenes.music.unlockMult < 0.8f);
        Assert.False(Scenes.book.openBook);
        Play.Run("2.6");
        Assert.True(Scenes.book.openBook);
        // Unlocked is checked before and after 1.2 more seconds, so the unlock lands while the
        // book is open; it sets entries 0, 1 and 4.
        Assert.DoesNotContain(true, Scenes.dance.unlocked);
        Play.Run("1.2");
        Assert.Equal(new[] { true, true, false, false, true, false, false }, Scenes.dance.unlocked);
        Play.Run("2");
        Assert.False(Scenes.cutscene.onCutscene);
        Play.Run("2");
        Assert.Equal(1, Scenes.music.unlockMult);
        // Three more seconds near the point give no Unlock text and no cutscene, so it fires once.
        Assert.DoesNotContain("Unlock", Play.Run("3"));
        Assert.False(Scenes.cutscene.onCutscene);
    }

    [Fact]
    public void Book_TheSkeletonGivesTheBookWhichOpensClosesAndBlocksMovement()
    {
        Play.Opening();
        Skeleton skeleton = Object.FindObjectOfType<Skeleton>();
        GameObject e = Play.Get<GameObject>(skeleton, "e");
        Play.Run("press Book");
        Assert.False(Scenes.book.openBook);
        Assert.Contains("Bones", Play.Run("1 Horizontal=-1"));
        Assert.Null(skeleton.transform.parent);
        Assert.True(skeleton.transform.GetChild(0).gameObject.activeSelf);
        Play.Run("1.1");
        Assert.True(Play.Get<GameObject>(skeleton, "introBook").activeSelf);
        Assert.False(Scenes.book.canUse);
        Play.Run("3");
        Assert.True(e.activeSelf);

        Assert.Contains("OpenBook", Play.Run("press Book"));
        Assert.False(e.activeSelf);
        float x = Play.Player.x;
        Play.Run("1 Horizontal=1");
        // Exact equality: a second of walking right with the book open must not move the player at
        // all.
        Assert.Equal(x, Play.Player.x);
        Assert.InRange(Scenes.book.transform.position.y, -1, 0);
        Assert.Contains("CloseBook", Play.Run("press Book"));
        Assert.False(Scenes.book.openBook);
    }

    [Fact]
    public void Death_DrowningShrinksTheCircleAndRespawnsCalmAtTheCheckpointBehind()
    {
        Play.Unlocked();
        // Wind from Right Right Left Right carries the boat past 150 while the player walks into
        // the water; drowning shows as a shrunken circle, the Death track and half speed.
        Play.Run("press Right Right Left Right", "4.5 Horizontal=1", "2");
        Assert.True(Scenes.player.isOnWater);
        Assert.True(Scenes.deathCircle.localScale.x < 1);
        Assert.True(Scenes.music.CheckMusic("Death"));
        Assert.Equal(0.5f, Scenes.player.speedMult);
        Assert.True(Play.Boat.x > 150);

        Play.Run("0.1 Jump Horizontal=-1", "1 Horizontal=-1");
        Assert.False(Scenes.player.isOnWater);
        Assert.True(Scenes.deathCircle.localScale.x > 1.5f);
        Assert.False(Scenes.music.CheckMusic("Death"));

        // Back in the water for 8 seconds, the player respawns at x 40 within 0.1, with the boat
        // back between 64 and 100 and the weather cloudy and calm.
        Play.Run("1 Horizontal=1", "8");
        Assert.InRange(Play.Player.x, 39.9f, 40.1f);
        Assert.InRange(Play.Boat.x, 64, 100);
        Assert.Equal(WeatherControl.Weather.cloudy, Scenes.weather.weather);
        Assert.Equal(0, Scenes.weather.windDir);
    }

    [Fact]
    public void Camera_StepsAScreenAtATimeWithTheWaterUntilTheCredits()
    {
        Play.Beach();
        Transform camera = Camera.main.transform;
        // The camera moves in screens of 350 units: -350 at the left point, 0 at the start, 350
        // after sailing and 1750, five screens on, once its manager is off; the water's left edge
        // stays 200 left of it.
        Play.Run("3.5 Horizontal=-1", "1");
        Assert.InRange(camera.position.x, -350.01f, -349.99f);
        Assert.InRange(Scenes.water.left - camera.position.x, -200.01f, -199.99f);
        Play.Run("6", "press Book", "4.1 Horizontal=1", "1");
        Assert.InRange(camera.position.x, -0.01f, 0.01f);

        Animator title = Play.Get<Animator>(Object.FindObjectOfType<Title>(), "anim");
        Assert.False(title.enabled);
        Play.Run("press Right Right Left Right", "8");
        Assert.InRange(camera.position.x, 349.99f, 350.01f);
        Assert.True(title.enabled);
        Play.Run("70");
        Assert.False(camera.GetComponent<CameraManager>().enabled);
        Assert.InRange(camera.position.x, 1749.99f, 1750.01f);
    }

    [Fact]
    public void Music_TracksFollowWeatherTempleAndFullMusicWithTheDeathTrackAsComplement()
    {
        Play.Unlocked();
        Music music = Scenes.music;
        Assert.True(music.CheckMusic("wind"));
        Assert.False(music.CheckMusic("Death"));
        Play.Run("3 Horizontal=-1", "5");
        Assert.True(Scenes.player.fullMusic);
        Assert.True(Play.Volume(Music.Musics.SSunny) > 0.9f && Play.Volume(Music.Musics.griff) > 0.9f);
        Assert.True(Play.Volume(Music.Musics.TSunny) < 0.1f);
        Play.Run("1.3 Horizontal=-1", "5");
        Assert.True(Scenes.player.temple);
        Assert.InRange(Play.Volume(Music.Musics.TSunny), 0.25f, 0.31f);
        Assert.True(Play.Volume(Music.Musics.SSunny) < 0.1f);
        // Precision 4 compares to four decimals; a track's volume is its level times musicMult and
        // unlockMult, and Death takes the rest, e.g. 1 - 0.75 = 0.25.
        Assert.Equal(Play.Volume(Music.Musics.TSunny) * music.musicMult * music.unlockMult, Play.Track("TSunny").volume, 4);
        Assert.Equal(1 - music.musicMult, Play.Track("Death").volume, 4);

        music.EditMusic("griff", 0.1f, 0.5f);
        Play.Frame();
        Assert.Equal(0.5f, Play.Track("griff").pitch);
        Assert.Equal(0.1f * music.musicMult * music.unlockMult, Play.Track("griff").volume, 4);
        music.StopMusic("wind");
        Assert.False(music.CheckMusic("wind"));
        music.PlayMusic("wind");
        Assert.True(music.CheckMusic("wind"));
    }

    [Fact]
    public void Ending_TheLastPointCalmsTheWeatherAndTheLastDanceEndsTheGame()
    {
        Play.AtSea();
        Play.Run("30");
        Assert.Equal(WeatherControl.Weather.cloudy, Scenes.weather.weather);
        Assert.Equal(0, Scenes.weather.windDir);
        Assert.True(Scenes.dance.unlocked[6]);
        // After the last point, Up Up Down Down, which made it sunny in the weather test, leaves
        // the weather cloudy.
        Play.Run("press Up Up Down Down");
        Assert.Equal(WeatherControl.Weather.cloudy, Scenes.weather.weather);

        Player player = Scenes.player;
        GameObject lightning = Play.Get<GameObject>(Object.FindObjectOfType<LastCutscene>(), "lightning");
        Play.Run("press Up Left Down Right", "4.1");
        Assert.True(Scenes.cutscene.onCutscene);
        Assert.True(lightning.activeSelf);
        Assert.InRange(lightning.transform.position.x - player.transform.position.x, -1, 1);
        Assert.Contains("Thunder", Play.Run("0.3"));
        Assert.False(player.enabled);
        Assert.Equal("PlayerSkeleton", player.GetComponent<SpriteRenderer>().sprite.name);
        Play.Run("2");
        Assert.Equal(-1, Scenes.weather.windDir);
        Play.Run("30");
        Animator bars = Play.Get<Animator>(Object.FindObjectOfType<LastCutscene>(), "verticalBarAnim");
        Assert.True(bars.GetBool("In"));
        Play.Run("5");
        // The stub's == is true once an object is destroyed, so this checks the player was
        // destroyed, not cleared.
        Assert.True(player == null);
        Assert.Equal(115, Play.Boat.x);
    }
}
