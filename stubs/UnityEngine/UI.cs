// Stand-in for the Unity engine's UI (UnityEngine.UI): a plain stand-in. No drawing or layout; the
// components hold their values, Slider and Toggle raise onValueChanged on a change, and a Button's
// onClick runs its listeners when invoked. preferredWidth is a plain estimate for centring.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>The sprite's width, or the rect's width when the sprite gives none.</summary>
        public float preferredWidth { get { return sprite != null && sprite.rect.width > 0 ? sprite.rect.width : ((RectTransform)transform).sizeDelta.x; } }
        public void SetNativeSize() { if (sprite != null && sprite.rect.width > 0) ((RectTransform)transform).sizeDelta = sprite.rect.size; }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        /// <summary>An estimate: half the font size per character.</summary>
        public float preferredWidth { get { return (text?.Length ?? 0) * fontSize * 0.5f; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        [NonSerialized] public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;
        [NonSerialized] public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
