/*
 * Enabling this component pauses the game: it shows the pause panel, blocks player input and sets
 * timeScale to 0. Riprendi runs a countdown on real-time waits, then restores the panels, input
 * and timeScale.
 */
using UnityEngine;
using System.Collections;

public class PausaManager : MonoBehaviour {
	public Player player;
	public GameObject pause_Pnl,
					  inGame_Pnl, 
					  box,
					  buttons;
	public GameObject[] countdown;

	void OnEnable() {
		
		inGame_Pnl.SetActive(false);
		pause_Pnl.SetActive(true);
		box.SetActive(true);
		buttons.SetActive(true);
		player.canControl = false;
		Time.timeScale = 0;
	}

	public void Riprendi() {
		StartCoroutine(Riprendi_Coroutine()); 
	}

	IEnumerator Riprendi_Coroutine() {
		int time = 3;
		// countdown[2] shows first, and each second hides the current entry and shows the next
		// lower one. This needs at least three entries.
		countdown[time - 1].SetActive(true);
		while(time > 0)
		{
			yield return new WaitForSecondsRealtime(1f);
			time--;
			countdown[time].SetActive(false);
			if(time > 0)
				countdown[time - 1].SetActive(true);
		}
		pause_Pnl.SetActive(false);
		inGame_Pnl.SetActive(true);
		player.canControl = true;
		Time.timeScale = 1;

	}


}
