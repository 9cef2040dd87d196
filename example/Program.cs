/*
 * Drives the game from text. Main resets the host, registers the two scene builders and loads
 * scene 0, then hands each input line to Run until input ends. Run turns a line into held buttons
 * and axis values, steps Host.Frame at a fixed 1/60 s, clears the input again and returns the
 * State summary. State reads the statics that Scenes fills while building the game scene. It also
 * empties Host.played, so each printed line lists only the sounds started since the last one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The console start: loads the intro, then plays one typed command a line and prints the
    /// game's state after each. `SECONDS [NAME ...]` holds the named buttons (or Horizontal=1,
    /// Horizontal=-1) that long at 60 frames a second; `press NAME ...` taps each button in turn.
    /// `#` starts a comment.
    /// </summary>
    public static class Program
    {
        private const float Frame = 1f / 60f;

        public static void Main()
        {
            Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string state = Run(line);
                if (state != null)
                {
                    Console.WriteLine(state);
                }
            }
        }

        public static void Start()
        {
            // Reset comes first because it also empties Host.scenes, so the builders must be
            // registered after it and before LoadScene.
            Host.Reset();
            Scenes.Register();
            Host.LoadScene(0);
        }

        /// <summary>
        /// Plays one command; returns the state line, or null for a blank or comment line.
        /// </summary>
        public static string Run(string line)
        {
            int comment = line.IndexOf('#');
            // A null separator array splits on any whitespace and RemoveEmptyEntries drops the
            // gaps, so a blank or comment-only line yields no words.
            string[] words = (comment < 0 ? line : line.Substring(0, comment)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }
            if (words[0] == "press")
            {
                // Each tap holds the button for one frame and releases it for the next, so
                // GetButtonDown is true on the first frame and GetButtonUp on the second; "press
                // Up Up" gives two separate presses, not one long hold.
                for (int i = 1; i < words.Length; i++)
                {
                    Input.held.Add(words[i]);
                    Host.Frame(Frame);
                    Input.held.Remove(words[i]);
                    Host.Frame(Frame);
                }
            }
            else if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                for (int i = 1; i < words.Length; i++)
                {
                    // Exactly one '=' makes an axis, e.g. "Horizontal=-1" sets that axis to -1; a
                    // word like "a=b=c" splits into three parts and is held as a button name.
                    string[] axis = words[i].Split('=');
                    if (axis.Length == 2)
                    {
                        // A value that is not a number makes float.Parse throw here, and nothing
                        // in Run or Main catches it.
                        Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Input.held.Add(words[i]);
                    }
                }
                // The frame count is seconds times 60, rounded: 0.5 runs 30 frames, 0.01 rounds to
                // 1 frame, and 0 or a negative number runs none but still prints the state.
                for (int i = 0; i < Math.Round(seconds * 60); i++)
                {
                    Host.Frame(Frame);
                }
                // Buttons and axes last only for this command; the next frame still has them in
                // the previous-frame set, so GetButtonUp reports their release there.
                Input.held.Clear();
                Input.axes.Clear();
            }
            else
            {
                return "unknown command: " + line.Trim();
            }
            return State();
        }

        private static string State()
        {
            StringBuilder state = new StringBuilder();
            // Time.time is the host's summed frame time, e.g. 90 frames of 1/60 s print t=1.50.
            state.AppendFormat(CultureInfo.InvariantCulture, "t={0:0.00} scene={1}", Time.time, SceneManager.GetActiveScene().buildIndex);
            Player player = Scenes.player;
            // On a first run Scenes.player stays null during the intro, so intro lines show only
            // time, scene and sounds.
            if (player != null)
            {
                List<string> unlocked = new List<string>();
                // unlocked and Dances share indexes, so index 2 being true prints "leftWind".
                for (int i = 0; i < Scenes.dance.unlocked.Length; i++)
                {
                    if (Scenes.dance.unlocked[i])
                    {
                        unlocked.Add(Scenes.Dances[i]);
                    }
                }
                state.AppendFormat(CultureInfo.InvariantCulture,
                    " player={0} on={1} water={2} boat={3} cam={4:0.0} weather={5} wind={6:0.0} sea={7:0.00} light={8:0.00} book={9} cutscene={10} unlocked={11} circle={12:0.00}",
                    (Vector2)player.transform.position, player.isOnBoat ? "boat" : player.isOnGround ? "ground" : "air", player.isOnWater ? "yes" : "no",
                    (Vector2)Scenes.boat.transform.position, Camera.main.transform.position.x, Scenes.weather.weather, Scenes.weather.wind,
                    Scenes.water.top, Scenes.globalLight.intensity, Scenes.book.openBook ? "open" : "closed", Scenes.cutscene.onCutscene ? "on" : "off",
                    unlocked.Count == 0 ? "-" : string.Join(",", unlocked), Scenes.deathCircle.localScale.x);
            }
            state.Append(" sounds=").Append(Host.played.Count == 0 ? "-" : string.Join(",", Host.played));
            Host.played.Clear();
            return state.ToString();
        }
    }
}
