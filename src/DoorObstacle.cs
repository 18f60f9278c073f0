/*
 * Places two walls at a random height each time it is enabled, and deactivates itself once the
 * player is more than 105 units beyond it on z.
 */
using UnityEngine;

public class DoorObstacle : MonoBehaviour
{
	private Transform player;
	public GameObject wall1;
	public GameObject wall2;

	private Vector3 startPosWall1;
	private Vector3 startPosWall2;
	// Use this for initialization
	void Awake ()
	{
		player = GameObject.Find("Player").transform;
		startPosWall1 = wall1.transform.localPosition;
		startPosWall2 = wall2.transform.localPosition;
	}

	private void FixedUpdate()
	{
		if (player.position.z - transform.position.z > 105)
		{
			gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		wall1.SetActive(true);
		wall1.SetActive(true);
		
		wall1.transform.localPosition = startPosWall1;
		// Random.Range(-1,2) on ints yields -1, 0 or 1, so the offset is -1.7, 0 or 1.7.
		wall1.transform.Translate(new Vector3(0, 1.7f * Random.Range(-1,2), 0));
		
		wall2.transform.localPosition = startPosWall2;
		wall2.transform.Translate(new Vector3(0, 1.7f * Random.Range(-1,2), 0));
	}
}
