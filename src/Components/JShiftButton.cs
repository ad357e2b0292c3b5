/*
 * Slides a button a short way while the pointer hovers over it and slides it back when the pointer
 * leaves, each move animated over 0.1 seconds by a coroutine that moves anchoredPosition linearly
 * from a start point by a set distance. Shift and ShiftBack set the start and distance fields that
 * RefreshPosition reads each frame. Each of them stops any running slide first, so only one
 * coroutine writes the position. The resting position is captured in Awake and restored on
 * disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

namespace GameUI.Components
{
    public class JShiftButton : JButton
    {
        public bool IsShift { get; set; }

        static bool _ignoreTimeScale = false;
        static float _duration = 0.1f;

        /// <summary>
        /// The percentage is clamped, so the last frame lands exactly on start + distance even when
        /// elapsed time overshoots the duration.
        /// </summary>
        static IEnumerator StartShift(JShiftButton btn)
        {
            float shiftTime = 0.0f;

            while (shiftTime < _duration)
            {
                shiftTime += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float percentage = Mathf.Clamp01(shiftTime / _duration);
                btn.DoShift(percentage);

                yield return null;
            }
        }
        void DoShift(float percentage)
        {
            RefreshPosition(percentage);
        }
        void RefreshPosition(float percentage)
        {
            float newX = _startX + xShiftDistance * percentage;
            float newY = _startY + yShiftDistance * percentage;

            _rectTran.anchoredPosition = new Vector2(newX, newY);
        }

        float xShiftDistance;
        float yShiftDistance;
        // 向右下方移動看起來不錯
        float xShiftRate = 0.01f;
        float yShiftRate = -0.01f;

        RectTransform _rectTran = null;
        float _originalX = 0.0f;
        float _originalY = 0.0f;
        float _startX = 0.0f;
        float _startY = 0.0f;

        IEnumerator _shift = null;

        /// <summary>
        /// Re-reads the resting position. Call it only while the button is not shifted, or the
        /// shifted position becomes the new rest point.
        /// </summary>
        public void RefreshRectTransform()
        {
            if (_rectTran == null)
            {
                _rectTran = GetComponent<RectTransform>();
            }
            _originalX = _rectTran.anchoredPosition.x;
            _originalY = _rectTran.anchoredPosition.y;
        }

        protected override void Awake()
        {
            base.Awake();
            // The hover slide is on by default. Set IsShift to false after Awake to turn it off.
            IsShift = true;
            _rectTran = GetComponent<RectTransform>();
            _originalX = _rectTran.anchoredPosition.x;
            _originalY = _rectTran.anchoredPosition.y;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _rectTran.anchoredPosition = new Vector2(_originalX, _originalY);
        }

        public override void OnPointerEnter(PointerEventData evtData)
        {
            base.OnPointerEnter(evtData);
            if (IsShift)
            {
                Shift();
            }
        }

        public override void OnPointerExit(PointerEventData evtData)
        {
            base.OnPointerExit(evtData);
            if (IsShift)
            {
                ShiftBack();
            }
        }

        void Shift()
        {
            // The distance is 1% of the size: a 200 by 60 button moves +2 in x and -0.6 in y.
            // Because the slide starts from the rest point rather than the current one,
            // re-entering mid-return jumps back to rest before sliding.
            xShiftDistance = _rectTran.sizeDelta.x * xShiftRate;
            yShiftDistance = _rectTran.sizeDelta.y * yShiftRate;
            _startX = _originalX;
            _startY = _originalY;

            if (_shift != null)
            {
                StopCoroutine(_shift);
            }
            _shift = StartShift(this);
            StartCoroutine(_shift);
        }

        void ShiftBack()
        {
            // Starts from wherever the button currently is, so an interrupted slide reverses
            // smoothly instead of jumping.
            xShiftDistance = _originalX - _rectTran.anchoredPosition.x;
            yShiftDistance = _originalY - _rectTran.anchoredPosition.y;
            _startX = _rectTran.anchoredPosition.x;
            _startY = _rectTran.anchoredPosition.y;

            if (_shift != null)
            {
                StopCoroutine(_shift);
            }
            _shift = StartShift(this);
            StartCoroutine(_shift);
        }
    }
}
