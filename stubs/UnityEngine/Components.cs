// Stand-in for Unity's built-in components and assets (Camera, audio, sprites, 2D physics,
// particles, Material). It is not Unity: no rendering or sound, only the state the scripts read.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera over a screen of pixelWidth by pixelHeight.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                return tagged.Length > 0 ? tagged[0].GetComponent<Camera>() : null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays silently: it counts as playing for the clip's length of game time.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        private float playedAt = float.NegativeInfinity;

        public bool isPlaying => clip != null && Time.time - playedAt < clip.length;

        public void Play()
        {
            playedAt = Time.time;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool enabled = true;
    }

    /// <summary>
    /// Moves by its velocity each frame; a mass of 1, no gravity, collisions or spin.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// The force acts for one 0.02 s physics step; the point, which would add spin, is not read.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            velocity = velocity + force * 0.02f;
        }
    }

    /// <summary>
    /// A circle of the given radius around the object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public class Collider : Component
    {
    }

    public class ParticleSystem : Component
    {
        public float time;

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            ints = new Dictionary<string, int>(source.ints);
        }

        public void SetInt(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInt(string name)
        {
            return ints.TryGetValue(name, out int value) ? value : 0;
        }
    }
}
