/*
 * Eases the camera toward a pose offset from a fixed rest pose, in proportion to how far the touch
 * is from an origin point. EggChallenge sends input through ParseInputPosition, and FixedUpdate
 * does the smoothing.
 */
using UnityEngine;

public class EggCamera : MonoBehaviour {

	private Vector3 startPos = new Vector3(0f, 1f, -6.8f);

	private Vector3 startEuler = new Vector3(0.9f, 0f, 0f);

	public float maxPosX;

	public float maxPosY;

	public float maxRotX;

	public float maxRotY;

	public float posDampTime = 0.5f;

	public float rotDampTime = 0.2f;

	private Vector3 targetPos;

	private Vector3 targetEuler;

	private Vector3 moveSpeed;

	private void Awake() {
		targetPos = startPos;
		targetEuler = startEuler;
	}

	private void FixedUpdate() {
		transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref moveSpeed, posDampTime);

		Quaternion targetRot = Quaternion.Euler(targetEuler);

		transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, rotDampTime * Time.fixedDeltaTime);
	}

	/// <summary>
	/// Offsets are fractions of maxOffset, so a touch maxOffset to the right shifts the camera by
	/// maxPosX and yaws it by -maxRotY. Passing input equal to origin restores the rest pose.
	/// </summary>
	public void ParseInputPosition(Vector3 input, Vector3 origin, Vector3 focus, float maxOffset) {
		float xOffset = (input.x - origin.x) / maxOffset;
		float yOffset = (input.y - origin.y) / maxOffset;

		targetPos = new Vector3(startPos.x + xOffset * maxPosX, startPos.y + yOffset * maxPosY, startPos.z);
		targetEuler = new Vector3(startEuler.x + yOffset * maxRotX, startEuler.y - xOffset * maxRotY, startEuler.z);
	}
}
