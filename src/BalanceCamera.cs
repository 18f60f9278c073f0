using System;
using Com.MidaTo.Math;
using UnityEngine;
using Random = UnityEngine.Random;

public class BalanceCamera : MonoBehaviour
{
    public float startY = 2f;

	public Transform player;
	public BalanceChallenge challenge;

    public float startDist;
	public float endDist;
    public float maxOffset;
    public float yOffset;

	public float dampTime;

	private bool stopped;

	private Vector3 moveSpeed = Vector3.zero;

	private void Start()
	{
         transform.parent = player;
 
         // This is the offset from the target's pivot point, in local space
         transform.localPosition = new Vector3(0f, startY, startDist);

         // The newly calculated local position is relative to the target object. If it has a rotation which is different than
         // the identity quaternion, then we need to account for that here by aligning the camera's forawrd direction to that of the target
         transform.LookAt(player.position + Vector3.up * yOffset);
	}

	private void Update()
	{
		if (!stopped)
		{
			float height = MathBang.Clamp(startY - MathBang.Abs(challenge.balance), 1f, startY);
			Vector3 pos = Vector3.up * height;
			pos += Vector3.forward * MathBang.Lerp(startDist, endDist, challenge.completition);
            pos += Vector3.right * challenge.balance * maxOffset;

            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, pos, ref moveSpeed, dampTime);
            transform.LookAt(player.position + Vector3.up * yOffset);
		}
	}

    public void ResetCamera()
    {
        // This is the offset from the target's pivot point, in local space
        transform.localPosition = new Vector3(0f, startY, startDist);

        // The newly calculated local position is relative to the target object. If it has a rotation which is different than
        // the identity quaternion, then we need to account for that here by aligning the camera's forawrd direction to that of the target
        transform.LookAt(player.position + Vector3.up * yOffset);

        stopped = false;
    }

    public void Stop()
    {
        stopped = true;
    }

    public void Resume()
    {
        stopped = false;
    }
}
