/*
 * Drives the character by its animation's root motion, which Move and Stop switch on and off.
 */
using UnityEngine;

public class BalancePlayer : MonoBehaviour {
	private Animator animator;
	/*动画更改速度为0停止不动,否则与动画速度相当,
	 * 但由于播放完一次动画背景位置会出轻微变化,故拖尾*/
	private bool stop;

	void Awake () {
		animator = GetComponent<Animator> ();
	}

	/// <summary>
	/// Root motion is applied only here, so position holds while stop is set.
	/// </summary>
	void OnAnimatorMove(){
		if (!stop) {
			transform.position += animator.deltaPosition;
		}
	}

	public void Move(){
		stop = false;
		animator.speed = 1;
	}

	public void Stop(){
		stop = true;
		animator.speed = 0;
	}

	public void ResetPlayer(){
		stop = true;
		animator.Rebind ();
	}
}
