/*
 * Stand-in for the Unity engine's UI: UnityEvent, the uGUI components (Graphic, Image, Text,
 * Button, Slider, Toggle, InputField, ScrollRect, Canvas, CanvasScaler), the EventSystem, and the
 * TMPro text component. They hold their values and fire their events; nothing is drawn.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events keep their listeners in a list and call a snapshot of it, so a listener may add or
    /// remove listeners while running. Toggle and Slider fire onValueChanged only when the stored
    /// value really changes, Slider after clamping and optional rounding. Button runs onClick from
    /// OnPointerClick only when active and interactable.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        public List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        public List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        /// <summary>
        /// The alpha is set on the color at once, whatever the duration. Unity instead fades the
        /// CanvasRenderer alpha over time and leaves color alone.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { m_Color.a = alpha; }
    }
    public class MaskableGraphic : Graphic { public bool maskable = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
        public Material material;
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>A click: onClick runs only when the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>
        /// The group is only held: turning a toggle on here leaves the others in its group as they
        /// are, unlike Unity, which switches them off.
        /// </summary>
        public ToggleGroup group;
        /// <summary>Setting a new value fires onValueChanged, as Unity does.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }
    }
    public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public Direction direction;
        public float minValue, maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, m_Value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public int characterLimit;
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        float verticalValue, horizontalValue;
        public float verticalNormalizedPosition { get { return verticalValue; } set { verticalValue = Mathf.Clamp01(value); } }
        public float horizontalNormalizedPosition { get { return horizontalValue; } set { horizontalValue = Mathf.Clamp01(value); } }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour { }
}

namespace TMPro
{
    /// <summary>Stand-in for the TextMesh Pro UI text: it holds its text.</summary>
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public void SetText(string value) { text = value; }
    }
    public class TextMeshProUGUI : TMP_Text { }
}
