// Stand-in for the Unity engine (UnityEngine): physics, renderers, materials, textures, sprites, camera, animator, particles, audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    // No collisions: a non-kinematic body falls under gravity and moves by its velocity each frame.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        [NonSerialized] public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.deltaTime > 0f ? Time.deltaTime : 1f / 60f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / mass); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        // Pushes the body away from the explosion (whose centre is lowered by upwardsModifier for the
        // direction, so pieces also lift), fading with the distance of its collider to the centre.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 centre = transform.position;
            Collider col = GetComponent<Collider>();
            float distance = Vector3.Distance(explosionPosition, col ? col.ClosestPointOnBounds(explosionPosition) : centre);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 direction = (centre - (explosionPosition - new Vector3(0f, upwardsModifier, 0f))).normalized;
            if (direction == Vector3.zero) direction = Vector3.up;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction * (explosionForce * falloff), mode);
        }

        internal override void Tick(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += new Vector3(0f, -9.81f, 0f) * dt;
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // World-space box; empty when the collider is disabled or its object inactive, as in Unity.
        public Bounds bounds => enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero);

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPointOnBounds(Vector3 point)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, point));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The 8 corners of the box through the whole local-to-world transform, boxed again along the axes.
        internal override Bounds WorldBounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                Vector3 p = transform.TransformPoint(corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };

        public Shader shader;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;

        internal override Object CloneObject() => new Material(this);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }

        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    // sharedMaterials are the scene's materials; the first read of materials/material swaps in copies
    // owned by this renderer (Unity's instancing), and later reads return the same copies.
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set => sharedMaterials = shared.Length > 0 ? shared.Skip(1).Prepend(value).ToArray() : new[] { value };
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get { Material[] ms = materials; return ms.Length > 0 ? ms[0] : null; }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        // The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        // Pixels from the bottom-left corner; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float halfWidth = halfHeight * aspect;
            return new Vector3((v.x / halfWidth + 1f) * 0.5f * pixelWidth, (v.y / halfHeight + 1f) * 0.5f * pixelHeight, v.z);
        }
    }

    // Keeps the parameters set on it; every trigger fired goes to its firedTriggers for the host to read.
    public class Animator : Behaviour
    {
        public readonly List<string> firedTriggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] internal string state;

        public void SetTrigger(string name) => firedTriggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int i) ? i : 0;
        public void Play(string stateName) => state = stateName;
    }

    // Plays on activation (playOnAwake) and stops on deactivation; while playing, time runs and one
    // particle is emitted per frame.
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public float time;
        public Color startColor = Color.white;
        [NonSerialized] bool playing;
        [NonSerialized] int count;

        public bool isPlaying => playing;
        public int particleCount => count;

        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Clear() => count = 0;

        internal override void OnActivation(bool active)
        {
            if (active && playOnAwake) { time = 0f; Play(); }
            else if (!active) { Stop(); Clear(); }
        }

        internal override void Tick(float dt)
        {
            if (!playing) return;
            time += dt;
            count++;
        }
    }

    public class AudioClip : Object
    {
        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name };
    }

    // Every Play()/PlayOneShot() appends its clip to the source's played list, for the host to read.
    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public void Play() { played.Add(clip); playing = true; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => played.Add(clip);
        public void Stop() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
