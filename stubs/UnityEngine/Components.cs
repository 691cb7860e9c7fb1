// Stand-in for Unity's built-in components (audio, renderer, mesh, camera, collider, particles, GUI texture): plain data, nothing is drawn or heard.
namespace UnityEngine
{
    /// <summary>A blank placeholder clip: silent, 60 s at 44100 Hz.</summary>
    public class AudioClip : Object
    {
        public int frequency = 44100;
        public int samples = 60 * 44100;

        internal AudioClip(string name)
        {
            this.name = name;
        }

        public float length
        {
            get { return (float)samples / frequency; }
        }
    }

    /// <summary>Plays its clip as the player loop moves time on, until the clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time;
        bool playing;
        float delay;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            Play(0);
        }

        /// <summary>Starts after that many samples at 44100 Hz.</summary>
        public void Play(ulong delaySamples)
        {
            if (clip == null) {
                return;
            }
            playing = true;
            time = 0f;
            delay = delaySamples / 44100f;
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        // A one-shot leaves the clip and the time alone.
        public void PlayOneShot(AudioClip oneShot)
        {
        }

        // The clips are silent.
        public void GetOutputData(float[] data, int channel)
        {
            System.Array.Clear(data, 0, data.Length);
        }

        internal void Advance(float deltaTime)
        {
            if (!playing || clip == null) {
                return;
            }
            if (delay > 0f) {
                delay -= deltaTime;
                return;
            }
            time += deltaTime;
            if (time >= clip.length) {
                if (loop) {
                    time -= clip.length;
                } else {
                    Stop();
                }
            }
        }

        internal override void WhenEnabled()
        {
            if (playOnAwake) {
                Play();
            }
        }

        internal override void WhenDisabled()
        {
            Stop();
        }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public string sortingLayerName = "Default";
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh = new Mesh();
    }

    /// <summary>An orthographic camera of one unit a pixel, centred on the screen.</summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Clear()
        {
        }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }
}
