// Stand-in for UnityEngine.Application, Time, Input and Debug (the Unity engine is not here). The player is
// Android's; the data folder is the one MD_DATA_DIR names (default save/ under the current directory); time
// advances a fixed 1/60 s a frame; Debug writes one line to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        OSXEditor,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>The bundle version the player was built with.</summary>
        public static string version = "1.0.0";

        public static int targetFrameRate = -1;

        public static string loadedLevelName = string.Empty;

        public static int loadedLevel;

        public static string persistentDataPath
        {
            get
            {
                string dir = System.Environment.GetEnvironmentVariable("MD_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(string name)
        {
            PlayerLoop.RequestLevel(name);
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float time { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time = frameCount * deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        static bool s_mouseHeld;
        static bool s_mouseDown;

        /// <summary>Where the pointer (the finger) is, in screen pixels.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>The host presses a key for the next frame: down and up in that frame, as a tap.</summary>
        public static void PressKey(KeyCode key)
        {
            s_pressed.Add(key);
        }

        /// <summary>The host moves the finger for the next frame, touching the screen or not.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            s_mouseDown |= held && !s_mouseHeld;
            s_mouseHeld = held;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_pressed.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_mouseDown;
        }

        internal static void EndFrame()
        {
            s_pressed.Clear();
            s_mouseDown = false;
        }

        internal static void Clear()
        {
            EndFrame();
            s_mouseHeld = false;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
