/*
 * Shows a scroll view's previous and next arrow images according to how far the content has
 * scrolled relative to the mask. Awake finds both JStateImage children. Each UpdateArrow call
 * first hides both arrows, then sets Alpha to 1 on those whose threshold is exceeded.
 */
using UnityEngine;

namespace GameUI.Components
{
    public class JScrollViewArrow:JContainer
    {
        /// <summary>
        /// The threshold is a fraction of the mask's size: 0.1 means the scrolled or remaining
        /// distance must exceed a tenth of the mask's height or width.
        /// </summary>
        public const float DEFAULT_HIDE_VALUE = 0.1f;

        private JStateImage _nextImage;
        private JStateImage _prevImage;

        private float _hideRate = DEFAULT_HIDE_VALUE;

        public float HideRate
        {
            get { return _hideRate; }
            set { _hideRate = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            _nextImage = (JStateImage)GetChildComponent(typeof(JStateImage), "Image_arrowNext");
            _prevImage = (JStateImage)GetChildComponent(typeof(JStateImage), "Image_arrowPrev");
        }

        public void UpdateArrow(RectTransform maskRect, RectTransform contentRect, bool isVertical)
        {
            HideArrow();
            if (isVertical)
            {
                float contentHeight = maskRect.rect.yMax - maskRect.rect.yMin;
                float childrenHeight = contentRect.rect.yMax - contentRect.rect.yMin;
                // Example: a mask 500 high and content 2000 high at y 300. Then 300/500 = 0.6
                // shows prev, and (2000 - (300 + 500))/500 = 2.4 shows next.
                if ((contentRect.localPosition.y / contentHeight) > HideRate)
                {
                    _prevImage.Alpha = 1.0f;
                }
                if ((childrenHeight - (Mathf.Abs(contentRect.localPosition.y) + contentHeight)) / contentHeight > HideRate)
                {
                    _nextImage.Alpha = 1.0f;
                }
            }
            else
            {
                float contentWidth = maskRect.rect.xMax - maskRect.rect.xMin;
                float childrenWidth = contentRect.rect.xMax - contentRect.rect.xMin;
                // In the horizontal case, prev appears only once the content's x is below minus
                // HideRate times the mask width.
                if ((contentRect.localPosition.x / contentWidth) < -HideRate)
                {
                    _prevImage.Alpha = 1.0f;
                }
                if ((childrenWidth - (Mathf.Abs(contentRect.localPosition.x) + contentWidth)) / contentWidth > HideRate)
                {
                    _nextImage.Alpha = 1.0f;
                }
            }
        }

        private void HideArrow()
        {
            _nextImage.Alpha = 0;
            _prevImage.Alpha = 0;
        }
    }
}
