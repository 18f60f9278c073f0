/*
 * A popup text: PopUpParemetrizato grows it from nothing to scale at a random offset of up to
 * paddingX, lifts it by paddingY and hides it at the end. forDog texts take dogColor.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class UITweenText : MonoBehaviour
    {
        public float scale = 1f;
        public float paddingX;
        public float paddingY = 20f;
        public float duration = 1f;
        public Color dogColor = new Color(1f, 0.6f, 0f);
        public Transform trans;
        TextMeshProUGUI label;
        Vector3 startPosition;

        void Awake()
        {
            trans = transform;
            label = GetComponent<TextMeshProUGUI>();
        }

        public void SetText(string text, bool forDog = false)
        {
            label.text = text;
            if (forDog)
                label.color = dogColor;
        }

        public void PopUpParemetrizato()
        {
            startPosition = trans.localPosition;
            trans.localPosition = startPosition + new Vector3(Random.Range(-paddingX, paddingX), 0f, 0f);
            trans.localScale = Vector3.zero;
            LeanTween.value(gameObject, 0f, scale, duration / 2f).setEaseOutQuad().setOnUpdate((float s) => trans.localScale = Vector3.one * s);
            LeanTween.moveLocal(gameObject, trans.localPosition + Vector3.up * paddingY, duration).setOnComplete(() => gameObject.SetActive(false));
        }

        public void ResetValues()
        {
            LeanTween.cancel(gameObject);
            trans.localScale = Vector3.one;
            trans.localPosition = startPosition;
        }
    }
}
