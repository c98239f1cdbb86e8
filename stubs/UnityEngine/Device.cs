// Stand-in for the Unity engine's device side (no renderer, no sound device, no browser): time, input,
// screen, application, camera projection, lights, audio state, textures, file loading and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// These are plain writable fields in this stub, while in Unity time, deltaTime and
        /// realtimeSinceStartup are read-only and advanced by the engine.
        /// </summary>
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float realtimeSinceStartup;
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>The input device: one mouse (y runs up) and the keyboard; no touches, no tilt.</summary>
    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool held, pressed, released;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return pointer; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        /// <summary>
        /// Only button 0 can report a press, release or hold here, while Unity also reports the
        /// right and middle mouse buttons for indices 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Moves the pointer to a GUI position (y runs down).</summary>
        public static void MoveTo(float x, float y) { pointer = new Vector3(x, Screen.height - y, 0); }

        public static void Press(float x, float y)
        {
            MoveTo(x, y);
            held = pressed = true;
            GUI.pressAt = new Vector2(x, y);
        }

        public static void Release(float x, float y)
        {
            MoveTo(x, y);
            held = false;
            released = true;
            GUI.clickAt = new Vector2(x, y);
        }

        public static void Key(KeyCode key) { keys.Add(key); }

        internal static void EndFrame()
        {
            pressed = released = false;
            keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            held = false;
            pointer = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub holds a fixed default size in writable fields, while in Unity width and height
        /// are read-only and come from the actual window or display.
        /// </summary>
        public static int width = 960;
        public static int height = 540;
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static string loadedLevelName;
        public static int loadedLevel;

        /// <summary>
        /// This stub always reports LinuxPlayer, whatever the machine, while Unity reports the
        /// platform the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static void LoadLevel(string name) { Host.RequestLevel(name); }
        public static void LoadLevel(int index) { Host.RequestLevel(index); }
        public static void Quit() { Host.RequestQuit(); }

        /// <summary>There is no browser: the URL is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }

        /// <summary>There is no renderer: a blank PNG of the screen's size is written.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string file = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllBytes(file, Texture2D.BlankPng(Screen.width, Screen.height));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class LayerMask
    {
        /// <summary>The project's layer names, by index.</summary>
        public static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

        public static int NameToLayer(string name) { return Array.IndexOf(layerNames, name); }
    }

    /// <summary>A perspective camera with a fixed field of view looking along its forward axis.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        private float HalfHeight { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        /// <summary>x and y in pixels (y up), z the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight, aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * h * aspect * p.z, (p.y / Screen.height * 2 - 1) * h * p.z, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = HalfHeight, aspect = (float)Screen.width / Screen.height;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (h * aspect * local.z) + 1) / 2 * Screen.width, (local.y / (h * local.z) + 1) / 2 * Screen.height, local.z);
        }

        /// <summary>There is no renderer: nothing is drawn.</summary>
        public void Render() { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>No sound device: the source keeps what it would be playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool playing;
        private float startedAt;
        [NonSerialized] internal List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.realtimeSinceStartup < startedAt + clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// The volume argument is ignored here, while Unity scales the one-shot clip's loudness by
        /// it; only the clip and the time it ends are kept.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volume)
        {
            if (clip != null) oneShots.Add(new KeyValuePair<AudioClip, float>(clip, Time.realtimeSinceStartup + clip.length));
        }

        /// <summary>The clips this source is playing now.</summary>
        public List<string> Playing()
        {
            List<string> names = new List<string>();
            if (isPlaying) names.Add(clip.name);
            oneShots.RemoveAll(s => s.Value < Time.realtimeSinceStartup);
            foreach (KeyValuePair<AudioClip, float> shot in oneShots) names.Add(shot.Key.name);
            return names;
        }
    }

    public class Font : Object { }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    /// <summary>A blank placeholder of the given size: there is no renderer.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal static byte[] BlankPng(int width, int height)
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            MemoryStream header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(new byte[height * (1 + width * 3)], 0, height * (1 + width * 3));
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(Stream s, int v)
        {
            s.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            WriteInt(s, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320 : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    /// <summary>Loads a local file ("file://"); an image comes back as a texture of the PNG's size.</summary>
    public class WWW
    {
        public string error;
        public byte[] bytes;
        private string file;

        /// <summary>
        /// This stub reads the file at once from disk, with no network, and opens any URL without
        /// the file prefix as a local path; Unity's WWW fetches the URL asynchronously, including
        /// over http.
        /// </summary>
        public WWW(string url)
        {
            file = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(file); }
            catch (Exception e) { error = e.Message; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = bytes == null || bytes.Length < 24 ? new Texture2D(8, 8)
                    : new Texture2D(bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19],
                                    bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);
                t.name = Path.GetFileName(file);
                return t;
            }
        }
    }
}
