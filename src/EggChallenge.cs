/*
 * Runs the egg-throwing challenge: the player drags back from an egg in a slingshot motion and
 * releases to throw it at the moving Principal. A touch that begins on the egg starts aiming.
 * While the touch is held, FixedUpdate previews the arc, bends and turns the spoon, and moves the
 * camera. Releasing records the end point and starts the spoon animation, which spawns the next
 * egg. On the following Update, the held egg receives its trajectory and is released. Egg
 * collisions call back into CountHit or CountMissed, which update the score, leave fading decals
 * and shake the camera. GameOver turns the counts into a final score.
 */
using UnityEngine;
using UnityEngine.UI;
using LlockhamIndustries.Decals;
using Com.MidaTo.Graphics.UI;
using Com.MidaTo.Math;

public class EggChallenge : TimedChallenge {

	public Camera cam;

	public Principal principal;

	public Transform origin;

	public GameObject egg;

	public Transform spoon;

	public GameObject decalPrefab;

	public GameObject decalPrincPrefab;

	public LayerMask eggMask;

	public CanvasScaler UIScaler;

	public Image inputArea;

	public Image aimingArea;

	public Image hitText;

	public Image missedText;

	[Header("Challenge Settings")]
	public float maxRange;

	public float minFlyTime;

	public float maxFlyTime;

	[Header("Challenge Level Settings")]
	public float peekSpeed;

	private EggLevelManager levelManager;

	/// <summary>
	/// beginTime and endTime hold realtimeSinceStartup stamps, with -1 meaning unset. A throw fires
	/// only when both are positive.
	/// </summary>
	private float beginTime = -1f;

	private float endTime = -1f;

	private Egg currentEgg;

	private Spoon spoonScript;

	private Rigidbody eggRB;

	private Vector3 beginPos;

	private Vector3 endPos;

	private int hitCount;

	private int launchCount;

	private Ray ray;

	private LineRenderer line;

	/// <summary>
	/// Screen position of the egg origin, moved one unit along z, used as the centre of all drag
	/// measurements.
	/// </summary>
	private Vector3 screenOrigin;

	private float screenHeightToScalerYRatio;

	/// <summary>
	/// Drag radius in screen pixels: half the input area's height in reference units, scaled to the
	/// real screen.
	/// </summary>
	private float inputScale;

	private BehaviourPooler<ProjectionRenderer> decalsPool;

	private BehaviourPooler<ProjectionRenderer> decalsPrincPool;

	private CameraShake shaker;

	private EggCamera eggCamera;

	private void Awake() {
		if (cam == null) cam = Camera.main;

		shaker = cam.GetComponent<CameraShake>();
		eggCamera = cam.GetComponent<EggCamera>();

		line = GetComponent<LineRenderer>();
		
		decalsPool = new BehaviourPooler<ProjectionRenderer>(10, 10, decalPrefab, Initializer);
		decalsPrincPool = new BehaviourPooler<ProjectionRenderer>(10, 10, decalPrincPrefab, Initializer);

		levelManager = GetComponent<EggLevelManager>();
		view = GetComponent<LevelView>();
	}

	/// <summary>
	/// Pooled decals start at the world origin with zero scale, so they stay invisible until
	/// FadeDecal gives them a size.
	/// </summary>
	private void Initializer(GameObject go) {
		go.transform.position = Vector3.zero;
		go.transform.localScale = Vector3.zero;
	}

	private void Start() {
		spoonScript = spoon.GetComponent<Spoon>();

		GameObject newEgg = Instantiate(egg, origin.position, origin.rotation);
		currentEgg = newEgg.GetComponent<Egg>();
		eggRB = currentEgg.rigidbody;
		eggRB.useGravity = false;

		timeText.text = totalTime + "";

		// Example: a 2160-pixel screen with a 1080 reference height gives a ratio of 2, so an
		// input area 400 units tall yields an inputScale of 400 pixels.
		screenHeightToScalerYRatio = Screen.height / UIScaler.referenceResolution.y;
		screenOrigin = cam.WorldToScreenPoint(origin.position) - Vector3.forward;
		inputScale = inputArea.rectTransform.sizeDelta.y / 2f * screenHeightToScalerYRatio;

		StartCoroutine(StartNewGame());
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			escapeCount++;
			
			// This reduces to !paused. Escape pauses a running game and resets the count, so after
			// pausing, one more press shows the escape prompt and a second press loads another
			// scene.
			if (((!started && !paused) || !paused)) {
				escapeCount = 0;
				if (!started) {
					applicationPause = true;
				}
				PauseGame();
			} else {
				if (escapeCount > 0 && escapeCount < 2) {
					escapeText.gameObject.SetActive(true);
				} else if (escapeCount >= 2) {
					ShowLoadingScreen();
					SceneController.instance.Loading("infiniteRunnerDalletia");
				}
			}
		}
		
		if (started && !paused) {
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);

				if (touch.phase == TouchPhase.Began) {
					ray = cam.ScreenPointToRay(touch.position);	

					// Aiming starts only if the touch ray hits something on eggMask within 3
					// units, and only while an egg is waiting to be thrown.
					if (currentEgg != null && Physics.Raycast(ray, 3f, eggMask)) {
						RecordBeginInput(touch.position);
					}
				}

				if (beginTime > 0f && touch.phase == TouchPhase.Ended) {
					RecordEndInput(touch.position);
				}
			}

			// Both stamps are set only after RecordEndInput. Here the real hold time feeds
			// CalcFlyTime, the egg is handed its arc and lifetime clock, and then it is released
			// from control so the next egg can take over.
			if (beginTime > 0f && endTime > 0f) {
				Vector2 dir = CalcDirection();
				float range = CalcRange();

				ResetLineRenderer();

				float flyTime = CalcFlyTime(range);
				currentEgg.StartCoroutine(currentEgg.Fly(dir.normalized, endPos.y - origin.position.y, flyTime, range));
				currentEgg.SetTime();

				currentEgg = null;

				endTime = -1f;
				beginTime = -1f;
			}
		}
	}

	private void FixedUpdate() {
		// Polls touch 0 each physics step while aiming, so the preview, the spoon and the camera
		// follow the finger.
		if (beginTime > 0f && !paused) {
			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
				RecordAimingInput(touch.position);
			}
		}
	}

	public void RecordBeginInput(Vector3 screenPos) {
		beginTime = Time.realtimeSinceStartup;
		beginPos = origin.position;
	}

	/// <summary>
	/// Here endTime is still -1, so CalcFlyTime clamps to minFlyTime. This only changes the speed
	/// along the path, not the arc's shape. The egg is pinned to the origin so the preview starts
	/// from it.
	/// </summary>
	public void RecordAimingInput(Vector3 screenPos) {
		beginPos = CalcBeginPosition(screenPos);
		endPos = CalcEndPosition(screenPos);

		float range = CalcRange();
		Vector2 dir = CalcDirection();

		float flyTime = CalcFlyTime(range);

		DrawTrajectory(dir, endPos.y - origin.position.y, flyTime, range);
		
		if (currentEgg != null) {
			currentEgg.transform.position = origin.position;
		}
		
		// Turns the horizontal aim into a spoon yaw. Aiming straight along +z, dir (0, 1), gives
		// atan2(-1, 0) = -90°, plus 90 gives 0.
		float newRot = Mathf.Atan2(-dir.y, dir.x) * Mathf.Rad2Deg + 90f;

		spoon.eulerAngles = new Vector3(spoon.eulerAngles.x, newRot, spoon.eulerAngles.z);
	}

	public void RecordEndInput(Vector3 screenPos) {
		endTime = Time.realtimeSinceStartup;
		endPos = CalcEndPosition(screenPos);
		StartCoroutine(ShootEgg());
		// Passing screenOrigin as both input and origin gives zero offset, which eases the camera
		// back to its rest pose.
		eggCamera.ParseInputPosition(screenOrigin, screenOrigin, spoon.position, inputScale);
	}

	public Vector3 CalcBeginPosition(Vector3 screenPos) {
		Vector3 clampedScreenPos = ClampInputScreenPoint(screenPos);

		Vector3 worldPos = cam.ViewportToWorldPoint(new Vector3(
			Mathf.Clamp01(clampedScreenPos.x / Screen.width),
			Mathf.Clamp01(clampedScreenPos.y / Screen.height),
			origin.position.z - cam.transform.position.z
		));

		return worldPos;
	}

	/// <summary>
	/// normMag is the pull length as a fraction of inputScale, from 0 to 1. The aim point is placed
	/// opposite the pull, inside the aiming area, and projected to the Principal's depth, so
	/// pulling further down aims higher. As side effects it bends the spoon by the same fraction
	/// and moves the camera.
	/// </summary>
	public Vector3 CalcEndPosition(Vector3 screenPos) {
		Vector3 clampedScreenPos = ClampInputScreenPoint(screenPos);
		
		float normMag = MathBang.Clamp01((clampedScreenPos - screenOrigin).magnitude / inputScale);
		Vector3 normDir = -(clampedScreenPos - screenOrigin).normalized;
		
		Vector3 aimingAreaScreenPos = screenOrigin + normDir * normMag * (aimingArea.rectTransform.sizeDelta.y / 2f) * screenHeightToScalerYRatio;
		
		spoonScript.Bend(normMag);

		eggCamera.ParseInputPosition(clampedScreenPos, screenOrigin, spoon.position, inputScale);

		return cam.ViewportToWorldPoint(new Vector3(
			Mathf.Clamp01(aimingAreaScreenPos.x / Screen.width),
			Mathf.Clamp01(aimingAreaScreenPos.y / Screen.height),
			principal.transform.position.z - cam.transform.position.z
		));
	}

	/// <summary>
	/// Forces the drag offset to sit at least 0.2 × inputScale below the origin, then caps its
	/// length at inputScale. Example: with inputScale 400, an offset of (100, 50) becomes (100,
	/// -80), length 128, so it is kept.
	/// </summary>
	public Vector3 ClampInputScreenPoint(Vector3 pos) {
		Vector3 clampedPos = pos - screenOrigin;

		float extraMagOffset = 0.2f * inputScale;
		if (clampedPos.y > - extraMagOffset) {
			clampedPos -= Vector3.up * (clampedPos.y + extraMagOffset);
		}

		float clampMag = MathBang.Clamp(clampedPos.magnitude, 0f, inputScale);

		return screenOrigin + clampedPos.normalized * clampMag;
	}

	/// <summary>
	/// Only the horizontal x and z parts of the begin-to-end vector are used; height comes
	/// separately from endPos.y.
	/// </summary>
	public Vector2 CalcDirection() {
		Vector3 normDir = (endPos - beginPos).normalized;

		return new Vector2(normDir.x, normDir.z);
	}

	/// <summary>
	/// The range does not depend on input: it is twice the camera-to-Principal depth, so the arc
	/// peaks halfway along.
	/// </summary>
	public float CalcRange() {
		return (principal.transform.position.z - cam.transform.position.z) * 2f;
	}

	/// <summary>
	/// Holding longer slows the throw. Example: min 1, max 2 and a 0.5 s hold give 1.5; with range
	/// 10 and maxRange 20, the flight takes 0.75 s.
	/// </summary>
	public float CalcFlyTime(float range) {
		float t = Mathf.Clamp (minFlyTime + endTime - beginTime, minFlyTime, maxFlyTime);

		return t * range / maxRange;
	}

	public void CountHit(Vector3 point, Vector3 normal) {
		hitCount++;
		launchCount++;

		StartCoroutine(UpdateScoreUI(true));
		
		// The decal faces into the surface and is parented to the head bone, so it follows the
		// moving Principal.
		ProjectionRenderer decal = decalsPrincPool.GetNext();
		decal.transform.position = point;
		decal.transform.rotation = Quaternion.LookRotation(-normal, Vector3.up);
		decal.transform.SetParent(principal.headBone.transform);

		StartCoroutine(FadeDecal(decal, true));

		// A hit shakes harder than a miss, and any running shake is stopped first so shakes don't
		// stack.
		if (shaker != null) {
			shaker.StopAllCoroutines();
			shaker.StartCoroutine(shaker.Shake(Random.Range(0.6f, 1f), 0.5f));
		}
	}

	public void CountMissed(Transform objHit, Vector3 point, Vector3 normal) {
		launchCount++;

		StartCoroutine(UpdateScoreUI(false));

		ProjectionRenderer decal = decalsPool.GetNext();
		decal.transform.position = point;
		decal.transform.rotation = Quaternion.LookRotation(-normal, Vector3.up);
		decal.transform.SetParent(objHit);

		StartCoroutine(FadeDecal(decal, false));
		
		if (shaker != null) {
			shaker.StopAllCoroutines();
			shaker.StartCoroutine(shaker.Shake(Random.Range(0.1f, 0.4f), 0.3f));
		}
	}

	private System.Collections.IEnumerator UpdateScoreUI(bool hit) {
		scoreText.text = string.Empty + hitCount;
		if (hit) {
			hitText.gameObject.SetActive(true);

			yield return hitText.StartCoroutine(GUIAnimator.ScaleIn(hitText, hitText.rectTransform.localPosition, Vector3.one, 0.2f));
			yield return new WaitForSeconds(0.4f);
			yield return hitText.StartCoroutine(GUIAnimator.ScaleOut(hitText, hitText.rectTransform.localPosition, 0.2f));

			hitText.gameObject.SetActive(false);
		} else {
			missedText.gameObject.SetActive(true);

			yield return missedText.StartCoroutine(GUIAnimator.ScaleIn(missedText, missedText.rectTransform.localPosition, Vector3.one, 0.2f));
			yield return new WaitForSeconds(0.4f);
			yield return missedText.StartCoroutine(GUIAnimator.ScaleOut(missedText, missedText.rectTransform.localPosition, 0.2f));

			missedText.gameObject.SetActive(false);
		}
	}

	public System.Collections.IEnumerator ShootEgg() {
		yield return spoonScript.StartCoroutine(spoonScript.Launch());

		yield return spoonScript.StartCoroutine(spoonScript.EaseToIdleRotation());

		SpawnEgg();
	}

	/// <summary>
	/// Shrinks the decal's x and y to zero over five seconds while keeping its depth scale, then
	/// deactivates it for reuse.
	/// </summary>
	public System.Collections.IEnumerator FadeDecal(ProjectionRenderer decal, bool hitPrincipal) {
		Vector3 startScale;
		Vector3 endScale;
		
		if (hitPrincipal) {
			startScale = decalPrincPrefab.transform.localScale;
			endScale = Vector3.forward * startScale.z;
		} else {
			startScale = decalPrefab.transform.localScale;
			endScale = Vector3.forward * startScale.z;
		}

		decal.gameObject.SetActive(true);
		// Random.Range(0, 9) returns 0 to 8, so each axis gets 0 or 0.5. There are four
		// combinations, and 0 is chosen on five draws out of nine.
		decal.Offset = new Vector2(Random.Range(0, 9) % 2 * 0.5f, Random.Range(0, 9) % 2 * 0.5f);

		float t = 0f;

		while(t < 1f) {
			decal.transform.localScale = Vector3.Lerp(startScale, endScale, t);

			t += Time.deltaTime / 5f;

			yield return new WaitForEndOfFrame();
		}
		
		decal.gameObject.SetActive(false);
	}

	public override System.Collections.IEnumerator StartNewGame() {
		started = false;

		escapeText.gameObject.SetActive(false);

		RetrieveSettings();

		principal.ResetPrincipal();

		hitCount = 0;
		launchCount = 0;
		scoreText.text = "0";

		// The base coroutine may leave the game paused, and in that case the round is not started.
		yield return StartCoroutine(base.StartNewGame());

		if (paused) {
			yield break;
		}

		if (levelManager.Tutorial) {
			TutorialManager.Instance.ShowTutorial();
			yield return new WaitWhile(() => paused);
		}

		principal.SetPeekSpeed(peekSpeed);
		principal.StartMoving();

		paused = false;

		started = true;

		// Clears the egg left from Start or the last round before spawning a new one.
		if (currentEgg != null) {
			currentEgg.StopAllCoroutines();
			currentEgg.gameObject.SetActive(false);
		}
		
		SpawnEgg();

		spoonScript.ResetSpoon();
	}

	public override void PauseGame() {
		base.PauseGame();
		principal.PauseMoving();
	}

	protected override System.Collections.IEnumerator Resume() {
		RetrieveSettings();
		yield return StartCoroutine(base.Resume());

		principal.peekSpeed = peekSpeed;
		principal.ResumeMoving();
	}

	public override void RestartGame() {
		if (levelManager.Tutorial && TutorialManager.Instance.HasTutorialsLeft()) {
			TutorialManager.Instance.ResetTutorial();
		}

		started = false;
		paused = false;

		hitCount = 0;
		launchCount = 0;

		principal.StopAllCoroutines();

		base.RestartGame();
	}

	public override void GameOver() {
		started = false;

		beginTime = -1f;

		ResetLineRenderer();

		string[] labels = {"UOVA LANCIATE", "TIRI A SEGNO", "BONUS"};
		// Hit ratio times bonusRate plus a difficulty share, truncated and floored at zero. Max
		// avoids dividing by zero with no launches. Example: 6 of 10 hits, bonusRate 100 and
		// coefficient 0.5 give 110.
		int bonus = (int)((float)hitCount / Mathf.Max(1, launchCount) * bonusRate + bonusRate * levelManager.DifficultyCoeff);
		if (bonus < 0) bonus = 0;
		// The scores match labels by index: launches, hits, bonus.
		int[] scores = {launchCount, hitCount, bonus};

		int finalScore = (hitCount * pointRate) + bonus;

		levelManager.AddExperience(finalScore);

		StartCoroutine(view.ShowFinishScreen(labels, scores, finalScore, levelManager.IsNewRecord(finalScore)));

		principal.StopMoving();
		principal.enabled = false;

		paused = true;

		if (currentEgg != null) {
			currentEgg.StopAllCoroutines();
			currentEgg.gameObject.SetActive(false);
		}

		spoonScript.Bend(0f);
		spoonScript.StartCoroutine(spoonScript.EaseToIdleRotation());

		eggCamera.ParseInputPosition(screenOrigin, screenOrigin, spoon.position, inputScale);
	}

	public override void ForceTutorial() {
		levelManager.Tutorial = true;

		principal.ResetPrincipal();
	}

	public override void ResumeFromTutorial() {
		base.ResumeFromTutorial();

		levelManager.Tutorial = false;
	}

	private void RetrieveSettings() {
		levelManager.ComputeLevelSettings();

		peekSpeed = levelManager.PeekSpeed;

		principal.SetPeekSpeed(peekSpeed);
	}

	private void SpawnEgg() {
		GameObject newEgg = Instantiate(egg, origin.position, origin.rotation);
		currentEgg = newEgg.GetComponent<Egg>();
		eggRB = currentEgg.rigidbody;
		eggRB.useGravity = false;
	}

	/// <summary>
	/// Same formula as Egg.EvaluateTrajectory, so the preview matches the real flight.
	/// </summary>
	public Vector3 EvaluateTrajectory(Vector2 dir, float yMax, float time, float range, float dt) {
		float x = range / time * dt;
		float a = -4f * yMax / range / range;
		float b = 4f * yMax / range;
		float y = a * x * x + b * x;

		return new Vector3(dir.x * x, y, dir.y * x);
	}

	/// <summary>
	/// Samples the arc at steps of half a frame from the held egg, and eases each existing line
	/// point toward its sample to keep the preview from jittering.
	/// </summary>
	public void DrawTrajectory(Vector2 dir, float yMax, float time, float range) {
		int maxNum = line.positionCount;
		float dt = Time.deltaTime / 2f;
		Vector3 handleSpeed = Vector3.zero;

		for (int i = 0; i < maxNum; i++) {
			Vector3 oldPos = line.GetPosition (i);
			Vector3 newPos = currentEgg.transform.position +
				EvaluateTrajectory (dir, yMax, time, range, dt * i);
			Vector3 smoothPos = Vector3.SmoothDamp (oldPos, newPos, ref handleSpeed, Time.fixedDeltaTime, 60f);
			
			line.SetPosition(i, smoothPos);
		}
	}
	
	/// <summary>
	/// Collapses every point to the world origin, which hides the preview.
	/// </summary>
	private void ResetLineRenderer() {
		for (int i = 0; i < line.positionCount; i++) {
			line.SetPosition(i, Vector3.zero);
		}
	}
}
