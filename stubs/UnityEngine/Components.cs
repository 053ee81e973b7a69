// Stand-in for the Unity engine, written for this project from what src/ calls (not Unity's code):
// colliders, renderers, animator, audio and camera. They keep what they are told, so that the host
// can show it; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The box at the world position plus the offset, its size times the absolute scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
                return new Bounds(center, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Material : Object
    {
    }

    /// <summary>Keeps the bools and floats it was given, and the triggers fired until the host clears them.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>Keeps the clip it plays and the one-shots played until the host clears them.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShots.Add(clip);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera[] allCameras => Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).Where(c => c && c.enabled).ToArray();

        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
    }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapCollider2D : Collider2D
    {
    }
}
