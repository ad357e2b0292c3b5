/*
 * Text flavour of JStateChangeable: one TextWrapper per state, with helpers that apply text,
 * alpha, alignment, font size and layout refreshes to every state. This keeps the label consistent
 * whichever state is showing. CurrentText and the no-break replacement act only on the current
 * state's component.
 */
using UnityEngine;
using Game.UI;

namespace GameUI.Components
{
    [DisallowMultipleComponent]
    public class JStateText : JStateChangeable<TextWrapper>
    {
        private static readonly string no_breaking_space = "\u00A0";

        public UnityEngine.UI.Text CurrentText
        {
            get
            {
                return GetCurrentStateComponent();
            }
        }

        /// <summary>
        /// Clamped to 0..1 and written into the alpha of each state's text color, leaving RGB
        /// untouched. The getter returns the stored value, not any text's actual alpha.
        /// </summary>
        private float _alpha = 1.0f;
        public override float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = Mathf.Clamp(value,0,1);
                for (int i = 0; i < StateCount; i++)
                {
                    var text = GetStateGameObject(i).GetComponent<TextWrapper>();
                    Color color = text.color;
                    color.a = _alpha;
                    text.color = color;
                }
            }
        }

        public void ChangeAllStateText(string text)
        {
            for (int i = 0; i < StateCount; ++i)
            {
                UnityEngine.UI.Text stateText = GetStateComponent(i);
                if (stateText.text != text)
                {
                    stateText.text = text;
                }
            }
        }
        public void Clear()
        {
            ChangeAllStateText(string.Empty);
        }

        public void RecalculateCurrentStateHeight()
        {
            RecalculateStateHeight(GetStateComponent(State));
        }

        public void RecalculateAllStateHeight()
        {
            for (int i = 0; i < StateCount; ++i)
            {
                RecalculateStateHeight(GetStateComponent(i));
            }
        }

        /// <summary>
        /// Sets the state text's height to its preferredHeight and gives this object's
        /// RectTransform the same width and height. For example, a text 200 wide that needs 64
        /// units makes both 200 x 64.
        /// </summary>
        private void RecalculateStateHeight(TextWrapper stateText)
        {
            RectTransform rect = stateText.gameObject.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, stateText.preferredHeight);
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.sizeDelta.x, stateText.preferredHeight);
            stateText.SetDimensionsDirty();

        }

        /// <summary>
        /// The array length equals StateCount, ordered by state index; the alignment and font-size
        /// helpers loop over it.
        /// </summary>
        public UnityEngine.UI.Text[] GetAllStateTextComponent()
        {
            UnityEngine.UI.Text[] texts = new UnityEngine.UI.Text[StateCount];
            for (int i = 0; i < StateCount; ++i)
            {
                texts[i] = GetStateComponent(i);
            }
            return texts;
        }

        public void ChangeAllStateTextAlignment(TextAnchor textAnchor)
        {
            var stateTexts = GetAllStateTextComponent();
            foreach (var t in stateTexts)
            {
                t.alignment = textAnchor;
            }
        }
        public void ChangeAllStateTextFontSize(int fontSize)
        {
            var stateTexts = GetAllStateTextComponent();
            foreach (var t in stateTexts)
            {
                t.fontSize = fontSize;
            }
        }
        public void SetDimensionsDirty()
        {
            for (int i = 0; i < StateCount; ++i)
            {
                GetStateComponent(i).SetDimensionsDirty();
            }
        }
        public void SetContinuousDimensionsDirty(bool value)
        {
            for (int i = 0; i < StateCount; ++i)
            {
                GetStateComponent(i).SetContinuousDimensionDirty(value);
            }
        }

        /// <summary>
        /// 将当前文本中的空格替换成不可换行的空格
        /// </summary>
        public void Replace2NoBreakingSpace()
        {
            // Only the current state's text changes; other states keep ordinary spaces until this
            // is called again after a state change.
            CurrentText.text = CurrentText.text.Replace(" ", no_breaking_space);
        }
    }
}
