/*
 * Saves PlayerPrefs, then loads SceneToLoad in the background, or the runner scene when
 * SceneToLoad is empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	void Start ()
	{
		if(SceneController.instance.SceneToLoad == string.Empty)
			LoadScene("infiniteRunnerDalletia");
		else
			LoadScene(SceneController.instance.SceneToLoad);
	}

	public void LoadScene(string scene)
	{
		PlayerPrefs.Save();
		StartCoroutine(AsynchronousLoad(scene));
	}

	
	IEnumerator AsynchronousLoad (string scene)
	{
		float time = 0;
		var ao = SceneManager.LoadSceneAsync(scene);
		// With activation held off, isDone stays false, so the scene activates after about 3
		// seconds of frame time.
		ao.allowSceneActivation = false;
		while (!ao.isDone && time < 3f)
		{
			time += Time.deltaTime;
			yield return  new WaitForEndOfFrame();
		}

		ao.allowSceneActivation = true;
	}
}
