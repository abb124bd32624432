// Stand-in for the Unity engine (not Unity's code): vectors, a plain 2D physics of falling boxes
// and the orthographic camera, with only the members that the scripts and the example call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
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

    public struct Ray
    {
        public Vector3 origin;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    /// <summary>
    /// An axis-aligned box of the given size around the object's position.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal bool Holds(float x, float y, float halfWidth, float halfHeight)
        {
            Vector3 center = transform.position;
            return Math.Abs(center.x - x) < size.x / 2 + halfWidth && Math.Abs(center.y - y) < size.y / 2 + halfHeight;
        }

        internal bool Overlaps(Collider2D other)
        {
            return Holds(other.transform.position.x, other.transform.position.y, other.size.x / 2, other.size.y / 2);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        private const float FallSpeed = 5;
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Bodies fall at a constant speed until they rest on a solid collider; a trigger body
        /// falls through everything. Overlaps with a trigger send the trigger messages to both.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            if (deltaTime <= 0)
                return;
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            foreach (Collider2D collider in colliders)
            {
                Rigidbody2D body = collider.GetComponent<Rigidbody2D>();
                if (body == null)
                    continue;
                Vector3 position = collider.transform.position;
                float bottom = position.y - collider.size.y / 2;
                // Bodies fall a fixed 5 units a second with no acceleration, unlike Unity's
                // gravity, which speeds bodies up.
                float fall = FallSpeed * deltaTime;
                foreach (Collider2D other in colliders)
                {
                    float top = other.transform.position.y + other.size.y / 2;
                    if (!collider.isTrigger && !other.isTrigger && other != collider && top <= bottom + 0.001f
                        && Math.Abs(other.transform.position.x - position.x) < (other.size.x + collider.size.x) / 2)
                        fall = Math.Max(0, Math.Min(fall, bottom - top));
                }
                collider.transform.position = new Vector3(position.x, position.y - fall, position.z);
                body.velocity = new Vector2(0, -fall / deltaTime);
            }

            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    // Any overlap with a trigger sends messages even when neither object has a
                    // Rigidbody2D, unlike Unity, which needs a body on one of them.
                    // OnTriggerExit2D is never sent.
                    if ((a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        string message = contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        touching.Add((a, b));
                        Host.SendAll(a.gameObject, message, b);
                        Host.SendAll(b.gameObject, message, a);
                    }
                }
            }
            contacts = touching;
        }

        /// <summary>
        /// With a zero direction: the collider whose box holds the point, the newest first.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
            Array.Reverse(colliders);
            // Direction and distance are ignored, unlike Unity, which casts along the direction.
            return new RaycastHit2D { collider = Array.Find(colliders, collider => collider.Holds(origin.x, origin.y, 0, 0)) };
        }
    }

    /// <summary>
    /// An orthographic camera; screen pixels have their origin at the bottom left.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Array.Find(Object.FindObjectsOfType<Camera>(), camera => camera.tag == "MainCamera"); }
        }

        private float UnitsPerPixel
        {
            get { return 2 * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (point.x - Screen.width / 2f) * UnitsPerPixel, center.y + (point.y - Screen.height / 2f) * UnitsPerPixel, center.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 center = transform.position;
            // z is always 0 here, unlike Unity, which gives the distance from the camera.
            return new Vector3(Screen.width / 2f + (point.x - center.x) / UnitsPerPixel, Screen.height / 2f + (point.y - center.y) / UnitsPerPixel, 0);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            return new Ray { origin = ScreenToWorldPoint(point) };
        }
    }
}
