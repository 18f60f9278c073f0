/*
 * Base of the home's popups: opened by activating them, closed by PopupClose unless canClose is off.
 */
using UnityEngine;

public class BasePopup : MonoBehaviour
{
    public bool canClose = true;

    public void PopupClose()
    {
        if (canClose)
            gameObject.SetActive(false);
    }
}
