// Stand-in for the Unity engine (headless): Camera as a pinhole perspective over the screen,
// Screen, RectTransformUtility, and Input, whose Set/Press/Release calls are the stand-in's mouse
// and keyboard for the start and the tests.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get { return Engine.Scene<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera"); }
        }

        /// <summary>Pixels from the centre of the screen to its top edge, over the depth.</summary>
        float Focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        /// <summary>Pixels from the bottom left; z is the depth along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x / local.z * Focal, Screen.height / 2f + local.y / local.z * Focal, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3((position.x - Screen.width / 2f) / Focal, (position.y - Screen.height / 2f) / Focal, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam is null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static void SetMousePosition(Vector2 position) { mousePosition = position; }

        public static void PressMouse(int button)
        {
            if (held[button]) return;
            held[button] = down[button] = true;
        }

        public static void ReleaseMouse(int button)
        {
            if (!held[button]) return;
            held[button] = false;
            up[button] = true;
        }

        /// <summary>Holds the axis at the value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame()
        {
            for (int i = 0; i < down.Length; i++) down[i] = up[i] = false;
        }
    }
}
