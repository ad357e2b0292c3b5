// Stand-in for the Unity engine, not the engine: logging, screen and platform (which a host may
// set), canvas, camera, 2D polygon hit test and screen/world conversion.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// An orthographic camera: the screen's centre shows the camera's world position.
    /// </summary>
    public class Camera : Behaviour
    {
    }

    public class PolygonCollider2D : Behaviour
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        /// <summary>
        /// Whether the world point is inside the polygon placed at this object's world position.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector2 p = point - (Vector2)transform.worldPosition;
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i];
                Vector2 b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

    /// <summary>
    /// With no camera, screen and world points are the same.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint - ScreenOffset(cam);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return (Vector2)worldPoint + ScreenOffset(cam);
        }

        private static Vector2 ScreenOffset(Camera cam)
        {
            return cam == null ? Vector2.zero : new Vector2(Screen.width / 2f, Screen.height / 2f) - (Vector2)cam.transform.worldPosition;
        }
    }
}
