// Stand-in for UnityEngine's Camera and Screen (the Unity engine is not available here).
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    // Nothing is drawn; the projection maps screen pixels to world points around the camera's transform.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        float? m_Aspect;

        public float aspect { get => m_Aspect ?? (float)Screen.width / Screen.height; set => m_Aspect = value; }
        public void ResetAspect() => m_Aspect = null;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // The first live camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in World.cameras)
                    if (!c.m_Destroyed && c.m_Live && c.m_GameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public void Render() { }

        float HalfHeight(float distance) => orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x / Screen.width - 0.5f) * 2f * h * aspect, (position.y / Screen.height - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / (2f * h * aspect) + 0.5f) * Screen.width, (local.y / (2f * h) + 0.5f) * Screen.height, local.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real window size; this stub starts at a fixed 1920 by 1080, and the
        /// size changes only through SetResolution or Reset.
        /// </summary>
        internal static int s_Width = 1920, s_Height = 1080;

        public static int width => s_Width;
        public static int height => s_Height;
        /// <summary>
        /// Unity gives the display's real dpi, or 0 when it is unknown; this stub always reports
        /// 96.
        /// </summary>
        public static float dpi => 96f;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        // As a player does: the new size is what width/height report from then on.
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // Unity applies a resolution switch when the current frame ends; this stub changes
            // width and height at once.
            if (width > 0 && height > 0) { s_Width = width; s_Height = height; }
            fullScreenMode = fullscreenMode;
        }
        public static void SetResolution(int width, int height, bool fullscreen)
            => SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);

        internal static void Reset() { s_Width = 1920; s_Height = 1080; fullScreenMode = FullScreenMode.FullScreenWindow; }
    }
}
