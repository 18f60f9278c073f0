/*
 * Moves the camera after the target each frame at an offset. The z offset eases from the starting
 * gap to 4 units behind over five seconds, and x is smoothed and kept between -1.3 and 1.3.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
	public Transform target;
	public Vector3 distance;
	public float followSmoothX;
	public float startDistZ;

	public bool onlyZfollow;
	
	private void Start()
	{
		startDistZ = target.position.z - transform.position.z;
		distance.z = -startDistZ;
		
		LeanTween.value(-startDistZ, -4f, 5f).setOnUpdate((float val) =>
		{
			distance.z = val;
		}).setEaseOutQuad();
	}

	private void LateUpdate()
	{
		Vector3 targetPos;
		
		if (onlyZfollow)
		{
			targetPos = transform.position;
			targetPos.z = target.position.z + distance.z;
		}
		else
		{
			targetPos = target.position + distance;
			targetPos.y = distance.y;
		}
		
		// With x at 0, target x at 2, followSmoothX 5 and a 0.02 s frame, x moves a tenth of the
		// way to 1.3, reaching 0.13.
		targetPos.x = Mathf.Lerp(transform.position.x, Mathf.Clamp(targetPos.x,-1.3f,1.3f),
			followSmoothX * Time.deltaTime);
		transform.position = targetPos;
	}

	public void ChangeYDistance(float _yDist, float _time, System.Action onComplete = null)
	{
		LeanTween.value(distance.y, _yDist, _time).setOnUpdate((float val) =>
			{
				distance.y = val;
			}).setEaseInSine()
			.setOnComplete(()=>
			{
				if (onComplete != null) onComplete();
			});
	}
}
