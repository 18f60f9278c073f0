/*
 * Spawns short floating texts on the UI. Each call builds a new GameObject under one of two
 * parents on PopupTextObj, adds a UITweenText, enlarges it in the Home scene, starts its pop-up
 * and records it as the last normal or last fortuna text. The static index names the objects PT0,
 * PT1 and so on. Shared state lives on PopupTextObj.Instance, which must exist before any call.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public static class PopupText
    {
        /// <summary>
        /// Counts spawned popups for naming; the string overload reads it without advancing it.
        /// </summary>
        static int index = 0;
        static int lastIndex = 0;
        public static void SpawnStatic(int hitPower, bool fortuna = false, bool forDog = false)
        {
            // A zero hit power spawns nothing.
            if (hitPower == 0) return;

            string hitPowerString = hitPower.ToString();

            GameObject popupTextParent;
            if (fortuna)
                popupTextParent = PopupTextObj.Instance.fortunaPopupTextGR;
            else
            {
                popupTextParent = PopupTextObj.Instance.popupTextGR;
                // Only this non-fortuna numeric path hides the previous texts first, both the
                // normal and the fortuna one.
                RemovelastText();
            }

            GameObject popupTextGO = new GameObject();
            popupTextGO.name = "PT" + index;
            popupTextGO.transform.SetParent(popupTextParent.transform, false);
            index++;

            UITweenText tt = popupTextGO.AddComponent<UITweenText>();

            if (SceneManager.State == SceneState.Home)
            {
                tt.scale = 1.2f;
                tt.paddingX = 30;
                tt.paddingY = 30;
            }

            tt.trans.position = Vector3.zero;
            tt.SetText(hitPowerString, forDog);
            tt.PopUpParemetrizato();

            // lastIndex is the index just used, kept at 0 or above.
            lastIndex = index - 1;
            if (lastIndex < 0) lastIndex = 0;

            // Called before the new object is recorded, so it still sees the references to the
            // previous popups.
            PopupTextObj.Instance.DestroyLastText();
            if (!fortuna)
                PopupTextObj.Instance.lastPoppedText = popupTextGO;
            else
                PopupTextObj.Instance.lastFortunaPoppedText = popupTextGO;
        }

        public static void SpawnStatic(string text, bool fortuna = false)
        {

            // Unlike the numeric overload, this one has no zero check and no RemovelastText, so
            // earlier texts stay visible.
            GameObject popupTextParent = PopupTextObj.Instance.popupTextGR;
            if (fortuna)
                popupTextParent = PopupTextObj.Instance.fortunaPopupTextGR;

            GameObject popupTextGO = new GameObject();
            popupTextGO.name = "PT" + index;
            popupTextGO.transform.SetParent(popupTextParent.transform, false);

            UITweenText tt = popupTextGO.AddComponent<UITweenText>();

            if (SceneManager.State == SceneState.Home)
            {
                tt.scale = 1.2f;
                tt.paddingX = 30;
                tt.paddingY = 30;
            }

            tt.SetText(text);
            tt.trans.position = Vector3.zero;
            tt.PopUpParemetrizato();

            lastIndex = index - 1;
            if (lastIndex < 0) lastIndex = 0;

            PopupTextObj.Instance.DestroyLastText();
            if (!fortuna)
                PopupTextObj.Instance.lastPoppedText = popupTextGO;
            else
                PopupTextObj.Instance.lastFortunaPoppedText = popupTextGO;
        }

        /// <summary>
        /// Resets the tween on the last normal and last fortuna texts and deactivates them. They
        /// are hidden, not destroyed, and either may be null.
        /// </summary>
        public static void RemovelastText()
        {

            if (PopupTextObj.Instance.lastPoppedText != null)
            {
                PopupTextObj.Instance.lastPoppedText.GetComponent<UITweenText>().ResetValues();
                PopupTextObj.Instance.lastPoppedText.SetActive(false);
            }

            if (PopupTextObj.Instance.lastFortunaPoppedText != null)
            {
                PopupTextObj.Instance.lastFortunaPoppedText.GetComponent<UITweenText>().ResetValues();
                PopupTextObj.Instance.lastFortunaPoppedText.SetActive(false);
            }
        }

        /// <summary>
        /// Always uses the fortuna parent and overwrites only lastFortunaPoppedText, leaving the
        /// last normal text in place.
        /// </summary>
        public static void SpawnTutorialStatic(string text)
        {

            GameObject popupTextParent = PopupTextObj.Instance.fortunaPopupTextGR;

            GameObject popupTextGO = new GameObject();
            popupTextGO.name = "PT" + index;
            popupTextGO.transform.SetParent(popupTextParent.transform, false);
            index++;

            UITweenText tt = popupTextGO.AddComponent<UITweenText>();

            if (SceneManager.State == SceneState.Home)
            {
                tt.scale = 1.2f;
                tt.paddingX = 30;
                tt.paddingY = 30;
            }

                tt.trans.position = Vector3.zero;
            tt.SetText(text);
            tt.PopUpParemetrizato();

            lastIndex = index - 1;
            if (lastIndex < 0) lastIndex = 0;

            PopupTextObj.Instance.DestroyLastText();

            PopupTextObj.Instance.lastFortunaPoppedText = popupTextGO;

        }
    }
}
