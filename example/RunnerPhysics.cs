/*
 * The engine's part the stand-in leaves to the host in the runner: it moves the player and the
 * preside by their rigidbodies' velocity and gravity, holds them on the floor, reports the
 * triggers and collisions between the player's capsule and what it overlaps (colliders taken as
 * their world bounds) with OnTriggerEnter/Stay/Exit and OnCollisionEnter and the colliders that
 * enter the bathrooms' obstacle cleaners (DisablerObstacle), in the frames that have a physics
 * step as the engine does, and plays the animator states the scripts wait for: a jump trigger
 * enters the Jump state (JumpBehaviour), a slide trigger the Slide state, whose clip lowers the
 * capsule for 0.8 seconds and raises it again in its last tenth of a second, before the Run state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static class RunnerPhysics
    {
        static readonly HashSet<Collider> touching = new HashSet<Collider>();
        static readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();
        static float slideLeft;

        /// <summary>One frame of the player loop, then the physics and animation of that frame.</summary>
        public static void Step()
        {
            float physicsTime = Time.fixedTime;
            StandIn.Step();
            Player player = Object.FindObjectOfType<Player>();
            if (player == null) { touching.Clear(); return; }
            float dt = Time.deltaTime;
            Move(player.GetComponent<Rigidbody>(), dt);
            PresideController preside = Object.FindObjectOfType<PresideController>();
            if (preside != null) Move(preside.GetComponent<Rigidbody>(), dt);
            Animate(player, dt);
            if (Time.fixedTime == physicsTime) return;
            Contacts(player);
            Disablers(player._capsuleCollider);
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
            if (slideLeft <= 0f) return;
            slideLeft -= dt;
            if (slideLeft <= 0.1f)
            {
                animator.SetFloat("m_capsuleHeight", 0f);
                animator.SetFloat("m_capsuleCenter", 0f);
            }
            if (slideLeft <= 0f) animator.Play("Run");
        }

        static void Contacts(Player player)
        {
            Collider self = player._capsuleCollider;
            Bounds me = self.bounds;
            var now = new HashSet<Collider>();
            foreach (Collider other in Object.FindObjectsOfType<Collider>())
            {
                if (other == self || !other.enabled || other.GetComponentInParent<PresideController>() != null || !me.Intersects(other.bounds)) continue;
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

        /// <summary>OnTriggerEnter to each obstacle cleaner for the colliders that came inside it; the player's are Contacts'.</summary>
        static void Disablers(Collider player)
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (DisablerObstacle disabler in Object.FindObjectsOfType<DisablerObstacle>())
            {
                Collider trigger = disabler.GetComponent<Collider>();
                foreach (Collider other in Object.FindObjectsOfType<Collider>())
                {
                    if (other == trigger || other == player || !other.enabled || !trigger.bounds.Intersects(other.bounds)) continue;
                    now.Add((trigger, other));
                    if (!inside.Contains((trigger, other))) disabler.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                }
            }
            inside.Clear();
            inside.UnionWith(now);
        }
    }
}
