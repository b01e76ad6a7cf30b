// Stand-in for Unity's UI system (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the widgets
// as plain state (text, color, sprite, values) with their change events; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public Material material;
    }
    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        /// <summary>
        /// minValue and maxValue are plain fields in this stub, so changing them does not re-clamp
        /// the current value. Unity's Slider properties do re-clamp it.
        /// </summary>
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public virtual float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v; onValueChanged.Invoke(v);
            }
        }
    }
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        public Text textComponent;
        public bool isFocused { get; private set; }
        public string text
        {
            get => m_Text;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (m_Text == v) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>
        /// This stub sets focus at once and ignores interactable. Unity's InputField only marks the
        /// field for activation and sets isFocused during its next update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
    }
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text; public Sprite image;
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public Image captionImage;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public int value
        {
            get => m_Value;
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == v) return;
                m_Value = v; RefreshShownValue(); onValueChanged.Invoke(v);
            }
        }
        public void RefreshShownValue()
        {
            var o = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : null;
            if (captionText != null) captionText.text = o?.text ?? "";
            if (captionImage != null) captionImage.sprite = o?.image;
        }
    }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// The body is empty in this stub. Unity's version rebuilds the layout under the given root
        /// at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
