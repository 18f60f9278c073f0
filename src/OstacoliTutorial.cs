/*
 * Runs a tutorial trigger zone. Entering the zone stops the player and shows the hint and animator
 * for index_tutorial_UI. While the player stays inside, touch swipes are read, and only a swipe
 * that matches swipeType performs the move, restores initialSpeed and hides the hint. Leaving the
 * zone whose index is the second-to-last shows the instructions and stops the player again after a
 * short delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class OstacoliTutorial : MonoBehaviour {
	private Player player;
	public GameObject[] tutorial_UI;
	public GameObject istruzioni;
	public Animator animator;
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector3 currentSwipe;

	private bool touched;
	private bool inside;

	public int index_tutorial_UI;

	public enum Swipe {Left = 0, Right = 1, Up = 2, Down = 3};

	public Swipe swipeType;
	private float minSwipeLength = 0.2f;
	private float dpcm;

	void Start() {
		player = GameObject.Find("Player").GetComponent<Player>();
		// Dots per centimetre lets swipe length be measured in centimetres, so minSwipeLength 0.2
		// means a 2 mm drag.
		dpcm = Screen.dpi / 2.54f;
	}

	void OnTriggerEnter(Collider other) {
		player.speed = 0f;
		tutorial_UI[index_tutorial_UI].gameObject.SetActive(true);
		animator.gameObject.SetActive(true);
		// Maps the index to an animation blend value: 0 gives 1, 1 gives 0.667, 2 gives 0.333 and
		// 3 gives 0.
		animator.SetFloat("Dir", 1f - index_tutorial_UI * 1f / 3f);
	}

	void OnTriggerExit(Collider other) {
		inside = false;
		if(index_tutorial_UI == tutorial_UI.Length -2){
			istruzioni.SetActive(true);
			StartCoroutine(StopSpeed());
		}
	}

	IEnumerator StopSpeed() {
		// The wait counts unscaled real time, so Time.timeScale does not affect it.
		yield return new WaitForSecondsRealtime(0.7f);
		player.speed = 0f;
	}

	void OnTriggerStay(Collider other) {
		inside = true;
	}

	// A touch phase lasts one frame and a frame may have no physics step, so the swipe is read
	// here, each frame the player stays inside while the game runs.
	void Update() {
		if(inside && Time.timeScale > 0f)
			DetectSwipe();
	}


	public void DetectSwipe(){
		if(Input.touches.Length > 0)
		{	
			Touch t = Input.GetTouch(0);
			if(t.phase == TouchPhase.Began)
			{
				firstPressPos = new Vector2(t.position.x,t.position.y);
				touched = true;
			}
			// The swipe is judged only when the finger lifts. A drag shorter than minSwipeLength
			// returns early and leaves touched set.
			if(t.phase == TouchPhase.Ended && touched)
			{
				secondPressPos = new Vector2(t.position.x,t.position.y);
	            currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				if((currentSwipe.magnitude / dpcm) < minSwipeLength)
	                return;
                currentSwipe.Normalize();
				
				// A normalized vector with |x| < 0.5 has |y| > 0.866, which is within about 30
				// degrees of vertical. A swipe in the wrong direction still clears touched but
				// does nothing.
				if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					if(swipeType == Swipe.Up) {
						player.Jump();
						player.speed = player.initialSpeed;
						tutorial_UI[index_tutorial_UI].gameObject.SetActive(false);
						animator.gameObject.SetActive(false);
					}
					touched = false;
				} else if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					if(swipeType == Swipe.Down) {
						player.Scivola();
						player.speed = player.initialSpeed;
						tutorial_UI[index_tutorial_UI].gameObject.SetActive(false);
						animator.gameObject.SetActive(false);
					}
					touched = false;
				}

				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					if(swipeType == Swipe.Left) {
						player.LeftButton();
						player.speed = player.initialSpeed;
						tutorial_UI[index_tutorial_UI].gameObject.SetActive(false);
						animator.gameObject.SetActive(false);
					}
					touched = false;
				} else if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					if(swipeType == Swipe.Right) {
						player.RightButton();
						player.speed = player.initialSpeed;
						tutorial_UI[index_tutorial_UI].gameObject.SetActive(false);
						animator.gameObject.SetActive(false);
					}
					touched = false;
				}
			}
		}
	}

}
