// Stand-in for the Unity engine's Time, Application and Cursor (UnityEngine): simulated clocks advanced by Engine.Frame, quit flag, cursor state.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static double time_, unscaledTime_, fixedTime_;
        static float deltaTime_, unscaledDeltaTime_;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float deltaTime => deltaTime_;

        public static float unscaledDeltaTime => unscaledDeltaTime_;

        public static float smoothDeltaTime => deltaTime_;

        public static float fixedUnscaledDeltaTime => fixedDeltaTime;

        public static float time => (float)time_;

        public static double timeAsDouble => time_;

        public static float unscaledTime => (float)unscaledTime_;

        public static double unscaledTimeAsDouble => unscaledTime_;

        public static float fixedTime => (float)fixedTime_;

        public static float timeSinceLevelLoad => (float)time_;

        public static float realtimeSinceStartup => (float)unscaledTime_;

        public static double realtimeSinceStartupAsDouble => unscaledTime_;

        public static int frameCount { get; private set; }

        public static bool inFixedTimeStep { get; internal set; }

        internal static void BeginFrame(float dt)
        {
            deltaTime_ = dt * timeScale;
            unscaledDeltaTime_ = dt;
        }

        internal static void EndFrame(float dt)
        {
            deltaTime_ = dt * timeScale;
            unscaledDeltaTime_ = dt;
            time_ += deltaTime_;
            fixedTime_ = time_;
            unscaledTime_ += dt;
            frameCount++;
        }

        internal static void ResetState()
        {
            time_ = unscaledTime_ = fixedTime_ = 0;
            deltaTime_ = unscaledDeltaTime_ = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixedTimeStep = false;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            Debug.Log("Application :: Quit");
            QuitRequested = true;
        }

        public static void Quit(int exitCode) => Quit();

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static bool isFocused => true;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath => Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string version => "1.0";

        public static string productName => "Game";

        public static string companyName => "Company";

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) => Debug.Log("Application :: OpenURL " + url);
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;

        internal static void ResetState()
        {
            lockState = CursorLockMode.None;
            visible = true;
        }
    }
}
