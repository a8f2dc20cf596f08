// Stand-in for Unity's 2D physics: box colliders, OverlapPoint, rigidbodies with gravity, impulses
// and MovePosition stepped at the fixed rate, and OnCollisionEnter2D when a moving body's box first
// overlaps another collider.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Rect WorldBox() { return new Rect(transform.position.x, transform.position.y, 0, 0); }

        internal bool Usable { get { return enabled && gameObject.activeInHierarchy && !gameObject.IsPrefab && !destroyed; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal override Rect WorldBox()
        {
            Vector3 s = transform.lossyScale;
            float w = size.x * Mathf.Abs(s.x), h = size.y * Mathf.Abs(s.y);
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        public bool simulated = true;
        Vector2? moveTarget;
        readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }

        public void MovePosition(Vector2 target) { moveTarget = target; }

        internal void Step(float dt, List<Collider2D> colliders)
        {
            if (!simulated || destroyed || !gameObject.activeInHierarchy || gameObject.IsPrefab) return;
            if (moveTarget.HasValue)
            {
                position = moveTarget.Value;
                moveTarget = null;
            }
            else if (!isKinematic)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
                position += velocity * dt;
            }
            Collider2D own = GetComponent<Collider2D>();
            if (own == null || !own.Usable) return;
            Rect box = own.WorldBox();
            foreach (Collider2D other in colliders)
            {
                if (other.gameObject == gameObject || !other.Usable) continue;
                Rect o = other.WorldBox();
                bool overlap = box.xMin <= o.xMax && o.xMin <= box.xMax && box.yMin <= o.yMax && o.yMin <= box.yMax;
                // Overlapping boxes are never pushed apart, and only this body's behaviours get
                // OnCollisionEnter2D; Unity resolves the contact and sends the message to the
                // scripts on both objects.
                if (overlap && touching.Add(other))
                {
                    foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
                        PlayerLoop.Send(b, "OnCollisionEnter2D", new Collision2D { collider = other });
                    if (!simulated) return;
                }
                else if (!overlap) touching.Remove(other);
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static Collider2D OverlapPoint(Vector2 point)
        {
            return PlayerLoop.AllComponents().OfType<Collider2D>().Where(c => c.Usable && c.WorldBox().Contains(point))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.order).FirstOrDefault();
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = PlayerLoop.AllComponents().OfType<Collider2D>().ToList();
            foreach (Rigidbody2D body in PlayerLoop.AllComponents().OfType<Rigidbody2D>().ToList()) body.Step(dt, colliders);
        }
    }
}
