// Stand-in for the Unity engine: small value types, enums and attributes the scripts use.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only the four-value Color constructor is here; Unity's also has a three-value one with alpha
    /// 1 and named colours such as white.
    /// </summary>
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) { LayerMask m; m.value = v; return m; }
        public static implicit operator int(LayerMask m) { return m.value; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum KeyCode
    {
        None = 0, Space = 32, A = 97, D = 100, E = 101, F = 102, K = 107, L = 108, Q = 113, S = 115, W = 119,
        Escape = 27, LeftShift = 304, LeftControl = 306, LeftAlt = 308, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
