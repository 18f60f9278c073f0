/*
 * Holds the parents of the popup texts and the last normal and fortuna texts shown.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class PopupTextObj : ManagerSingletone<PopupTextObj>
    {
        public GameObject popupTextGR;
        public GameObject fortunaPopupTextGR;
        public GameObject lastPoppedText;
        public GameObject lastFortunaPoppedText;

        /// <summary>
        /// Destroys the last texts that are no longer shown; those still popping stay.
        /// </summary>
        public void DestroyLastText()
        {
            if (lastPoppedText != null && !lastPoppedText.activeSelf)
                Destroy(lastPoppedText);
            if (lastFortunaPoppedText != null && !lastFortunaPoppedText.activeSelf)
                Destroy(lastFortunaPoppedText);
        }
    }
}
