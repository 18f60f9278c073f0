/*
 * A list of toggles of which one is open at a time (the purchases scroll's rows).
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleGroupOpenClose : MonoBehaviour
{
    public Toggle[] toggles;

    /// <summary>
    /// Index of the open toggle, -1 when all are closed.
    /// </summary>
    public int ToggleOpen()
    {
        for (int i = 0; i < toggles.Length; i++)
            if (toggles[i].isOn)
                return i;
        return -1;
    }
}
