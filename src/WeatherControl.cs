/*
 * Drives sky, sand, light, rain, sea state, wind and music layers from the current weather and
 * wind direction. Each frame Update runs the Sunny, Cloudy or Rainy step that matches the weather.
 * That step eases visuals, sea height and Water's wave settings toward its targets and sets
 * windWeight. Update then eases wind, particles and music volumes. The public setters only change
 * weather or windDir, so every change appears as a blend over the following frames. The colour and
 * seaHeight arrays are indexed by the Weather enum and need sunny, cloudy and rainy entries in
 * that order.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Rendering.Universal;

public class WeatherControl : MonoBehaviour
{
    [SerializeField] Water water;
    [HideInInspector] public enum Weather { sunny, cloudy, rainy };
    [HideInInspector] public Weather weather = Weather.cloudy;

    [SerializeField] SpriteRenderer topSky;
    [SerializeField] SpriteRenderer bottomSky;
    [SerializeField] Color[] topSkyColors;
    [SerializeField] Color[] bottomSkyColors;

    [SerializeField] SpriteShapeRenderer[] sand;
    [SerializeField] Color[] sandColors;
    Color sandColor;

    [SerializeField] Light2D globalLight;
    [SerializeField] ParticleSystem rain;
    [SerializeField] float[] seaHeight;

    [SerializeField] ParticleSystem windParticles;
    [HideInInspector] public int windDir;
    float windWeight;
    [HideInInspector] public float wind;
    float lerpWeight = 1f;

    [SerializeField] Music music;

    /// <summary>
    /// Eases one volume slot by Time.deltaTime times lerpWeight per call, so calling it every frame
    /// converges on the target instead of jumping.
    /// </summary>
    void SetMusic(int index, float volume)
    {
        music.volume[index] = Mathf.Lerp(music.volume[index], volume, Time.deltaTime * lerpWeight);
    }

    [SerializeField] Player player;

    private void Awake()
    {
        // Sand starts at the cloudy colour to match the default weather, so it does not blend in
        // from an unset colour.
        sandColor = sandColors[(int)Weather.cloudy];
    }

    private void Update()
    {
        switch(weather)
        {
            case Weather.sunny:
                Sunny();
                break;
            case Weather.cloudy:
                Cloudy();
                break;
            case Weather.rainy:
                Rainy();
                break;
            default:
                break;
        }
        // wind eases toward windDir times the windWeight set just above by the weather step: rainy
        // weather with windDir -1 targets -50.
        wind = Mathf.Lerp(wind, windDir * windWeight, lerpWeight * Time.deltaTime);

        // Emission is 10 per unit of wind direction, so no wind emits nothing.
        windParticles.emissionRate = 10 * Mathf.Abs(windDir);
        // The emitter sits 300 units upwind of the camera: for windDir 1, x is the camera's x
        // minus 300. Mathf.Sign(0) is 1, so with no wind it sits on the left.
        windParticles.transform.position = new Vector2(300 * -Mathf.Sign(windDir) + Camera.main.transform.position.x, 0);

        // Rightward wind flips the emitter to face the other way.
        if (windDir > 0)
        {
            windParticles.transform.eulerAngles = new Vector3(180, -90, -90);
        }

        else
        {
            windParticles.transform.eulerAngles = new Vector3(0, -90, -90);
        }

        // The ship wheel layer fades in while there is wind. The wind layer is left out here under
        // fullMusic because the branch below sets it.
        if (Mathf.Abs(windDir) > 0.1f)
        {
            if(!player.fullMusic)
            {
                SetMusic((int)Music.Musics.wind, 1);
            }
            SetMusic((int)Music.Musics.shipWheel, 1);
        }
        
        else
        {
            if (!player.fullMusic)
            {
                SetMusic((int)Music.Musics.wind, 0);
            }
            SetMusic((int)Music.Musics.shipWheel, 0);
        }

        // Sand is recoloured every frame from sandColor, which the weather step eased.
        for (int i = 0; i < sand.Length; i++)
        {
            sand[i].color = sandColor;
        }

        // Under fullMusic, the temple flag picks between two mixes: temple raises TSunny and
        // TCloudy and mutes the rest, while outside the S layers, wind, rain and griff rise.
        // Without fullMusic, only the two T layers are muted here, and the weather step sets the
        // others.
        if(player.fullMusic)
        {
            if (player.temple)
            {
                SetMusic((int)Music.Musics.TSunny, .3f);
                SetMusic((int)Music.Musics.TCloudy, .1f);
                SetMusic((int)Music.Musics.SSunny, 0);
                SetMusic((int)Music.Musics.SCloudy, 0);
                SetMusic((int)Music.Musics.rain, 0);
                SetMusic((int)Music.Musics.wind, 0);
                SetMusic((int)Music.Musics.griff, 0);
                SetMusic((int)Music.Musics.TRainy, 0);
                SetMusic((int)Music.Musics.SRainy, 0);
                SetMusic((int)Music.Musics.SWind, 0);
            }
            else
            {
                SetMusic((int)Music.Musics.SSunny, 1);
                SetMusic((int)Music.Musics.SCloudy, 1);
                SetMusic((int)Music.Musics.wind, 1);
                SetMusic((int)Music.Musics.rain, 1);
                SetMusic((int)Music.Musics.griff, 1);
                SetMusic((int)Music.Musics.TSunny, 0);
                SetMusic((int)Music.Musics.TCloudy, 0);
            }
        }

        else
        {
            SetMusic((int)Music.Musics.TSunny, 0);
            SetMusic((int)Music.Musics.TCloudy, 0);
        }
    }

    void Sunny()
    {
        // SetHeight gets the eased level, so the sea closes a fraction of the remaining gap each
        // frame, and Water shifts every node by that change.
        water.SetHeight(Mathf.Lerp(water.top, seaHeight[(int)Weather.sunny], lerpWeight * Time.deltaTime));
        topSky.color = Color.Lerp(topSky.color, topSkyColors[(int)Weather.sunny], lerpWeight * Time.deltaTime);
        bottomSky.color = Color.Lerp(bottomSky.color, bottomSkyColors[(int)Weather.sunny], lerpWeight * Time.deltaTime);
        sandColor = Color.Lerp(sandColor, sandColors[(int)Weather.sunny], lerpWeight * Time.deltaTime);
        globalLight.intensity = Mathf.Lerp(globalLight.intensity, 1, lerpWeight * Time.deltaTime);
        rain.emissionRate = Mathf.Lerp(rain.emissionRate, 0, lerpWeight * Time.deltaTime);
        water.waveSize = Mathf.Lerp(water.waveSize, 0, lerpWeight * Time.deltaTime);
        water.waveSpeed = Mathf.Lerp(water.waveSpeed, 0, lerpWeight * Time.deltaTime);
        water.waveFrequency = Mathf.Lerp(water.waveFrequency, 0, lerpWeight * Time.deltaTime);
        // windWeight 0 eases the wind value to zero whatever windDir is, though windDir still
        // drives the particles and wind music.
        windWeight = 0;

        // These are this weather's layer volumes when the full mix is off; the rainy and wind
        // layers below are set only outside the temple.
        if(!player.fullMusic)
        {
            SetMusic((int)Music.Musics.SSunny, 1);
            SetMusic((int)Music.Musics.rain, 0);
            SetMusic((int)Music.Musics.SCloudy, 1);
        }

        if(!player.temple)
        {
            SetMusic((int)Music.Musics.TRainy, 0);
            SetMusic((int)Music.Musics.SRainy, 0);
            SetMusic((int)Music.Musics.SWind, 0);
        }
       
    }   

    void Cloudy()
    {
        water.SetHeight(Mathf.Lerp(water.top, seaHeight[(int)Weather.cloudy], lerpWeight * Time.deltaTime));
        topSky.color = Color.Lerp(topSky.color, topSkyColors[(int)Weather.cloudy], lerpWeight * Time.deltaTime);
        bottomSky.color = Color.Lerp(bottomSky.color, bottomSkyColors[(int)Weather.cloudy], lerpWeight * Time.deltaTime);
        sandColor = Color.Lerp(sandColor, sandColors[(int)Weather.cloudy], lerpWeight * Time.deltaTime);
        globalLight.intensity = Mathf.Lerp(globalLight.intensity, .9f, lerpWeight * Time.deltaTime);
        rain.emissionRate = Mathf.Lerp(rain.emissionRate, 0f, lerpWeight * Time.deltaTime);
        water.waveSize = Mathf.Lerp(water.waveSize, .1f, lerpWeight * Time.deltaTime);
        water.waveSpeed = Mathf.Lerp(water.waveSpeed, 1, lerpWeight * Time.deltaTime);
        water.waveFrequency = Mathf.Lerp(water.waveFrequency, .5f, lerpWeight * Time.deltaTime);
        // Cloudy wind strength is 25, half the rainy value.
        windWeight = 25;

        if(!player.fullMusic)
        {
            SetMusic((int)Music.Musics.SSunny, 1);
            SetMusic((int)Music.Musics.rain, 0);
            SetMusic((int)Music.Musics.SCloudy, 0);
        }

        if(!player.temple)
        {
            SetMusic((int)Music.Musics.TRainy, .1f);
            SetMusic((int)Music.Musics.SRainy, 0);
            SetMusic((int)Music.Musics.SWind, .2f);
        }
    }

    void Rainy()
    {
        water.SetHeight(Mathf.Lerp(water.top, seaHeight[(int)Weather.rainy], lerpWeight * Time.deltaTime));
        topSky.color = Color.Lerp(topSky.color, topSkyColors[(int)Weather.rainy], lerpWeight * Time.deltaTime);
        bottomSky.color = Color.Lerp(bottomSky.color, bottomSkyColors[(int)Weather.rainy], lerpWeight * Time.deltaTime);
        sandColor = Color.Lerp(sandColor, sandColors[(int)Weather.rainy], lerpWeight * Time.deltaTime);
        globalLight.intensity = Mathf.Lerp(globalLight.intensity, .15f, lerpWeight * Time.deltaTime);
        // Rain emission eases toward 20 particles; the other weathers ease it to 0.
        rain.emissionRate = Mathf.Lerp(rain.emissionRate, 20, lerpWeight * Time.deltaTime);
        water.waveSize = Mathf.Lerp(water.waveSize, .25f, lerpWeight * Time.deltaTime);
        water.waveSpeed = Mathf.Lerp(water.waveSpeed, 2, lerpWeight * Time.deltaTime);
        water.waveFrequency = Mathf.Lerp(water.waveFrequency, 1f, lerpWeight * Time.deltaTime);
        windWeight = 50;

        if(!player.fullMusic)
        {
            SetMusic((int)Music.Musics.SSunny, 1);
            SetMusic((int)Music.Musics.rain, 1);
            SetMusic((int)Music.Musics.SCloudy, 0);
        }

        if(!player.temple)
        {
            SetMusic((int)Music.Musics.TRainy, 0);
            SetMusic((int)Music.Musics.SRainy, .2f);
            SetMusic((int)Music.Musics.SWind, 0);
        }
    }

    /// <summary>
    /// The wind setters only store the direction; Update does all the easing.
    /// </summary>
    public void SetNoWind()
    {
        windDir = 0;
    }

    public void SetRightWind()
    {
        windDir = 1;
    }

    public void SetLeftWind()
    {
        windDir = -1;
    }

    public void SetSunny()
    {
        weather = Weather.sunny;
    }

    public void SetCloudy()
    {
        weather = Weather.cloudy;
    }

    public void SetRainy()
    {
        weather = Weather.rainy;
    }
}
