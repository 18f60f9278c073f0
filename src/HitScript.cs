/*
 * Calls Player.Hit when the living player enters this trigger.
 */
using UnityEngine;

public class HitScript : MonoBehaviour
{
	private Player player;

	void Awake()
	{
		player = FindObjectOfType<Player>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !player.isDead)
		{
			player.Hit();
		}
	}
}
