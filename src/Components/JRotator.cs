/*
 * Rotates a RectTransform about its Z axis through angleZ, after Awake moves its pivot to the
 * centre.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GameUI.Components
{
    /// <summary>
    /// 为矩形提供绕Z轴旋转的功能。
    /// </summary>
    public class JRotator : UIBehaviour
    {
        public float foo;
        /// <summary>
        /// 组件所绑定的RectTransform。
        /// </summary>
        private RectTransform _rect;
        
        protected override void Awake()
        {
            base.Awake();
            
            _rect = GetComponent<RectTransform>();

            var currentPostion = _rect.anchoredPosition;
            // Moves the rect right by half its width and down by half its height before the pivot
            // changes. For a rect whose pivot was top-left (0,1), this keeps the visible area in
            // place: 100x40 at (10,-10) becomes (60,-30).
            _rect.anchoredPosition = new Vector2(currentPostion.x + _rect.sizeDelta.x * 0.5f,
                                       currentPostion.y - _rect.sizeDelta.y * 0.5f);

            _rect.pivot = new Vector2(0.5f, 0.5f);
        }

        private float _angleZ = 0;
        public float angleZ
        {
            get { return _angleZ; }
            set
            {
                // C# % keeps the sign, so 725 stores 5 and -450 stores -90.
                _angleZ = value % 360;
                RotateZ(_angleZ);
            }
        }

        private void RotateZ(float angle)
        {
             _rect.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        
    }
}
