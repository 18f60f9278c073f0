/*
 * In a Normal match, shows the first menu tutorial until EndTutorialMenu records it as seen;
 * otherwise it starts the icons bobbing up and down with staggered delays.
 */
using UnityEngine;

public class DockIconAnimation : MonoBehaviour
{
	public RectTransform[] icon;

	public float height;
	public float time;
	public float _delay;

	public GameObject tutorial1;
	
	private void Start()
	{
		if (SceneController.instance.matchType == MatchType.Normal)
		{
			if(PlayerPrefs.GetInt("TutorialMenu",0) == 0)
			{
				tutorial1.SetActive(true);
			}
			else
			{
				StartAnimation();
			}
		}
	}

	public void EndTutorialMenu()
	{
		PlayerPrefs.SetInt("TutorialMenu",1);
	}
	
	public void StartAnimation()
	{
		float delay = 0;
		foreach (RectTransform rT in icon)
		{
			LeanTween.moveY(rT, height, time).setLoopPingPong(-1).setDelay(delay);
			// With _delay 0.2, the icons start at 0, 0.2 and 0.4 seconds.
			delay += _delay;
		}
	}
}
