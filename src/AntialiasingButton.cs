/*
 * Cycles a debug-only anti-aliasing setting through four levels, shows the level on the button
 * label and stores the chosen index under the "ChallengesAA" preference. The button is hidden
 * outside debug builds or when visible is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class AntialiasingButton : MonoBehaviour {
	private static AntialiasingButton instance;

	public static AntialiasingButton Instance {
		get {
			if (instance == null) {
				instance = (AntialiasingButton)FindObjectOfType (typeof(AntialiasingButton));
			}
			return instance;
		}
	}

	public Button button;
	public Text value;
	public bool visible;
	/// <summary>
	/// Index 0 to 3 into the levels off, 2x, 4x and 8x, not the sample count itself.
	/// </summary>
	private int antiAliasing = 0;


	void Awake(){
		if (!Debug.isDebugBuild || !visible) {
			button.gameObject.SetActive (false);
		} else if (Debug.isDebugBuild && visible) {
			button.gameObject.SetActive (true);

			button.onClick.AddListener(() => AAClick());

			antiAliasing = PlayerPrefs.GetInt("ChallengesAA", 0);
			QualitySettings.antiAliasing = GetAntialiasing ();

			switch (antiAliasing) {
			case 0:
				value.text = "X";
				break;
			case 1:
				value.text = "2x";
				break;
			case 2:
				value.text = "4x";
				break;
			case 3:
				value.text = "8x";
				break;
			}

		}
	}

	public void AAClick(){
		// Wraps after the last level: index 3 gives (3 + 1) % 4 = 0, which turns anti-aliasing
		// off.
		int index = (antiAliasing + 1) % 4;

		switch (index) {
		case 0:
			value.text = "X";
			break;
		case 1:
			value.text = "2x";
			break;
		case 2:
			value.text = "4x";
			break;
		case 3:
			value.text = "8x";
			break;
		}

		antiAliasing = index;
		QualitySettings.antiAliasing = GetAntialiasing ();
	}

	/// <summary>
	/// Maps the index to a sample count (index 2 gives 4) and saves the index first, writing the
	/// preference only when it differs from the stored one.
	/// </summary>
	public int GetAntialiasing(){
		
		if (antiAliasing != PlayerPrefs.GetInt ("ChallengesAA", 0)) {
			PlayerPrefs.SetInt ("ChallengesAA", antiAliasing);
		}

		switch (antiAliasing) {
		case 0:
			return 0;
		case 1:
			return 2;
		case 2:
			return 4;
		case 3:
			return 8;
		default:
			return 0;
		}
	}
}
