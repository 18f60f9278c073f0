/*
 * Deactivates any root-level object tagged "Ostacolo" that enters this trigger or collides with
 * it; tagged objects that have a parent are left active.
 */
using UnityEngine;

public class DisablerObstacle : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.transform.CompareTag("Ostacolo") && other.transform.parent == null)
		{
			other.gameObject.SetActive(false);
		}

	}

	private void OnCollisionEnter(Collision other)
	{
		if (other.transform.CompareTag("Ostacolo") && other.transform.parent == null)
		{
			other.gameObject.SetActive(false);
		}
	}
}
