/*
 * A pickup that spins unless it is a Selfie and hides itself once it is 5 units behind CoinManager
 * on z. When the Player touches it, it applies its type's effect, plays its sound and disables
 * itself. Disabling lowers CoinManager's active power-up or debuff count, except for Selfie. The
 * Muffin type also sets muffinIsActiveOrEnable on enable and clears it on despawn.
 */
using UnityEngine;


public class PowerUpController : MonoBehaviour {

	public PowerUp type;
	public bool isDebuff;
	public AudioClip sound;
	private Flash flashScript;
	void Start() {
		if(type == PowerUp.Selfie)
			flashScript = FindObjectOfType<Flash>();
	}

	void Update() {
		// For example, a pickup at z 100 with CoinManager at 106 gives -6, which is below -5, so
		// it is hidden.
		if(transform.position.z - CoinManager.instance.transform.position.z < -5) {
			if(type == PowerUp.Muffin)
				CoinManager.instance.muffinIsActiveOrEnable = false;
			gameObject.SetActive(false);
		}
		if(type == PowerUp.Selfie)
			return;
		transform.Rotate(0, 100f * Time.deltaTime, 0, Space.World);
	}

	void OnEnable() {
		if(type == PowerUp.Muffin)
			CoinManager.instance.muffinIsActiveOrEnable = true;
	}

	void OnDisable() {
		if(type == PowerUp.Selfie)
			return;
		if(isDebuff)
			CoinManager.instance.activeDebuff--;
		else
			CoinManager.instance.activePowerUp--;
	}

	/// <summary>
	/// Update runs only while a camera renders this object, so off-screen pickups neither spin nor
	/// despawn through Update.
	/// </summary>
	void OnBecameVisible() {
		enabled = true;
	}

	void OnBecameInvisible() {
		enabled = false;
	}

	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Player")) {
			switch (type) {
				case PowerUp.Zaino:
					CoinManager.instance.EnableMagnet();
					break;
				case PowerUp.x2:
					CoinManager.instance.EnableMultiplier();
					break;
				case PowerUp.Muffin:
					CoinManager.instance.EnableMuffin();
					break;
				case PowerUp.Selfie:
					flashScript.CameraFlash(false);
					break;
				case PowerUp.Nota:
					CoinManager.instance.EnableNota();
					break;
				case PowerUp.Sandwitch:
					CoinManager.instance.EnableSandwitch();
					break;
				default:
					break;
			}
			AudioManager.instance.PlaySoundEnvironment(sound);
			gameObject.SetActive(false);
		}
	}

}
