// Stand-in for the Unity engine's Camera, RenderTexture and GL (UnityEngine): nothing is drawn, render targets only get cleared.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class RenderTexture : Texture
    {
        private readonly Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            pixels = new Color[Math.Max(0, width * height)];
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        internal Color ReadPixel(int x, int y)
        {
            return x >= 0 && x < m_Width && y >= 0 && y < m_Height ? pixels[y * m_Width + x] : Color.clear;
        }

        internal void Fill(Color color)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
        }
    }

    public static class GL
    {
        // Fills RenderTexture.active (if any) with backgroundColor when clearColor is set.
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            // Ignores clearDepth and depth because no depth buffer is kept, whereas Unity's
            // GL.Clear also clears depth when asked.
            if (clearColor && RenderTexture.active != null)
            {
                RenderTexture.active.Fill(backgroundColor);
            }
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_BackgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] private RenderTexture m_TargetTexture;
        [NonSerialized] private float aspectOverride = -1f;

        // Host-facing: the screen the stand-in pretends to have.
        public static int ScreenWidth = 1920;
        public static int ScreenHeight = 1080;

        // The first active, enabled camera tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Object.FindObjectsByType<Camera>(FindObjectsSortMode.None))
                {
                    if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }

        /// <summary>
        /// Always the full target or screen size, whereas Unity scales pixelWidth and pixelHeight
        /// by the camera's viewport rect, which this stub does not have.
        /// </summary>
        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : ScreenWidth;
        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : ScreenHeight;

        // Width / height of the target (texture or screen) unless set explicitly.
        public float aspect
        {
            get => aspectOverride > 0f ? aspectOverride : (float)pixelWidth / pixelHeight;
            set => aspectOverride = value;
        }

        // Host-facing: how many times Render was called.
        public int renderCount { get; private set; }

        // Draws nothing; a target texture is cleared to backgroundColor for Skybox/SolidColor.
        public void Render()
        {
            renderCount++;
            if (m_TargetTexture != null && (m_ClearFlags == CameraClearFlags.Skybox || m_ClearFlags == CameraClearFlags.SolidColor))
            {
                m_TargetTexture.Fill(m_BackgroundColor);
            }
        }
    }
}
