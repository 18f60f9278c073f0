/*
 * Moves the runner. Forward velocity is set every physics step from speed, which rises by 10 every
 * 10 seconds until it passes 960. Swipes from the first touch trigger a jump, a slide or a lane
 * change, and lane changes tween local x across three lanes. Pushing past an edge lane calls Hit,
 * which is fatal when the preside is near and otherwise calls him closer. Awake builds the chosen
 * low- and high-poly characters before Init reads child 0's animator. Jump only sets the animator
 * trigger, and JumpEvent applies the actual impulse.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	public bool isDead;
	/// <summary>
	/// pathIndex is the lane from 0 to 2, and its target x is (pathIndex - 1) * widthLane, so a
	/// width of 3 puts lanes at -3, 0 and 3.
	/// </summary>
	public float speed, jumpSpeed, pathIndex;
	public PresideController preside;
	public FollowCamera followCamera;
	public LayerMask layerGround;
	public GameObject inGame_Panel, shadowProjector, gameOverUI;
	public bool grounded;
	public float DistanceCheckGround = 0.5f;
	public float leapTime = 0.5f;
	public float widthLane = 3f;
	public bool leaping;
	public float leapingPosition;
	public Animator animator;

	public bool invertedControl;

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector3 currentSwipe;
	public float minSwipeLength;
	private bool touched;

	public Rigidbody _rigidbody;
	public CapsuleCollider _capsuleCollider;
	private Vector3 capsuleColliderCenter;

	/// <summary>
	/// Seconds left until the next speed increase.
	/// </summary>
	private float timeToIncreaseSpeed = 10f;
	[Header("Audio")]
	public AudioClip cadutaAudio;
	public AudioClip hitAudio;
	public AudioClip[] leapAudio;


	public bool canControl = true;
	/// <summary>
	/// LeanTween unique id of the running lane-change tween, or -1 before the first one.
	/// </summary>
	private int id_tween_leaping = -1;

	Touch touch;
	Vector3 extraGravityForce;
	
	public GameObject[] esclamazioni;

	public bool flying = false;

	public float initialSpeed;

	private float dpcm;

	public SelectCharacter selectCharacter;
	void Awake() {
		int chosenCharacter = PlayerPrefs.GetInt("CharacterSelected", 0);

		GameObject lowPolyCharacter = Instantiate(selectCharacter.characters_Low[chosenCharacter]);
		lowPolyCharacter.transform.SetParent(this.transform);
		// Being the first sibling makes the new character child 0, which Init uses to find the
		// animator.
		lowPolyCharacter.transform.SetAsFirstSibling();
		lowPolyCharacter.transform.localPosition = Vector3.zero;

		// The chosen low-poly prefab must contain a child named "zaino".
		CoinManager.instance.zaino = lowPolyCharacter.transform.Find("zaino").gameObject;

		lowPolyCharacter.AddComponent(typeof(RootMotion));
		Init();

		GameObject playerHigh = GameObject.Find("HighPoly_Player");


		// Removes the existing high-poly model before the chosen one is added in its place.
		Destroy(playerHigh.transform.GetChild(0).gameObject);

		GameObject highPolyCharacter = Instantiate(selectCharacter.characters_High[chosenCharacter]);
		highPolyCharacter.transform.SetParent(playerHigh.transform);
		highPolyCharacter.transform.localPosition = Vector3.zero;
		highPolyCharacter.transform.localEulerAngles = Vector3.zero;


		Animator playerHighAnimator = highPolyCharacter.GetComponent<Animator>();
		playerHighAnimator.SetBool("grounded", true);
		FindObjectOfType<Intro>().playerHighAnimator = playerHighAnimator;

		preside = GameObject.Find("Preside").GetComponent<PresideController>();

		dpcm = Screen.dpi / 2.54f;
		// seed is nullable, and when it has a value UnityEngine.Random is seeded so its sequences
		// repeat.
		if(SceneController.instance.seed != null)
			UnityEngine.Random.InitState(SceneController.instance.seed.Value);
	}

	public void Init() {
		animator = transform.GetChild(0).GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody>();
		_capsuleCollider = GetComponentInChildren<CapsuleCollider>();
		capsuleColliderCenter = _capsuleCollider.center;
		animator.SetTrigger("StartRun");
		animator.GetBehaviour<JumpBehaviour>().player = this;
	}

	void Update() {
		if(isDead || !canControl)
			return;
		DetectSwipe();

		timeToIncreaseSpeed -= Time.deltaTime;
		// For example, speed 900 reaches 960 after 60 seconds, and then the increases stop.
		if(timeToIncreaseSpeed < 0 && speed < 960 && canControl) {
			speed += 10f;
			timeToIncreaseSpeed = 10f;
		}
	
		// During this transition a fixed -7 is sent instead of the rigidbody's vertical velocity.
		if(animator.GetAnimatorTransitionInfo(0).IsName("Base Layer.Falling -> Base Layer.Run")) {
			animator.SetFloat("yVelocity", -7f);
		} else {
			animator.SetFloat("yVelocity", _rigidbody.velocity.y);
		}
	}

	void FixedUpdate() {
		// speed is multiplied by the fixed timestep here. With 0.02 s, a speed of 500 gives 10
		// units per second along z.
		_rigidbody.velocity = new Vector3(_rigidbody.velocity.x, _rigidbody.velocity.y, speed * Time.deltaTime);
		if(animator.GetAnimatorTransitionInfo(0).IsName("Base Layer.Run -> Base Layer.Jump")) {
			animator.SetFloat("yVelocity", 7f);
		} else {
			animator.SetFloat("yVelocity", _rigidbody.velocity.y);
		}
		// The ray starts 0.3 above the pivot and reaches DistanceCheckGround down, so with 0.5
		// ground up to 0.2 below the pivot counts as grounded.
		grounded = Physics.Raycast(transform.position + new Vector3(0, 0.3f, 0) , -transform.up, DistanceCheckGround, layerGround);
		animator.SetBool("grounded", grounded);
		
		if(!grounded && !flying) {
			// The added force is 69 times gravity, which comes on top of whatever gravity the body
			// already receives.
			extraGravityForce = Physics.gravity * 70f - Physics.gravity;
			_rigidbody.AddForce(extraGravityForce);
		}
		

		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Slide")) {
			// During a slide the capsule's height and centre follow animator float parameters, so
			// the collider shrinks with the animation.
			_capsuleCollider.height = 1.27f + animator.GetFloat("m_capsuleHeight");
			_capsuleCollider.center = new Vector3(capsuleColliderCenter.x, capsuleColliderCenter.y + animator.GetFloat("m_capsuleCenter") , capsuleColliderCenter.z);

			// Extra downforce holds the slide to the ground, except while it is turning into a
			// jump.
			if(!animator.GetAnimatorTransitionInfo(0).IsName("Base Layer.Slide -> Base Layer.Jump")) {
				extraGravityForce = Physics.gravity * 50f - Physics.gravity;
				_rigidbody.AddForce(extraGravityForce);
			}

		}

	}	

	public void DetectSwipe(){
		if(Input.touches.Length > 0)
		{	
			touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began)
			{
				//Save began touch 2d point
				firstPressPos = new Vector2(touch.position.x,touch.position.y);
				touched = true;
			}
			// The swipe acts on Moved rather than Ended, so it fires mid-drag once it passes
			// minSwipeLength. Clearing touched then ignores the rest of that drag.
			if(touch.phase == TouchPhase.Moved && touched)
			{
				//Save current touch 2d point
				secondPressPos = new Vector2(touch.position.x,touch.position.y);
				
				//Create vector from the two points
				currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

				if((currentSwipe.magnitude / dpcm) < minSwipeLength)
	                return;

				//Normalize the 2d vector
                currentSwipe.Normalize();
				
				
				// The vertical band (|x| < 0.5) and the horizontal band (|y| < 0.5) never overlap,
				// so a swipe does at most one thing. Near-diagonal drags match neither band and
				// keep touched set, so further movement can still trigger an action.
				if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) { //up swipe
					if(!flying) {
						Jump();
					}
					touched = false;
				} else if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) { //down swipe
					if(!flying) {
						Scivola();
					}
					touched = false;
				}

				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) { //left swipe
					// invertedControl swaps left and right.
					if(invertedControl)
						RightButton();
					else
						LeftButton();
					touched = false;
				} else if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) { //right swipe
					if(invertedControl)
						LeftButton();
					else
						RightButton();
					touched = false;
				}
			}
		}
	}

	public void LeftButton() {
		// While flying, the edge lanes just ignore input. On foot, pushing past an edge calls Hit
		// instead of moving.
		if(flying) {
			if(pathIndex <= 0)
				return;
			animator.SetBool("flyLeft", false);
			animator.SetTrigger("switch");
		} else {
			if(grounded)
				animator.SetTrigger("switch");
			if( pathIndex <= 0)
			{
				Hit();
				return;
			}
		}
		// Cancelling a tween that is still running lets a quick second swipe retarget from the
		// player's current x.
		if(LeanTween.isTweening(id_tween_leaping))
			LeanTween.cancel(id_tween_leaping);

		AudioManager.instance.PlaySoundPlayer(leapAudio[UnityEngine.Random.Range(0, leapAudio.Length)]);
		leaping = true;
		pathIndex--;
		// For example, going from pathIndex 1 (x 0) to 0 targets x -3 over leapTime + 0.3, which
		// is 0.8 s by default.
		id_tween_leaping =  LeanTween.moveLocalX(this.gameObject, (pathIndex - 1f) * widthLane, leapTime + 0.3f)
		.setEase(LeanTweenType.easeOutQuart)
		.setOnUpdate((float val) => {
			leapingPosition = val;
		}).setOnComplete(
			() => {
				leaping = false;
			}
		).uniqueId;
		// The preside's FollowX is called by name 0.2 seconds later.
		preside.Invoke("FollowX", 0.2f);
	}

	public void RightButton() {
		if(flying) {
			if(pathIndex >= 2)
				return;
			animator.SetBool("flyLeft", true);
			animator.SetTrigger("switch");
		} else {
			if(grounded)
				animator.SetTrigger("switch");
			if( pathIndex >=  2)
			{
				Hit();
				return;
			}
		}
		if(LeanTween.isTweening(id_tween_leaping))
			LeanTween.cancel(id_tween_leaping);
		leaping = true;
		AudioManager.instance.PlaySoundPlayer(leapAudio[UnityEngine.Random.Range(0, leapAudio.Length)]);
		pathIndex++;		
		id_tween_leaping = LeanTween.moveLocalX(this.gameObject, (pathIndex - 1f) * widthLane, leapTime + 0.3f)
		.setEase(LeanTweenType.easeOutQuart)
		.setOnUpdate((float val) => {
			leapingPosition = val;
		}).setOnComplete(
			() => {
				leaping = false;
			}
		).uniqueId;
		preside.Invoke("FollowX", 0.2f);
	}

	public void Jump () {
		if(!grounded) {
			// While airborne, a jump is accepted only when vertical velocity is not positive.
			if(_rigidbody.velocity.y > 0)
				return;
		}
		animator.SetTrigger("jump");
		AudioManager.instance.PlaySoundPlayer(leapAudio[UnityEngine.Random.Range(0, leapAudio.Length)]);
	}

	public void JumpEvent() {
		// The preside's Jump is invoked 0.3 seconds after the impulse.
		_rigidbody.AddForce(Vector3.up * jumpSpeed, ForceMode.Impulse);

		preside.Invoke("Jump", 0.3f);
	}

	public void Scivola() {
		// A new slide is refused until the current slide animation is at least halfway through.
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Slide")) {
			if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f)
				return;
		}
			
		// A large downward force pulls the player down quickly when a slide starts in the air.
		extraGravityForce = Physics.gravity * 1350f - Physics.gravity;
		_rigidbody.AddForce(extraGravityForce);

		animator.SetTrigger("slide");
		AudioManager.instance.PlaySoundPlayer(leapAudio[UnityEngine.Random.Range(0, leapAudio.Length)]);
	}

	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Coin")) {
			CoinManager.instance.CollectCoin(other.gameObject); 
		} else if(other.CompareTag("Ostacolo") && other.name.Equals("DoorCollider")) {
			// ResetCamera is passed as the callback, and it sets the Y distance back to 3.
			followCamera.ChangeYDistance(2.1f, 1, ResetCamera);
		}
	}

	void ResetCamera() {
		followCamera.ChangeYDistance(3f, 0.7f);
	}

	public void Dead(int nAnim = 0) {
		speed = 0;
		isDead = true;
		// This stops every LeanTween, including any lane change; the shake and camera tweens below
		// start afterwards.
		LeanTween.cancelAll();
		shadowProjector.SetActive(false);
		inGame_Panel.SetActive(false);
		esclamazioni[UnityEngine.Random.Range(0, esclamazioni.Length)].SetActive(true);
		Invoke("ActiveGameOver", 1f);
		extraGravityForce = Physics.gravity * 1750f - Physics.gravity;
		_rigidbody.AddForce(extraGravityForce);
		// Dying during a slide always uses death animation 2.
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Slide")) {
			nAnim = 2;
		}
		_rigidbody.velocity = Vector3.zero;
		animator.SetInteger("nDead", nAnim);
		animator.SetTrigger("dead");
		preside.Morte();
		AudioManager.instance.background_AudioSource.clip = null;
		AudioManager.instance.PlaySoundPlayer(cadutaAudio);
		ShakeCamera();

		LeanTween.value(followCamera.distance.y, 1.7f, 0.5f).setOnUpdate(
			(float val) => {
				followCamera.distance.y = val;
			}
		);
	}

	void ActiveGameOver() {
		gameOverUI.SetActive(true);
	}

	public void Hit() {
		// When preside.nearPlayer is false, a hit only shakes the camera, plays a sound and calls
		// ReachPlayer. When it is true, the hit is fatal with death animation 1.
		if(preside.nearPlayer) {
			Dead(1);
		} else {
			ShakeCamera();
			AudioManager.instance.PlaySoundPlayer(hitAudio);
			preside.ReachPlayer();
		}
	}

	public void ShakeCamera() {
		float max = 1.4f;
		float stepShake = 0.12f;
		float shakeDuration = 0.6f;
		// Cancelling the camera's earlier tweens keeps shakes from stacking.
		LeanTween.cancel(Camera.main.gameObject);
		// The rotation loops forever, while the value tween below lowers its target from 1.4 to 0
		// over 0.6 seconds through setTo.
		LTDescr shakeTween = LeanTween.rotateAroundLocal(Camera.main.gameObject, Vector3.up, max, stepShake).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(-1);

		LeanTween.value(Camera.main.gameObject, max, 0f, shakeDuration).setOnUpdate
		(
			(float val) => 
			{
				shakeTween.setTo(Vector3.right * val);
			}
		).setEase(LeanTweenType.easeOutQuad); 
	}
}
