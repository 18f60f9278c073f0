/*
 * Holds the text, pointer image and start and end positions of a tutorial panel; enabling it does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour {

	public GameObject text;
	public Image pointer;
	public RectTransform startPos;
	public RectTransform endPos;

	void OnEnable () {
	}
}
