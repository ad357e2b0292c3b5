/*
 * Enlarges a button from scale 1.0 to 1.08 while the pointer hovers over it and shrinks it back
 * when the pointer leaves, each change animated over 0.1 seconds by a coroutine. Shrink picks the
 * start scale, start position and sign from the direction, and DoTween then updates scale and
 * anchoredPosition together each frame. Along with the scale, the position moves left and up by
 * half the size growth on zoom-in and back on zoom-out. Size and resting position are captured in
 * Awake, and OnDisable stops the tween and restores scale 1 and the resting position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

namespace GameUI.Components
{
    public class JShrinkableButton : JButton
    {
        public bool IsShrinkable { get; set; }

        const float MAX_SCALE = 1.08f;
        const float MIN_SCALE = 1.0f;

        /// <summary>
        /// Used as the sign multiplier in RefreshScale and RefreshPosition.
        /// </summary>
        const int ZOOM_OUT = -1;
        const int ZOOM_IN = 1;

        static bool _ignoreTimeScale = false;
        static float _duration = 0.1f;

        IEnumerator _tween = null;

        static IEnumerator StartTween(JShrinkableButton btn)
        {
            float elapsedTime = 0.0f;

            while (elapsedTime < _duration)
            {
                elapsedTime += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                float percentage = Mathf.Clamp01(elapsedTime / _duration);
                btn.DoTween(percentage);

                yield return null;
            }
        }
        float _startScale;
        int _direction;
        
        float _width;
        float _height;

        float _originalX;
        float _originalY;
        float _startX;
        float _startY;

        RectTransform _rect = null; 

        /// <summary>
        /// Call again after the button's size or position changes, while it is at rest, so the
        /// offsets and the restore point stay correct.
        /// </summary>
        public void RefreshRectTransform()
        {
            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }

            _width = _rect.sizeDelta.x;
            _height = _rect.sizeDelta.y;
            _originalX = _rect.anchoredPosition.x;
            _originalY = _rect.anchoredPosition.y;
        }

        protected override void Awake()
        {
            base.Awake();

            IsShrinkable = true;
            RefreshRectTransform();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (_tween != null)
            {
                StopCoroutine(_tween);
                _tween = null;
            }

            transform.localScale = Vector3.one;
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(_originalX, _originalY, 0.0f);
        }

        /// <summary>
        /// Resets the scale whenever the base class runs Initialize.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            transform.localScale = Vector3.one;
        }

        public override void OnPointerEnter(PointerEventData evtData)
        {
            base.OnPointerEnter(evtData);

            if (IsShrinkable)
            {
                Shrink(ZOOM_IN);
            }
        }

        public override void OnPointerExit(PointerEventData evtData)
        {
            if (IsShrinkable)
            {
                Shrink(ZOOM_OUT);
            }
            base.OnPointerExit(evtData);
        }

        void Shrink(int direction)
        {
            _direction = direction;
            // Zoom-out always starts from the fully enlarged state, so leaving mid-zoom-in jumps
            // to 1.08 before shrinking.
            _startScale = _direction == ZOOM_OUT ? MAX_SCALE : MIN_SCALE;
            _startX = _direction == ZOOM_OUT ? _originalX - _width * (MAX_SCALE - MIN_SCALE) * 0.5f : _originalX;
            _startY = _direction == ZOOM_OUT ? _originalY + _height * (MAX_SCALE - MIN_SCALE) * 0.5f: _originalY;

            if (_tween != null)
            {
                StopCoroutine(_tween);
                _tween = null;
            }

            _tween = StartTween(this);
            StartCoroutine(_tween);
        }

        void DoTween(float precentage)
        {
            RefreshScale(precentage);
            RefreshPosition(precentage);
        }
        void RefreshScale(float precentage)
        {
            float scale = _startScale + (MAX_SCALE - MIN_SCALE) * precentage * _direction;
            transform.localScale = new Vector3(scale, scale, 1.0f);
        }

        void RefreshPosition(float precentage)
        {
            // The offset is half the growth, which keeps the enlarged rect centred on its original
            // area for a top-left pivot. A 200 by 50 button moves 8 left and 2 up at full zoom.
            float newX = _startX - _width * (MAX_SCALE - MIN_SCALE) * 0.5f * precentage * _direction;
            float newY = _startY + _height * (MAX_SCALE - MIN_SCALE) * 0.5f * precentage * _direction;
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(newX, newY, 0.0f);
        }

    }
}
