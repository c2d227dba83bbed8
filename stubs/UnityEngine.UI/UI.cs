// Stand-in for Unity's UnityEngine.UI widgets: they keep their state; Button and Slider raise their events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;

        // Sizes the rect to the shown sprite.
        public void SetNativeSize()
        {
            Sprite s = overrideSprite != null ? overrideSprite : sprite;
            if (s != null)
            {
                rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        private float m_value;

        // Setting a new value raises onValueChanged.
        public float value
        {
            get { return m_value; }
            set
            {
                // The value is always clamped to 0..1, while Unity clamps to the slider's minValue
                // and maxValue (0 and 1 by default) and can round to whole numbers.
                float v = Mathf.Clamp01(value);
                if (v != m_value)
                {
                    m_value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
