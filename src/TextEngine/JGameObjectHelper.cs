using UnityEngine;

namespace GameUI.TextEngine
{
	public static class JGameObjectHelper
	{
		/// <summary>
		/// With pivot and anchors at the top-left, anchoredPosition is an offset from the parent's
		/// top-left corner, and negative y moves down.
		/// </summary>
		public static RectTransform AddTopLeftRectTransform(this GameObject go, Vector2 position, Vector2 size)
		{
			RectTransform rt = go.AddComponent<RectTransform>();
			rt.pivot = new Vector2(0, 1);
			rt.anchorMin = new Vector2(0, 1);
			rt.anchorMax = new Vector2(0, 1);
			rt.sizeDelta = size;
			rt.anchoredPosition = position;
			return rt;
		}

		public static void ResizeRectTransform(this GameObject go, Vector2 size)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.sizeDelta = size;
		}

		public static void MoveRectTransform(this GameObject go, Vector2 position)
		{
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.anchoredPosition = position;
		}

		public static void AddToParent(this GameObject child, GameObject parent)
		{
			// False keeps the local position and scale, so a parent's scale does not resize the
			// child; positions are set with anchoredPosition afterwards.
			child.transform.SetParent(parent.transform, false);
		}
	}
}
