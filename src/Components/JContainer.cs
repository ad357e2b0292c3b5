/*
 * Groups child lookup, resizing around active children, and lifecycle callbacks exposed as public
 * Action fields. Awake caches the transform and GameObject, which the string-typed child lookups
 * and the position watcher in Update rely on. OnDestroy raises onDestroy, then clears every
 * callback and cached reference. Both resize methods measure the active direct children from their
 * anchored positions and sizes; one only sets the container's size, the other also moves the
 * children and the container.
 */
using UnityEngine;
using Game.UI;
using System;
using System.Collections.Generic;

namespace GameUI.Components
{
    public class JContainer : MonoBehaviour, IJContainer
    {
        private Transform _transform;
        private GameObject _go;
        public Action onDestroy;
        public Action onEnable;
        public Action onDisable;
        public Action onPositionChanged;
        /// <summary>
        /// Last local position reported to onPositionChanged. It starts at zero and only updates
        /// while a listener is attached.
        /// </summary>
        private Vector3 oldPosition;

        /// <summary>
        /// Set in OnEnable and cleared in OnDisable; IsActive requires it along with enabled and
        /// activeInHierarchy.
        /// </summary>
        [NonSerialized]
        private bool m_OnEnableHasBeenCalled = false;

        protected virtual void Awake()
        {
            _transform = transform;
            _go = gameObject;
        }

        public GameObject  GetChild(string childPath)
        {
            return JComponentUtil.GetChild(gameObject, childPath);
        }
        /// <summary>
        /// Direct child by index; an out-of-range index throws from Transform.GetChild.
        /// </summary>
        public GameObject GetChild(int index)
        {
            return gameObject.transform.GetChild(index).gameObject;
        }

        public List<IJStateChangeable> GetStateChangeableChildren()
        {
            return JComponentUtil.GetStateChangeableChildren(gameObject);
        }

        /// <summary>
        /// Takes each active direct child's left edge as anchoredPosition.x plus rect.min.x and its
        /// top edge as anchoredPosition.y plus rect.max.y, using sizeDelta as width and height. It
        /// then sets the size to the rightmost edge and the negated lowest edge, both measured from
        /// the origin. Example: one child at (10, -5) with rect min.x 0, max.y 0 and size 100 x 40
        /// gives 110 x 45. With no active child the size is left unchanged.
        /// </summary>
        public void RecalculateSize()
        {
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            float minX = float.MaxValue;
            float maxY = float.MinValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            bool haveData = false;
            for (int i = 0; i < transform.childCount; i++)
            { 
                RectTransform ts = transform.GetChild(i) as RectTransform;
                if (ts.gameObject.activeSelf)
                {
                    haveData = true;
                    float sx = ts.anchoredPosition.x + ts.rect.min.x;
                    float sy = ts.anchoredPosition.y + ts.rect.max.y;
     
                    if ( sx < minX){ minX = sx; }
                    if ( sy > maxY){ maxY = sy; }
     
                    float w = ts.sizeDelta.x;
                    float h = ts.sizeDelta.y;
                    if(sx + w > maxX) { maxX=sx + w; }
                    if (sy - h < minY) { minY = sy - h; }
                }
            }
            if (haveData)
            {
                rect.sizeDelta = new Vector2(maxX, -minY);
            }
        }

        /// <summary>
        /// 在4组件下需要重新组合元素时使用，重新计算包围尺寸
        /// </summary>
        public void RecalculateSizeAndResetPosition()
        {
            // Same measurement as RecalculateSize, but the size is the full box, maxX - minX by
            // maxY - minY; the example child gives 100 x 40.
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            float minX = float.MaxValue;
            float maxY = float.MinValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            bool haveData = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform ts = transform.GetChild(i) as RectTransform;
                if (ts.gameObject.activeSelf)
                {
                    haveData = true;
                    float sx = ts.anchoredPosition.x + ts.rect.min.x;
                    float sy = ts.anchoredPosition.y + ts.rect.max.y;

                    if (sx < minX) { minX = sx; }
                    if (sy > maxY) { maxY = sy; }

                    float w = ts.sizeDelta.x;
                    float h = ts.sizeDelta.y;
                    if (sx + w > maxX) { maxX = sx + w; }
                    if (sy - h < minY) { minY = sy - h; }
                }
            }
            if (haveData)
            {
                rect.sizeDelta = new Vector2(maxX-minX, maxY - minY);

                // Every direct child, active or not, is shifted by minus (minX, maxY), and the
                // container by plus the same amount. In the example the children move by (-10, 5)
                // and the container by (10, -5).
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform ts = transform.GetChild(i) as RectTransform;
                    ts.localPosition = ts.localPosition - new Vector3(minX,maxY, 0);
                }
                rect.localPosition += new Vector3(minX, maxY, 0);
            }
        }




        #region IJContainer

        public bool Visible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        public Component GetChildComponent(Type type, string childPath)
        {
            return JComponentUtil.GetChildComponent(type, gameObject, childPath);
        }

        public Component AddChildComponent(Type type, string childPath)
        {
            return JComponentUtil.AddChildComponent(type, gameObject, childPath);
        }

        /// <summary>
        /// The string-typed variant relies on the Awake cache: it returns null before Awake or
        /// after OnDestroy, and logs a warning when the path does not resolve under this transform.
        /// </summary>
        public Component GetChildComponent(string type, string childPath)
        {
            if (_transform == null)
            {
                return null;
            }
            Transform child = _transform.Find(childPath);
            if (child == null)
            {
                Debug.LogWarning(string.Format("未找到GameObject {0} 的名为 {1} 的次级GameObject！", _go.name, childPath));
                return null;
            }
            return child.gameObject.GetComponent(type);
        }

        /// <summary>
        /// Same rules as the string GetChildComponent, but it adds the named component to the found
        /// child.
        /// </summary>
        public Component AddChildComponent(string type, string childPath)
        {
            if (_transform == null)
            {
                return null;
            }
            Transform child = _transform.Find(childPath);
            if (child == null)
            {
                Debug.LogWarning(string.Format("未找到GameObject {0} 的名为 {1} 的次级GameObject！", _go.name, childPath));
                return null;
            }
            return child.gameObject.AddComponent(type);
        }
        #endregion IJContainer

        /// <summary>
        /// onEnable fires after the flag is set, so a listener calling IsActive sees true when the
        /// object is active in the hierarchy.
        /// </summary>
        protected virtual void OnEnable()
        {
            m_OnEnableHasBeenCalled = true;
            if (onEnable != null)
            {
                onEnable();
            }
        }

         protected virtual void Start()
         {
             
         }

        protected virtual void OnDisable()
        {
            m_OnEnableHasBeenCalled = false;
            if (onDisable != null)
            {
                onDisable();
            }
        }

        /// <summary>
        /// After onDestroy runs, the callbacks and cached references are cleared, so the string
        /// lookups return null from then on.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (onDestroy != null)
            {
                onDestroy();
            }
            onDestroy = null;
            onEnable = null;
            onDisable = null;
            onPositionChanged = null;
            _transform = null;
            _go = null;
        }
        public virtual bool IsActive()
        {

            return this.enabled && m_OnEnableHasBeenCalled && gameObject.activeInHierarchy;
        }
        /// <summary>
        /// Polls only while onPositionChanged has a listener. A move made with no listener is
        /// reported on the first frame after one is added, compared against the last recorded
        /// position (zero at first).
        /// </summary>
        void Update()
        {
            if (onPositionChanged != null)
            {
                if (_transform.localPosition != oldPosition)
                {
                    onPositionChanged();
                    oldPosition = _transform.localPosition;
                }
            }
        }
        /// <summary>
        /// Empty virtual hooks under Unity message names, left for subclasses to override.
        /// </summary>
        protected virtual void OnBeforeTransformParentChanged()
        {}
        protected virtual void OnTransformParentChanged()
        {}
        protected virtual void OnDidApplyAnimationProperties()
        {}
        protected virtual void OnCanvasGroupChanged()
        { }

        /// <summary>
        /// 判断是否已经被摧毁
        /// </summary>
        public bool IsDestroyed()
        {
            // Unity overloads == for its objects, so this is true once the component has been
            // destroyed even though the C# reference still exists.
            return this == null;
        }
    }
}
