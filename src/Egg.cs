/*
 * Moves a thrown egg along a fixed parabola, reports what it strikes and then removes itself. The
 * launcher starts Fly as a coroutine and calls SetTime. Fly then places the egg each physics step
 * from EvaluateTrajectory until OnCollisionEnter disables the collider. That handler reports a hit
 * or a miss to EggChallenge, plays the impact sound and destroys the egg. FixedUpdate also
 * destroys the egg once its lifetime runs out.
 */
using UnityEngine;

public class Egg : MonoBehaviour {

	public EggChallenge gameController;

	/// <summary>
	/// -1 means the lifetime clock is stopped; SetTime starts it from zero.
	/// </summary>
	public float time = -1f;

	public float lifeTime;

	public AudioClip hit;

	public AudioClip fly;

	public new CapsuleCollider collider;

	public new Rigidbody rigidbody;

	private float range;

	private float yMax;

	private float flyTime;

	private Vector2 dir;

	private void Awake() {
		collider = GetComponent<CapsuleCollider>();
		rigidbody = GetComponent<Rigidbody>();

		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<EggChallenge>();
	}
		
	private void FixedUpdate() {
		if (time >= 0f) {
			time += Time.fixedDeltaTime;	
		}
		
		if (time > lifeTime) {
			StopAllCoroutines();
			Destroy(gameObject);
		}
	}

	public void SetTime() {
		time = 0f;
	}

	private void OnCollisionEnter(Collision coll) {
		if (coll.transform.tag == "Principal") {
			gameController.CountHit(coll.contacts[0].point, coll.contacts[0].normal);
		} else {
			gameController.CountMissed(coll.transform, coll.contacts[0].point, coll.contacts[0].normal);
		}

		ChallengeAudio.Instance.PlayPlayerSound(hit);

		collider.enabled = false;

		StopAllCoroutines();

		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	public System.Collections.IEnumerator Fly(Vector2 direction, float yMax, float flyTime, float range) {
		Vector3 startPos = transform.position;

		this.yMax = yMax;
		this.flyTime = flyTime;
		this.range = range;
		dir = direction;

		float t = 0f;

		ChallengeAudio.Instance.PlayPlayerSound(fly);
		while(collider.enabled) {
			transform.position = startPos + EvaluateTrajectory(t);

			t += Time.deltaTime;

			yield return new WaitForFixedUpdate();
		}

		rigidbody.useGravity = true;
	}

	/// <summary>
	/// Parabola at height 0 at both ends of range, peaking at yMax halfway: with yMax 2 and range
	/// 10, a is -0.08, b is 0.8, and x = 5 gives y = 2. x grows linearly, covering range in
	/// flyTime.
	/// </summary>
	public Vector3 EvaluateTrajectory(float dt) {
		float x = range / flyTime * dt;
		float a = -4f * yMax / range / range;
		float b = 4f * yMax / range;
		float y = a * x * x + b * x;

		return new Vector3(dir.x * x, y, dir.y * x);
	}
}
