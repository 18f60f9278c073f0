/*
 * Exit loads the first scene in the build list asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneManager : MonoBehaviour {

    public void Exit()
    {
        SceneManager.LoadSceneAsync(0);
    }
}
