/*
 * Base of the screens' managers: the latest one woken is X.Instance.
 */
using UnityEngine;

public class ManagerSingletone<T> : MonoBehaviour where T : ManagerSingletone<T>
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
