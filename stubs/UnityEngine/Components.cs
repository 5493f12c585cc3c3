// Stand-in for the Unity engine (UnityEngine): physics, renderers, materials, textures, sprites, camera, animator, particles, audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    // No collisions: a non-kinematic body falls under gravity and moves by its velocity each frame.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        [NonSerialized] public Vector3 velocity;

        // Pushes the body away from the explosion (whose centre is lowered by upwardsModifier for the
        // direction, so pieces also lift), fading with the distance of its collider to the centre. The
        // force is an impulse (the only ForceMode) on a body of mass 1: it adds to the velocity at once.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = transform.position;
            Collider col = GetComponent<Collider>();
            float distance = Vector3.Distance(explosionPosition, col ? col.ClosestPointOnBounds(explosionPosition) : centre);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 direction = (centre - (explosionPosition - new Vector3(0f, upwardsModifier, 0f))).normalized;
            if (direction == Vector3.zero) direction = Vector3.up;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            if (!isKinematic) velocity += direction * (explosionForce * falloff);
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
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;

        // The shader is not kept: nothing reads it.
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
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

    // Keeps only its texture's name: nothing reads the texture, rectangle or pivot.
    public class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { name = texture != null ? texture.name : "" };
    }

    // sharedMaterials are the scene's materials; the first read of materials/material swaps in copies
    // owned by this renderer (Unity's instancing), and later reads return the same copies.
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }

        public Material sharedMaterial
        {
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
        }

        public Material material
        {
            get { Material[] ms = materials; return ms.Length > 0 ? ms[0] : null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        // Pixels from the bottom-left corner; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float halfWidth = halfHeight * aspect;
            return new Vector3((v.x / halfWidth + 1f) * 0.5f * pixelWidth, (v.y / halfHeight + 1f) * 0.5f * pixelHeight, v.z);
        }
    }

    // Every trigger fired goes to its firedTriggers for the host to read.
    public class Animator : Behaviour
    {
        public readonly List<string> firedTriggers = new List<string>();

        public void SetTrigger(string name) => firedTriggers.Add(name);
    }

    // Plays on activation (as Unity's playOnAwake) and stops on deactivation; the game sets time and
    // startColor, which nothing reads.
    public class ParticleSystem : Component
    {
        public float time;
        public Color startColor = Color.white;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;

        internal override void OnActivation(bool active)
        {
            if (active) Play();
            else Stop();
        }
    }

    public class AudioClip : Object
    {
        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name };
    }

    // Every PlayOneShot() appends its clip to the source's played list, for the host to read.
    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}
