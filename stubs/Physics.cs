// Stand-in for the Unity engine (UnityEngine): orthographic cameras and 2D physics with box
// colliders, raycasts and trigger messages. A plain replacement written from the game's calls,
// not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The viewport, in parts of the screen.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;

        public int pixelWidth => (int)Math.Round(rect.width * Screen.width);
        public int pixelHeight => (int)Math.Round(rect.height * Screen.height);
        public float aspect => rect.width * Screen.width / (rect.height * Screen.height);

        /// <summary>The ray of an orthographic camera through a screen pixel, along +z.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = rect.width * Screen.width, h = rect.height * Screen.height;
            float vx = (pos.x - rect.x * Screen.width) / w - 0.5f;
            float vy = (pos.y - rect.y * Screen.height) / h - 0.5f;
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + vx * 2f * orthographicSize * aspect, p.y + vy * 2f * orthographicSize, p.z), Vector3.forward);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box of size at the transform's position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Contains(Vector2 p) =>
            Math.Abs(p.x - transform.position.x) <= size.x / 2f && Math.Abs(p.y - transform.position.y) <= size.y / 2f;

        internal bool Overlaps(BoxCollider2D o) =>
            Math.Abs(o.transform.position.x - transform.position.x) < (size.x + o.size.x) / 2f &&
            Math.Abs(o.transform.position.y - transform.position.y) < (size.y + o.size.y) / 2f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Colliders() =>
            Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToList();

        /// <summary>Hits the collider that holds the ray's origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Colliders().FirstOrDefault(c => c.Contains(origin)) };

        /// <summary>
        /// Each trigger that overlaps another collider gets OnTriggerEnter2D on the first frame of
        /// the overlap and OnTriggerStay2D after that.
        /// </summary>
        internal static void Step()
        {
            List<BoxCollider2D> all = Colliders();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>(
                from t in all where t.isTrigger from o in all where o != t && t.Overlaps(o) select (t, o));
            HashSet<(BoxCollider2D, BoxCollider2D)> before = touching;
            touching = now;
            foreach ((BoxCollider2D t, BoxCollider2D o) in now)
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, before.Contains((t, o)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", o);
        }
    }
}
