/*
 * Asks its SceneLoader to load the infiniteRunnerDalletia scene on Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour
{
    SceneLoader loader;
    void Start()
    {
        loader = GetComponent<SceneLoader>();
        loader.LoadScene("infiniteRunnerDalletia");
    }
}
