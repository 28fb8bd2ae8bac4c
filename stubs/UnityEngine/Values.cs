// Stand-in for the game engine's value types, attributes and enums, written for this project
// from what src/ calls; not the maker's code.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 one = new Vector3(1f, 1f, 1f);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Mathf
    {
        public static bool Approximately(float a, float b)
        {
            // This uses a fixed absolute tolerance, whereas Unity scales the tolerance with the
            // larger magnitude, so large values compare differently.
            return System.Math.Abs(a - b) < 1e-6f;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public enum KeyCode
    {
        W,
        A,
        S,
        D,
        Q,
        Escape
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : System.Attribute
    {
    }

    public class SpaceAttribute : System.Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class RequireComponent : System.Attribute
    {
        /// <summary>
        /// The attribute does nothing here, whereas in Unity AddComponent also adds the named
        /// component if it is missing.
        /// </summary>
        public RequireComponent(System.Type type)
        {
        }
    }

    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string menuName;
    }
}
