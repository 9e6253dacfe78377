// Stand-in for the Unity engine (UnityEngine): physics in its plainest form. Flat ground at y = 0
// on layer Default, rigid bodies with gravity, the character controller, raycasts against the
// ground, triggers between colliders counted as spheres, and the layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        Vector3 velocity;

        /// <summary>A force applied over one fixed step, on a mass of 1.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
                velocity += force * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Sets the position at once, unlike Unity, where MovePosition on a rigid body takes effect
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        internal void Step(float dt)
        {
            if (isKinematic)
                return;
            velocity += Physics.gravity * dt;
            Vector3 p = transform.position + velocity * dt;
            if (p.y <= 0f && transform.position.y >= 0f)
            {
                p.y = 0f;
                velocity = new Vector3(velocity.x, Math.Max(velocity.y, 0f), velocity.z);
            }
            transform.position = p;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual float size => 0.5f;
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float size => radius;
    }

    public sealed class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override float size => Math.Max(radius, height / 2f);
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public sealed class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity { get; private set; }
        internal override float size => Math.Max(radius, height / 2f);

        /// <summary>Moves by motion, stopping on the ground from above, which gives CollisionFlags.Below.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 from = transform.position, to = from + motion;
            var flags = CollisionFlags.None;
            if (to.y <= 0f && from.y >= 0f)
            {
                to.y = 0f;
                flags = CollisionFlags.Below;
            }
            transform.position = to;
            velocity = (to - from) / Time.deltaTime;
            return flags;
        }
    }

    public sealed class ControllerColliderHit
    {
        public Vector3 moveDirection;
    }

    public sealed class HingeJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
                ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
            else
                ignored.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        /// <summary>The ground, at y = 0 on layer Default, is the only thing a ray can hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            return (layerMask & 1) != 0 && origin.y >= 0f && d.y < 0f && origin.y / -d.y <= maxDistance;
        }

        /// <summary>One fixed step: bodies move, then each overlapping pair with a trigger is told.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.Components().OfType<Rigidbody>().ToList())
                body.Step(dt);
            Collider[] colliders = Engine.Components().OfType<Collider>().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    float reach = a.size * a.transform.largestScale + b.size * b.transform.largestScale;
                    // Any overlapping pair with a trigger is reported here, unlike Unity, which
                    // sends trigger messages only when one of the two has a Rigidbody or a
                    // CharacterController.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (a.transform.position - b.transform.position).magnitude <= reach)
                        now.Add((a, b));
                }
            }
            foreach (var pair in now)
                Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy).ToList())
                Tell(pair, "OnTriggerExit");
            touching = now;
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
            pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly string[] names = new string[32];

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Unity's built-in layers; any other name gets the next free user layer from 8,
        /// as the editor's layer settings would.</summary>
        public static int NameToLayer(string layerName)
        {
            // A name with no layer yet is given one here, unlike Unity's NameToLayer, which
            // returns -1 for it.
            int layer = Array.IndexOf(names, layerName);
            if (layer < 0 && !string.IsNullOrEmpty(layerName))
            {
                layer = Array.IndexOf(names, null, 8);
                names[layer] = layerName;
            }
            return layer;
        }

        public static string LayerToName(int layer) => names[layer] ?? "";

        internal static void Clear()
        {
            Array.Clear(names);
            builtIn.CopyTo(names, 0);
        }

        static LayerMask() { Clear(); }
    }
}
