// Stand-in for the Unity engine's Time, Application and Cursor (UnityEngine): simulated clocks advanced by Engine.Frame, quit flag, cursor state.
namespace UnityEngine
{
    public static class Time
    {
        static double time_, unscaledTime_;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)time_;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            deltaTime = dt * timeScale;
            unscaledDeltaTime = dt;
        }

        internal static void EndFrame(float dt)
        {
            BeginFrame(dt);
            time_ += deltaTime;
            unscaledTime_ += dt;
            frameCount++;
        }

        internal static void ResetState()
        {
            time_ = unscaledTime_ = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            Debug.Log("Application :: Quit");
            // Only logs and sets a flag for the host to read, whereas Unity's Quit shuts the
            // player down.
            QuitRequested = true;
        }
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
