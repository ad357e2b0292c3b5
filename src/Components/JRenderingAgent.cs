/*
 * Disables a UI element's graphics while its rect lies wholly outside a boundary rect, and enables
 * them again once it overlaps, checking in each LateUpdate. Nothing is checked until SetBoundary
 * supplies a boundary. A refresh flagged through IsDataDirty waits until the element is visible.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Components
{
    /// <summary>
    /// 这是一个用于提升性能而设计的脚本，当它所挂的矩形不在设置该脚本的父矩形（边界）所 <para />
    /// 在的矩形内时，不会显示矩形内的可渲染组件，当矩形出现在边界内时，就会显示相应的可渲染 <para />
    /// 组件。
    /// </summary>
    public class JRenderingAgent:MonoBehaviour
    {
        private bool _visible = true;
        private RectTransform _boundary;
        private RectTransform _parentRectTransform;
        private RectTransform _selfRectTransform;
        
        public string agentName = string.Empty;

        public bool canProfiler;

        public bool IsDataDirty;

        public Action funcDoRefreshData;
        
        private static JChildrenComponentsPool<List<MaskableGraphic>> _graphicListPool =
            new JChildrenComponentsPool<List<MaskableGraphic>>(null,
                l => { l.Clear(); });

        /// <summary>
        /// The element must sit under a parent that has a RectTransform, since both transforms are
        /// cached here.
        /// </summary>
        protected void Awake()
        {
            _selfRectTransform = this.GetComponent <RectTransform>();
            _parentRectTransform = this.transform.parent.GetComponent<RectTransform>();
        }

        public void SetBoundary(RectTransform boundary)
        {
            _boundary = boundary;
        }

        protected void LateUpdate()
        {
            if (null == _boundary)
            {
                return;
            }

            // Finds the element's top-left corner: the left edge is x minus width times pivot.x,
            // and the top edge is y plus height times (1 - pivot.y). The boundary spans (0,0) to
            // (width, -height).
            var position = _parentRectTransform.anchoredPosition
                           + _selfRectTransform.anchoredPosition
                           - new Vector2(_selfRectTransform.sizeDelta.x * _selfRectTransform.pivot.x, 
                                         -_selfRectTransform.sizeDelta.y * (1 - _selfRectTransform.pivot.y));

            var rightBottom = position + new Vector2(_selfRectTransform.sizeDelta.x, -_selfRectTransform.sizeDelta.y);
            var boundaryLeftTop = Vector2.zero;
            var boundaryRightBottom = boundaryLeftTop + new Vector2(_boundary.sizeDelta.x, -_boundary.sizeDelta.y);

            var visible = true;
            // The element is hidden only when it lies entirely past one edge. Example: boundary
            // 400x600, element 100x50 with a centre pivot, parent at (0,-700), element at
            // (50,-25). The corner is (0,-700), which is at or below -600, so it is hidden.
            if (rightBottom.x <= boundaryLeftTop.x || rightBottom.y >= boundaryLeftTop.y ||
                position.y <= boundaryRightBottom.y || position.x >= boundaryRightBottom.x)
            {
                visible = false;
            }

            if (visible != _visible)
            {
                _visible = visible;
                IncludeInRendering(visible);
            }

            // A refresh requested while off-screen runs once on the first visible frame, then the
            // flag clears.
            if (_visible && IsDataDirty && funcDoRefreshData != null)
            {
                funcDoRefreshData();
                IsDataDirty = false;
            }
        }

        /// <summary>
        /// Hiding disables only graphics on active objects, this one included. Showing also picks
        /// up inactive ones and marks their vertices dirty so their meshes rebuild.
        /// </summary>
        private void IncludeInRendering(bool visible)
        {
            if (!visible)
            {
                var list = _graphicListPool.Get();
                GetComponentsInChildren(false, list);

                for (int i = 0; i < list.Count; i++)
                {
                    list[i].enabled = false;
                }

                _graphicListPool.Release(list);

                return;
            }

            var l = _graphicListPool.Get();
            GetComponentsInChildren(true, l);

            for (int i = 0; i < l.Count; i++)
            {
                l[i].enabled = true;
                l[i].SetVerticesDirty();
            }

            _graphicListPool.Release(l);
        }
    }
}
