// Stand-in for the game engine's built-in components, assets, UI, attributes and enums: plain
// holders of state that let the project's scripts run; no rendering or animation. Colliders only
// hold a volume around their object's position for the frame step's trigger messages (a plain
// collider is a point), and a rigid body only falls; there is no collision.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual bool Contains(Vector3 point)
        {
            return false;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override bool Contains(Vector3 point)
        {
            return (point - transform.position).sqrMagnitude <= radius * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Contains(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            return Math.Abs(offset.x) <= size.x / 2 && Math.Abs(offset.y) <= size.y / 2 && Math.Abs(offset.z) <= size.z / 2;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 velocity;
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public enum KeyCode
    {
        None,
        Escape,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}
