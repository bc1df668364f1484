// Plain stand-in for UnityEngine's Renderer, Camera, Animator, AudioSource and art assets, written for this project: nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Material : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    // A box of size (default 1,1,1) around the object, turned and scaled by the transform.
    public class Renderer : Component
    {
        public Vector3 size = Vector3.one;
        public Material material;
        public Bounds bounds => new Box(transform, Vector3.zero, size).Aabb();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    // Top-down: screen (x, y) is over (cam.x + (x - 400) / 20, cam.y, cam.z + (y - 300) / 20); rays point down.
    public class Camera : Behaviour
    {
        public static Camera main => EngineHost.Scene.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position + new Vector3((pos.x - 400) / 20, 0, (pos.y - 300) / 20), Vector3.down);
    }

    // Parameters by name or hash; a trigger reads as a bool (GetBool).
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> values = new Dictionary<int, float>();
        public float speed = 1;

        // FNV-1a over the UTF-8 bytes: the same name always gives the same hash.
        public static int StringToHash(string name) => (int)Encoding.UTF8.GetBytes(name).Aggregate(2166136261, (h, b) => (h ^ b) * 16777619);

        public void SetFloat(int id, float value) => values[id] = value;
        public float GetFloat(int id) => values.TryGetValue(id, out float v) ? v : 0;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetBool(int id, bool value) => SetFloat(id, value ? 1 : 0);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(string name) => GetFloat(name) != 0;
        public void SetTrigger(int id) => SetBool(id, true);
    }

    // Remembers what it was asked to play (isPlaying, lastPlayed).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            isPlaying = true;
            PlayOneShot(clip);
        }
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            lastPlayed = clip;
        }
    }
}
