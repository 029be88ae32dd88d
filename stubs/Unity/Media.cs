// Stand-in for the Unity engine (not Unity's code): camera, renderers, textures, sound, particles and the plain state
// of the engine's other parts. Nothing is drawn or heard; the state is kept for the scripts and the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;
        public static Camera main => FindObjectsByType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        float Aspect => (float)Screen.width / Screen.height;
        float Tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (l.z * Tan * Aspect) + 1) / 2 * Screen.width, (l.y / (l.z * Tan) + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var l = new Vector3((s.x / Screen.width * 2 - 1) * Tan * Aspect * s.z, (s.y / Screen.height * 2 - 1) * Tan * s.z, s.z);
            return transform.position + transform.rotation * l;
        }
        public Ray ScreenPointToRay(Vector3 s) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
        /// <summary>
        /// Empty. Aspect is read from the screen size on every call, and there is no settable
        /// aspect to revert, unlike Unity's camera.
        /// </summary>
        public void ResetAspect() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetFloat(string key, float v) => floats[key] = v;
        public float GetFloat(string key) => floats.TryGetValue(key, out float v) ? v : 0;
        public void SetVector(string key, Vector4 v) => vectors[key] = v;
        public Vector4 GetVector(string key) => vectors.TryGetValue(key, out var v) ? v : default;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field holding a new Material per renderer. Unity's material property instead
        /// copies the shared material on first access.
        /// </summary>
        public Material material = new Material();
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels = new Color[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>Decodes a PNG; pixel (0,0) is the bottom-left, as the engine reads it.</summary>
        public bool LoadImage(byte[] data)
        {
            var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = img.Width;
            height = img.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            // Fixed at true. Unity's LoadImage returns false when the bytes can't be loaded as an
            // image.
            return true;
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge. Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The pivot is dropped, while a Unity sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class RenderTexture : Texture
    {
        public bool created;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() => created = false;
        public bool Create() => created = true;
    }

    public class Light : Behaviour
    {
        public float range = 10;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string key, bool v) => parameters[key] = v;
        public bool GetBool(string key) => parameters.TryGetValue(key, out var v) && (bool)v;
        public void SetFloat(string key, float v) => parameters[key] = v;
        public float GetFloat(string key) => parameters.TryGetValue(key, out var v) ? (float)v : 0;
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Plays its clip for the clip's length (in real time), or until stopped when looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        public float playedFor;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; playedFor = 0; }
        public void Stop() => isPlaying = false;
        void Update()
        {
            if (!isPlaying) return;
            playedFor += Time.unscaledDeltaTime;
            if (!loop && playedFor >= clip.length / Math.Max(Math.Abs(pitch), 0.01f)) isPlaying = false;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>Loads Assets/Resources/PATH.wav as an AudioClip with the length its header gives; null when missing.</summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var cached)) return cached;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".wav");
            AudioClip clip = null;
            if (File.Exists(file))
            {
                byte[] wav = File.ReadAllBytes(file);
                // The clip has no samples, only a length: the bytes after a 44-byte header divided
                // by the byte rate at offset 28. For example, 88244 bytes at 44100 bytes a second
                // give 2 seconds. Unity's Load returns any asset type at the path, not only .wav
                // clips.
                int byteRate = BitConverter.ToInt32(wav, 28), dataSize = wav.Length - 44;
                clip = new AudioClip { name = Path.GetFileName(path), length = (float)dataSize / byteRate };
            }
            return loaded[path] = clip;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        public int plays;
        readonly Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3>();
        public void Play() => plays++;
        public void SetVector3(string key, Vector3 v) => vectors[key] = v;
        public Vector3 GetVector3(string key) => vectors.TryGetValue(key, out var v) ? v : default;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class Slider : Behaviour
    {
        public float value;
    }
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace TMPro
{
    using UnityEngine;
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float alpha { get => color.a; set => color.a = value; }
    }
    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this UnityEngine.Component component) where T : UnityEngine.Component => component.gameObject.AddComponent<T>();
    }
}
