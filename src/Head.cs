/*
 * Watches the head's triggers to run drowning and death. Out of water, a death circle grows toward
 * scale 2 and music recovers. In water and off the boat, the circle shrinks, a death track rises
 * and movement halves. A Kill trigger shrinks the circle faster. When it nearly vanishes, Restart
 * respawns the player and boat at a checkpoint and resets the weather.
 */
using UnityEngine;

public class Head : MonoBehaviour
{
    [SerializeField] private ChekPoint[] chekPoints;
    [SerializeField] private Transform deathCircle;
    [SerializeField] private Transform player;
    [SerializeField] private Transform boat;
    [SerializeField] private WeatherControl weather;
    private bool isOnWater;
    private bool turnFalseIsOnWater;
    private bool kill;
    private int turnFalseCount;
    private Music music;

    private void Awake()
    {
        music = FindObjectOfType<Music>();
    }

    private void Restart()
    {
        deathCircle.localScale = Vector3.zero;

        // Picks the checkpoint whose vaule is the largest not past the head's x. For example, with
        // vaules 0, 50 and 120 and the head at x 80, it picks 50. If none qualifies, index 0 is
        // used, and a negative vaule is never chosen because lastNum starts at 0.
        float lastNum = 0;
        int numChosed = 0;
        for (int i = 0; i < chekPoints.Length; i++)
        {
            if (chekPoints[i].vaule <= transform.position.x && chekPoints[i].vaule >= lastNum)
            {
                lastNum = chekPoints[i].vaule;
                numChosed = i;
            }
        }
        player.position = chekPoints[numChosed].transform.position;
        boat.position = chekPoints[numChosed].boatPos.position;

        weather.SetCloudy();
        weather.SetNoWind();
        kill = false;
    }

    private void Update()
    {
        if (kill)
        {
            if (deathCircle.localScale.x > 0.002f)
            {
                deathCircle.localScale = Vector2.Lerp(deathCircle.localScale, Vector2.zero, Time.deltaTime * 6f);
                // The music multiplier follows half the circle's scale, so Music raises the Death
                // track as the rest fade.
                music.musicMult = Mathf.Lerp(music.musicMult, deathCircle.localScale.x / 2, Time.deltaTime * 0.5f);
            } else {
                Restart();
            }
        } else if (!isOnWater)
        {
            deathCircle.localScale = Vector2.Lerp(deathCircle.localScale, new Vector2(2, 2), Time.deltaTime * 3f);

            // The Death track stops only once the multiplier has almost returned to 1, so it is
            // not cut off while still audible.
            if (music.musicMult > 0.9f) music.StopMusic("Death");

            music.musicMult = Mathf.Lerp(music.musicMult, 1f, Time.deltaTime * 8f);
            player.GetComponent<Player>().speedMult = 1f;
        } else if (!player.GetComponent<Player>().isOnBoat)
        {
            if (deathCircle.localScale.x > 0.001f)
            {
                deathCircle.localScale = Vector2.Lerp(deathCircle.localScale, Vector2.zero, Time.deltaTime * 1.2f);

                music.PlayMusic("Death", 0.5f);
                music.musicMult = Mathf.Lerp(music.musicMult, deathCircle.localScale.x / 2, Time.deltaTime * 0.5f);
            } else {
                Restart();
            }
            // Halved speed also halves Player's gravity scale.
            player.GetComponent<Player>().speedMult = 0.5f;
        }

        // Leaving water is debounced: it counts only after more than five Update frames pass
        // without OnTriggerStay2D resetting the flag. This keeps gaps between overlapping water
        // colliders from flickering isOnWater.
        if (turnFalseIsOnWater)
        {
            turnFalseCount++;
        } else {
            turnFalseCount = 0;
        }
        if (turnFalseCount > 5)
        {
            isOnWater = false;
            turnFalseCount = 0;
            turnFalseIsOnWater = false;
        }

        // Player reads this to choose the SandWater step sound.
        player.GetComponent<Player>().isOnWater = isOnWater;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Kill"))
        {
            kill = true;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Water"))
        {
            isOnWater = true;
            turnFalseIsOnWater = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Water"))
        {
            turnFalseIsOnWater = true;
        }
        
    }
}
