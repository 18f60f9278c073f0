/*
 * Destroys its own GameObject on Awake when action is DestroyOnStart, the enum's only value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadAction : MonoBehaviour
{

    public enum ActionLoad { DestroyOnStart, }
    public ActionLoad action;
    void Awake()
    {
        switch (action)
        {
            case ActionLoad.DestroyOnStart:
                Destroy(gameObject);
                break;

        }
    }

}
