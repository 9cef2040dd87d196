/*
 * Serves as the audio hub that other components find with FindObjectOfType. Awake gives each music
 * and sound entry its own AudioSource, plus one shared footstep source. Every frame Update
 * rewrites the music volumes from base volume × musicMult × unlockMult, while the last entry gets
 * 1 - musicMult. Lookups are by name, and an unknown name only logs a warning.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Music : MonoBehaviour
{
    /// <summary>
    /// Index of each weather layer in musics and volume; the "Death" track follows them, last.
    /// </summary>
    public enum Musics { wind, shipWheel, TSunny, TCloudy, SSunny, SCloudy, rain, griff, TRainy, SRainy, SWind };

    /// <summary>
    /// Each entry is one inspector-configured clip with its playback settings. Its source stays
    /// unset until Awake creates it.
    /// </summary>
    [System.Serializable]
    private class Sound {
        public string name;
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume;
        [Range(-1f, 1f)]
        public float pitch;
        public bool loop;
        public bool awake;

        [HideInInspector]
        public AudioSource source;
    }
    
    [SerializeField] private Sound[] musics;
    [SerializeField] private Sound[] audios;
    /// <summary>
    /// Base music volumes: captured in Awake, eased by the weather, set by EditMusic, scaled in Update.
    /// </summary>
    [HideInInspector] public float[] volume;
    [SerializeField] private AudioClip[] sandSteps;
    [SerializeField] private AudioClip[] woodSteps;
    [SerializeField] private AudioClip[] sandWaterSteps;
    private AudioSource sfxMove;
    [HideInInspector] public float musicMult = 1f;
    [HideInInspector] public float unlockMult = 1f;

    private void Awake() {
        volume = new float[musics.Length];
        for (int i = 0; i < musics.Length; i++)
        {
            musics[i].source = gameObject.AddComponent<AudioSource>();
            musics[i].source.clip = musics[i].clip;

            musics[i].source.volume = musics[i].volume;
            musics[i].source.pitch = musics[i].pitch;
            musics[i].source.loop = musics[i].loop;

            // Entries marked awake start right away; the others wait for PlayMusic.
            if (musics[i].awake)
            {
                musics[i].source.Play();
            }

            volume[i] = musics[i].volume;
        }

        // A single footstep source is shared. Because PlaySfxRandom won't start a step while one
        // is playing, steps are paced by clip length.
        sfxMove = gameObject.AddComponent<AudioSource>();
        sfxMove.playOnAwake = false;
        sfxMove.volume = 0.1f;
        sfxMove.pitch = 1.3f;

        for (int i = 0; i < audios.Length; i++)
        {
            audios[i].source = gameObject.AddComponent<AudioSource>();
            audios[i].source.clip = audios[i].clip;

            audios[i].source.volume = audios[i].volume;
            audios[i].source.pitch = audios[i].pitch;
            audios[i].source.loop = audios[i].loop;

            audios[i].source.volume = audios[i].volume;
        }
    }

    private void Update() {
        // The loop stops one entry short because the last entry's volume is the inverse of
        // musicMult. For example, musicMult 0.3 with unlockMult 1 puts each layer at 30% of its
        // base and Death at 0.7.
        for (int i = 0; i < musics.Length - 1; i++)
        {
            musics[i].source.volume = volume[i] * musicMult * unlockMult;
        }
        musics[musics.Length - 1].source.volume = 1 - musicMult;
    }

    /// <summary>
    /// With needToBeStopped true, a clip that is already playing is left alone. With false, Play
    /// restarts it from the beginning.
    /// </summary>
    public void PlayAudio(string name, bool needToBeStopped = true)
    {
        Sound s = System.Array.Find(audios, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Source(" + name + ") not found!");
            return;
        }
        if (!s.source.isPlaying || !needToBeStopped)
        {
            s.source.Play();
        }
    }

    /// <summary>
    /// Starts the track only if it is not already playing, so Head can call this every frame
    /// without restarting it.
    /// </summary>
    public void PlayMusic(string name, float fadeIn = .5f)
    {
        Sound s = System.Array.Find(musics, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Source(" + name + ") not found!");
            return;
        }
        if (!s.source.isPlaying)
        {
            s.source.Play();
        }
    }

    public void StopMusic(string name)
    {
        Sound s = System.Array.Find(musics, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Source(" + name + ") not found!");
            return;
        }
        // Only a playing source is stopped, so repeated per-frame calls from Head do nothing.
        if (CheckMusic(name))
        {
            s.source.Stop();
        }
    }

    public void EditMusic(string name, float volume = 1f, float pitch = 1f)
    {
        Sound s = System.Array.Find(musics, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Source(" + name + ") not found!");
            return;
        }
        // Sets the base volume that Update scales, so the edit is not overwritten next frame.
        this.volume[System.Array.IndexOf(musics, s)] = volume;
        // Pitch goes straight to the source because Update only rewrites volume.
        s.source.pitch = pitch;
    }

    public bool CheckMusic(string name)
    {
        Sound s = System.Array.Find(musics, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Source(" + name + ") not found!");
            return false;
        }
        return s.source.isPlaying;
    }

    /// <summary>
    /// Returns while a step is still playing, otherwise plays a random clip from the named set. The
    /// int Random.Range excludes its upper bound, so every index can be picked. An empty array for
    /// the chosen set would throw, and an unknown name plays nothing.
    /// </summary>
    public void PlaySfxRandom(string name)
    {
        if (sfxMove.isPlaying)
        {
            return;
        }
        if (name == "Sand" && !sfxMove.isPlaying)
        {
            sfxMove.clip = sandSteps[Random.Range(0, sandSteps.Length)];
            sfxMove.Play();
        } else if (name == "Wood")
        {
            sfxMove.clip = woodSteps[Random.Range(0, woodSteps.Length)];
            sfxMove.Play();
        } else if (name == "SandWater" && !sfxMove.isPlaying)
        {
            sfxMove.clip = sandWaterSteps[Random.Range(0, sandWaterSteps.Length)];
            sfxMove.Play();
        }
    }
}
