/*
 * Content pieces of a JTextBlock lay themselves out as GameObject fragments within a given width.
 * JGraphicElement makes one fragment, sized and placed by overridable hooks, or none when it does
 * not fit. IsFinished reports whether the last attempt placed it, and Abort forces it finished.
 */
using UnityEngine;

namespace GameUI.TextEngine
{
    public abstract class JContentElement
    {
        public JTextBlock TextBlock
        {
            get;
            private set;
        }

        public string Content
        {
            get;
            protected set;
        }

        public JContentElement(string content, JTextBlock textBlock)
        {
            Content = content;
            TextBlock = textBlock;
        }

        public abstract GameObject GetFragment(GameObject parent, float availableWidth);
        protected abstract string GetFragmentName();
        public abstract void PopulateContent();
        public abstract bool IsFinished { get; }
        protected abstract Vector2 GetFragmentPostion();
        protected abstract Vector2 GetFragmentSize();
    }

    public class JGraphicElement : JContentElement
    {
        /// <summary>
        /// Static counter shared by every JGraphicElement, giving each instance a distinct
        /// _elementIndex for fragment names.
        /// </summary>
        private static int _index;
        private int _elementIndex;
        private int _fragmentIndex;
        private bool _isFinished;

        public JGraphicElement(string content, JTextBlock textBlock) : base(content, textBlock)
        {
            _elementIndex = _index++;
        }

        public override void PopulateContent()
        {
        }

        /// <summary>
        /// When narrower than the fragment, it returns null and stays unfinished so the caller can
        /// try again with more room. Otherwise it attaches a top-left anchored object, lets
        /// subclasses add components, then sizes and positions it. The base size is zero, so any
        /// non-negative width fits.
        /// </summary>
        public override GameObject GetFragment(GameObject parent, float availableWidth)
        {
            if (availableWidth < GetFragmentSize().x)
            {
                _isFinished = false;
                return null;
            }

            var result = new GameObject(GetFragmentName());

            result.AddToParent(parent);
            result.AddTopLeftRectTransform(Vector2.zero, Vector2.zero);

            AddFragmentComponent(result);
            result.ResizeRectTransform(GetFragmentSize());
            result.MoveRectTransform(GetFragmentPostion());
            _isFinished = true;

            return result;
        }

        /// <summary>
        /// Same width test as GetFragment, without creating anything.
        /// </summary>
        public virtual bool CheckIsOutOfLineWidth(float lineWidth)
        {
            if (lineWidth < GetFragmentSize().x)
            {
                return true;
            }

            return false;
        }

        protected virtual void AddFragmentComponent(GameObject go)
        {
        }

        protected override string GetFragmentName()
        {
            // _fragmentIndex stays 0 in this class, so names read like "graphicFragment_3_0".
            return string.Format("graphicFragment_{0}_{1}", _elementIndex.ToString(), _fragmentIndex.ToString());
        }

        protected override Vector2 GetFragmentPostion()
        {
            return Vector2.zero;
        }

        protected override Vector2 GetFragmentSize()
        {
            return Vector2.zero;
        }

        public override bool IsFinished
        {
            get { return _isFinished; }
        }

        /// <summary>
        /// Marks the element finished without making a fragment, so callers stop retrying it.
        /// </summary>
        public void Abort()
        {
            _isFinished = true;
        }
    }
}
