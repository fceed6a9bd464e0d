// Stand-in for the Unity engine: the engine's own components, done plainly (no renderer, no sound card).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public int GetInteger(string name) { return Get<int>(name); }

        T Get<T>(string name) { return m_Parameters.TryGetValue(name, out object v) ? (T)v : default(T); }
    }

    public class Renderer : Component
    {
        public Bounds bounds { get; set; }
    }

    public class SpriteMask : Renderer { }

    public class Collider2D : Behaviour
    {
        public Bounds bounds { get { return GetBounds(); } }

        internal virtual Bounds GetBounds() { return new Bounds(transform.position, Vector3.zero); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal override Bounds GetBounds() { return new Bounds(transform.position + offset, size); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool playOnAwake = true, loop;
        public float duration = 1;
        float m_Time;

        public bool isPlaying { get; private set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren).Where(s => !s.isPlaying))
            {
                s.m_Time = 0;
                s.isPlaying = true;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren))
                s.isPlaying = false;
        }

        /// <summary>No particles are simulated here, so there are none to clear.</summary>
        public void Clear(bool withChildren) { }

        public bool IsAlive(bool withChildren) { return Systems(withChildren).Any(s => s.isPlaying); }

        IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>().Append(this).Distinct() : new[] { this }; }

        internal override void Enable(bool aEnable)
        {
            if (aEnable && playOnAwake)
                Play(false);
        }

        internal override void Tick()
        {
            m_Time += Time.deltaTime;
            if (isPlaying && !loop && m_Time >= duration)
                isPlaying = false;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public int priority = 128;
        public float volume = 1, pitch = 1, time;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            time = 0;
            isPlaying = false;
        }

        internal override void Enable(bool aEnable)
        {
            if (aEnable && playOnAwake)
                Play();
        }

        internal override void Tick()
        {
            if (!isPlaying)
                return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length)
                return;
            if (loop)
                time -= clip.length;
            else
                Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly Color[] m_Pixels;
        readonly int m_Width;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { m_Pixels[y * m_Width + x] = color; }
        public Color GetPixel(int x, int y) { return m_Pixels[y * m_Width + x]; }
        public void Apply() { }
    }

    public class Material : Object { }

    public class Sprite : Object { }
}
