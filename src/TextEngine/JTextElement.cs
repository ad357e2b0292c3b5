/*
 * Measures one run of text and slices it into width-limited fragments, one per GetFragment call,
 * each a child GameObject with a Text component. PopulateContent runs the generator over the whole
 * run with the shared settings, so per-character widths and vertices can be read by index.
 * DigestContent advances _lastCharIndex across calls. Each fragment therefore continues where the
 * previous line stopped, until IsFinished.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace GameUI.TextEngine
{
	public class JTextElement : JContentElement
	{
		private static int _index = 0;

		private int _elementIndex;
		/// <summary>
		/// Index of the first character not yet placed in a fragment; it only moves forward.
		/// </summary>
		private int _lastCharIndex;

		private TextGenerator _textGenerator = new TextGenerator();
		protected string _fragmentContent;
		protected float _fragmentWidth;
		private int _fragmentIndex;

		bool _isLineBreak;
		int _lineBreakSignCount;

		public static float GetTextPreferredWidth(string content)
		{
			return JTextBlock.GetTextContentSize(content).x;
		}

		public static float GetTextPreferredHeight(string content)
		{
			return JTextBlock.GetTextContentSize(content).y;
		}

		public JTextElement(string elementContent, JTextBlock textBlock)
			:base(elementContent, textBlock)
		{
			_elementIndex = _index++;
			_lastCharIndex = 0;
		}

		public override void PopulateContent()
		{
			// Must run before DigestContent, which reads characters and verts by position in
			// Content.
			if (!_textGenerator.Populate(Content, JTextBlock.textGenerationSettings))
			{
				throw new Exception(string.Format("Populate content {0} error!!", Content));
			}
		}

		public override GameObject GetFragment(GameObject parent, float availableWidth)
		{
			DigestContent(availableWidth);
			if (string.IsNullOrEmpty(_fragmentContent))
			{
				return null;
			}
			GameObject fragment = new GameObject(GetFragmentName());
			// Parenting comes before the RectTransform is added, and sizing comes after
			// AddFragmentComponent, which rewrites _fragmentContent with tags before it is
			// measured.
			JGameObjectHelper.AddToParent(fragment, parent);
			JGameObjectHelper.AddTopLeftRectTransform(fragment, Vector2.zero, Vector2.zero);
			AddFragmentComponent(fragment);
			JGameObjectHelper.ResizeRectTransform(fragment, GetFragmentSize());
			JGameObjectHelper.MoveRectTransform(fragment, GetFragmentPostion());
			return fragment;
		}

		protected override string GetFragmentName()
		{
			return string.Format("textFragment_{0}_{1}", _elementIndex.ToString(), _fragmentIndex++);
		}

		protected override Vector2 GetFragmentPostion()
		{
			return Vector2.zero;
		}

		protected override Vector2 GetFragmentSize()
		{
			if (!_isLineBreak)
			{
				return JTextBlock.GetTextContentSize(_fragmentContent);
			}
			// A fragment ending at a newline takes the full remaining width so the line closes,
			// and its height scales with the run of newlines: three newlines over 20-high text
			// give 60.
			Vector2 size = JTextBlock.GetTextContentSize(_fragmentContent);
			size.x = this._fragmentWidth;
			if (_lineBreakSignCount > 1)
			{
				size.y = _lineBreakSignCount * size.y;
			}
			return size;
		}

		protected virtual void AddFragmentComponent(GameObject go)
		{
			Text text = AddTextComponent(go);
			text.alignment = JTextBlock.textGenerationSettings.textAnchor;
			text.color = JTextBlock.textGenerationSettings.color;
			text.font = JTextBlock.textGenerationSettings.font;
			text.fontSize = JTextBlock.textGenerationSettings.fontSize;
			text.fontStyle = JTextBlock.textGenerationSettings.fontStyle;
			text.lineSpacing = JTextBlock.textGenerationSettings.lineSpacing;
			text.supportRichText = JTextBlock.textGenerationSettings.richText;
			string leftTag = string.Empty;
			string rightTag = string.Empty;

			if (JTextBlock.textGenerationSettings.richText)
			{
				// The left tag is read before UpdateTagMatchStack sees this fragment and the right
				// tag after it, so the wrapping reflects helper state on both sides of the
				// fragment.
				leftTag = TextBlock.HtmlHelper.GetLeftTag();
				TextBlock.HtmlHelper.UpdateTagMatchStack(_fragmentContent);
				rightTag = TextBlock.HtmlHelper.GetRightTag();
			}
			_fragmentContent = string.Format("{0}{1}{2}", leftTag, _fragmentContent, rightTag);

			text.text = _fragmentContent;
		}

		protected virtual Text AddTextComponent(GameObject go)
		{
			return go.AddComponent<Text>();
		}

		protected void DigestContent(float availableWidth)
		{
			_fragmentContent = string.Empty;
			_fragmentWidth = 0f;
			_isLineBreak = false;
			_lineBreakSignCount = 0;
			int start = _lastCharIndex;
			while (start < Content.Length)
			{
				// Example: with 100 available and characters 30 wide, three fit for a total of 90;
				// the fourth would reach 120, so the width check below stops the loop.
				if (_fragmentWidth >= availableWidth)
				{
					break;
				}
				if (IsLineBreak(start))
				{
					_fragmentWidth = availableWidth;
					++start;
					_isLineBreak = true;
					break;
				}
				// A character whose first two vertices share an x position adds no width, but it
				// is still stepped over and kept in the substring.
				if (!IsValidateChar(start))
				{
					++start;
					continue;
				}
				float charWidth = _textGenerator.characters[start].charWidth;
				if (_fragmentWidth + charWidth > availableWidth)
				{
					break;
				}
				_fragmentWidth += charWidth;
				++start;
			}
			
			if (start != _lastCharIndex)
			{
				int end = start;
				// A newline that ended the loop is consumed but left out of the fragment text.
				if (IsLineBreak(start - 1))
				{
					end = start - 1;
				}
				_fragmentContent = Content.Substring(_lastCharIndex, end - _lastCharIndex);
				_lastCharIndex = start;
			}

			// Counts the newline just consumed plus any that directly follow it, without consuming
			// the followers.
			if (_isLineBreak)
			{
				++_lineBreakSignCount;
				for (int i = _lastCharIndex; i < Content.Length; ++i)
				{
					if (!IsLineBreak(i))
					{
						break;
					}
					++_lineBreakSignCount;
				}
			}
		}

		private bool IsValidateChar(int index)
		{
			if (IsBlank(index))
			{
				return true;
			}
			// Each character owns four vertices, so index * 4 and index * 4 + 1 are its first two
			// corners.
			UIVertex preVertex = _textGenerator.verts[index * 4];

			if (_textGenerator.verts[index * 4 + 1].position.x - preVertex.position.x == 0f)
			{
				return false;
			}
			return true;
		}

		private bool IsBlank(int index)
		{
			if (Content.Substring(index, 1) == " ")
			{
				return true;
			}
			return false;
		}

		private bool IsLineBreak(int index)
		{
			if (Content.Substring(index, 1) == "\n")
			{
				return true;
			}
			return false;
		}

		public override bool IsFinished
		{
			// Empty content is finished from the start, so its GetFragment yields null.
			get { return _lastCharIndex == Content.Length; }
		}
	}
}
