// Stand-in for the Unity engine: animators, renderers, cameras and audio. Nothing is drawn or heard:
// each keeps the values it is given, so that a host can read them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its parameters; there are no clips. A trigger reads as a true bool.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = 1; }
        public bool GetBool(string name) { return GetFloat(name) != 0; }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out float value) ? value : 0;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public int renderQueue;
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];
        public Material material;
        public float startWidth;
        public float endWidth;
        public int sortingOrder;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;

        /// <summary>
        /// Nothing is culled here, so there are no bounds to refresh.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active, enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Host.objects)
                {
                    Camera camera = gameObject.CompareTag("MainCamera") && gameObject.activeInHierarchy ? gameObject.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A silent placeholder with a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    /// <summary>
    /// Plays silently: isPlaying stays true for the clip's length, or until Stop when it loops.
    /// Each Play is added to Host.played.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Host.played.Add(clip == null ? "(no clip)" : clip.name);
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Not used by the scripts; here so that their using directive compiles.
    /// </summary>
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.U2D
{
    public class SpriteShapeRenderer : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
    }
}
