/*
 * Reads arrow presses as dance moves and matches them against per-entry sequences of the letters
 * U, D, L and R. Each frame Update first marks which entries are already in effect. It then
 * advances a progress counter for every unlocked entry not in effect and fires the first sequence
 * that completes. Finally it recolours the arrow hints and calls the matching WeatherControl
 * setter. Index i lines up across weatherDances, count, unlocked, isCurrentWeather, arrows and
 * WeatherTriggers, so entry 6 fires lightning.
 */
using UnityEngine;

public class WeatherDance : MonoBehaviour
{
    [SerializeField] string[] weatherDances;
    /// <summary>
    /// The button names' positions match the Direction enum, so index i casts straight to up, down,
    /// right or left.
    /// </summary>
    string[] directions = {"Up", "Down", "Right", "Left"};

    enum Direction {up, down, right, left, none};
    /// <summary>
    /// Entry i of weatherDances fires trigger i, so the two must keep the same order.
    /// </summary>
    enum WeatherTriggers { noWind, rightWind, leftWind, sunny, cloudy, rainy, lightning, none };

    [SerializeField] int[] count;
    [SerializeField] WeatherControl weather;
    [SerializeField] Transform[] arrows;
    [SerializeField] Color textIdle;
    [SerializeField] Color textSelected;

    public bool[] unlocked;
    bool[] isCurrentWeather;

    [SerializeField] Player player;
    [SerializeField] Book book;
    [HideInInspector] public bool isLast = false;

    [SerializeField] LastCutscene lastCutscene;

    private void Awake()
    {
        // This replaces any serialized counts with one zero counter per sequence, and
        // isCurrentWeather gets the same length.
        count = new int[weatherDances.Length];
        for(int i = 0; i < count.Length; i++)
        {
            count[i] = 0;
        }

        isCurrentWeather = new bool[count.Length];
    }

    // Update is called once per frame
    void Update()
    {
        Direction direction = Direction.none;
        WeatherTriggers trigger = WeatherTriggers.none;

        // With isLast set, every entry except the last is marked current, so only the final
        // sequence can progress.
        if(isLast)
        {
            for (int i = 0; i < isCurrentWeather.Length - 1; i++)
            {
                isCurrentWeather[i] = true;
            }
        }

        else
        {
            // Slots 3 to 5 mirror the weather and slots 0 to 2 the wind direction, so the dance
            // for what is already active cannot be performed again.
            if (weather.weather == WeatherControl.Weather.sunny)
            {
                isCurrentWeather[3] = true;
                isCurrentWeather[4] = false;
                isCurrentWeather[5] = false;
            }

            else if (weather.weather == WeatherControl.Weather.cloudy)
            {
                isCurrentWeather[3] = false;
                isCurrentWeather[4] = true;
                isCurrentWeather[5] = false;
            }

            else
            {
                isCurrentWeather[3] = false;
                isCurrentWeather[4] = false;
                isCurrentWeather[5] = true;
            }

            if (weather.windDir > 0)
            {
                isCurrentWeather[0] = false;
                isCurrentWeather[1] = true;
                isCurrentWeather[2] = false;
            }

            else if (weather.windDir < 0)
            {
                isCurrentWeather[0] = false;
                isCurrentWeather[1] = false;
                isCurrentWeather[2] = true;
            }

            else
            {
                isCurrentWeather[0] = true;
                isCurrentWeather[1] = false;
                isCurrentWeather[2] = false;
            }
        }
        

        // Input is ignored while the player cannot move. If several directions are pressed in one
        // frame, the last in the list wins. A note plays only while the book is open.
        if(player.canMove)
        {
            for (int i = 0; i < directions.Length; i++)
            {
                if (Input.GetButtonDown(directions[i]))
                {
                    direction = (Direction)i;
                    if (book.openBook)
                    {
                        FindObjectOfType<Music>().PlayAudio(directions[i], false);
                    }
                }
            }
        }
        
        for(int i = 0; i < weatherDances.Length; i++)
        {
            // Locked entries and entries already in effect keep their counters unchanged.
            if(unlocked[i] && !isCurrentWeather[i])
            {
                switch (direction)
                {
                    case Direction.up:
                        // A correct letter advances the counter, and a wrong one restarts it at 1
                        // if it matches the first letter, else at 0. For "UUD", pressing U three
                        // times gives counts 1 and 2, then a miss on D that restarts at 1.
                        if (weatherDances[i].ToCharArray()[count[i]] == 'U')
                        {
                            count[i]++;
                        }
                        else if (weatherDances[i].ToCharArray()[0] == 'U')
                        {
                            count[i] = 1;
                        }
                        else
                        {
                            count[i] = 0;
                        }
                        break;
                    case Direction.down:
                        if (weatherDances[i].ToCharArray()[count[i]] == 'D')
                        {
                            count[i]++;
                        }
                        else if (weatherDances[i].ToCharArray()[0] == 'D')
                        {
                            count[i] = 1;
                        }
                        else
                        {
                            count[i] = 0;
                        }
                        break;
                    case Direction.left:
                        if (weatherDances[i].ToCharArray()[count[i]] == 'L')
                        {
                            count[i]++;
                        }
                        else if (weatherDances[i].ToCharArray()[0] == 'L')
                        {
                            count[i] = 1;
                        }
                        else
                        {
                            count[i] = 0;
                        }
                        break;
                    case Direction.right:
                        if (weatherDances[i].ToCharArray()[count[i]] == 'R')
                        {
                            count[i]++;
                        }
                        else if (weatherDances[i].ToCharArray()[0] == 'R')
                        {
                            count[i] = 1;
                        }
                        else
                        {
                            count[i] = 0;
                        }
                        break;
                }
                // A counter past the last index means the whole sequence was entered. All counters
                // reset, the book closes, and the loop stops, so one press fires at most one
                // trigger, the lowest index winning.
                if (count[i] > weatherDances[i].Length - 1)
                {
                    trigger = (WeatherTriggers)i;
                    for (int j = 0; j < count.Length; j++)
                    {
                        count[j] = 0;
                    }
                    book.openBook = false;
                    break;
                }
            }
        }
        for (int i = 0; i < arrows.Length; i++)
        {
            if(!unlocked[i])
            {
                arrows[i].gameObject.SetActive(false);
            }
            else
            {
                arrows[i].gameObject.SetActive(true);
                for (int j = 0; j < arrows[i].childCount; j++)
                {
                    SpriteRenderer rend = arrows[i].GetChild(j).GetComponent<SpriteRenderer>();
                    // Child j of an arrow group lights once j moves of its sequence are done, and
                    // all children light while its entry is in effect.
                    if (count[i] > j || isCurrentWeather[i])
                    {
                        rend.color = Color.Lerp(rend.color, textSelected, 8 * Time.deltaTime);
                    }
                    else
                    {
                        rend.color = Color.Lerp(rend.color, textIdle, 8 * Time.deltaTime);
                    }
                }
            }
           
        }

        // The trigger is applied after the arrows are drawn; none does nothing, and lightning
        // starts the last cutscene instead of changing the weather.
        switch (trigger)
        {
            case WeatherTriggers.noWind:
                weather.SetNoWind();
                break;
            case WeatherTriggers.rightWind:
                weather.SetRightWind();
                break;
            case WeatherTriggers.leftWind:
                weather.SetLeftWind();
                break;
            case WeatherTriggers.sunny:
                weather.SetSunny();
                break;
            case WeatherTriggers.cloudy:
                weather.SetCloudy();
                break;
            case WeatherTriggers.rainy:
                weather.SetRainy();
                break;
            case WeatherTriggers.lightning:
                lastCutscene.StartCutscene();
                break;
            default:
                break;
        }
    }
}
