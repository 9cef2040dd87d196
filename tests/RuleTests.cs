/*
 * These tests check the game's rules by feeding typed command lines through Play and Program.Run,
 * then reading the game's shared Scenes state. Private fields are reached by reflection. Most
 * tests first replay a Play stage, and the rest call Program.Start, so each test begins from a
 * fresh start of that shared state. The jump tests step single frames of about 1/60 s and count a
 * jump as upward speed above 20.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the features rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void Dances_AFirstLetterRestartsProgressAndACompletedDanceClearsAllProgress()
    {
        Play.Unlocked();
        // Four Rights, a Left and a Right still have to leave the right wind set, as the test's
        // name says a repeated first letter restarts progress instead of clearing it.
        Play.Run("press Right Right Right Right Left Right");
        Assert.Equal(1, Scenes.weather.windDir);

        // Unlocking every dance lets the sunny and rainy sequences complete here.
        for (int i = 0; i < Scenes.dance.unlocked.Length; i++)
        {
            Scenes.dance.unlocked[i] = true;
        }
        Play.Run("press Up Up Down Down");
        Assert.Equal(WeatherControl.Weather.sunny, Scenes.weather.weather);
        // Rainy completes on DUDD while cloudy (DDUU) stands at DD: its progress is cleared, so
        // UU does not complete it.
        Play.Run("press Down Up Down Down Up Up");
        Assert.Equal(WeatherControl.Weather.rainy, Scenes.weather.weather);
    }

    [Fact]
    public void Respawn_TakesTheLatestCheckpointAtOrBehindTheHead()
    {
        Play.Opening();
        ChekPoint[] points = Play.Get<ChekPoint[]>(Scenes.head, "chekPoints");
        // Per the test's name, these values move point 1 within the head's reach and point 2 far
        // beyond it, so the expected respawn near x 600 comes from the latest point still behind
        // the head.
        points[1].vaule = 0;
        points[2].vaule = 1000;
        Play.Run("0.3 Horizontal=1", "8");
        Assert.InRange(Play.Player.x, 599.9f, 600.1f);
        Assert.InRange(Play.Boat.x, 590, 610);
    }

    [Fact]
    public void Jump_APressJustBeforeLandingIsKeptAndOneJustAfterLeavingTheDeckCounts()
    {
        // A press 0.1 s before landing must be buffered, one 0.3 s before must not, and the deck
        // allows 3 late frames but not 18.
        Assert.True(JumpsWhenPressedBeforeLanding(0.1f));
        Assert.False(JumpsWhenPressedBeforeLanding(0.3f));
        Assert.True(JumpsWhenPressedAfterLeavingTheDeck(3));
        Assert.False(JumpsWhenPressedAfterLeavingTheDeck(18));
    }

    [Fact]
    public void Music_WarnsOfUnknownNamesAndRestartsAPlayingClipOnlyWhenAsked()
    {
        Program.Start();
        Play.Run("3.1");
        Music music = Scenes.music;
        StringWriter console = new StringWriter();
        TextWriter previous = Console.Out;
        Console.SetOut(console);
        try
        {
            music.PlayAudio("Missing");
            music.PlayMusic("Missing");
            Assert.False(music.CheckMusic("Missing"));
        }
        finally
        {
            Console.SetOut(previous);
        }
        // Splitting on the warning and subtracting one counts its occurrences, which is one for
        // each of the three calls.
        Assert.Equal(3, console.ToString().Split("Source(Missing) not found!").Length - 1);

        // Host.played gathers each clip started, so a second PlayAudio of a clip already playing
        // adds nothing unless false is passed.
        Host.played.Clear();
        music.PlayAudio("Bones");
        music.PlayAudio("Bones");
        Assert.Single(Host.played);
        music.PlayAudio("Bones", false);
        Assert.Equal(2, Host.played.Count);
    }

    [Fact]
    public void Water_ASplashOffTheSurfaceIsIgnored()
    {
        Program.Start();
        Play.Run("3.1");
        float[] speeds = Play.Get<float[]>(Scenes.water, "speeds");
        Scenes.water.Splash(Scenes.water.left - 1, -5);
        Scenes.water.Splash(Scenes.water.left + Scenes.water.width + 1, -5);
        Assert.DoesNotContain(-5f, speeds);
        // At one node per unit, offset 10.4 lands on node 10.
        Scenes.water.Splash(Scenes.water.left + 10.4f, -5);
        Assert.Equal(-5f, speeds[10]);

        Scenes.Set(Scenes.water, "nodesPerUnity", 2);
        // CreateWater rebuilds the arrays, so speeds is fetched again below.
        Scenes.water.CreateWater();
        // At two nodes per unit, 10.4 gives 20.8, and the check expects node 21.
        Scenes.water.Splash(Scenes.water.left + 10.4f, -5);
        Assert.Equal(-5f, Play.Get<float[]>(Scenes.water, "speeds")[21]);
    }

    [Fact]
    public void Gates_TheSunPointNeedsCloudyWeatherAndTheBannerPointNeedsWind()
    {
        Program.Start();
        Play.Run("3.1", "1");
        UnlockWeather sun = Play.Get<UnlockWeather>(UnityEngine.Object.FindObjectOfType<SunUnlocker>(), "unlock");
        UnlockWeather banner = Play.Get<UnlockWeather>(UnityEngine.Object.FindObjectOfType<Banner>(), "unlock");
        Assert.True(sun.canUnlock);
        Assert.False(banner.canUnlock);
        Play.Run("5");
        Assert.True(banner.canUnlock);
        Play.Run("6");
        Assert.False(banner.canUnlock);
        Scenes.weather.SetRainy();
        // A frame must pass before the rainy weather reaches the sun point.
        Play.Frame();
        Assert.False(sun.canUnlock);
    }

    [Fact]
    public void Death_AHazardKillsFasterThanDrowning()
    {
        Play.Opening();
        Play.Run("0.3 Horizontal=1", "1.5 Horizontal=1", "1.5");
        Assert.InRange(Play.Player.x, 39.9f, 40.1f);
    }

    /// <summary>
    /// Hops on the beach and presses Jump once, the given time before the fall lands.
    /// </summary>
    private static bool JumpsWhenPressedBeforeLanding(float seconds)
    {
        Play.Opening();
        Play.Run("0.5 Horizontal=-1", "press Jump");
        Rigidbody2D body = Scenes.player.GetComponent<Rigidbody2D>();
        // The time left in the fall is the height above y -3.5 divided by the falling speed. For
        // example, y -1.5 falling at 20 gives 0.1 s.
        while (body.velocity.y >= 0 || (Play.Player.y + 3.5f) / -body.velocity.y > seconds)
        {
            Play.Frame();
        }
        Play.Frame("Jump");
        return RisesWithin(30, body);
    }

    /// <summary>
    /// Walks off the docked boat's far edge and presses Jump the given frames later.
    /// </summary>
    private static bool JumpsWhenPressedAfterLeavingTheDeck(int frames)
    {
        Play.Opening();
        // Walks right one frame at a time until the player first leaves the deck.
        while (Scenes.player.isOnGround)
        {
            Play.Frame("Horizontal=1");
        }
        for (int i = 0; i < frames; i++)
        {
            Play.Frame();
        }
        Play.Frame("Jump");
        return RisesWithin(5, Scenes.player.GetComponent<Rigidbody2D>());
    }

    private static bool RisesWithin(int frames, Rigidbody2D body)
    {
        for (int i = 0; i < frames; i++)
        {
            if (body.velocity.y > 20)
            {
                return true;
            }
            Play.Frame();
        }
        return false;
    }
}
