// Stand-in for the Unity engine (not the real engine): the uGUI components (UnityEngine.UI), TextMeshPro
// text (TMPro), the event system and UnityEvents. No pixels: they keep the values set on them, and the
// host reads their texts as "the screen".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; } = 10;

        void OnEnable()
        {
            current = this;
        }
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        Material material_;

        public Color color { get; set; } = Color.white;

        public Material material
        {
            get { return material_ ?? (material_ = new Material { name = "Default UI Material" }); }
            set { material_ = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public int fillOrigin { get; set; }

        /// <summary>The size of the sprite's rectangle.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = sprite.textureRect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;

        /// <summary>One line of the font's height per line of text.</summary>
        public float preferredHeight
        {
            // Unity measures the preferred height with the font's text generator, so wrapping and
            // the rect's width count; this stub ignores both and estimates lines × fontSize × 1.2.
            // For example, two lines at size 14 give 33.6.
            get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * 1.2f; }
        }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float value_;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>Setting a new value tells the listeners.</summary>
        public float value
        {
            get { return value_; }
            set
            {
                // Unity clamps the value to minValue..maxValue (0..1 by default) and rounds it
                // when wholeNumbers is set; this stub keeps any value as given and tells the
                // listeners only when it changes.
                if (value_ == value)
                    return;
                value_ = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>A vertical layout: its minimum height is the sum of its active children's heights.</summary>
    public class LayoutGroup : EventSystems.UIBehaviour
    {
        IEnumerable<RectTransform> Children
        {
            get { return transform.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>(); }
        }

        /// <summary>
        /// Unity's layout groups add padding and spacing and follow each child's layout properties;
        /// this stub adds up the sizeDelta heights of its active children and nothing else.
        /// </summary>
        public float minHeight { get { return Children.Sum(c => c.sizeDelta.y); } }
        public float minWidth { get { return Children.Select(c => c.sizeDelta.x).DefaultIfEmpty(0f).Max(); } }
    }

    public class LayoutElement : EventSystems.UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
        public float minWidth { get; set; } = -1f;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public float fontSize { get; set; } = 36f;

        /// <summary>One line of the font's height per line of text.</summary>
        public float preferredHeight
        {
            // As in Text above, the estimate ignores wrapping, which TextMeshPro's measured
            // preferred height does not.
            get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * 1.2f; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
