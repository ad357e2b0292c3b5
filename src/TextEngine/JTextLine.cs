/*
 * Builds one horizontal line of fragments under its own GameObject. Each element is asked for a
 * fragment no wider than the space left, and the fragment is placed at the current Width. The
 * line's width is the sum of its fragment widths and its height is that of the tallest fragment.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.TextEngine
{
	public class JTextLine
	{
		private static int _index = 0;
		private float _lineWidth;

		public GameObject GameObject { get; private set; }
		public JTextBlock TextBlock { get; private set; }

		public JTextLine(JTextBlock textBlock, float lineWidth)
		{
			TextBlock = textBlock;
			this._lineWidth = lineWidth;
			CreateGameObject();
		}

		private void CreateGameObject()
		{
			GameObject = new GameObject(GetGameObjectName());
			JGameObjectHelper.AddTopLeftRectTransform(GameObject, Vector2.zero, Vector2.zero);
		}

		private string GetGameObjectName()
		{
			return string.Format("textLine_{0}", _index ++);
		}

		public GameObject CreateFragment(JContentElement element)
		{
			if (element == null)
			{
				return null;
			}
			if (element is JGraphicElement)
			{
				JGraphicElement graphicElement = element as JGraphicElement;
				// A graphic wider than the whole line can never fit, so it is aborted and null
				// ends the line.
				if (graphicElement.CheckIsOutOfLineWidth(_lineWidth))
				{
					graphicElement.Abort();
					Debug.LogWarning("Graphic Element width should smaller than line max width !!!");
					return null;
				}
			}
			GameObject fragmentGo = element.GetFragment(GameObject, GetAvailableWidth());
			
			if (fragmentGo != null)
			{
				RectTransform fragmentRect = fragmentGo.GetComponent<RectTransform>();
				// Fragments are placed left to right: widths 50 and 30 land at x 0 and 50 and
				// leave Width 80.
				fragmentRect.anchoredPosition = new Vector2(Width, fragmentRect.anchoredPosition.y);
				Width += fragmentRect.sizeDelta.x;
				if (fragmentRect.sizeDelta.y > this.Height)
				{
					Height = fragmentRect.sizeDelta.y;
				}
				UpdateSize(Width, Height);
			}
			
			return fragmentGo;
		}

		private float GetAvailableWidth()
		{
			return _lineWidth - Width;
		}

		private void UpdateSize(float w, float h)
		{
			JGameObjectHelper.ResizeRectTransform(GameObject, new Vector2(w, h));
		}

		public virtual float Width { get; private set; }
		public virtual float Height { get; private set; }

		public Vector2 Position
		{
			get { return GameObject.GetComponent<RectTransform>().anchoredPosition; }
			set { GameObject.GetComponent<RectTransform>().anchoredPosition = value; }
		}
	}
}
