// Stand-in for the rest of the engine the scripts call: time, cursor, screen, player prefs, the
// log, gizmos, the inspector attributes, audio, sprites and materials. A screen is a plain display
// of three modes; sound and drawing only record what was asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static Resolution[] resolutions { get; private set; }
        public static Resolution currentResolution { get; private set; }
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        static Screen()
        {
            Reset();
        }

        internal static void Reset()
        {
            resolutions = new[]
            {
                new Resolution { width = 1280, height = 720, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 144 }
            };
            SetResolution(1920, 1080, true);
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object value) ? (int)value : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object value) ? (float)value : defaultValue;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public bool flipX;
        [NonSerialized] private Material _material;

        public Material material => _material ??= new Material();
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // SettingsMenu names this namespace and uses nothing of it.
    internal static class Unused
    {
    }
}
