using System;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's game from typed input, as a player does, up to the stages the tests begin at.
/// </summary>
internal static class Play
{
    /// <summary>
    /// Runs the commands; returns their state lines.
    /// </summary>
    public static string Run(params string[] lines)
    {
        string states = "";
        foreach (string line in lines)
        {
            states += Program.Run(line) + "\n";
        }
        return states;
    }

    public static void Frame(string buttons = "")
    {
        Program.Run("0.0167 " + buttons);
    }

    /// <summary>
    /// The intro and the opening are over: the player stands on the docked boat.
    /// </summary>
    public static void Opening()
    {
        Program.Start();
        Run("3.1", "10");
    }

    /// <summary>
    /// The skeleton's cutscene is over, so the book can be used.
    /// </summary>
    public static void Beach()
    {
        Opening();
        Run("1 Horizontal=-1", "4.5");
    }

    /// <summary>
    /// The beach's unlock points gave noWind, rightWind and cloudy; the book is closed again.
    /// </summary>
    public static void Unlocked()
    {
        Beach();
        Run("3.5 Horizontal=-1", "7", "press Book");
    }

    public static void Aboard()
    {
        Unlocked();
        Run("4.1 Horizontal=1", "1");
    }

    /// <summary>
    /// Sailed with the right wind to the fourth screen, which unlocked sunny and rainy.
    /// </summary>
    public static void AtSea()
    {
        Aboard();
        Run("press Right Right Left Right", "50", "press Book");
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    public static AudioSource Track(string name)
    {
        foreach (object sound in Get<Array>(Scenes.music, "musics"))
        {
            if (Get<string>(sound, "name") == name)
            {
                return Get<AudioSource>(sound, "source");
            }
        }
        return null;
    }

    public static float Volume(Music.Musics track)
    {
        return Scenes.music.volume[(int)track];
    }

    public static Vector3 Player { get { return Scenes.player.transform.position; } }
    public static Vector3 Boat { get { return Scenes.boat.transform.position; } }
}
