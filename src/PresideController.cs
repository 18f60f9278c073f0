using UnityEngine;
using System.Collections;

public class PresideController : MonoBehaviour
{

	//Per il salto
	public float DistanceCheckGround = 0.5f;    //distanza Raycast per vedere se il corridore č a terra
	public LayerMask layerGround;               //layer segnato come terreno su cui camminabile
	public float jumpSpeed;                     //forza con cui viene applicato l'impulso per saltare

	//Player
	Animator animator;							//riferimento ad animator
	bool grounded;                              //flag per vedere se il corridore é a terra
	Player player;                              //riferimento allo script player
	float zDist;

	public float MIN_DIST_PLAYER = 1.5f;        //min distanza che un Preside puó avere da player
	public float MAX_DIST_PLAYER = 5.5f;        //max distanza che un Preside puó avere da player
	bool isDead;                                //flag che segnala se il preside é morto o no
	public bool nearPlayer;

	Rigidbody _rigidbody;
	int id_tween_leaping;

	void Start()
	{
		animator = transform.GetChild(0).GetComponent<Animator>();
		player = GameObject.Find("Player").GetComponent<Player>();
		_rigidbody = GetComponent<Rigidbody>();
		StartPlayer();
		MIN_DIST_PLAYER++;
	}


	void LateUpdate()
	{
		//ferma il Preside a una distanza dal player
		transform.position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z - zDist);
	}


	void FixedUpdate()
	{
		grounded = Physics.Raycast(transform.position + new Vector3(0, 0.3f, 0), -transform.up, DistanceCheckGround, layerGround);
		animator.SetBool("grounded", grounded);
		if (!grounded) {
			if (player.isDead) {
				Vector3 gravity = (Physics.gravity * 1350f) - Physics.gravity;
				_rigidbody.AddForce(gravity);
			} else {
				Vector3 gravity = (Physics.gravity * 30f) - Physics.gravity;
				_rigidbody.AddForce(gravity);
			}

		}

	}

	public void Scivola() {
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Slide")) {
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f) {
				return;
			}
		}
		Vector3 gravity = (Physics.gravity * 1350f) - Physics.gravity;
		_rigidbody.AddForce(gravity);
		animator.SetTrigger("slide");
	}

	public void Jump()
	{
		_rigidbody.AddForce(Vector3.up * jumpSpeed, ForceMode.Impulse);
		animator.SetTrigger("jump");
	}

	public void StartPlayer() {
		if (isDead) return;
		LeanTween.value(zDist, MIN_DIST_PLAYER + 1f, 1.3f)
				 .setOnStart(() => { nearPlayer = true; })
				 .setOnUpdate((float val) => { zDist = val; })
				 .setOnComplete(() => { StartCoroutine("ResetPosition"); });
	}
	public void ReachPlayer() {
		if (isDead) return;
		LeanTween.value(zDist, MIN_DIST_PLAYER, 0.8f)
				 .setOnStart(() => { nearPlayer = true; })
				 .setOnUpdate((float val) => { zDist = val; })
				 .setOnComplete(() => { StartCoroutine("ResetPosition"); });
	}
	IEnumerator ResetPosition()
	{
		yield return new WaitForSeconds(5f);
		LeanTween.value(zDist, MAX_DIST_PLAYER, 1.9f).setOnUpdate((float val) => { zDist = val; })
		.setOnComplete(()=> { nearPlayer = false; });
	}

	///<summary>
	/// Segue la corsia dove sta prendendo il player
	///</summary>
	public void FollowX()
	{
		if (LeanTween.isTweening(id_tween_leaping))
			LeanTween.cancel(id_tween_leaping);
		animator.SetTrigger("switch");
		id_tween_leaping = LeanTween.moveLocalX(gameObject, (player.pathIndex - 1) * player.widthLane - 0.25f, player.leapTime + 0.3f).setEase(LeanTweenType.easeOutQuart).uniqueId;
	}

	public void Morte()
    {
        isDead = true;
		StopCoroutine("ResetPosition");
		LeanTween.cancel(gameObject);
		LeanTween.value(zDist, 2.3f, 0.5f).setOnUpdate((float val) => { zDist = val; }).setOnComplete(()=> { animator.SetBool("dead", true); });
	}
}
