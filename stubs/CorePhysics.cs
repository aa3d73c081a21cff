// Stand-in for Unity's 2D physics (UnityEngine): colliders as axis-aligned boxes, rigidbodies as
// plain velocity holders, and the overlap queries. No simulation: nothing falls, moves by its
// velocity or detects contacts by itself; the host sends contacts as messages (EngineHost.Touch).
using System;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>-1 for a name the host did not give a layer.</summary>
        public static int NameToLayer(string layerName) => EngineHost.LayerIndex(layerName);
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1f, 1f);
        public bool isTrigger;

        internal (Vector2 min, Vector2 max) Box()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            Vector2 half = new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)) / 2f;
            return (center - half, center + half);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;

        internal Collision2D(GameObject other) { gameObject = other; }
    }

    public enum ForceMode2D { Impulse }

    [Flags]
    public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        public bool simulated = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>
        /// This stub moves the transform at once, unlike Unity, where MovePosition takes effect
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;

        /// <summary>An impulse on a body of mass 1 adds to the velocity.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The angle argument is ignored here, so the query box is always axis-aligned, unlike
        /// Unity, which rotates the box by that angle.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Vector2 min = point - size / 2f, max = point + size / 2f;
            return All(layerMask, box => box.min.x <= max.x && box.max.x >= min.x && box.min.y <= max.y && box.max.y >= min.y).FirstOrDefault();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return All(layerMask, box =>
            {
                Vector2 nearest = new Vector2(Mathf.Clamp(point.x, box.min.x, box.max.x), Mathf.Clamp(point.y, box.min.y, box.max.y));
                return Vector2.Distance(nearest, point) <= radius;
            });
        }

        static Collider2D[] All(int layerMask, Func<(Vector2 min, Vector2 max), bool> meets)
        {
            return EngineHost.Live().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<Collider2D>()
                .Where(c => c.enabled && meets(c.Box())).ToArray();
        }
    }
}
