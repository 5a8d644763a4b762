// A plain stand-in of Unity's engine, so that the game's scripts build and run here: 2D physics
// without a physics engine (gravity, velocity, landing on top of boxes, linecasts, trigger and
// collision messages by box overlap) and layers. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        /// <summary>A force applied over one fixed step.</summary>
        public void AddForce(Vector2 force) => velocity += force * (Time.frameTime / mass);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>A box of size around the object's position plus offset.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Vector2 Min => (Vector2)transform.position + offset - size / 2;
        internal Vector2 Max => (Vector2)transform.position + offset + size / 2;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Each name gets its own number; user layers from 8.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets the next free number, starting at 8, where Unity returns -1;
            // Unity's built-in layer names other than Default also get new numbers here.
            if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = layers.Count + 7;
            return layer;
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        const float gravity = -9.81f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((layer1, layer2));
                ignored.Add((layer2, layer1));
            }
            else
            {
                ignored.Remove((layer1, layer2));
                ignored.Remove((layer2, layer1));
            }
        }

        /// <summary>The box on the mask's layers that the line meets first.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            float best = float.MaxValue;
            var hit = new RaycastHit2D();
            foreach (BoxCollider2D box in Boxes().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                float? t = Enter(start, end, box.Min, box.Max);
                if (t < best)
                {
                    best = t.Value;
                    hit.collider = box;
                }
            }
            return hit;
        }

        /// <summary>Where along the segment it enters the box (0..1), or null.</summary>
        static float? Enter(Vector2 a, Vector2 b, Vector2 min, Vector2 max)
        {
            float from = 0f, to = 1f;
            float[] start = { a.x, a.y }, delta = { b.x - a.x, b.y - a.y }, low = { min.x, min.y }, high = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (delta[i] == 0f)
                {
                    if (start[i] < low[i] || start[i] > high[i]) return null;
                    continue;
                }
                float t1 = (low[i] - start[i]) / delta[i], t2 = (high[i] - start[i]) / delta[i];
                from = Mathf.Max(from, Mathf.Min(t1, t2));
                to = Mathf.Min(to, Mathf.Max(t1, t2));
            }
            return from <= to ? from : (float?)null;
        }

        static IEnumerable<BoxCollider2D> Boxes()
            => World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(b => b.enabled);

        static bool Ignored(Component a, Component b) => ignored.Contains((a.gameObject.layer, b.gameObject.layer));

        static bool Overlap(BoxCollider2D a, BoxCollider2D b, float skin = 0.01f)
            => a.Min.x <= b.Max.x + skin && b.Min.x <= a.Max.x + skin && a.Min.y <= b.Max.y + skin && b.Min.y <= a.Max.y + skin;

        #region Step
        /// <summary>One fixed step: bodies move, Dynamic ones land on solid boxes, then contacts are messaged.</summary>
        internal static void Step(float dt)
        {
            BoxCollider2D[] boxes = Boxes().ToArray();
            Rigidbody2D[] bodies = boxes.Select(b => b.GetComponentInParent<Rigidbody2D>()).ToArray();
            foreach (Rigidbody2D body in World.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b).ToArray())
            {
                if (body.bodyType == RigidbodyType2D.Static) continue;
                if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity.y += gravity * body.gravityScale * dt;
                Vector2 move = body.velocity * dt;
                body.transform.position += (Vector3)move;
                // Only downward moves are resolved, by landing: Dynamic bodies pass through boxes
                // sideways and upward, and Kinematic ones pass through all boxes, whereas Unity's
                // solver blocks Dynamic bodies on every side.
                if (body.bodyType == RigidbodyType2D.Dynamic && move.y < 0f) Land(body, move.y, boxes, bodies);
            }
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && !Ignored(a, b) && Overlap(a, b)) now.Add((a, b));
                }
            }
            foreach (var pair in now) Message(pair, contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            // Pairs where either object was destroyed or deactivated get no Exit2D message; with
            // its default callbacksOnDisable setting, Unity sends exit callbacks when a collider
            // in contact is disabled.
            foreach (var pair in contacts.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy).ToArray()) Message(pair, "Exit2D");
            contacts = now;
        }

        /// <summary>The boxes' bodies come in beside them, in the same order.</summary>
        static void Land(Rigidbody2D body, float moved, BoxCollider2D[] boxes, Rigidbody2D[] bodies)
        {
            foreach (BoxCollider2D own in SolidBoxes(body))
            {
                foreach (BoxCollider2D other in boxes.Where((b, i) => !b.isTrigger && bodies[i] != body && !Ignored(body, b)))
                {
                    float top = other.Max.y, bottom = own.Min.y;
                    bool wasAbove = bottom - moved >= top - 0.001f;
                    bool across = own.Min.x < other.Max.x && other.Min.x < own.Max.x;
                    if (wasAbove && bottom < top && across)
                    {
                        body.transform.position += new Vector3(0, top - bottom);
                        body.velocity.y = 0f;
                    }
                }
            }
        }

        static IEnumerable<BoxCollider2D> SolidBoxes(Rigidbody2D body) => body.gameObject.components.OfType<BoxCollider2D>().Where(b => !b.isTrigger).ToArray();

        static void Message((BoxCollider2D, BoxCollider2D) pair, string phase)
        {
            (BoxCollider2D a, BoxCollider2D b) = pair;
            bool trigger = a.isTrigger || b.isTrigger;
            // OnTriggerStay2D is never sent here, though Unity sends it each physics step while
            // the overlap lasts.
            if (trigger && phase == "Stay2D") return;
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase;
            a.gameObject.SendMessage(name, trigger ? (object)b : new Collision2D { collider = b });
            b.gameObject.SendMessage(name, trigger ? (object)a : new Collision2D { collider = a });
        }
        #endregion
    }
}
