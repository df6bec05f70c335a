// Stand-in for the game engine's services: Time, Input, Application, PlayerPrefs kept in a file,
// Debug, Resources, and the attributes and small types the scripts name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1;
        /// <summary>When above 0, each frame advances the clock by 1 / captureFramerate.</summary>
        public static int captureFramerate;
        /// <summary>The frame time the host runs at, without captureFramerate.</summary>
        public static float frameTime = 1 / 30f;

        internal static void Advance()
        {
            unscaledDeltaTime = captureFramerate > 0 ? 1f / captureFramerate : frameTime;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            // This advances by the same fixed step as the other clocks, not by wall-clock time as
            // in Unity, so it does not move between Advance calls.
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode { None, W, S, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Engine.released.Contains(key); }
        public static bool GetKey(KeyCode key) { return Engine.held.Contains(key); }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        // The game's target: its Android branches run against the Android stand-in.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static void LoadLevel(int index) { Engine.RequestScene(Engine.SceneName(index)); }
        /// <summary>
        /// Only prints the address; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("open: " + url); }
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.Quit = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        /// <summary>Keeps the values in the named file (null: in memory only) and reads what it holds.</summary>
        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { values.Clear(); Save(); }

        static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        static void Save()
        {
            if (file != null)
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message + ""); }
        public static void LogWarning(object message) { Engine.Print("warning: " + message); }
        public static void LogError(object message)
        {
            Engine.Errors.Add(message + "");
            Engine.Print("error: " + message);
        }
    }

    public static class Resources
    {
        /// <summary>A Material for Resources/&lt;path&gt;.mat beside the program, with its `color: r g b a` line; else null.</summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat");
            if (type != typeof(Material) || !File.Exists(file))
                return null;
            Material m = new Material(path);
            foreach (string line in File.ReadAllLines(file))
                if (line.StartsWith("color:"))
                {
                    float[] c = line.Substring(6).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    m.color = new Color(c[0], c[1], c[2], c[3]);
                }
            return m;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWW
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindWithTag("MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            // Only prints the clip's name; no sound is played and no object is made, while Unity
            // creates a temporary object that plays the clip.
            Engine.Print("sound: " + (clip ? clip.name : "none"));
        }
    }

    public class Animation : Behaviour
    {
        public string playing;
        public bool Play(string animation)
        {
            playing = animation;
            // Always true here, whatever the name; Unity returns false when no animation by that
            // name can be played.
            return true;
        }
    }

    public class Light : Behaviour
    {
    }
}
