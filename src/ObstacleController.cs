/*
 * Handles what an obstacle does when the player touches it, and deactivates it after the player
 * has passed. The type field selects the behaviour: trigger types kill, hit or play open and close
 * animations, collider types kill and then turn their own colliders into triggers, and door and
 * locker types play animations on enable and on contact. Each handler acts only on objects tagged
 * Player while the player is alive. Kills pick a Dead code from whether the player is leaping and
 * which side of the obstacle they are on. Scale is reset on every enable because the object is
 * reused.
 */
using System;
using UnityEngine;

public class ObstacleController : MonoBehaviour
{
    public ObstacleType type;
    public Animation m_animation;
    public Player player;
    /// <summary>
    /// Colliders of an optional child named Ground. They are made triggers when a trigger type
    /// kills the player.
    /// </summary>
    Collider[] grounds;
    Collider[] _collider;
    CarrelloMove carrelloMove;
    Vector3 scaleStart;
    public AudioClip sound;
    private bool canDisable = true;
    

	void Awake ()
	{
        player = GameObject.Find("Player").GetComponent<Player>();

        if (!m_animation)
        {
            m_animation = GetComponent<Animation>();
        }

        _collider = GetComponents<Collider>();

        if(transform.Find("Ground"))
            grounds = transform.Find("Ground").GetComponents<Collider>();

        // Saved once so that OnEnable can restore the scale of a reused object.
        scaleStart = transform.localScale;

        switch (type)
        {
            case ObstacleType.ApriArmadietto:
                break;
            case ObstacleType.Carrello:
                carrelloMove = GetComponentInChildren<CarrelloMove>();
                break;

        }
        
        // Objects whose names contain "bancone", "muri" or "sgabe" stay active after the player
        // passes them.
        canDisable = !(gameObject.name.Contains("bancone") || gameObject.name.Contains("muri") || gameObject.name.Contains("sgabe"));
    }

    void OnEnable()
    {
        transform.localScale = scaleStart;
        switch (type)
        {
            case ObstacleType.ApriArmadietto:
                // The side of the shake animation follows the sign of x at enable time: a positive
                // x plays the right-hand one.
                if (transform.position.x > 0)
                {
                    m_animation.Play("ArmadiettoShakeDestra");
                }
                else
                {
                    m_animation.Play("ArmadiettoShake");
                }
                break;
            case ObstacleType.ApriPorta:
                
				m_animation.Play("portachiusa");
                
				break;
        }
       
    }
    private void FixedUpdate()
    {
        // Doors are never deactivated here. Other obstacles turn off once the player is more than
        // 5 units ahead in z, for example player z 20 against obstacle z 14. An object made by
        // Pooler then goes back to its pool through NotificationComponent.
        if(type != ObstacleType.ApriPorta)
        {
            if (player.transform.position.z - transform.position.z > 5 && canDisable)
            {
                gameObject.SetActive(false);
            }
        }
       
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !player.isDead)
        {
            switch (type)
            {
                case ObstacleType.DeadCheckSwipe:
                    // A value at or below -0.1 on entry makes the contact be ignored;
                    // OnTriggerStay keeps checking with a lower threshold.
                    if (player.animator.GetFloat("m_capsuleHeight") <= -0.1f)
                    {
                        return;
                    }
                    foreach (Collider ground in grounds)
                    {
                        ground.isTrigger = true;
                    }

                    // Dead(1) happens only when the player is leaping and the obstacle's z is
                    // behind the player's; any other contact gives Dead(0).
                    if (player.leaping)
                    {
                        if (transform.position.z < player.transform.position.z)
                        {
                            player.Dead(1);
                        }
                        else
                        {
                            player.Dead(0);
                        }
                    }
                    else
                    {
                        player.Dead(0);
                    }
                    break;
				case ObstacleType.Hit:
					player.Hit();
					break;
            // Gives the same outcome as DeadCheckSwipe without the height check.
            case ObstacleType.DeadTrigger:

                foreach (Collider ground in grounds)
                    {
                        ground.isTrigger = true;
                    }

                    if (player.leaping)
                    {
                        if (transform.position.z < player.transform.position.z)
                        {
                            player.Dead(1);
                        }
                        else
                        {
                            player.Dead(0);
                        }
                    }
                    else
                    {
                        player.Dead(0);
                    }
                    break;
                case ObstacleType.Armadietto:
                    // A flying player passes lockers untouched. Otherwise the locker plays its
                    // closing animation toward the player's side and the player dies.
                    if (!player.flying)
                    {
                        if (m_animation)
                        {
                            // An obstacle x greater than the player's plays the right-hand
                            // animation.
                            if (transform.position.x > player.transform.position.x)
                            {
                                m_animation.Play("Armadietto_Chiudi_Destra");
                            }
                            else
                            {
                                m_animation.Play("Armadietto_Chiudi_Sinistra");
                            }
                        }
                        player.Dead(0);
                    }
                    break;
                case ObstacleType.ApriArmadietto:
                    // Opening kills nobody; only the animation plays, and not while the player is
                    // flying.
                    if(m_animation && !player.flying)
                    {
                        if (transform.position.x > player.transform.position.x)
                        {
                            m_animation.Play("Armadietto_Apri_Destra");
                        }
                        else
                        {
                            m_animation.Play("Armadietto_Apri_Sinistra");
                        }
                    }
                    break;
                case ObstacleType.ApriPorta:
                    // The door sound plays only if an Animation component was found.
                    if(m_animation)
                    {
                        m_animation.Play("ApriPorta");
                        AudioManager.instance.PlaySoundEnvironment(sound);
                    }
                    break;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && !player.isDead)
        {
            switch (type)
            {
                case ObstacleType.DeadCheckSwipe:
                    // Being in the Slide to Jump transition kills with code 2 at once, before the
                    // height check.
                    if (player.animator.GetAnimatorTransitionInfo(0).IsName("Base Layer.Slide -> Base Layer.Jump"))
                    {
                        foreach (Collider ground in grounds)
                        {
                            ground.isTrigger = true;
                        }
                        player.Dead(2);
                        return;
                    }

                    // This threshold is lower than the one on entry. A value between them, such as
                    // -0.15, is ignored on entry (at or below -0.1) but kills while staying (above
                    // -0.2).
                    if (player.animator.GetFloat("m_capsuleHeight") <= -0.2f)
                    {
                        return;
                    }
                    foreach (Collider ground in grounds)
                    {
                        ground.isTrigger = true;
                    }

                    if (player.leaping)
                    {
                        if (transform.position.z < player.transform.position.z)
                        {
                            player.Dead(1);
                        }
                        else
                        {
                            player.Dead(0);
                        }
                    }
                    else
                    {
                        player.Dead(0);
                    }
                    break;
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Player") && !player.isDead)
        {
            switch (type)
            {
                case ObstacleType.DeadCollider:
                    if (player.leaping)
                    {
                        if (transform.position.z < player.transform.position.z)
                        {
                            player.Dead(1);
                        }
                        else
                        {
                            player.Dead(0);
                        }
                    }
                    else
                    {
                        player.Dead(0);
                    }
                    // After the kill, the obstacle's colliders become triggers and its default
                    // animation plays if there is one.
                    foreach (Collider _c in _collider)
                    {
                        _c.isTrigger = true;
                    }
                    if (m_animation)
                    {
                        m_animation.Play();
                    }
                    break;
                case ObstacleType.Sgabello:
                    // Finds colliders on the Sgabelli layer within 3 units of a point 1 unit above
                    // the player; each one must have a Rigidbody.
                    Collider[] col = Physics.OverlapSphere(new Vector3(player.transform.position.x, player.transform.position.y+1, player.transform.position.z), 3f, 1 << LayerMask.NameToLayer("Sgabelli"));
                    foreach (Collider current in col)
                    {
                        // Pushes each of them away from a point offset 0.5 in x and 0.6 in y from
                        // the player, with force 100 and radius 5.
                        current.GetComponent<Rigidbody>().AddExplosionForce(100f, new Vector3(player.transform.position.x + 0.5f, player.transform.position.y +0.6f, player.transform.position.z), 5f);
                    }
                    player.Dead(0);
                    break;
                case ObstacleType.Carrello:
                    player.Dead(0);
                    // carrelloMove is set in Awake only for the Carrello type.
                    carrelloMove.Hit();
                    break;
                case ObstacleType.Ground:
                    // Kills only an airborne player who is still behind the obstacle in z, for
                    // example player z 9 against obstacle z 10. The colliders then become
                    // triggers.
                    if (!player.grounded)
                    {
                        if (player.transform.position.z < transform.position.z)
                        {
                            player.Dead(0);
                            foreach (Collider _c in _collider)
                            {
                                _c.isTrigger = true;
                            }
                        }
                    }
                    break;
            }
        }
    }
}
