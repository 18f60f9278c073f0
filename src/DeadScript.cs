/*
 * When the player collides with this object, it becomes a trigger, the player dies with the Drive
 * death type, an optional Animation plays and the Preside controller is notified.
 */
using UnityEngine;

public class DeadScript : MonoBehaviour
{
	private Player player;
	private PresideController preside;
	private Animation m_animation;
	private Collider _collider;

	void Awake()
	{
		player = FindObjectOfType<Player>();
		_collider = GetComponent<Collider>();
		preside = GameObject.Find("Preside").GetComponent<PresideController>();
		m_animation = GetComponent<Animation>();
	}

	void OnCollisionEnter(Collision other)
	{
		if (other.transform.CompareTag("Player"))
		{
			_collider.isTrigger = true;
			player.Dead((int)DeadType.Drive);
			if (m_animation) m_animation.Play();
			preside.ReachPlayer();
		}
	}
}
