// Stand-in for the Unity engine, not the engine: the UI components that GameUI builds on. A
// pointer click runs a Button's onClick; selecting an InputField opens the touch keyboard; Text
// measures itself with the TextGenerator.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// These handlers are empty in this stub, while Unity's Selectable tracks pointer and
        /// selection state in them and updates its transition look.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// This stub ignores which pointer button clicked, while Unity's Button reacts only to the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }

        /// <summary>
        /// Stand-in only: whether the touch keyboard has been opened.
        /// </summary>
        public bool keyboardOpen { get; private set; }

        public virtual void OnSubmit(BaseEventData eventData)
        {
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            OpenInputKeyboard();
        }

        protected virtual void OpenInputKeyboard()
        {
            keyboardOpen = true;
        }
    }

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);

        /// <summary>
        /// Empty here, while in Unity it marks the graphic for a mesh rebuild.
        /// </summary>
        public void SetVerticesDirty()
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
    }

    public class FontData
    {
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; }
        public bool richText { get; set; } = true;
        public float lineSpacing { get; } = 1;
    }

    public class Text : MaskableGraphic
    {
        private readonly TextGenerator _generator = new TextGenerator();

        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1;
        public bool supportRichText { get; set; } = true;

        /// <summary>
        /// Stand-in only: the dirty marks that the next layout pass reads.
        /// </summary>
        public bool dimensionsDirty { get; private set; }
        public bool continuousDimensionDirty { get; private set; }

        public void SetDimensionsDirty()
        {
            dimensionsDirty = true;
        }

        public void SetContinuousDimensionDirty(bool value)
        {
            continuousDimensionDirty = value;
        }

        public float preferredWidth
        {
            get { return _generator.GetPreferredWidth(text, GetGenerationSettings(0)); }
        }

        /// <summary>
        /// Wrapped at the text's own width when it has one.
        /// </summary>
        public float preferredHeight
        {
            get
            {
                var rect = transform as RectTransform;
                return _generator.GetPreferredHeight(text, GetGenerationSettings(rect == null ? 0 : rect.sizeDelta.x));
            }
        }

        private TextGenerationSettings GetGenerationSettings(float width)
        {
            return new TextGenerationSettings
            {
                font = font,
                fontSize = fontSize,
                fontStyle = fontStyle,
                lineSpacing = lineSpacing,
                richText = supportRichText,
                horizontalOverflow = HorizontalWrapMode.Wrap,
                generationExtents = new Vector2(width, 0)
            };
        }
    }
}
