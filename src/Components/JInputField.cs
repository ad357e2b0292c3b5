/*
 * Extends Unity's InputField so it raises JComponentEvent events after the base pointer-down,
 * select, deselect and submit handlers, and so it picks how to open the keyboard by platform. On
 * Android with isEnableHalfScreenInput set, the stock keyboard is replaced by a callback
 * registered through RegisterOpenHalfScreen, which receives the field's text, character limit and
 * scaled screen geometry. If no callback is registered, that path opens nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI.Components
{
    public class JInputField : InputField, IPointerDownHandler
    {
        public JComponentEvent<JInputField, PointerEventData> onPointerDown = new JComponentEvent<JInputField, PointerEventData>();
        public JComponentEvent<JInputField> onSelect = new JComponentEvent<JInputField>();
        public JComponentEvent<JInputField> onDeSelect = new JComponentEvent<JInputField>();
        public JComponentEvent<JInputField> onSubmit = new JComponentEvent<JInputField>();
        /// <summary>
        /// Reference resolution for scaling: font size and height are scaled by Screen.height/720,
        /// and width by Screen.width/1280.
        /// </summary>
        public static readonly int defaultWidth = 1280;
        public static readonly int defaultHeight = 720;

        public Camera uiCamera;
        public bool isEnableHalfScreenInput = false;

        /// <summary>
        /// A seven-string buffer reused on every open, so the callback gets the same array each
        /// time and its contents are overwritten on the next open.
        /// </summary>
        private string[] initValues = null;
        private Action<string[]> openHalfScreenFunc = null;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            onPointerDown.Invoke(this, eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);

            onSubmit.Invoke(this);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            onSelect.Invoke(this);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            onDeSelect.Invoke(this);
        }

        protected override void OpenInputKeyboard()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    OpenInputKeyboardIPhone();
                    break;

                case RuntimePlatform.Android:
                    OpenInputKeyboardAndroid();
                    break;

                default:
                    base.OpenInputKeyboard();
                    break;
            }
        }

        private void OpenInputKeyboardAndroid()
        {
            if (!isEnableHalfScreenInput)
            {
                base.OpenInputKeyboard();
                return;
            }
            RectTransform rect = textComponent.gameObject.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            // corners[0] is the bottom-left corner, because GetWorldCorners fills the array in the
            // order bottom-left, top-left, top-right, bottom-right.
            rect.GetWorldCorners(corners);
            Vector2 bottomLeft = Vector2.zero;
            if (uiCamera != null)
            {
                bottomLeft = RectTransformUtility.WorldToScreenPoint(uiCamera, corners[0]);
            }
            else
            {
                // Without a camera, the world x and y are taken directly as screen pixels.
                bottomLeft = new Vector2(corners[0].x, corners[0].y);
            }
            int x = (int)bottomLeft.x;
            // Integer math truncates: fontSize 24 on a 1080-high screen gives 24 * 1080 / 720 =
            // 36.
            int fontSize = textComponent.fontSize * Screen.height / defaultHeight;
            // Width is rounded up first, then scaled: 200.3 on a 1920-wide screen gives 201 * 1920
            // / 1280 = 301 after truncation.
            int width = Mathf.CeilToInt(textComponent.preferredWidth) * Screen.width / defaultWidth;
            int height = Mathf.CeilToInt(textComponent.preferredHeight) * Screen.height / defaultHeight;
            //最小高度是字体高度的5倍
            if (fontSize * 5 > height)
            {
                height = fontSize * 5;
            }
            // Flips y so it counts from the top of the screen: a bottom edge at 300 on a 1080-high
            // screen becomes 780.
            bottomLeft.y = Screen.height - bottomLeft.y;
            int y = (int)bottomLeft.y;
            
            if (openHalfScreenFunc != null)
            {
                if (initValues == null)
                {
                    initValues = new string[7];
                }
                // The receiver reads by index in this fixed order: text, character limit, x, y,
                // font size, width, height.
                initValues[0] = text;
                initValues[1] = characterLimit.ToString();
                initValues[2] = x.ToString();
                initValues[3] = y.ToString();
                initValues[4] = fontSize.ToString();
                initValues[5] = width.ToString();
                initValues[6] = height.ToString();
                openHalfScreenFunc(initValues);
            }
        }

        private void OpenInputKeyboardIPhone()
        {
            base.OpenInputKeyboard();
        }

        /// <summary>
        /// Replaces any earlier callback; passing null turns the Android half-screen path into a
        /// no-op.
        /// </summary>
        public void RegisterOpenHalfScreen(Action<string[]> func)
        {
            openHalfScreenFunc = func;
        }

        private void OnDestroy()
        {
            uiCamera = null;
            initValues = null;
            openHalfScreenFunc = null;
        }
    }
}
