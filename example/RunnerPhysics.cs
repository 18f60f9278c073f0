/*
 * The engine's part the stand-in leaves to the host in the runner: it moves the player and the
 * preside by their rigidbodies' velocity and gravity, holds them on the floor, reports the
 * triggers and collisions between the player's capsule and what it overlaps (colliders taken as
 * axis-aligned boxes) with OnTriggerEnter/Stay/Exit and OnCollisionEnter, and plays the animator
 * states the scripts wait for: a jump trigger enters the Jump state (JumpBehaviour), a slide
 * trigger the Slide state, whose clip lowers the capsule for 0.8 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static class RunnerPhysics
    {
        static readonly HashSet<Collider> touching = new HashSet<Collider>();
        static float slideLeft;

        /// <summary>One frame of the player loop, then the physics and animation of that frame.</summary>
        public static void Step()
        {
            StandIn.Step();
            Player player = Object.FindObjectOfType<Player>();
            if (player == null) { touching.Clear(); return; }
            float dt = Time.deltaTime;
            Move(player.GetComponent<Rigidbody>(), dt);
            PresideController preside = Object.FindObjectOfType<PresideController>();
            if (preside != null) Move(preside.GetComponent<Rigidbody>(), dt);
            Animate(player, dt);
            Contacts(player);
        }

        static void Move(Rigidbody body, float dt)
        {
            if (body.useGravity) body.velocity += Physics.gravity * dt;
            Vector3 p = body.transform.position + body.velocity * dt;
            if (p.y < 0f && body.useGravity)
            {
                p.y = 0f;
                body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
            }
            body.transform.position = p;
        }

        static void Animate(Player player, float dt)
        {
            Animator animator = player.animator;
            if (animator.GetBool("jump"))
            {
                animator.ResetTrigger("jump");
                animator.Play("Jump");
                animator.GetBehaviour<JumpBehaviour>().OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
            }
            if (animator.GetBool("slide"))
            {
                animator.ResetTrigger("slide");
                animator.Play("Slide");
                animator.SetFloat("m_capsuleHeight", -0.8f);
                animator.SetFloat("m_capsuleCenter", -0.4f);
                slideLeft = 0.8f;
            }
            if (slideLeft > 0f && (slideLeft -= dt) <= 0f)
            {
                animator.Play("Run");
                animator.SetFloat("m_capsuleHeight", 0f);
                animator.SetFloat("m_capsuleCenter", 0f);
            }
        }

        static Bounds BoundsOf(Collider c)
        {
            Vector3 scale = c.transform.lossyScale;
            switch (c)
            {
                case BoxCollider box: return new Bounds(c.transform.TransformPoint(box.center), Vector3.Scale(box.size, scale));
                case SphereCollider sphere: return new Bounds(c.transform.TransformPoint(sphere.center), Vector3.one * sphere.radius * 2f * scale.x);
                case CapsuleCollider capsule: return new Bounds(c.transform.TransformPoint(capsule.center), new Vector3(capsule.radius * 2f, capsule.height, capsule.radius * 2f));
                default: return new Bounds(c.transform.position, Vector3.zero);
            }
        }

        static void Contacts(Player player)
        {
            Collider self = player._capsuleCollider;
            Bounds me = BoundsOf(self);
            var now = new HashSet<Collider>();
            foreach (Collider other in Object.FindObjectsOfType<Collider>())
            {
                if (other == self || !other.enabled || other.GetComponentInParent<PresideController>() != null || !me.Intersects(BoundsOf(other))) continue;
                now.Add(other);
                if (touching.Contains(other))
                {
                    if (other.isTrigger) other.SendMessage("OnTriggerStay", self, SendMessageOptions.DontRequireReceiver);
                }
                else if (other.isTrigger)
                {
                    other.SendMessage("OnTriggerEnter", self, SendMessageOptions.DontRequireReceiver);
                    if (other) player.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                }
                else other.SendMessage("OnCollisionEnter", new Collision(self), SendMessageOptions.DontRequireReceiver);
            }
            foreach (Collider gone in touching)
                if (gone && gone.isTrigger && !now.Contains(gone)) gone.SendMessage("OnTriggerExit", self, SendMessageOptions.DontRequireReceiver);
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>A struct of the box overlap test only; Unity's Bounds is not needed elsewhere.</summary>
        struct Bounds
        {
            readonly Vector3 min, max;
            public Bounds(Vector3 center, Vector3 size) { min = center - size / 2f; max = center + size / 2f; }
            public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
        }
    }
}
